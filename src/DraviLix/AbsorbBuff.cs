/*
 * A one-shot buff that acts on the first qualifying damage passed to OnTransAttackDamage: a
 * non-magic (or skill-less) baoji or gongji hit. It retypes that hit as absorb and replaces its
 * value with a negative amount scaled by the target's absorbrate attribute. After that single use,
 * CanRemove reports true.
 */
using System;
using System.Collections.Generic;

namespace DraviLix
{
    public class AbsorbBuff : WinBuff
    {
        /// <summary>
        /// Firing counter; the mCount == 0 guard keeps it at 0 or 1.
        /// </summary>
        int mCount;
        public AbsorbBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter)
        {
            mCount = 0;
        }

        public override bool CanRemove()
        {
            return mCount > 0;
        }

        public override List<WinDamage> OnTransAttackDamage(WinPlayer _attacker, WinCombat _combat, WinSkill _winskill, WinDamage _damage)
        {
            if (mCount == 0)
            {
                if (_winskill == null || _winskill.isMagic == false)
                {
                    if (_damage.damageType == DamageType.baoji || _damage.damageType == DamageType.gongji)
                    {
                        mCount++;
                        _damage.SetType(DamageType.absorb, _damage.damageTriggle);
                        long rate = mTargeter.GetValue(WinAttributeType.absorbrate);
                        // The product is computed as long because rate is long. If rate equals
                        // WinFormula.AttributeRate, a value of 1000 becomes -1000. Math.Max keeps
                        // the result at -1 or lower even when the scaled amount truncates to 0.
                        _damage.value = -Math.Max(1, (int)(_damage.value * rate / WinFormula.AttributeRate));
                    }
                }
            }
            return null;
        }
    }
}
