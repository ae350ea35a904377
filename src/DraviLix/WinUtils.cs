using System;
using System.Collections.Generic;
using System.Text;

namespace DraviLix
{
    /// <summary>
    /// Shared helpers of the battle rules and of the text formats: the split characters, the "0"
    /// written for an empty field, list (de)serialisation and the attribute groups.
    /// </summary>
    public static class WinUtils
    {
        public static readonly char[] defineCommaSplitChar = new char[] { ',' };
        public static readonly char[] defineSemicolonSplitChar = new char[] { ';' };
        public static readonly char[] defineColumnSplitChar = new char[] { '|' };
        public static readonly char[] defineStarSplitChar = new char[] { '*' };
        public static readonly char[] defineAndSplitChar = new char[] { '&' };
        public static readonly char[] defineColonSplitChar = new char[] { ':' };
        public static readonly char[] defineSlashSplitChar = new char[] { '/' };
        public static readonly char[] defineUnderLineSplitChar = new char[] { '_' };

        /// <summary>
        /// Written in place of an empty field or list, so a reader that drops empty entries keeps
        /// every field in its slot.
        /// </summary>
        public const string winNoneString = "0";

        /// <summary>
        /// 属性点：体力 力量 灵巧 速度 进攻，in the order packed values use.
        /// </summary>
        public static readonly List<WinAttributeType> pointAttribute = new List<WinAttributeType>()
        {
            WinAttributeType.tilipoint,
            WinAttributeType.liliangpoint,
            WinAttributeType.lingqiaopoint,
            WinAttributeType.sudupoint,
            WinAttributeType.jinshengpoint,
        };

        /// <summary>
        /// 主属性：the attributes the points grow (maxhp to huifu).
        /// </summary>
        public static readonly List<WinAttributeType> mainAttribute = new List<WinAttributeType>()
        {
            WinAttributeType.maxhp,
            WinAttributeType.maxmp,
            WinAttributeType.atk,
            WinAttributeType.def,
            WinAttributeType.speed,
            WinAttributeType.matk,
            WinAttributeType.mdef,
            WinAttributeType.jinsheng,
            WinAttributeType.huifu,
        };

        /// <summary>
        /// Attributes kept per mille (rates, chances and multipliers), shown as value / 10 + "%".
        /// </summary>
        public static readonly List<WinAttributeType> rangeAttribute = new List<WinAttributeType>()
        {
            WinAttributeType.bisha,
            WinAttributeType.fanji,
            WinAttributeType.mingzhong,
            WinAttributeType.shanbi,
            WinAttributeType.kangzhongdu,
            WinAttributeType.kanghunshui,
            WinAttributeType.kangshihua,
            WinAttributeType.kangjiuzui,
            WinAttributeType.kanghunluan,
            WinAttributeType.kangyiwang,
            WinAttributeType.maxhprata,
            WinAttributeType.maxmprata,
            WinAttributeType.atkrata,
            WinAttributeType.defrata,
            WinAttributeType.speedrata,
            WinAttributeType.matkrata,
            WinAttributeType.mdefrata,
            WinAttributeType.jinshengrata,
            WinAttributeType.huifurata,
            WinAttributeType.bisharata,
            WinAttributeType.fanjirata,
            WinAttributeType.mingzhongrata,
            WinAttributeType.shanbirata,
            WinAttributeType.zhiliaoxiaoguo,
            WinAttributeType.subdefratio,
            WinAttributeType.damagereduction,
            WinAttributeType.atkbeishu,
            WinAttributeType.miaoshangxiaoguo,
            WinAttributeType.matkbeishu,
            WinAttributeType.mmiaoshangxiaoguo,
            WinAttributeType.counterdamage,
            WinAttributeType.mpratadamage,
            WinAttributeType.ansharata,
            WinAttributeType.buffrigglerate,
            WinAttributeType.absorbrate,
            WinAttributeType.mabsorbrate,
            WinAttributeType.grabpetrate,
        };

        /// <summary>
        /// Current time in .NET ticks (10,000,000 a second, UTC), the unit of the time stamps in
        /// the battle results.
        /// </summary>
        public static long nowTime
        {
            get { return DateTime.UtcNow.Ticks; }
        }

        /// <summary>
        /// Reads a list written by AppendStringByList: entries split by _split, each parsed by
        /// InitByString; winNoneString or an empty string gives an empty list, and an entry that
        /// does not parse is left out.
        /// </summary>
        public static List<T> GetListBySplitString<T>(string _str, char _split) where T : IStringInstance, new()
        {
            List<T> list = new List<T>();
            if (string.IsNullOrEmpty(_str) || _str == winNoneString)
            {
                return list;
            }
            string[] strs = _str.Split(new char[] { _split }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in strs)
            {
                T item = new T();
                if (item.InitByString(s))
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Appends the entries' ToString joined by _split, or winNoneString for a null or empty
        /// list, so the field is never blank.
        /// </summary>
        public static void AppendStringByList<T>(StringBuilder _sb, List<T> _list, char _split)
        {
            if (_list == null || _list.Count == 0)
            {
                _sb.Append(winNoneString);
                return;
            }
            for (int i = 0; i < _list.Count; ++i)
            {
                if (i > 0)
                {
                    _sb.Append(_split);
                }
                _sb.Append(_list[i].ToString());
            }
        }

        /// <summary>
        /// Whether a buff of the effect type is taken off by a removal of the given kind.
        /// </summary>
        public static bool IsBuffRemoveType(WinBuffEffectType _effectType, BuffRemoveType _type)
        {
            switch (_type)
            {
                case BuffRemoveType.gain:
                    return _effectType == WinBuffEffectType.gain;
                case BuffRemoveType.debuff:
                    return _effectType == WinBuffEffectType.debuff;
                case BuffRemoveType.neutral:
                    return _effectType == WinBuffEffectType.neutral;
                case BuffRemoveType.gainanddebuff:
                    return _effectType == WinBuffEffectType.gain || _effectType == WinBuffEffectType.debuff;
                case BuffRemoveType.all:
                    return true;
                default:
                    return false;
            }
        }
    }
}
