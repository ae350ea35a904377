using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// 暴击技能：a formula hit that, when it lands, is a critical (DamageType.benji) multiplied by
    /// the user's bengjibeishu (1, or no value, leaves it unchanged).
    /// </summary>
    public class BenJiSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.BenJiSkill; }
        }

        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            List<WinDamage> damageList = base.OnDamageList(_player, _combat, _targetlist, _addlist);
            int multiple = _player.GetValue(WinAttributeType.bengjibeishu, this);
            foreach (WinDamage damage in damageList)
            {
                if (damage.damageType == DamageType.shanbi)
                {
                    continue;
                }
                damage.SetType(DamageType.benji, damage.damageTriggle);
                if (multiple > 1)
                {
                    damage.value *= multiple;
                }
            }
            return damageList;
        }
    }
}
