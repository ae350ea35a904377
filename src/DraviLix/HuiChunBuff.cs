/*
 * Periodic effect that yields a single onlydamage entry for the buff target. Its negative value is
 * built from addValue, the maker's matk and the target's huifu attribute.
 */
using System.Collections.Generic;

namespace DraviLix {
    public class HuiChunBuff : WinBuff {
        public HuiChunBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter) {}

        public override List<WinDamage> OnBuffEffect() {
            var damage = new WinDamage(mTargeter.id, DamageType.onlydamage, DamageTriggle.none);
            long huichun = mTargeter.GetValue(WinAttributeType.huifu);
            // With no WinPlayer maker, matk is 0 and only the flat part of addValue counts.
            long matk = mMaker != null ? mMaker.GetValue(WinAttributeType.matk) : 0;
            // addValue packs two numbers: the quotient by BuffSpecRate is the scale factor, and
            // the remainder is a flat base.
            long rate1 = addValue / WinFormula.BuffSpecRate;
            long rate2 = addValue % WinFormula.BuffSpecRate;
            // The base plus half of matk is truncated to long. For example, rate2 100 and matk 301
            // give 250.5, then 250, before the huifu and rate1 scaling.
            damage.value =
                (int)(-(long)(rate2 + matk * 0.5) * huichun * 10L / WinFormula.AttributeRate * rate1 / WinFormula.AttributeRate);
            return new List<WinDamage> { damage };
        }
    }
}
