/*
 * Periodic buff that reports one onlydamage entry per effect, equal to the target's current poison
 * attribute. GetAllDamage projects the remaining total. CopyBuff builds a fresh instance on
 * another player.
 */
using System.Collections.Generic;

namespace DraviLix {
    public class ZhongDuBuff : WinBuff {
        public ZhongDuBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter) {}

        public override List<WinDamage> OnBuffEffect() {
            WinDamage damage = new WinDamage(mTargeter.buffCtrlID, DamageType.onlydamage, DamageTriggle.none);
            damage.value = GetPerDamage();
            return new List<WinDamage> { damage };
        }

        public int GetAllDamage() {
            // Uses the current poison value for every remaining round. For example, poison 50 with
            // 3 rounds left gives 150.
            return GetPerDamage() * this.leftRound;
        }

        protected int GetPerDamage() {
            return mTargeter.GetValue(WinAttributeType.poison);
        }

        public ZhongDuBuff CopyBuff(WinPlayer _targter) {
            // The copy shares the same WinBuffData and maker and starts its round count at 0
            // through the constructor's Reset.
            return new ZhongDuBuff(this.mWinBuffData, this.mMaker, _targter);
        }
    }
}
