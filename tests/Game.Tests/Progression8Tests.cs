using System;
using System.Collections.Generic;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

public class Progression8Tests
{
    // LevelData: the town, the hard tower's floors (copyMap hard). NpcData: the town's steward, the hard floors' guards.
    const int Town = 1, HardFloor1 = 88, Steward = 162, HardGuard1 = 188;
    // The server's clock on a Tuesday and on a Wednesday (noon, UTC).
    static readonly long Tuesday = new DateTimeOffset(2026, 12, 15, 12, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds();
    static readonly long Wednesday = Tuesday + GameTime.daySecond;

    static readonly string[] ClockFields = { "mbSynced", "mSyncServerMilliTime", "mSyncRealTime" };
    static readonly object[] Clock = Array.ConvertAll(ClockFields, f => Field(f).GetValue(null));
    static System.Reflection.FieldInfo Field(string name)
    {
        return typeof(GameTime).GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
    }

    /// <summary>The server's clock back as it was before the test's sync; the master back in the town.</summary>
    static void BackToTown()
    {
        for (int i = 0; i < ClockFields.Length; i++) Field(ClockFields[i]).SetValue(null, Clock[i]);
        if (Game.Open<NoticeWindow>() != null) UIManager.Instance.CloseWindow<NoticeWindow>();
        if (Game.Until(() => OnMap(Town), 100)) return;
        Game.Until(() => MainGame.Instance.curstage is TownStage, 20000);
        MainGame.Instance.OnBackTown();
        Game.Until(() => OnMap(Town), 20000);
    }

    [Fact]
    public void TheHardTowerOpensOnWednesdaysAndIsClimbedOnItsOwnFloors()
    {
        Game.ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        try
        {
            GameTime.SyncServerTime(Tuesday);
            ChooseNpcFun(Npc(Steward), NpcFunType.climbTower_entrance_hard);
            Assert.True(Game.Until(() => Game.Open<NoticeWindow>() != null && Game.Do("show NoticeWindow").Contains("Wednesdays")), "shut");
            UIManager.Instance.CloseWindow<NoticeWindow>();
            Assert.True(OnMap(Town));

            // TowerSetData: the hard floors 1 and 2 are maps 88 and 89 (copyMap hard), each with its guard (NpcData 188, 189).
            GameTime.SyncServerTime(Wednesday);
            ChooseNpcFun(Npc(Steward), NpcFunType.climbTower_entrance_hard);
            for (int floor = 1; floor <= 2; floor++)
            {
                Assert.True(Game.Until(() => OnMap(HardFloor1 - 1 + floor) && ClimbTowerManager.Instance.curTowerNum == floor
                    && team.GetTeamAttribute(TeamAttribute.tower_level_hard) == floor, 40000), "hard floor " + floor);
                Assert.Equal((int)ClimbTowerMode.hard, team.GetTeamAttribute(TeamAttribute.tower_type));
                Assert.Equal(0, team.tower_level);
                ChooseNpcFun(Npc(HardGuard1 - 1 + floor), NpcFunType.climbTower_guard);
                Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "the fight");
                Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
            }
            Assert.True(Game.Until(() => OnMap(Town) && ClimbTowerManager.Instance.curTowerNum == 0, 40000), "out after hardLevelCnt floors");
            Assert.Equal(0, team.GetTeamAttribute(TeamAttribute.tower_type));
        }
        finally
        {
            BackToTown();
        }
    }

    [Fact]
    public void EachMembersConfirmShowsInTheVoteBeforeTheTeamGoesUpTheHardTower()
    {
        Game.ToTown();
        long me = MyTeamInfo.Instance.id;
        ClimbTowerManager tower = ClimbTowerManager.Instance;
        using (OtherPlayer mate = new OtherPlayer(6801, "Climber8"))
        {
            TeamWith(mate);
            try
            {
                GameTime.SyncServerTime(Wednesday);
                ChooseNpcFun(Npc(Steward), NpcFunType.climbTower_entrance_hard);
                Assert.Equal(((int)TeamPlayerConfirmType.tower_hard).ToString(), mate.Expect("sTeamVote")[1]);
                // The leader agrees as the window opens: its own confirm comes back, the button goes grey.
                Assert.True(Game.Until(() => Game.Open<ClimbTowerConfirmWindow>() != null && tower.isTeamReady(me)), "the leader's confirm");
                Assert.False(Game.Open<ClimbTowerConfirmWindow>().mTrConfirmBtn.GetComponent<BoxCollider>().enabled);
                Assert.False(tower.isTeamReady(mate.id));
                Assert.Equal(me.ToString(), mate.Expect("sTeamVoteConfirm")[1]);

                mate.net.SendMsgToServer(new ConfirmEnterTowerReq());
                Assert.True(Game.Until(() => tower.isTeamReady(mate.id)), "the mate's confirm");
                Assert.True(Game.Until(() => OnMap(HardFloor1) && tower.curTowerNum == 1, 20000), "the team on hard floor 1");
                Assert.Equal(mate.id.ToString(), mate.Expect("sTeamVoteConfirm")[1]);
                Assert.Equal(HardFloor1.ToString(), mate.Expect("sEnterMap")[1]);
            }
            finally
            {
                NetworkManager.Instance.SendMsgToServer(new TeamChargeLeadReq { id = 0 });
                Game.Until(() => MyTeamInfo.Instance.teamid == 0);
                if (Game.Open<ClimbTowerConfirmWindow>() != null) UIManager.Instance.CloseWindow<ClimbTowerConfirmWindow>();
                BackToTown();
            }
            Assert.True(Game.Until(() => tower.curTowerNum == 0), "leaving its floor left the hard tower");
        }
    }
}
