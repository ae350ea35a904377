using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// 被动战斗技能：never used as a command; it only adds its attributes to its owner (through
    /// WinPlayer.passiveSkills).
    /// </summary>
    public class PassiveCombatSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.PassiveCombatSkill; }
        }

        public override List<WinDamage> GetDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _selectPlayers,
            WinCombat.CooperativeData _cooperdata)
        {
            return new List<WinDamage>();
        }
    }
}
