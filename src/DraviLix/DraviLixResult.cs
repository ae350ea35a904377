/*
 * String-serialized battle data. WinResult is an abstract result with a timestamp and a fixed
 * result type. The WinPb classes implement IStringInstance: InitByString fills their fields from a
 * separator-joined string, and ToString writes them back in the same field order. Lists of buffs,
 * skills or partners sit inside one field of the outer record, with ';' between items, and are
 * read and written through WinUtils helpers. Parsing drops empty pieces and reads fields by
 * position, so a record with too few fields throws IndexOutOfRangeException and non-numeric text
 * throws FormatException.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DraviLix
{
    /// <summary>
    /// 全局战斗结果基类
    /// </summary>
    public abstract class WinResult
    {
        /// <summary>
        /// Set by whoever creates the result; nothing in this file reads it.
        /// </summary>
        public long timeStamp;
        public abstract WinResultType resultType { get; }
        protected WinResult() { } 
    }
    /// <summary>
    /// 战斗玩家buff基类
    /// </summary>
    public class WinPbBuff : IStringInstance
    {
        public int configid;                             //buff的配置
        public int round;                                //buff的回合数
        public int addvalue;                             //价值

        public WinPbBuff() { }

        #region IStringInstance 成员
        /// <summary>
        /// Expects "configid,round,addvalue", for example "3001,2,50". There is no length check, so
        /// a short string throws instead of leaving defaults.
        /// </summary>
        public bool InitByString( string _info )
        {
            string[] strs = _info.Split( WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries );
            configid = int.Parse( strs[0] );
            round = int.Parse( strs[1] );
            addvalue = int.Parse( strs[2] );

            return true;
        }
        /// <summary>
        /// Writes configid, round and addvalue joined by ',' in the order InitByString reads them.
        /// </summary>
        public override string ToString()
        {
            return configid + "," + round + "," + addvalue;
        }
        #endregion
    }

    public class WinPbSkill : IStringInstance
    {
        public int configid;                             //技能ID
        public int level;                                //技能等级
        public int costmp;                               //耗蓝
        public WinPbSkill() { }

        #region IStringInstance 成员
        /// <summary>
        /// Same three-field layout as WinPbBuff: config id, level and MP cost.
        /// </summary>
        public bool InitByString( string _info )
        {
            string[] strs = _info.Split( WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries );
            configid = int.Parse( strs[0] );
            level = int.Parse( strs[1] );
            costmp = int.Parse( strs[2] );
            return true;
        }
        public override string ToString()
        {
            return configid + "," + level + "," + costmp;
        }
        #endregion
    }

    public class WinPbItem : IStringInstance
    {
        public long itemid;
        public int num;

        public WinPbItem() { }

        #region IStringInstance 成员
        /// <summary>
        /// Reads "itemid,num"; any further pieces are ignored.
        /// </summary>
        public bool InitByString( string _info )
        {
            string[] strs = _info.Split( WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries );
            itemid = long.Parse( strs[0] );
            num = int.Parse( strs[1] );
            return true;
        }
        public override string ToString()
        {
            return itemid + "," + num;
        }
        #endregion
    }

    public class WinPbSyncPlayer : IStringInstance
    {
        /// <summary>
        /// 玩家ID
        /// </summary>
        public long playerid;
        /// <summary>
        /// 站对位置
        /// </summary>
        public int pos;
        /// <summary>
        /// 血量
        /// </summary>
        public int hp;
        /// <summary>
        /// 魔法值
        /// </summary>
        public int mp;
        /// <summary>
        /// 是否防御
        /// </summary>
        public bool isDefense = false;
        /// <summary>
        /// 死亡类型
        /// </summary>
        public WinDieType dietype;

        /// <summary>
        /// 靠buf
        /// </summary>
        public List<WinPbBuff> bufflist = new List<WinPbBuff>();

        public WinPbSyncPlayer() { }

        #region IStringInstance 成员

        /// <summary>
        /// Seven "|" fields, the last being buffs joined by ";" ("0" when there are none, so the
        /// field is never dropped as empty).
        /// </summary>
        public bool InitByString( string _info )
        {
            // Empty pieces are dropped, so an empty field shifts every later field down one index.
            string[] strs = _info.Split( WinUtils.defineColumnSplitChar, StringSplitOptions.RemoveEmptyEntries );
            playerid = long.Parse( strs[0] );
            pos = int.Parse( strs[1] );
            hp = int.Parse( strs[2] );
            mp = int.Parse( strs[3] );
            // Only "1" means true; any other text reads as false.
            isDefense = strs[4] == "1";
            dietype = (WinDieType)( int.Parse( strs[5] ) );
            // The buff field is split on ';' by WinUtils.GetListBySplitString, each piece parsed
            // as a WinPbBuff, and the result replaces the initial empty list.
            bufflist = WinUtils.GetListBySplitString<WinPbBuff>( strs[6], ';' );

            return true;
        }

        public override string ToString()
        {
            StringBuilder temps = new StringBuilder( 128 );
            // Writes the six scalar fields and a trailing "|" before the buffs, for example
            // "5|2|800|100|0|0|", in the order InitByString reads.
            temps.Append( playerid + "|" + pos + "|" + hp + "|" + mp + "|" + ( isDefense ? 1 : 0 ) + "|" + (int)dietype + "|" );

            WinUtils.AppendStringByList<WinPbBuff>( temps, bufflist, ';' );
           
            return temps.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Full snapshot of one battle unit in fifteen "|" fields; WinSummonCommandRes nests one of
    /// these for a summoned unit.
    /// </summary>
    public class WinPbPlayer : IStringInstance
    {
        public long playerid;
        public long ownerid;
        public string name;
        public WinPbPlayerType type;
        public int configid;
        /// <summary>
        /// 队列中的顺序ID
        /// </summary>
        public int pos;
        /// <summary>
        /// 血量
        /// </summary>
        public int hp;
        /// <summary>
        /// 血量上限
        /// </summary>
        public int maxhp;
        /// <summary>
        /// 魔法值
        /// </summary>
        public int mp;
        /// <summary>
        /// 魔法值上限
        /// </summary>
        public int maxmp;
        /// <summary>
        /// 技能列表
        /// </summary>
        public List<WinPbSkill> skilllist = new List<WinPbSkill>();
        /// <summary>
        /// 是否防御
        /// </summary>
        public bool isDefense = false;
        /// <summary>
        /// 死亡类型
        /// </summary>
        public WinDieType dietype;
        /// <summary>
        /// 靠buf
        /// </summary>
        public List<WinPbBuff> bufflist = new List<WinPbBuff>();
        /// <summary>
        /// 职业
        /// </summary>
        public int career = 0;

        public WinPbPlayer() { }

        /// <summary>
        /// Parses immediately, so a malformed string throws from the constructor.
        /// </summary>
        public WinPbPlayer( string _info )
        {
            InitByString( _info );
        }
        #region IStringInstance 成员

        public bool InitByString( string _info )
        {
            // Fields by index: 0 player id, 1 owner id, 2 name, 3 type, 4 config id, 5 pos, 6 to 9
            // hp, maxhp, mp, maxmp, 10 defence flag, 11 die type, 12 skills, 13 buffs, 14 career.
            // All fifteen must be present.
            string[] strs = _info.Split( WinUtils.defineColumnSplitChar, StringSplitOptions.RemoveEmptyEntries );
            playerid = long.Parse( strs[0] );
            ownerid = long.Parse( strs[1] );
            // A name of "0" reads back as an empty string. A name containing the split separator
            // would break into extra fields and shift the rest.
            name = strs[2] == "0" ? string.Empty : strs[2];
            // The cast accepts any integer, defined enum member or not.
            type = (WinPbPlayerType)( int.Parse( strs[3] ) );
            configid = int.Parse( strs[4] );
            pos = int.Parse( strs[5] );
            hp = int.Parse( strs[6] );
            maxhp = int.Parse( strs[7] );
            mp = int.Parse( strs[8] );
            maxmp = int.Parse( strs[9] );
            isDefense = strs[10] == "1";
            dietype = (WinDieType)( int.Parse( strs[11] ) );
            // Skills and buffs each come from a ';'-separated list inside one field, and the
            // parsed lists replace the initial empty ones.
            skilllist = WinUtils.GetListBySplitString<WinPbSkill>( strs[12], ';' );
            bufflist = WinUtils.GetListBySplitString<WinPbBuff>(strs[13], ';');
            career = int.Parse(strs[14]);
            return true;
        }

        public override string ToString()
        {
            StringBuilder temps = new StringBuilder( 128 );
            // A null or empty name is written as WinUtils.winNoneString instead.
            temps.Append( playerid + "|" + ownerid + "|" + ( string.IsNullOrEmpty( name )
                ? WinUtils.winNoneString : name ) + "|" + (int)type + "|" + configid + "|" + pos + "|" 
                + hp + "|" + maxhp +"|" + mp + "|" + maxmp +"|"+ ( isDefense ? 1 : 0 ) 
                + "|" + (int)dietype + "|");

            // Skills and buffs each fill one "|" field with items joined by ';', and career
            // follows as the last field.
            WinUtils.AppendStringByList<WinPbSkill>( temps, skilllist, ';' );
            temps.Append("|");
            WinUtils.AppendStringByList<WinPbBuff>(temps, bufflist, ';');
            temps.Append("|");
            temps.Append(career);
            return temps.ToString();
        }
        #endregion
    }
    public class WinPbPartner : IStringInstance
    {
        /// <summary>
        /// 玩家ID
        /// </summary>
        public long playerid;

        /// <summary>
        /// 召唤类型
        /// </summary>
        public bool hassummon = false;
        /// <summary>
        /// 当前血量
        /// </summary>
        public int hp = 0;

        public WinPbPartner() { }

        #region IStringInstance 成员

        /// <summary>
        /// Reads "playerid,hassummon,hp", with hassummon true only for "1"; ToString writes the
        /// flag back as "1" or "0".
        /// </summary>
        public bool InitByString( string _info )
        {
            string[] strs = _info.Split( WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries );
            playerid = long.Parse( strs[0] );
            hassummon = strs[1] == "1";
            hp = int.Parse( strs[2] );
            return true;
        }

        public override string ToString()
        {
            return playerid + "," + ( hassummon ? "1" : "0" ) + "," + hp;
        }
        #endregion
    }
    public class WinPbSimplePlayer : IStringInstance
    {
        /// <summary>
        /// 使用食物的数量
        /// </summary>
        public int useItemCount;                            
        /// <summary>
        /// 可使用食物的最大数量
        /// </summary>
        public int maxItemUseCount;                         
        /// <summary>
        /// 玩家坐骑列表
        /// </summary>
        public List<WinPbPartner> partners = new List<WinPbPartner>();

        public WinPbSimplePlayer() { }
        
        public WinPbSimplePlayer( string _info )
        {
            InitByString( _info );
        }
        #region IStringInstance 成员

        public bool InitByString( string _info )
        {
            // Three fields: items used, item use limit, and the partner list, with each partner in
            // WinPbPartner's comma form and partners joined by ';'.
            string[] strs = _info.Split( WinUtils.defineColumnSplitChar, StringSplitOptions.RemoveEmptyEntries );
            useItemCount = int.Parse( strs[0] );
            maxItemUseCount = int.Parse( strs[1] );
            partners = WinUtils.GetListBySplitString<WinPbPartner>( strs[2], ';' );

            return true;
        }

        public override string ToString()
        {
            StringBuilder temps = new StringBuilder( 128 );
            temps.Append(useItemCount + "|" + maxItemUseCount + "|" );
            WinUtils.AppendStringByList<WinPbPartner>( temps, partners, ';' );

            return temps.ToString();
        }
        #endregion
    }

    public class WinPbSyncOwner : IStringInstance
    {
        /// <summary>
        /// 玩家ID
        /// </summary>
        public long id;
        /// <summary>
        /// 使用道具的数量
        /// </summary>
        public int useItemCount;
        /// <summary>
        /// 召唤坐骑
        /// </summary>
        public long combatPartner;              

        public WinPbSyncOwner() { }

        #region IStringInstance 成员

        public bool InitByString( string _info )
        {
            // Splits on WinUtils.defineAndSplitChar in the order id, item use count, combat
            // partner; fewer than three pieces throws.
            string[] strs = _info.Split( WinUtils.defineAndSplitChar, StringSplitOptions.RemoveEmptyEntries );
            id = long.Parse( strs[0] );
            useItemCount = int.Parse( strs[1] );
            combatPartner = long.Parse( strs[2] );

            return true;
        }

        public override string ToString()
        {
            // Writes the three fields joined by "&", so id 12, useItemCount 3 and combatPartner 40
            // give "12&3&40".
            return id + "&" + useItemCount + "&" + combatPartner;
        }
        #endregion
    }
}
