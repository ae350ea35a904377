/*
 * A WinBuff with no overrides: it uses base attribute add, remove and expiry.
 */
namespace DraviLix {
    public class NormalWinBuff : WinBuff {
        public NormalWinBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter) {}
    }
}
