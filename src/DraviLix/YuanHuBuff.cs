/*
 * Allows one use, recorded by SetYuanHu. CanRemove becomes true when rounds run out, after that
 * use, or when the maker is dead or reports IsShihua, IsSwoon or IsHunShui.
 */
namespace DraviLix {
    public class YuanHuBuff : WinBuff {
        private bool mHasYuanHu;
        public YuanHuBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter) {
            mHasYuanHu = false;
        }

        public WinPlayer yuanHuer {
            get { return mMaker; }
        }

        public override bool CanRemove() {
            return base.CanRemove() || !CanYuanHu();
        }

        public bool CanYuanHu() {
            // Reads yuanHuer, so the buff needs a maker that is a WinPlayer.
            return !mHasYuanHu && !yuanHuer.isDie &&
                !(yuanHuer.IsShihua() || yuanHuer.IsSwoon() || yuanHuer.IsHunShui());
        }

        public void SetYuanHu() {
            mHasYuanHu = true;
        }
    }
}
