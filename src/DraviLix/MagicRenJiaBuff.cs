/*
 * A one-shot buff for magic (or skill-less) baoji or gongji damage with a positive value. On the
 * first such hit from a known attacker, it cancels the hit to 0. It returns a fanshang entry aimed
 * at that attacker, sized by addValue relative to AttributeRate.
 */
using System;
using System.Collections.Generic;

namespace DraviLix
{
    public class MagicRenJiaBuff : WinBuff
    {
        int mCount;
        public MagicRenJiaBuff(WinBuffData _buffdata, WinBuffCtrl _maker, WinBuffCtrl _targeter) : base(_buffdata, _maker, _targeter)
        {
            mCount = 0;
        }

        public override bool CanRemove()
        {
            return mCount > 0;
        }

        public override List<WinDamage> OnTransAttackDamage(WinPlayer _attacker, WinCombat _combat, WinSkill _winskill, WinDamage _damage)
        {
            // The attacker must be non-null because the reflected entry is addressed to its id.
            if (mCount == 0 && _attacker != null)
            {
                if (_winskill == null || _winskill.isMagic == true)
                {
                    if (_damage.damageType == DamageType.baoji || _damage.damageType == DamageType.gongji)
                    {
                        if (_damage.value > 0)
                        {
                            List<WinDamage> arr = new List<WinDamage>();
                            mCount++;
                            WinDamage fanshang = new WinDamage(_attacker.id, DamageType.fanshang, _damage.damageTriggle);
                            // The long cast keeps value times addValue from overflowing int. For
                            // example, 1000 with addValue at half of AttributeRate reflects 500,
                            // and the minimum is 1.
                            fanshang.value = (int) Math.Max(1L,  (long)_damage.value * addValue / WinFormula.AttributeRate);
                            arr.Add(fanshang);
                            // The reflection is computed before this zeroing. In the other order,
                            // it would always be Math.Max(1, 0) = 1.
                            _damage.value = 0;
                            // The only non-null return; it holds just the reflected entry.
                            return arr;
                        }
                    }
                }
            }
            return null;
        }
    }
}
