/*
 * Adds a plain gongji entry for each target to the added list, then one battle-wide entry that
 * carries every skill buff. The returned damage list is always empty, so all of this skill's
 * output goes through _addlist.
 */
using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// 全体技能：as GlobalMySkill, but the buffs go to the battle-wide buffs of both sides
    /// (GlobalType.All).
    /// </summary>
    public class GlobalAllSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.GlobalAllSkill; }
        }

        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            foreach (WinPlayer target in _targetlist)
            {
                _addlist.Add(new WinDamage(target.id, DamageType.gongji, DamageTriggle.none));
            }
            // The target id is GlobalType.All cast to long, which marks a global entry rather than
            // a player.
            WinDamage globalDamage = new WinDamage((long)GlobalType.All, DamageType.attackbuff, DamageTriggle.global);
            foreach (WinBuffData buff in buffList)
            {
                globalDamage.AddBuff(buff.buffID, buff.round, buff.addValue);
            }
            // A skill with no buffs adds no global entry.
            if (globalDamage.addBuffList.Count > 0)
            {
                _addlist.Add(globalDamage);
            }
            return new List<WinDamage>();
        }
    }
}
