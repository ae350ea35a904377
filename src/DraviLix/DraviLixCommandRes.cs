/*
 * Results of the battle commands, each a WinCommandRes subclass tied to one WinCommandType. A
 * result is built from a payload string by its string constructor and turned into a message by
 * GetMsgString. That method writes the numeric command type, then "&", then the payload. The
 * constructors parse only the payload after "&", because the prefixed text would fail the first
 * long.Parse. Escape, defense, swap, item and grab-pet payloads are comma lists ending in an
 * integer result code. Summon and skill use '*' fields that nest a player or a damage list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DraviLix
{
    //全局战斗命令反馈基类
    public abstract class WinCommandRes
    {
        public long playerid;
        public abstract WinCommandType commandType { get; }
        protected WinCommandRes() { }
        /// <summary>
        /// Every subclass in this file overrides this; "0" is only what a subclass without its own
        /// message would send.
        /// </summary>
        public virtual string GetMsgString()
        {
            return "0";
        }
    }
    //逃跑命令反馈
    public class WinEscapeCommandRes : WinCommandRes
    {
        public WinEscapeCommandResult result;
        public WinEscapeCommandRes() { }
        public WinEscapeCommandRes( string _str )
        {
            // Expects "playerid,result", so "123,1" gives playerid 123 and result code 1. Fewer
            // than two pieces leaves both at their defaults.
            string[] temparray = _str.Split( WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries );
            if( temparray.Length >= 2 )
            {
                playerid = long.Parse( temparray[0] );
                // The cast does not check that the integer is a defined enum member, so any number
                // is accepted.
                result = (WinEscapeCommandResult)int.Parse( temparray[1] );
            }
        }
        public override WinCommandType commandType
        {
            get
            {
                return WinCommandType.escape;
            }
        }
        public override string GetMsgString()
        {
            // With playerid 123, result 1 and an escape type value n, this gives "n&123,1".
            return ( (int)commandType ).ToString() + "&" + playerid.ToString() + ',' + ( (int)result ).ToString();
        }
    }
    //防御命令反馈
    public class WinDefenseCommandRes : WinCommandRes
    {
        public WinDefenseCommandResult result;
        public WinDefenseCommandRes() { }
        /// <summary>
        /// Parsed exactly like the escape result: player id, then result code.
        /// </summary>
        public WinDefenseCommandRes( string _str )
        {
            string[] temparray = _str.Split( WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries );
            if( temparray.Length >= 2 )
            {
                playerid = long.Parse( temparray[0] );
                result = (WinDefenseCommandResult)int.Parse( temparray[1] );
            }
        }
        public override WinCommandType commandType
        {
            get
            {
                return WinCommandType.defense;
            }
        }
        public override string GetMsgString()
        {
            return ( (int)commandType ).ToString() + "&" + playerid.ToString() + ',' + ( (int)result ).ToString();
        }
    }
    //交换命令反馈
    public class WinSwapCommandRes : WinCommandRes
    {
        public WinSwapCommandResult result;
        public WinSwapCommandRes() { }
        public WinSwapCommandRes( string _str )
        {
            string[] temparray = _str.Split( WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries );
            if( temparray.Length >= 2 )
            {
                playerid = long.Parse( temparray[0] );
                result = (WinSwapCommandResult)int.Parse( temparray[1] );
            }
        }
        public override WinCommandType commandType
        {
            get
            {
                return WinCommandType.swap;
            }
        }
        public override string GetMsgString()
        {
            return ( (int)commandType ).ToString() + "&" + playerid.ToString() + "," + ( (int)result ).ToString();
        }
    }
    //召唤命令反馈
    public class WinSummonCommandRes : WinCommandRes
    {
        public long ownerid;                                            //召唤者ID
        public WinPbPlayer partner = null;                              //召唤怪物相关信息
        public WinSummonCommandResult result;                           //反馈结果
        public WinSummonCommandRes() { }
        public WinSummonCommandRes( string _str )
        {
            // Expects four '*' fields: player id, owner id, the summoned player as a WinPbPlayer
            // string or "0" for none, and the result code. With fewer pieces nothing is parsed and
            // partner stays null.
            string[] temparray = _str.Split( WinUtils.defineStarSplitChar, StringSplitOptions.RemoveEmptyEntries );
            if( temparray.Length >= 4 )
            {
                playerid = long.Parse( temparray[0] );
                ownerid = long.Parse( temparray[1] );
                // WinPbPlayer.ToString uses "|" between its fields rather than '*', so a whole
                // player string fits inside one '*' field here.
                partner = temparray[2] == "0" ? null : new WinPbPlayer( temparray[2] );
                result = (WinSummonCommandResult)int.Parse( temparray[3] );
            }
        }
        public override WinCommandType commandType
        {
            get
            {
                return WinCommandType.summon;
            }
        }
        public override string GetMsgString()
        {
            // Mirrors the constructor: "type&playerid*ownerid*partner*result", with "0" in place
            // of a missing partner.
            string temp = ( (int)commandType ).ToString() + "&" + playerid + "*" + ownerid + "*";
            if( partner == null )
            {
                temp += "0";
            }
            else
            {
                temp += partner.ToString();
            }
            temp += "*";
            temp += (int)result;
            return temp;
        }
    }
    //使用物品命令反馈
    public class WinItemCommandRes : WinCommandRes
    {
        /*****************************属性************************************/
        public int itemid;                          //物品ID
        public WinItemCommandResult result;         //反馈结果
        /*****************************接口*************************************/
        //重载构造函数
        public WinItemCommandRes() { }
        public WinItemCommandRes( string _str )
        {
            //把字符串转换为命令成员
            string[] temparray = _str.Split( WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries );
            if( temparray.Length >= 3 )
            {
                playerid = long.Parse( temparray[0] );
                itemid = int.Parse( temparray[1] );
                result = (WinItemCommandResult)int.Parse( temparray[2] );
            }
        }
        public override WinCommandType commandType
        {
            get
            {
                return WinCommandType.item;
            }
        }
        public override string GetMsgString()
        {
            return ( (int)commandType ).ToString() + "&" + playerid + "," + itemid + "," + (int)result;
        }
    }
    //使用技能命令反馈
    public class WinSkillCommandRes : WinCommandRes
    {
        /*****************************属性************************************/
        public int skillid = 0;                                 //技能ID
        public WinSkillCommandResult result;                    //反馈结果
        public List<WinDamage> damages = new List<WinDamage>(); //伤害列表  
        /*****************************接口*************************************/
        public WinSkillCommandRes() { }
        public WinSkillCommandRes( string _str )
        {
            // Empty entries are kept here, so "5*2*0*" still yields four pieces, with an empty
            // damage field, and parses as a result with no damages.
            string[] temparray = _str.Split( WinUtils.defineStarSplitChar );
            //把字符串转换为命令成员
            if( temparray.Length >= 4 )
            {
                playerid = long.Parse( temparray[0] );
                skillid = int.Parse( temparray[1] );
                result = (WinSkillCommandResult)int.Parse( temparray[2] );
                // Each damage piece goes to the WinDamage string constructor in order. damages
                // keeps the list from its field initializer and only grows.
                string[] temparray2 = temparray[3].Split( WinUtils.defineColumnSplitChar, StringSplitOptions.RemoveEmptyEntries );
                foreach( string str in temparray2 )
                {
                    WinDamage tempWinDamage = new WinDamage( str );
                    damages.Add( tempWinDamage );
                }
            }
        }
        public override WinCommandType commandType
        {
            get
            {
                return WinCommandType.skill;
            }
        }
        public override string GetMsgString()
        {
            // For playerid 5, skill 2, result 0 and two damages, this writes "type&5*2*0*d1|d2",
            // where each d is that damage's own GetMsgString. With no damages the string ends in
            // '*'.
            string tempStr = ( (int)commandType ).ToString() + "&" + playerid + "*" + skillid + "*" + (int)result + "*";
            for( int i = 0; i < damages.Count; i++ )
            {
                if( i != 0 ) tempStr += "|";
                tempStr += damages[i].GetMsgString();
            }
            return tempStr;
        }
        public override string ToString()
        {
            return "playerid = " + playerid + " skillid = " + skillid;
        }

        /// <summary>
        /// Builds a new list of the continue damages in their original order; it is empty, never
        /// null, when none match.
        /// </summary>
        public List<WinDamage> GetTriggerContinueDamageList()
        {
            List<WinDamage> res = new List<WinDamage>();
            for( int i = 0; i < damages.Count; i++ )
            {
                if( damages[i].isContinueDamage )
                {
                    res.Add( damages[i] );
                }
            }
            return res;
        }

        /// <summary>
        /// Returns the first continue damage in list order, or null when there is none.
        /// </summary>
        public WinDamage GetTriggerContinueDamage()
        {
            for( int i = 0; i < damages.Count; i++ )
            {
                if( damages[i].isContinueDamage )
                {
                    return damages[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 能否触发连击
        /// </summary>
        /// <returns></returns>
        public bool CanTriggerContinueAttack()
        {
            // A player id of 0 never allows a continue attack.
            if( playerid == 0 )
            {
                return false;
            }

            // Returns false as soon as a second continue damage appears or any damage has an entry
            // in helperList. An empty list, or at most one continue damage and no helpers, gives
            // true. For example, [continue, plain] gives true and [continue, continue] gives
            // false.
            int count = 0;

            for( int i = 0; i < damages.Count; i++ )
            {
                if( damages[i].isContinueDamage )
                {
                    count++;
                    if( count > 1 )
                    {
                        return false;
                    }
                }

                // Checked for every damage, continue or not, after that damage has been counted.
                if( damages[i].helperList.Count > 0 )
                {
                    return false;
                }
            }

            return true;
        }
    }
    /// <summary>
    /// 抓精灵反馈类
    /// </summary>
    public class WinGrabPetCommandRes : WinCommandRes
    {
        /*****************************属性************************************/
        public long targetid = 0;
        public WinGrabPetCommandResult result;
        /*****************************接口*************************************/
        public WinGrabPetCommandRes() { }
        public WinGrabPetCommandRes( string _str )
        {
            // Unlike most parsers here, empty pieces are kept, so "5,,2" passes the length check
            // and then long.Parse("") throws.
            string[] temparray = _str.Split( WinUtils.defineCommaSplitChar );
            //把字符串转换为命令成员
            if( temparray.Length >= 3 )
            {
                playerid = long.Parse( temparray[0] );
                targetid = long.Parse( temparray[1] );
                result = (WinGrabPetCommandResult)int.Parse( temparray[2] );
            }
        }
        public override WinCommandType commandType
        {
            get
            {
                return WinCommandType.grabpet;
            }
        }
        public override string GetMsgString()
        {
            // For playerid 5, targetid 42 and result 1 this gives "type&5,42,1", in the order the
            // constructor reads after "&".
            string tempStr = ( (int)commandType ).ToString() + "&" + playerid + "," + targetid + "," + (int)result;
            return tempStr;
        }
        public override string ToString()
        {
            return "playerid = " + playerid + " targetid = " + targetid + " result = " + result;
        }
    }
}
