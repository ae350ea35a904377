/*
 * A one-shot buff for non-magic (or skill-less) baoji or gongji damage. On the first such hit from
 * a non-null attacker, it zeroes the hit. It returns a fanshang entry for the attacker sized by
 * addValue relative to AttributeRate, after which CanRemove reports true.
 */
using System;
using System.Collections.Generic;

namespace DraviLix
{
    public class RenJiaBuff : WinBuff
        {
            /// <summary>
            /// Firing counter, 0 before use and 1 after.
            /// </summary>
            int mCount;
            public RenJiaBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter)
            {
                mCount = 0;
            }

            public override bool CanRemove()
            {
                return mCount > 0;
            }

            public override List<WinDamage> OnTransAttackDamage(WinPlayer _attacker, WinCombat _combat, WinSkill _winskill, WinDamage _damage)
            {
                if (mCount == 0 && _attacker != null)
                {
                    if (_winskill == null || _winskill.isMagic == false)
                    {
                        // There is no positive-value check here. A hit of 0 still fires, reflects
                        // Math.Max(1, 0) = 1, and uses up the buff.
                        if (_damage.damageType == DamageType.baoji || _damage.damageType == DamageType.gongji)
                        {
                            List<WinDamage> arr = new List<WinDamage>();
                            mCount++;
                            WinDamage fanshang = new WinDamage(_attacker.id, DamageType.fanshang, _damage.damageTriggle);
                            // Scaled in long to avoid int overflow. For example, 800 with addValue
                            // equal to AttributeRate reflects 800.
                            fanshang.value = (int)Math.Max(1L,  (long)_damage.value * addValue / WinFormula.AttributeRate);
                            arr.Add(fanshang);
                            // Must follow the reflection calculation, which reads the original
                            // value.
                            _damage.value = 0;
                            return arr;
                        }
                    }
                }
                return null;
            }
        }
}
