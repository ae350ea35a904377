/*
 * Periodic effect that drains the target's mp in proportion to its drunk attribute. It reports the
 * drain as one onlydamage entry with submp set.
 */
using System.Collections.Generic;

namespace DraviLix
{
    public class JiuZuiBuff : WinBuff
    {
        public JiuZuiBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter)
        {
        }

        public override List<WinDamage> OnBuffEffect()
        {
            WinDamage damage = new WinDamage(mTargeter.id, DamageType.onlydamage, DamageTriggle.none);
            long drunk = mTargeter.GetValue(WinAttributeType.drunk);
            // When drunk equals WinFormula.AttributeRate, all current mp is drained; smaller
            // shares truncate toward zero before the int cast.
            var submp = mTargeter.mp * drunk / WinFormula.AttributeRate;
            damage.submp = (int) submp;
            return new List<WinDamage>{damage};
        }
    }
}
