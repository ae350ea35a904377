/*
 * Builds a live buff from buff config data by switching on its buffType. Each listed type gets its
 * own class, and any other type becomes a NormalWinBuff. Every buff is constructed from the same
 * three values: the data, the maker's buff control and the target's buff control.
 */
namespace DraviLix
{
    /// <summary>
    /// Makes the buff of a buff config, by its WinBuffType.
    /// </summary>
    public static class WinBuffGet
    {
        /// <summary>
        /// The buff _maker puts on _target with the hit _wd (null outside a hit); null without
        /// data. An unknown type gives a plain attribute buff.
        /// </summary>
        public static WinBuff Get(WinBuffData _data, WinBuffCtrl _maker, WinBuffCtrl _target, WinDamage _wd)
        {
            // Null data gives null, so callers must check the result.
            if (_data == null)
            {
                return null;
            }
            switch (_data.buffType)
            {
                // Every case passes the same three arguments. A new buff type needs its own case
                // here, or it is built as a NormalWinBuff.
                case WinBuffType.ZhongDuBuff:
                    return new ZhongDuBuff(_data, _maker, _target);
                case WinBuffType.JiuZuiBuff:
                    return new JiuZuiBuff(_data, _maker, _target);
                case WinBuffType.ChaoFenBuff:
                    return new ChaoFenBuff(_data, _maker, _target);
                case WinBuffType.YuanHuBuff:
                    return new YuanHuBuff(_data, _maker, _target);
                case WinBuffType.TurnBuff:
                    return new TurnBuff(_data, _maker, _target);
                case WinBuffType.RenJiaBuff:
                    return new RenJiaBuff(_data, _maker, _target);
                case WinBuffType.MagicRenJiaBuff:
                    return new MagicRenJiaBuff(_data, _maker, _target);
                case WinBuffType.HuiChunBuff:
                    return new HuiChunBuff(_data, _maker, _target);
                case WinBuffType.WuXingBuff:
                    return new WuXingBuff(_data, _maker, _target);
                case WinBuffType.AbsorbBuff:
                    return new AbsorbBuff(_data, _maker, _target);
                case WinBuffType.MagicAbsorbBuff:
                    return new MagicAbsorbBuff(_data, _maker, _target);
                case WinBuffType.HunShuiBuff:
                    return new HunShuiBuff(_data, _maker, _target);
                case WinBuffType.ShiHuaBuff:
                    return new ShiHuaBuff(_data, _maker, _target);
                // Unlisted types fall back to a plain attribute buff rather than null, so non-null
                // data always yields a buff.
                default:
                    return new NormalWinBuff(_data, _maker, _target);
            }
        }
    }
}
