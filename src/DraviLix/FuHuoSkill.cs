using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// 复活技能：brings each dead target back with a share of its max hp (the skill's
    /// gudingshanghai per mille, at least 1); living targets are left alone.
    /// </summary>
    public class FuHuoSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.FuHuoSkill; }
        }

        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            List<WinDamage> damageList = new List<WinDamage>();
            foreach (WinPlayer target in _targetlist)
            {
                if (!target.isDie)
                {
                    continue;
                }
                WinDamage damage = WinFormula.GetTreatmentByRate(_player, target, this, _combat.random);
                damage.SetType(DamageType.fuhuo, DamageTriggle.none);
                damageList.Add(damage);
            }
            return damageList;
        }
    }
}
