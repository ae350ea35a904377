/*
 * A stacking buff that adds nothing when applied. Each OnBuffEffect call, up to 10, adds addValue
 * to the configured attribute and records the running total. Removal then subtracts exactly that
 * total.
 */
using System.Collections.Generic;

namespace DraviLix {
    public class TurnBuff : WinBuff {
        private int mSumValue;
        /// <summary>
        /// Number of applied stacks, capped at 10.
        /// </summary>
        private int mCount;
        public TurnBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter) {
            mSumValue = 0;
            mCount = 0;
        }
        /// <summary>
        /// Overrides the base so no addValue is applied at attach time.
        /// </summary>
        public override void OnAddBuff() { }
        public override List<WinDamage> OnBuffEffect() {
            if (mCount < 10) {
                mCount++;
                if (mTargeter != null) {
                    mTargeter.AddAttributeValue(mWinBuffData.attributeType, addValue);
                }
                // For example, addValue 20 over 3 effects gives mSumValue 60, and removal
                // subtracts 60.
                mSumValue += addValue;
            }
            return null;
        }
        public override void OnRemoveBuff() {
            if (mTargeter != null) {
                mTargeter.AddAttributeValue(mWinBuffData.attributeType, -mSumValue);
            }
        }
    }
}
