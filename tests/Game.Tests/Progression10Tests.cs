using DraviLix;
using Xunit;
using static Game;

public class Progression10Tests
{
    // LevelData: the town; the PK server's king map (serviceMap king). NpcData 1027: the town's herald, whose function
    // (NpcFunData 1027, serverpvp) goes to the king fight (KingFightData 1: 3 rounds).
    const int Town = 1, King = 56, Herald = 1027;

    /// <summary>Another player's trip to the king map, as its client makes it.</summary>
    static void ToKing(OtherPlayer other)
    {
        other.ToPkServer(ServiceMapType.king);
        Assert.Equal(King.ToString(), other.Expect("sEnterMap")[1]);
    }

    [Fact]
    public void TheHeraldSendsToTheKingFightWhoseFightIsAwardedAndWhoseEndLeadsHome()
    {
        Game.ToTown();
        ChooseNpcFun(Npc(Herald), NpcFunType.serverpvp);
        try
        {
            Assert.True(Game.Until(() => OnMap(King), 20000), "on the king map");
            Assert.Equal("ok", Game.Do("click TownWindow/mTrRight/task/MasterPvpActivityUI(Clone).OnClickMatch"));   // the side panel's button
            Assert.True(Game.Until(() => Game.Open<PvpMatchingWindow>() != null), "matching window");
            KingFightInfo info = PvpActivityManager.Instance.GetCurKingFightInfo();
            Assert.Equal(CrossKingFightState.start, info.fightState);
            Assert.True(Game.Until(() => info.myList != null && info.myList.Count > 0), "my side");
            Assert.True(info.myList[0].isRole);
            Assert.Equal("Hero", info.myList[0].showName);
            using (OtherPlayer rival = new OtherPlayer(10001, "Pretender10"))
            {
                // A second one there starts the first round: the master, there first, against the newcomer's team.
                ToKing(rival);
                Assert.True(Game.Until(() => info.fightState == CrossKingFightState.fight && info.otherList.Count > 0), "round 1");
                Assert.Equal("Pretender10", info.otherList[0].showName);
                Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "the fight");
                Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
                Assert.True(Game.Until(() => OnMap(King) && (Game.Open<PvpCombatSuccessWindow>() != null || Game.Open<PvpCombatFailWindow>() != null),
                    40000), "the award, back on the king map");
                bool won = Game.Open<PvpCombatSuccessWindow>() != null;
                Assert.Equal("ok", Game.Do(won ? "click PvpCombatSuccessWindow.OnClickClose" : "click PvpCombatFailWindow.OnClickClose"));

                // Two were there, so one is left: the fight is over, as the matching window learns when it asks.
                Assert.Equal("ok", Game.Do("click TownWindow/mTrRight/task/MasterPvpActivityUI(Clone).OnClickMatch"));
                Assert.True(Game.Until(() => Game.Open<PvpMatchingWindow>() != null && info.fightState == CrossKingFightState.end), "the end");
                Assert.Equal(won ? CrossKingFightWinState.win : CrossKingFightWinState.lost, info.GetKfState(0).winState);
                Assert.Equal(1, info.curRound);
                Assert.Equal("ok", Game.Do("click PvpMatchingWindow.OnClickGoBack"));
                Assert.True(Game.Until(() => OnMap(Town), 40000), "back home");
            }
        }
        finally
        {
            Game.Until(() => OnMap(Town), 100);
        }
    }
}
