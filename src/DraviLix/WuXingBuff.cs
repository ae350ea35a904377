/*
 * Flips the target's wuxing between an odd number and the next even one, without the base
 * attribute change. For example, add turns 3 into 4 and remove turns 4 back into 3.
 */
namespace DraviLix {
    public class WuXingBuff : WinBuff {
        public WuXingBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter) {}

        public override void OnAddBuff() {
            // Odd values go up and even values go down, so applying the same step twice restores
            // the start.
            if ((mTargeter.wuxing & 0x01) > 0) {
                mTargeter.wuxing++;
            } else {
                mTargeter.wuxing--;
            }
        }

        public override void OnRemoveBuff() {
            if ((mTargeter.wuxing & 0x01) > 0) {
                mTargeter.wuxing++;
            } else {
                mTargeter.wuxing--;
            }
        }
    }
}
