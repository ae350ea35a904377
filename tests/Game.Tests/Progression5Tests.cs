using System;
using System.Collections.Generic;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

public class Progression5Tests
{
    /// <summary>The arena window, open with its 15 challengers listed.</summary>
    static void OpenArena()
    {
        if (Game.Open<ArenaWindow>() != null)
            UIManager.Instance.CloseWindow<ArenaWindow>();
        ActivityManager.Instance.ArenaWorldRefreshCD = 0;
        UIManager.Instance.OpenWindow<ArenaWindow>();
        Assert.True(Game.Until(() => Game.Open<ArenaWindow>() != null && ActivityManager.Instance.ArenaWorldRefreshCD > 0), "challengers listed");
    }

    [Fact]
    public void BeatAnArenaGroupsFiveChallengersThenOpenItsBox()
    {
        Game.ToTown();
        OpenArena();
        int gold = MyTeamInfo.Instance.gold;
        List<TeamInfo> group = ArenaManager.Instance.GetBattleTeamList(2);     // the copper box's five
        Assert.False(ArenaManager.Instance.CanGetBox(2));
        for (int i = 0; i < 5; i++)
        {
            // The group's first item is its first challenger not fought yet.
            TeamInfo foe = Game.Open<ArenaWindow>().transform.Find("mTrTeam3/ArenaTeamItemUI(Clone)").GetComponent<ArenaTeamItemUI>().TeamInfo;
            Assert.False(ArenaManager.Instance.HasFight(foe.id));
            Assert.Equal("ok", Game.Do("click ArenaWindow/mTrTeam3/ArenaTeamItemUI(Clone).OnClickTeam"));
            Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "arena battle");
            Assert.Equal(WinBattleType.arena, CombatStage.Instance.battleType);
            Assert.Equal(WinCombatCamp.Enemy, CombatStage.Instance.FindWinCtrl(foe.id * 1000).winPlayer.camp);
            Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
            BackInTown();
            OpenArena();
            Assert.True(ArenaManager.Instance.HasFight(foe.id));
        }

        // The reports: one a fight; the first wins of the day paid LevelUpData gold 50 × arenaGold 10 / 10 each.
        List<ArenaHistoryInfo> history = null;
        Action<List<ArenaHistoryInfo>> seen = l => history = l;
        ArenaManager.Instance.actionHistoryInfoUpdate += seen;
        Assert.Equal("ok", Game.Do("click ArenaWindow.OnClickHistory"));
        Assert.True(Game.Until(() => history != null), "reports");
        ArenaManager.Instance.actionHistoryInfoUpdate -= seen;
        Assert.True(history.Count >= 5);
        Assert.True(group.TrueForAll(t => ArenaManager.Instance.HasFight(t.id)));
        int wins = history.GetRange(0, 5).FindAll(h => h.isWin).Count;
        Assert.False(Game.Open<ArenaHistoryWindow>().mTrEmpty.gameObject.activeSelf);
        Assert.Equal("ok", Game.Do("click ArenaHistoryWindow.OnClickClose"));
        Assert.Equal(gold + 50 * wins, MyTeamInfo.Instance.gold);

        // The copper box has no delay: it opens at once with its award (AwardData 900101: 100 gold).
        Assert.True(ArenaManager.Instance.CanGetBox(2));
        Assert.Equal("ok", Game.Do("click ArenaWindow.OnClickGetBox mListGetBoxListener"));
        Assert.True(Game.Until(() => ArenaManager.Instance.HasGetAwardBox(2)), "box opened");
        Assert.Equal(gold + 50 * wins + 100, MyTeamInfo.Instance.gold);
        Assert.Equal("ok", Game.Do("click ArenaWindow.OnClickGetBox mListGetBoxListener"));   // once only: a notice
        Assert.True(Game.Until(() => Game.Open<NoticeWindow>() != null), "already opened");

        // A refresh (confirmed; refreshMallMoney 0) brings new challengers and shuts the boxes again.
        Assert.Equal("ok", Game.Do("click ArenaWindow.OnClickRefresh"));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "refresh?");
        ActivityManager.Instance.ArenaWorldRefreshCD = 0;
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => ActivityManager.Instance.ArenaWorldRefreshCD > 0), "new challengers");
        Assert.False(ArenaManager.Instance.HasGetAwardBox(2));
        Assert.True(ArenaManager.Instance.GetBattleTeamList(2).TrueForAll(t => !ArenaManager.Instance.HasFight(t.id)));
        Assert.Equal("ok", Game.Do("click ArenaWindow.OnClickClose"));
    }

    /// <summary>An arena battle of another player straight through the protocol, played out by the server.</summary>
    static string[] ArenaFight(OtherPlayer _p, long _foe)
    {
        _p.net.SendMsgToServer(new ArenaChallengeReq { id = _foe, sceneid = 2 });
        long combat = long.Parse(_p.Expect("sCombatStart")[2]);
        _p.net.SendMsgToServer(new WinCombatStartReq { combatid = combat });
        for (int i = 0; i < 21; i++)        // start, then a command phase and a play for each of the 10 turns at most
            _p.net.SendMsgToServer(new CombatOverTurnReq { combatid = combat });
        return _p.Expect("sCombatResult");
    }

    /// <summary>sArenaQuery fields: [1] box states, [3] the teams.</summary>
    static string[] ArenaQuery(OtherPlayer _p)
    {
        _p.net.SendMsgToServer(new ArenaQueryReq());
        return _p.Expect("sArenaQuery");
    }

    [Fact]
    public void ArenaChallengersAreFoughtOnceAndABoxWaitsOutItsDelayUnlessPaidFor()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(7501, "Contender"))
        {
            ArenaQueryAck arena = new ArenaQueryAck();
            arena.OnDeserialize(ArenaQuery(other)[1..]);
            List<ServerArenaTeam> teams = arena.GetTeamList();
            Assert.Equal(15, teams.Count);
            Assert.Equal("0,0,0", arena.state);
            Assert.Contains(teams, t => t.id > 0 && t.id != other.id);   // roles, then robots (ids below 0)

            // The silver box's group (5-9): each fought once; a second challenge or one of no listed player starts nothing.
            for (int i = 5; i < 10; i++)
                ArenaFight(other, teams[i].id);
            other.net.SendMsgToServer(new ArenaChallengeReq { id = teams[5].id, sceneid = 2 });
            other.net.SendMsgToServer(new ArenaChallengeReq { id = 424242, sceneid = 2 });
            arena.OnDeserialize(ArenaQuery(other)[1..]);
            Assert.True(arena.GetTeamList().GetRange(5, 5).TrueForAll(t => t.hasFight == 1));
            Assert.False(arena.GetTeamList()[0].hasFight == 1);

            // Its box waits out ArenaAwardData 2's 20 minutes: opening it now is refused; the delay ends at once for
            // (20 min / oneTime 10) × needMoney 3 = 6 money (the start kit gave 100), and then the box opens.
            Assert.InRange(int.Parse(arena.state.Split(',')[1]), 1190, 1200);
            other.net.SendMsgToServer(new ArenaAwardBoxReq { idx = 1 });
            other.net.SendMsgToServer(new ArenaAwardBoxReq { idx = 0 });    // the gold box's group is not fought
            other.net.SendMsgToServer(new ArenaKillBoxDelayReq { boxID = 0 });  // nor has it a delay
            other.net.SendMsgToServer(new ArenaKillBoxDelayReq { boxID = 1 });
            Assert.Equal("1", other.Expect("sArenaKillBoxDelay")[1]);
            other.net.SendMsgToServer(new ArenaAwardBoxReq { idx = 1 });
            Assert.Equal("0,1,0", other.Expect("sArenaBoxState")[1]);

            // A refresh (refreshMallMoney 0) lists new challengers, none fought, every box shut.
            other.net.SendMsgToServer(new ArenaRefreshReq());
            arena.OnDeserialize(other.Expect("sArenaQuery")[1..]);
            Assert.Equal("0,0,0", arena.state);
            Assert.True(arena.GetTeamList().TrueForAll(t => t.hasFight == 0));
        }
    }

    [Fact]
    public void AcceptAChallengeAndFightTheDuel()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(7502, "Duelist2"))
        {
            // A duel nobody asked for is refused.
            MainGame.Instance.StartCombat(other.id);
            Game.Frames(100);
            Assert.Null(CombatStage.Instance);

            other.net.SendMsgToServer(new ChallengeReq { id = MyTeamInfo.Instance.id });
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "challenge asked");
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
            Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "duel");
            Assert.Null(PKManager.Instance.pkMsg);
            Assert.Equal(WinBattleType.pvp, CombatStage.Instance.battleType);
            Assert.Equal(WinCombatCamp.Enemy, CombatStage.Instance.FindWinCtrl(other.id * 1000).winPlayer.camp);
            Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
            BackInTown();

            // The challenge was used up: the same answer again starts nothing.
            MainGame.Instance.StartCombat(other.id);
            Game.Frames(100);
            Assert.Null(CombatStage.Instance);
        }
    }

    [Fact]
    public void MatchAPvpOneOnOneThenClaimItsFightReward()
    {
        Game.ToTown();
        PvpActivityInfo info = PvpActivityManager.Instance.FindPvpActivityInfo(PvpActivityType.pvp1v1);
        int gold = MyTeamInfo.Instance.gold;
        using (OtherPlayer other = new OtherPlayer(7503, "OneOnOne"))
        {
            UIManager.Instance.OpenWindowByParamList<PvpActivityWindow>(new List<object> { (int)PvpActivityType.pvp1v1 });
            Assert.True(Game.Until(() => Game.Open<PvpActivityWindow>() != null), "pvp window");
            Assert.Equal("ok", Game.Do("click PvpActivityWindow.OnClickGetAward award/node0/icon"));   // no fight yet
            Assert.True(Game.Until(() => Game.Open<NoticeWindow>() != null), "not reached");

            other.net.SendMsgToServer(new PVPStartMatchReq { npvpType = 1, start = 1 });
            Assert.Equal("1", other.Expect("sPvpMatchStart")[1]);
            Assert.Equal("ok", Game.Do("click PvpActivityWindow.OnClickMatch"));
            Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "matched");
            Assert.Equal(WinBattleType.pvp, CombatStage.Instance.battleType);
            Assert.Equal(WinCombatCamp.Enemy, CombatStage.Instance.FindWinCtrl(other.id * 1000).winPlayer.camp);
            Assert.Equal("0", other.Expect("sPvpMatchStart")[1]);
            Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
            BackInTown();

            // Both sides' records count the fight; the winner's score rose by 20.
            Assert.True(Game.Until(() => info.combatCount == 1), "record");
            Assert.Equal("OneOnOne", info.historyList[0].name);
            string[] theirs = other.Expect("sPvpCombatResult");
            Assert.Equal("Hero", theirs[3]);
            Assert.Equal(info.historyList[0].success ? "0" : "1", theirs[5]);
            Assert.Equal(info.historyList[0].success ? 20 : 0, info.score);
            Assert.Equal(info.historyList[0].success ? 1 : 0, info.winCount);

            // The first chest (PVPAwardData 101: one fight) once: AwardData 900101, 100 gold.
            if (Game.Open<PvpActivityWindow>() == null)
                UIManager.Instance.OpenWindowByParamList<PvpActivityWindow>(new List<object> { (int)PvpActivityType.pvp1v1 });
            Assert.True(Game.Until(() => Game.Open<PvpActivityWindow>() != null), "pvp window again");
            Assert.True(info.CanGetAward(1) && !info.HasGetAward(1));
            Assert.Equal("ok", Game.Do("click PvpActivityWindow.OnClickGetAward award/node0/icon"));
            Assert.True(Game.Until(() => info.HasGetAward(1)), "claimed");
            Assert.True(Game.Until(() => MyTeamInfo.Instance.gold == gold + 100), "award");
            NetworkManager.Instance.SendMsgToServer(new PVPAwardGetReq { npvpType = 1, idx = 1 });   // again, and
            NetworkManager.Instance.SendMsgToServer(new PVPAwardGetReq { npvpType = 1, idx = 3 });   // five fights: refused
            Assert.Equal("ok", Game.Do("click PvpActivityWindow.OnClickClose"));
            Game.Frames(50);
            Assert.Equal(gold + 100, MyTeamInfo.Instance.gold);
            Assert.False(info.HasGetAward(3));
        }
    }

    static int AwardGold(int _award) { return LoaderManager.Instance.GetConfigData<AwardData>(_award).gold; }

    [Fact]
    public void ColosseumBonusFormationFightEggAndReports()
    {
        Game.ToTown();
        ColosseumManager pa = ColosseumManager.Instance;
        List<long> had = MyTeamInfo.Instance.GetPartnerList(p => true).ConvertAll(p => p.id);
        while (MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define).Count < 2)      // pets of its own, released at the end
        {
            int count = MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define).Count;
            NetworkManager.Instance.SendMsgToServer(new PetExchangeReq { configid = 1001, count = 1 });
            Assert.True(Game.Until(() => MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define).Count > count), "a pet");
        }
        ColosseumPosInfo foe = null;
        Action<ColosseumPlayerInfo, List<ColosseumPosInfo>> seenList = (p, l) => foe = foe ?? l[0];
        pa.actionPlayerUpdate += seenList;
        UIManager.Instance.OpenWindow<ColosseumWindow>();
        Assert.True(Game.Until(() => Game.Open<ColosseumWindow>() != null && foe != null && pa.GetDailyBonusAck() != null), "colosseum");
        pa.actionPlayerUpdate -= seenList;
        ColosseumPlayerInfo me = pa.GetPlayerInfo();
        Assert.Equal(pa.GetPlayerInfo().group, pa.GetDailyBonusAck().group);     // today's bonus waits

        // The daily bonus: PitData's daily_bonus of the player's group, once.
        int gold = MyTeamInfo.Instance.gold;
        Assert.Equal("ok", Game.Do("click ColosseumWindow.OnClickAwardAward"));
        Assert.True(Game.Until(() => pa.GetDailyBonusAck().group == 0), "bonus claimed");
        Assert.Equal(gold + AwardGold(LoaderManager.Instance.GetConfigData<PitData>(me.group).daily_bonus), MyTeamInfo.Instance.gold);

        // The formation: the two strongest pets (PitFightNumData: 2 at level 1), saved on close.
        List<FormPosInfo> form = null;
        Action<List<FormPosInfo>> seenForm = l => form = l;
        pa.actionFromUpdate += seenForm;
        Assert.Equal("ok", Game.Do("click ColosseumWindow.OnClickForm"));
        Assert.True(Game.Until(() => Game.Open<FormWindow>() != null && form != null), "formation");
        form = null;
        Assert.Equal("ok", Game.Do("click FormWindow.OnClickAuto"));
        Assert.Equal("ok", Game.Do("click FormWindow.OnClickClose"));
        Assert.True(Game.Until(() => form != null), "formation saved");
        pa.actionFromUpdate -= seenForm;
        Assert.Equal(2, form.Count);

        // A fight with the first place listed above: two pets beat the robot's one, the player takes its place, an egg is laid.
        Assert.True(foe.rank < me.rank);
        Assert.Equal("ok", Game.Do("click ColosseumWindow/mScroll/itemPrefab0.OnClickHead"));
        Assert.True(Game.Until(() => Game.Open<ColosseumAlertWindow>() != null), "alert");
        Assert.Equal("ok", Game.Do("click ColosseumAlertWindow.OnClickFight"));
        Assert.True(Game.Until(() => pa.GetPABattleAck() != null && pa.GetPlayerInfo().rank == foe.rank), "won the place");
        Assert.Equal(me.rank, pa.GetOldPlayerInfo().rank);
        PAEggsInfo egg = pa.GetEggs().Find(e => e.id == pa.GetPABattleAck().eggId);
        Assert.Equal(2, egg.status);

        // The egg: hatched (confirmed), hurried for money, then opened for its PitEggData award.
        int slot = pa.GetEggs().IndexOf(egg);
        string eggUI = "ColosseumWindow/mListAwardUI" + (slot == 0 ? "" : slot.ToString()) + ".OnClickEgg";
        Assert.Equal("ok", Game.Do("click " + eggUI));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "hatch?");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => pa.GetEggs()[slot].status == 3), "hatching");
        int money = MyTeamInfo.Instance.money;
        PitEggData kind = LoaderManager.Instance.GetConfigData<PitEggData>(egg.quality);
        Assert.True(money >= kind.cost, "money to hurry the egg");
        Assert.Equal("ok", Game.Do("click " + eggUI));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "hurry?");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => pa.GetEggs()[slot].status == 4), "hatched");
        Assert.Equal(money - kind.cost, MyTeamInfo.Instance.money);       // a started time/cost seconds: cost units
        gold = MyTeamInfo.Instance.gold;
        Assert.Equal("ok", Game.Do("click " + eggUI));
        Assert.True(Game.Until(() => pa.GetEggs()[slot].status == 1), "opened");
        Assert.Equal(gold + AwardGold(kind.awardID), MyTeamInfo.Instance.gold);

        // The reports: this fight, against the place taken, with the record a replay plays.
        List<HistoryInfo> history = null;
        Action<List<HistoryInfo>> seenHistory = l => history = l;
        pa.actionHistoryInfoUpdate += seenHistory;
        Assert.Equal("ok", Game.Do("click ColosseumWindow.OnClickHistory"));
        Assert.True(Game.Until(() => history != null), "reports");
        pa.actionHistoryInfoUpdate -= seenHistory;
        HistoryInfo last = history[history.Count - 1];
        Assert.Equal(foe.roleId, last.enemy_id);
        Assert.Equal(foe.rank, last.rank_pos);
        Assert.True(last.battle_record_id > 0);
        Assert.Equal("ok", Game.Do("click ColosseumHistoryWindow.OnClickClose"));
        Assert.Equal("ok", Game.Do("click ColosseumWindow.OnClickClose"));
        foreach (PartnerInfo p in MyTeamInfo.Instance.GetPartnerList(p => !had.Contains(p.id)))
            NetworkManager.Instance.SendMsgToServer(new PetDisbandReq { type = 1, petid = p.id.ToString() });
        Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerList(p => !had.Contains(p.id)).Count == 0), "pets released");
    }

    [Fact]
    public void ColosseumFightsNeedAFormationOfOwnPetsAndAListedFoe()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(7504, "Tamer"))
        {
            other.net.SendMsgToServer(new PAQueryReq());
            PAQueryAck pa = new PAQueryAck();
            pa.OnDeserialize(other.Expect("sPAQuery")[1..]);
            int rank = pa.playerInfo.rank;
            long listed = pa.players[pa.players.Count - 1].roleId;
            Assert.Equal(pa.playerInfo.group + " " + rank, string.Join(" ", other.Expect("sPADailyBonus")[1..]));

            // No formation yet; a partner of another role, or one pet on two places, is refused.
            other.net.SendMsgToServer(new PABattleReq { enemy_player_id = listed });
            other.net.SendMsgToServer(new MatrixSetReq { type = 1, first = "0,1," + MyTeamInfo.Instance.id * 1000 + " 0 0" });
            other.net.SendMsgToServer(new MatrixSetReq { type = 1, first = "0,1," + other.id * 1000 + ";1,1," + other.id * 1000 + " 0 0" });
            other.net.SendMsgToServer(new MatrixQueryReq { type = 1 });
            Assert.Equal("0", other.Expect("sMatrixQuery")[2]);
            other.net.SendMsgToServer(new MatrixSetReq { type = 1, first = "4,1," + other.id * 1000 + " 0 0" });
            Assert.Equal("4,1," + other.id * 1000, other.Expect("sMatrixQuery")[2]);

            // The ladder's top robot is not listed for a newcomer: refused; the place list is what may be fought.
            other.net.SendMsgToServer(new PABattleReq { enemy_player_id = 1 });
            other.net.SendMsgToServer(new PAQueryReq());
            pa.OnDeserialize(other.Expect("sPAQuery")[1..]);
            Assert.Equal(rank, pa.playerInfo.rank);
            other.Expect("sPADailyBonus");
            other.net.SendMsgToServer(new PABattleReq { enemy_player_id = listed });
            other.Expect("sPABattle");
            other.Expect("sPADailyBonus");

            // One daily bonus a day; an egg that was never laid cannot hatch.
            other.net.SendMsgToServer(new PADailyBonusReq());
            Assert.Equal("0", other.Expect("sPADailyBonus")[1]);
            other.net.SendMsgToServer(new PADailyBonusReq());
            other.net.SendMsgToServer(new PAHatchEggReq { eggId = 999 });
            other.net.SendMsgToServer(new PAQueryReq());
            other.Expect("sPAQuery");
            Assert.Equal("0", other.Expect("sPADailyBonus")[1]);
        }
    }
}
