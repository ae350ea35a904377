/*
 * Builds the base skill's hits first. It then reads the user's ansharata once and rolls separately
 * for each hit that was not a dodge. A successful roll changes the hit's type but keeps its
 * original trigger.
 */
using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// 暗杀技能：a formula hit that, when it lands, kills outright with the chance of the user's
    /// ansharata per mille.
    /// </summary>
    public class AnShaSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.AnShaSkill; }
        }

        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            List<WinDamage> damageList = base.OnDamageList(_player, _combat, _targetlist, _addlist);
            // Read once per use. For example, a rate of 150 succeeds when the roll, drawn from 0
            // up to AttributeRate minus 1, is below 150.
            int rate = _player.GetValue(WinAttributeType.ansharata, this);
            foreach (WinDamage damage in damageList)
            {
                if (damage.damageType == DamageType.shanbi)
                {
                    continue;
                }
                WinPlayer target = _combat.FindPlayer(damage.targetid);
                // A target no longer found in the combat gets no roll.
                if (target != null && _combat.random.Next(WinFormula.AttributeRate) < rate)
                {
                    damage.SetType(DamageType.ansha, damage.damageTriggle);
                    // Uses the target's hp at the moment of the roll, so the damage equals exactly
                    // what the target has left.
                    damage.value = target.hp;
                }
            }
            return damageList;
        }
    }
}
