using System;
using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// 爆炸技能 (bomb items): a fixed damage, the skill's gudingshanghai (at least 1), on each
    /// living target, with no dodge, crit or defence.
    /// </summary>
    public class BoomSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.BoomSkill; }
        }

        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            List<WinDamage> damageList = new List<WinDamage>();
            foreach (WinPlayer target in _targetlist)
            {
                if (target.isDie)
                {
                    continue;
                }
                WinDamage damage = new WinDamage(target.id, DamageType.gongji, DamageTriggle.none);
                damage.value = Math.Max(1, GetAttributeValue(WinAttributeType.gudingshanghai));
                damageList.Add(damage);
            }
            return damageList;
        }
    }
}
