using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// 强化技能 (war cry): deals no damage; each living target may get the skill's buffs (each by
    /// its trigger rate, against the target's resistance) and loses the buffs the skill removes.
    /// </summary>
    public class ZhanHouSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.ZhanHouSkill; }
        }

        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            foreach (WinPlayer target in _targetlist)
            {
                if (target.isDie)
                {
                    continue;
                }
                WinDamage damage = new WinDamage(target.id, DamageType.attackbuff, DamageTriggle.none);
                WinFormula.TriggleBuffBySkill(damage, target, this, _combat.random);
                OnRemoveBuff(target, damage, _combat);
                _addlist.Add(damage);
            }
            return new List<WinDamage>();
        }
    }
}
