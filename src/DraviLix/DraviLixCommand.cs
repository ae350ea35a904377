/*
 * Player battle commands, each a WinCommand subclass that reports a fixed WinCommandType and
 * carries the acting player's id. A subclass built with (id, info) parses info into its own
 * fields, and its ToString writes those fields back out in the same order. Escape, defense and
 * swap carry no payload and write "0". Summon, item, skill and grab-pet parse numbers with
 * long.Parse or int.Parse, which throw on non-numeric text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DraviLix
{
    //全局战斗命令基类
    public abstract class WinCommand
    {
        public long playerid;
        /// <summary>
        /// Each concrete command returns a constant here, so the type never changes and can be read
        /// before any other field is set.
        /// </summary>
        public abstract WinCommandType commandType { get; }
        protected WinCommand() { }
    }
    //逃跑命令
    public class WinEscapeCommand : WinCommand
    {
        public WinEscapeCommand() { }
        /// <summary>
        /// _info is not read; only the player id is kept, and ToString writes "0" because there is
        /// no payload.
        /// </summary>
        public WinEscapeCommand( long _partnerid, string _info )
        {
            playerid = _partnerid;
        }
        public override WinCommandType commandType
        {
            get
            {
                return WinCommandType.escape;
            }
        }
        public override string ToString()
        {
            return "0";
        }
    }
    //防御命令
    public class WinDefenseCommand : WinCommand
    {
        public WinDefenseCommand() { }
        /// <summary>
        /// Same shape as the escape command: _info is ignored and only the player id is stored.
        /// </summary>
        public WinDefenseCommand( long _partnerid, string _info )
        {
            playerid = _partnerid;
        }
        public override WinCommandType commandType
        {
            get
            {
                return WinCommandType.defense;
            }
        }
        public override string ToString()
        {
            return "0";
        }
    }
    //交换命令
    public class WinSwapCommand : WinCommand
    {
        public WinSwapCommand() { }
        /// <summary>
        /// _info is ignored here too; a swap carries nothing beyond the player id.
        /// </summary>
        public WinSwapCommand( long _partnerid, string _info )
        {
            playerid = _partnerid;
        }
        public override WinCommandType commandType
        {
            get
            {
                return WinCommandType.swap;
            }
        }
        public override string ToString()
        {
            return "0";
        }
    }
    //召唤命令
    public class WinSummonCommand : WinCommand
    {
        public long summonid;           //召唤ID
        public WinSummonCommand() { }
        /// <summary>
        /// The whole of _info must be one integer, so "1001" gives summonid 1001; an empty or null
        /// string throws after playerid is already assigned, leaving summonid at 0.
        /// </summary>
        public WinSummonCommand( long _partnerid, string _info )
        {
            playerid = _partnerid;
            //把字符串转换为命令成员
            summonid = long.Parse( _info );
        }
        public override WinCommandType commandType
        {
            get
            {
                return WinCommandType.summon;
            }
        }
        public override string ToString()
        {
            return summonid.ToString();
        }
    }
    //使用物品命令
    public class WinItemCommand : WinCommand
    {
        /*****************************属性************************************/
        public long itemid;                  //ID
        public int configid;                 //配置
        public List<long> targets;           //目标列表
        /*****************************接口*************************************/
        //重载构造函数
        public WinItemCommand() { }
        /// <summary>
        /// Splits _info into item id, config id and a target field. Empty pieces are dropped, so a
        /// missing middle field shifts the later fields left.
        /// </summary>
        public WinItemCommand( long _partnerid, string _info )
        {
            playerid = _partnerid;
            //把字符串转换为命令成员
            string[] temparray = _info.Split( WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries );
            // With fewer than three pieces nothing is parsed: itemid and configid stay 0 and
            // targets stays null, and no exception is raised.
            if( temparray.Length >= 3 )
            {
                itemid = long.Parse( temparray[0] );
                configid = int.Parse( temparray[1] );

                // A target field of "0" means no targets and leaves targets null, so callers must
                // handle null as well as a list. The "0" also keeps the field from being empty and
                // dropped by the split.
                if( temparray[2] != "0" )
                {
                    targets = new List<long>();
                    string[] tempstrings = temparray[2].Split( WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries );
                    foreach( string str in tempstrings )
                    {
                        targets.Add( long.Parse( str ) );
                    }
                }
            }
        }
        public override WinCommandType commandType
        {
            get
            {
                return WinCommandType.item;
            }
        }
        public override string ToString()
        {
            // Writes item id, config id and targets joined by ';', with the targets joined by ','.
            // For example, itemid 7, configid 3 and targets [11, 12] give "7;3;11,12".
            string temp = itemid.ToString() + ";" + configid.ToString() + ";";
            if( targets == null || targets.Count == 0 )
            {
                temp += "0";
            }
            else
            {
                for( int i = 0; i < targets.Count; i++ )
                {
                    if( i != 0 ) temp += ",";
                    temp += targets[i].ToString();
                }
            }
            return temp;
        }
    }
    //使用技能命令
    public class WinSkillCommand : WinCommand
    {
        /*****************************属性************************************/
        public int skillid;                          //技能ID
        public List<long> targets;                   //目标ID
        /*****************************接口*************************************/
        //重载构造函数
        public WinSkillCommand() { }
        /// <summary>
        /// Same layout as the item command without the config id: a skill id, then targets split by
        /// the comma separator, or "0" for none. Fewer than two pieces leaves skillid 0 and targets
        /// null.
        /// </summary>
        public WinSkillCommand( long _partnerid, string _info )
        {
            playerid = _partnerid;
            //把字符串转换为命令成员
            string[] temparray = _info.Split( WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries );
            if( temparray.Length >= 2 )
            {
                skillid = int.Parse( temparray[0] );

                if( temparray[1] != "0" )
                {
                    targets = new List<long>();
                    string[] tempstrings = temparray[1].Split( WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries );
                    foreach( string str in tempstrings )
                    {
                        targets.Add( long.Parse( str ) );
                    }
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
        /// <summary>
        /// A null or empty list writes "0", so the string constructor reads the skill back.
        /// </summary>
        public override string ToString()
        {
            string temp = skillid.ToString() + ";";
            if( targets == null || targets.Count == 0 )
            {
                temp += "0";
            }
            else
            {
                for( int i = 0; i < targets.Count; i++ )
                {
                    if( i != 0 ) temp += ",";
                    temp += targets[i].ToString();
                }
            }
            return temp;
        }
    }
    //拉摄妖兽命令
    public class WinGrabPetCommand : WinCommand
    {
        /*****************************属性************************************/
        public long itemid;                  //拉妖ID
        public long targetid;                //目标ID
        /*****************************接口*************************************/
        //重载构造函数
        public WinGrabPetCommand() { }
        /// <summary>
        /// Both ids come from one comma-separated pair, so "9,42" gives itemid 9 and targetid 42.
        /// Fewer than two pieces leaves both at 0, and ToString writes itemid then targetid joined
        /// by ','.
        /// </summary>
        public WinGrabPetCommand( long _partnerid, string _info )
        {
            playerid = _partnerid;
            //把字符串转换为命令成员
            string[] temparray = _info.Split( WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries );
            if( temparray.Length >= 2 )
            {
                itemid = long.Parse( temparray[0] );
                targetid = long.Parse( temparray[1] );
            }
        }
        public override WinCommandType commandType
        {
            get
            {
                return WinCommandType.grabpet;
            }
        }
        public override string ToString()
        {
            return itemid.ToString() + "," + targetid.ToString();
        }
    }
}
