using System.Collections.Generic;
using DraviLix;
using Xunit;
using static Game;

public class Progression7Tests
{
    // LevelData: the town; the arena, the PK server's live dekaron map (its fights on combat map 2). NpcData: the town's
    // steward; the arena's chests (award, subtype livedekaron: chapter levels 10051, 10052 give AwardData 900101, 100 gold).
    const int Town = 1, Arena = 51, ArenaFight = 2, Steward = 162, Chest = 174, OtherChest = 175, OtherChestLevel = 10052;

    /// <summary>The steward's PK server function.</summary>
    static void ToArena()
    {
        ChooseNpcFun(Npc(Steward), NpcFunType.serverpvp);
        Assert.True(Game.Until(() => OnMap(Arena), 20000), "on the arena");
    }

    static void ToArena(OtherPlayer other) { Progression6Tests.ToArena(other); }

    static void BackToTown() { Progression6Tests.BackToTown(); }

    [Fact]
    public void OnTheArenaAChestOpensAfterItsBarAndTheOthersLearnWhoOpensIt()
    {
        Game.ToTown();
        try
        {
            ToArena();
            using (OtherPlayer other = new OtherPlayer(7701, "Picker7"))
            {
                ToArena(other);
                int gold = MyTeamInfo.Instance.gold;
                // The master walks to the chest: its arrival asks to open it, the server starts the bar (TaskProgressData 3).
                WalkToNpc(Chest);
                Assert.Equal(MyTeamInfo.Instance.id.ToString(), other.Expect("sPickBoxPlayer")[1]);
                Assert.True(Game.Until(() => MyTeamInfo.Instance.gold == gold + 100, 20000), "the chest's award after its bar");
            }
        }
        finally
        {
            BackToTown();
        }
    }

    [Fact]
    public void AChallengeBreaksAChestsOpeningAndAnOpenChestStaysShut()
    {
        Game.ToTown();
        try
        {
            ToArena();
            using (OtherPlayer holder = new OtherPlayer(7702, "Holder7"))
            using (OtherPlayer grabber = new OtherPlayer(7703, "Grabber7"))
            {
                ToArena(holder);
                ToArena(grabber);
                LevelChallengeReq open = new LevelChallengeReq { levelid = OtherChestLevel, type = 25 };
                for (int round = 0; round < 2; round++)
                {
                    holder.net.SendMsgToServer(open);
                    Assert.Equal(OtherChest.ToString(), holder.Expect("sStartOpenBox")[1]);
                    Assert.Equal(holder.id.ToString(), grabber.Expect("sPickBoxPlayer")[1]);
                    // The master is asked whether to challenge the opener; it lets him be.
                    Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null
                        && Game.Do("show ComfirmWindow").Contains("Holder7 is opening a chest")), "the notice");
                    Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickCancel"));
                    if (round == 1) break;
                    // The grabber's challenge breaks the opening: its bar, done after, gives nothing (the chest opens again).
                    grabber.net.SendMsgToServer(new CrossChallengeReq { idActor = holder.id, levelid = ArenaFight });
                    long combat = long.Parse(grabber.Expect("sCombatStart")[2]);
                    grabber.net.SendMsgToServer(new WinCombatStartReq { combatid = combat });
                    grabber.net.SendMsgToServer(new CombatGiveUpReq { combatid = combat });
                    Assert.Equal("1", grabber.Expect("sCombatGiveUp")[2]);
                    holder.net.SendMsgToServer(new TaskProgressReq { progressid = 3 });
                }
                holder.net.SendMsgToServer(new TaskProgressReq { progressid = 3 });
                holder.Expect("sUserAttr gold");
                // Open, the chest is nobody's any more: no one is told of a new opener.
                grabber.net.SendMsgToServer(open);
                Game.Frames(100);
                Assert.Null(Game.Open<ComfirmWindow>());
            }
        }
        finally
        {
            BackToTown();
        }
    }
}
