/*
 * A one-shot buff for the magic side. On the first magic (or skill-less) baoji or gongji damage
 * with a positive value, it retypes the hit as absorb. It then sets the value to a negative amount
 * scaled by the target's mabsorbrate, and CanRemove becomes true.
 */
using System;
using System.Collections.Generic;

namespace DraviLix
{
    public class MagicAbsorbBuff : WinBuff
        {
        /// <summary>
        /// Firing counter; the guard keeps it at 0 or 1.
        /// </summary>
        int mCount;
        public MagicAbsorbBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter)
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
                // A null skill qualifies here, just as in AbsorbBuff; otherwise only skills with
                // isMagic set count.
                if (_winskill == null || _winskill.isMagic == true)
                {
                    if (_damage.damageType == DamageType.baoji || _damage.damageType == DamageType.gongji)
                    {
                        // Non-positive values are skipped and leave the buff armed for a later
                        // hit.
                        if (_damage.value > 0)
                        {
                            mCount++;
                            _damage.SetType(DamageType.absorb, _damage.damageTriggle);
                            long rate = mTargeter.GetValue(WinAttributeType.mabsorbrate);
                            // For example, a value of 500 with mabsorbrate at half of
                            // AttributeRate gives -250. A product that truncates to 0 still yields
                            // -1.
                            _damage.value = -Math.Max(1, (int)(_damage.value * rate / WinFormula.AttributeRate));
                        }
                    }
                }
            }
            return null;
        }
    }
}
