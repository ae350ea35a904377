/*
 * Buff whose attackTarget exposes the player that applied it; it is null when the maker is not a
 * WinPlayer.
 */
namespace DraviLix
{
    public class ChaoFenBuff : WinBuff
    {
        public ChaoFenBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter)
        {
        }

        public WinPlayer attackTarget
        {
            get { return mMaker; }
        }
    }
}
