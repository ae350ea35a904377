using System;
using DraviLix;
using Xunit;
using static Game;

/// <summary>The hard tower, open on Wednesdays (the server's day) only.</summary>
public class Progression8Tests
{
    // LevelData: the town, the hard tower's floors (copyMap hard). NpcData: the town's steward, the hard floors' guards.
    const int Town = 1, HardFloor1 = 88, Steward = 162, HardGuard1 = 188;

    [Fact]
    public void TheHardTowerOpensOnWednesdaysAndIsClimbedOnItsOwnFloors()
    {
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        try
        {
            ChooseNpcFun(Npc(Steward), NpcFunType.climbTower_entrance_hard);
            if (GameTime.ServerDataTime.DayOfWeek != DayOfWeek.Wednesday)
            {
                Assert.True(Until(() => Open<NoticeWindow>() != null && Do("show NoticeWindow").Contains("Wednesdays")), "shut");
                Leave<NoticeWindow>();
                Assert.True(OnMap(Town));
                return;
            }
            // TowerSetData: the hard floors 1 and 2 are maps 88 and 89 (copyMap hard), each with its guard (NpcData 188, 189).
            for (int floor = 1; floor <= 2; floor++)
            {
                Assert.True(Until(() => OnMap(HardFloor1 - 1 + floor) && ClimbTowerManager.Instance.curTowerNum == floor
                    && team.GetTeamAttribute(TeamAttribute.tower_level_hard) == floor, 40000), "hard floor " + floor);
                Assert.Equal((int)ClimbTowerMode.hard, team.GetTeamAttribute(TeamAttribute.tower_type));
                ChooseNpcFun(Npc(HardGuard1 - 1 + floor), NpcFunType.climbTower_guard);
                Progression6Tests.FightItOut();
            }
            Assert.True(Until(() => OnMap(Town) && ClimbTowerManager.Instance.curTowerNum == 0, 40000), "out after hardLevelCnt floors");
            Assert.Equal(0, team.GetTeamAttribute(TeamAttribute.tower_type));
        }
        finally
        {
            Progression6Tests.BackToTown();
        }
    }
}
