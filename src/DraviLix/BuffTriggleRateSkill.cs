/*
 * After the base skill builds its hits, each skill buff gets a second chance on hits that landed.
 * Hits on missing targets, shanbi hits and fanji-triggered hits are skipped. Buffs already on a
 * hit are left alone. Any other buff needs the user's buffrigglerate roll to pass, plus a
 * resistance roll when the buff has a resistance attribute.
 */
using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// buff效果增加概率技能：a formula hit whose buffs get a second chance, the user's
    /// buffrigglerate per mille (still against the target's resistance), when their own trigger
    /// rate missed.
    /// </summary>
    public class BuffTriggleRateSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.BuffTriggleRateSkill; }
        }

        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            List<WinDamage> damageList = base.OnDamageList(_player, _combat, _targetlist, _addlist);
            // Read once per use and shared by every hit and buff of this cast.
            int rate = _player.GetValue(WinAttributeType.buffrigglerate, this);
            foreach (WinDamage damage in damageList)
            {
                WinPlayer target = _combat.FindPlayer(damage.targetid);
                if (target == null || damage.damageType == DamageType.shanbi || damage.damageTriggle == DamageTriggle.fanji)
                {
                    continue;
                }
                foreach (WinBuffData data in buffList)
                {
                    // A buff the base hit already added is not added a second time.
                    if (damage.addBuffList.Exists((a) => a.buffid == data.buffID))
                    {
                        continue;
                    }
                    // Both rolls must pass. For example, rate 300 against a target resistance of
                    // 200 needs a first roll below 300 and a second roll of 200 or more. Buffs
                    // with no resistance attribute skip the second roll.
                    if (_combat.random.Next(WinFormula.AttributeRate) < rate
                        && (data.kangAttributeType == WinAttributeType.none
                            || _combat.random.Next(WinFormula.AttributeRate) >= target.GetValue(data.kangAttributeType)))
                    {
                        damage.AddBuff(data.buffID, data.round, data.addValue);
                    }
                }
            }
            return damageList;
        }
    }
}
