using System;
using System.Collections.Generic;
using System.Linq;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

public class Progression5Tests
{
    /// <summary>The arena window from the activity list, open with its 15 challengers listed.</summary>
    static void OpenArena()
    {
        Leave<ArenaWindow>();
        Leave<ActivityWindow>();
        Activity(LivenessActivityType.activity_arena);
        Assert.True(Until(() => Open<ArenaWindow>() != null && ActivityManager.Instance.ArenaWorldRefreshCD > 0), "challengers listed");
    }

    [Fact]
    public void BeatAnArenaGroupsFiveChallengersThenOpenItsBox()
    {
        Game.ToTown();
        OpenArena();
        int gold = MyTeamInfo.Instance.gold;
        List<TeamInfo> group = ArenaManager.Instance.GetBattleTeamList(2);     // the copper box's five
        Assert.False(ArenaManager.Instance.CanGetBox(2));
        List<bool> shown = new List<bool>();   // each fight's end as the battle showed it, the last first (as the reports)
        int paid = 0;                          // a win pays the level's LevelUpData gold (50 a level) × arenaGold 10 / 10
        for (int i = 0; i < 5; i++)
        {
            int level = MyTeamInfo.Instance.level;   // the level the fight is fought at (a win's exp may raise it)
            // The group's first item is its first challenger not fought yet.
            TeamInfo foe = Game.Open<ArenaWindow>().transform.Find("mTrTeam3/ArenaTeamItemUI(Clone)").GetComponent<ArenaTeamItemUI>().TeamInfo;
            Assert.False(ArenaManager.Instance.HasFight(foe.id));
            Assert.Equal("ok", Game.Do("click ArenaWindow/mTrTeam3/ArenaTeamItemUI(Clone).OnClickTeam"));
            Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "arena battle");
            Assert.Equal(WinBattleType.arena, CombatStage.Instance.battleType);
            Assert.Equal(WinCombatCamp.Enemy, CombatStage.Instance.FindWinCtrl(foe.id * 1000).winPlayer.camp);
            bool? won = null;
            CombatStage.Instance.actionCombatStateChange += s =>
            {
                if (s == CombatState.over) won = CombatStage.Instance.FindWinCtrlList(c => c.winPlayer.camp == WinCombatCamp.Enemy && !c.isDie).Count == 0;
            };
            Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
            Assert.True(Game.Until(() => won != null, 40000), "the fight's end");
            shown.Insert(0, won.Value);
            if (won.Value) paid += LoaderManager.Instance.GetConfigData<LevelUpData>(level).gold;
            BackInTown();   // the arena's result (sArenaResult) leaves the battle
            OpenArena();
            Assert.True(Game.Until(() => ArenaManager.Instance.HasFight(foe.id)), "fought");
        }

        // The reports: one a fight; the first wins of the day paid as counted above.
        List<ArenaHistoryInfo> history = null;
        Action<List<ArenaHistoryInfo>> seen = l => history = l;
        ArenaManager.Instance.actionHistoryInfoUpdate += seen;
        Assert.Equal("ok", Game.Do("click ArenaWindow.OnClickHistory"));
        Assert.True(Game.Until(() => history != null), "reports");
        ArenaManager.Instance.actionHistoryInfoUpdate -= seen;
        Assert.True(history.Count >= 5);
        Assert.True(group.TrueForAll(t => ArenaManager.Instance.HasFight(t.id)));
        Assert.Equal(shown, history.GetRange(0, 5).ConvertAll(h => h.isWin));
        Assert.False(Game.Open<ArenaHistoryWindow>().mTrEmpty.gameObject.activeSelf);
        ArenaHistoryUI report = Game.Open<ArenaHistoryWindow>().GetComponentsInChildren<ArenaHistoryUI>().First(r => r.Data == history[0]);
        Assert.Equal(history[0].enemyName, report.mLabName.text);
        Assert.Equal(history[0].rank.ToString(), report.mLabRank.text);
        Assert.Equal(history[0].isWin, report.mTrWin.gameObject.activeSelf);
        Assert.Equal("ok", Game.Do("click ArenaHistoryWindow.OnClickClose"));
        Assert.Equal(gold + paid, MyTeamInfo.Instance.gold);

        // The copper box has no delay: it opens at once with its award (AwardData 900101: 100 gold).
        Assert.True(ArenaManager.Instance.CanGetBox(2));
        Assert.Equal("ok", Game.Do("click ArenaWindow.OnClickGetBox mListGetBoxListener"));
        Assert.True(Game.Until(() => ArenaManager.Instance.HasGetAwardBox(2)), "box opened");
        Assert.Equal(gold + paid + 100, MyTeamInfo.Instance.gold);
        Assert.Equal("ok", Game.Do("click ArenaWindow.OnClickGetBox mListGetBoxListener"));   // once only: a notice
        Assert.True(Game.Until(() => Game.Open<NoticeWindow>() != null), "already opened");

        // A refresh (confirmed; refreshMallMoney 0) brings new challengers and shuts the boxes again.
        Assert.Equal("ok", Game.Do("click ArenaWindow.OnClickRefresh"));
        Confirm();
        Assert.True(Game.Until(() => !ArenaManager.Instance.HasGetAwardBox(2)), "new challengers");
        Assert.True(ArenaManager.Instance.GetBattleTeamList(2).TrueForAll(t => !ArenaManager.Instance.HasFight(t.id)));
        Assert.Equal("ok", Game.Do("click ArenaWindow.OnClickClose"));
    }

    /// <summary>A press on the other player standing beside the master, its view in the target window: the player menu.</summary>
    static void Press(OtherPlayer other)
    {
        Vector3 beside = MasterBehaviour.Instance.position + new Vector3(0f, 0f, 1f);
        other.net.SendMsgToServer(new MoveReq { levelid = other.map, x = (int)(beside.x * 10), y = (int)(beside.y * 10), z = (int)(beside.z * 10) });
        NetPlayerBehaviour shown = null;
        Assert.True(Until(() => (shown = Array.Find(UnityEngine.Object.FindObjectsOfType<NetPlayerBehaviour>(), b => b.teaminfo.id == other.id)) != null
            && Vector3.Distance(shown.transform.position, beside) < 0.2f), "the other player beside the master");
        Vector3 at = Camera.main.WorldToScreenPoint(shown.trans.position + Vector3.up * 0.5f);
        Assert.Equal("ok", Do("press " + (int)at.x + " " + (int)at.y + " 2"));
        Assert.True(Until(() => Open<TownTargetWindow>() != null), "target window");
        Assert.Equal("ok", Do("click TownTargetWindow.OnClickView"));
        Assert.True(Until(() => Open<FriendsOperateWindow>() != null), "player menu");
    }

    /// <summary>The pressed player's menu's challenge.</summary>
    static void Challenge(OtherPlayer other)
    {
        Press(other);
        Assert.Equal("ok", Do("click FriendsOperateWindow.OnClickChallenge"));
        Assert.Equal(MyTeamInfo.Instance.id.ToString(), other.Expect("sChallenge")[1]);
    }

    [Fact]
    public void APlayerMetInTheTownIsChallengedAndBothFightTheDuelThenASecondChallengeIsDeclined()
    {
        Game.ToTown();
        int[] known = { FriendsManager.Instance.GetFriendNum(FriendListType.teammate), FriendsManager.Instance.GetFriendNum(FriendListType.foe) };
        using (OtherPlayer other = new OtherPlayer(7502, "Duelist2"))
        {
            // Accepted (the other's client answers with the battle start): the duel, for both.
            Challenge(other);
            other.net.SendMsgToServer(new BattleStartReq { levelid = MainGame.Instance.GetCurLevelInfo().pkLevelId, targetid = MyTeamInfo.Instance.id });
            Assert.Equal("0", other.Expect("sCombatStart")[1]);
            Assert.True(Until(() => AskedForCommand(), 20000), "duel");
            Assert.Equal(WinBattleType.pvp, CombatStage.Instance.battleType);
            Assert.Equal(WinCombatCamp.Enemy, CombatStage.Instance.FindWinCtrl(other.id * 1000).winPlayer.camp);
            AutoToTown();

            // Declined: the challenger is told.
            Challenge(other);
            other.net.SendMsgToServer(new ChallengeCancelReq { id = MyTeamInfo.Instance.id });
            Assert.True(Until(() => Do("show NoticeWindow").Contains("Duelist2 turned your challenge down.")), "declined");

            // Teamed up too: each lists the other under Teammates and Foes (the other as the server sent its lists).
            TeamWith(other);
            Soc.Menu("social");
            FriendsMailWindow wnd = Soc.Wait<FriendsMailWindow>();
            foreach (FriendListType g in new[] { FriendListType.teammate, FriendListType.foe })
            {
                Soc.FriendRow(other.id, g);
                FriendItemUI[] rows = wnd.GetComponentsInChildren<FriendItemUI>().Where(i => i.Data != null).ToArray();
                Assert.EndsWith("/" + (known[g - FriendListType.teammate] + 1), rows.First(i => ((FriendNodeInfo)i.Data).isListNode && ((FriendNodeInfo)i.Data).friendType == g).mLabListNum.text);
                Assert.Equal("Duelist2", rows.First(i => ((FriendNodeInfo)i.Data).friendInfo != null && ((FriendNodeInfo)i.Data).friendInfo.id == other.id).mLabName.text);
                string[] sent = other.Expect("sFriends " + (int)g);
                if (sent[2] == "0") sent = other.Expect("sFriends " + (int)g);   // the empty list of the login
                Assert.StartsWith(MyTeamInfo.Instance.id + "|", sent[2]);
                Assert.Contains("," + MyTeamInfo.Instance.name + ",", sent[2]);
            }
            Soc.Close<FriendsMailWindow>("OnClickCloceWindow");
            Progression6Tests.Disband();
        }
    }

    [Fact]
    public void APlayerWhoFoundsAGuildInTheTownShowsItWhenPressed()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(7503, "Founder"))
        {
            other.net.SendMsgToServer(new GuildCreateReq { guildname = "Red\u3000Owls", guildLanugage = (int)LanguageType.English });
            other.Expect("sGuildJoin");
            string[] pet = other.Expect("sPet")[1].Split(',');
            while (long.Parse(pet[0]) == other.id * 1000) pet = other.Expect("sPet")[1].Split(',');
            other.net.SendMsgToServer(new PetSetStateReq { petid = long.Parse(pet[0]), state = 2 });   // their pet fights
            other.Expect("sPet");
            Press(other);
            Assert.Contains("mLabGuild: Red Owls", Do("show FriendsOperateWindow"));
            Assert.Equal("ok", Do("click FriendsOperateWindow.OnClickView"));
            Assert.True(Until(() => Open<RoleInformationWindow>() != null && Do("show RoleInformationWindow").Contains("mLabGuild: Red Owls")), "their guild");
            // Their combat values: the master's (theirs) and their fighting pet's, each partner's on its row.
            RoleInformationWindow info = Open<RoleInformationWindow>();
            string labels = Do("show RoleInformationWindow");
            Assert.Contains("mLabPlayerCombat: " + Combat(5), labels);
            Assert.Contains("mLabPartnerCombat: " + Combat(int.Parse(pet[1])), labels);
            Assert.True(Until(() => Row<OtherPlayerPartnerHeadUI>(info, d => true) != null), "their partners");
            foreach (OtherPlayerPartnerHeadUI row in info.GetComponentsInChildren<OtherPlayerPartnerHeadUI>().Where(r => r.nowPartnerInfo != null))
                Assert.Equal(Combat(row.nowPartnerInfo.partnerID).ToString(), row.mLabCombat.text);
            Assert.Equal("ok", Do("click RoleInformationWindow.OnClickChangePage mListCommonPageBtn1"));   // their settings tab
            Assert.True(Until(() => Do("show NoticeWindow").Contains("Settings are for your own role only.")), "not theirs");
            Soc.Close<RoleInformationWindow>();

            // My master puts on the best piece of each slot (its equip page's one-click button); viewed by them, my values
            // are those of my own pages, the worn pieces' attributes counted: my information tab's (the master's) and
            // each partner's on its row of my partner window.
            Assert.Equal("ok", Do("click TownWindow.OnClickIcon"));
            Assert.True(Until(() => Open<MasterWindow>() != null), "hero window");
            Assert.Equal("ok", Do("click MasterWindow.OnClickChangePage mListCommonPageBtn1"));
            Assert.Equal("ok", Do("click MasterWindow/page/MwEquipPage(Clone).OnClickPutOn page/MwEquipPage(Clone)/putonlis"));
            Assert.True(Until(() => BagManager.Instance.GetAllEquip().Count(e => e.owner == MyTeamInfo.Instance.masterPartner) >= 2), "pieces worn");
            Leave<MasterWindow>();
            other.net.SendMsgToServer(new ViewPlayerReq { id = MyTeamInfo.Instance.id });
            string[] seen = other.Expect("sViewPlayer");
            Assert.Equal("ok", Do("click TownWindow.OnClickShe"));
            Assert.True(Until(() => Open<RoleInformationWindow>() != null), "my information");
            Assert.Equal("ok", Do("click RoleInformationWindow.OnClickChangePage mListCommonPageBtn"));
            Assert.Contains("mLabCombatValue: " + seen[2], Do("show RoleInformationWindow"));
            Soc.Close<RoleInformationWindow>();
            Assert.Equal("ok", Do("click TownWindow.OnClickPartnerIcon"));
            Assert.True(Until(() => Open<PartnerWindow>() != null), "my partners");
            foreach (string[] p in seen[3].Split(';').Select(x => x.Split(',')).Where(p => long.Parse(p[0]) != MyTeamInfo.Instance.masterPartner.id))
            {
                string row = Row<PartnerHeadUI>(Open<PartnerWindow>(), d => ((PartnerInfo)d).id == long.Parse(p[0]));
                Assert.Equal(p[3], Open<PartnerWindow>().transform.Find(row).GetComponent<PartnerHeadUI>().mLabCombat.text);
            }
            Leave<PartnerWindow>();
        }
    }

    /// <summary>A new role's partner's strength as its own pages reckon it: WinFormula.GetCombatValue of its config's
    /// attributes.</summary>
    static int Combat(int _partnerid)
    {
        return WinFormula.GetCombatValue(GameUtils.GetWinAttributeSet(LoaderManager.Instance.GetConfigData<PartnerData>(_partnerid).attributeID));
    }

    static int AwardGold(int _award) { return LoaderManager.Instance.GetConfigData<AwardData>(_award).gold; }

    [Fact]
    public void ColosseumBonusFormationFightEggAndReports()
    {
        Game.ToTown();
        ColosseumManager pa = ColosseumManager.Instance;
        ColosseumPosInfo foe = null;
        Action<ColosseumPlayerInfo, List<ColosseumPosInfo>> seenList = (p, l) => foe = foe ?? l[0];
        pa.actionPlayerUpdate += seenList;
        Activity(LivenessActivityType.colosseum);
        Assert.True(Game.Until(() => Game.Open<ColosseumWindow>() != null && foe != null && pa.GetDailyBonusAck() != null), "colosseum");
        pa.actionPlayerUpdate -= seenList;
        ColosseumPlayerInfo me = pa.GetPlayerInfo();
        Assert.Equal(pa.GetPlayerInfo().group, pa.GetDailyBonusAck().group);     // today's bonus waits

        // The daily bonus: PitData's daily_bonus of the player's group, once.
        int gold = MyTeamInfo.Instance.gold;
        Assert.Equal("ok", Game.Do("click ColosseumWindow.OnClickAwardAward"));
        Assert.True(Game.Until(() => pa.GetDailyBonusAck().group == 0), "bonus claimed");
        Assert.Equal(gold + AwardGold(LoaderManager.Instance.GetConfigData<PitData>(me.group).daily_bonus), MyTeamInfo.Instance.gold);

        // The rank page asks for the board of the tab chosen: local (subtype 0), then world (1); then the fight page again.
        int subtype = -1;
        Action<int, int, int, List<RankInfo>> seenRank = (t, s, r, l) => subtype = s;
        RankManager.Instance.actionRankUpdate += seenRank;
        Assert.Equal("ok", Game.Do("click ColosseumWindow.OnClickChangePage mListCommonPageBtn2"));
        Assert.True(Game.Until(() => subtype == 0), "local ranking");
        Assert.Equal("ok", Game.Do("click ColosseumWindow.OnClickChangePageRank mListCommonPageBtnRank1"));
        Assert.True(Game.Until(() => subtype == 1), "world ranking");
        RankManager.Instance.actionRankUpdate -= seenRank;
        Assert.Equal("ok", Game.Do("click ColosseumWindow.OnClickChangePage mListCommonPageBtn"));

        // The formation: the strongest pets (up to PitFightNumData's 2 at level 1), saved on close.
        List<FormPosInfo> form = null;
        Action<List<FormPosInfo>> seenForm = l => form = l;
        pa.actionFromUpdate += seenForm;
        Assert.Equal("ok", Game.Do("click ColosseumWindow.OnClickForm"));
        Assert.True(Game.Until(() => Game.Open<FormWindow>() != null && form != null), "formation");
        form = null;
        int pets = MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define).Count;
        if (pets > 0)
            Assert.Equal("ok", Game.Do("click FormWindow.OnClickAuto"));
        Assert.Equal("ok", Game.Do("click FormWindow.OnClickClose"));
        if (pets < 2)
            Confirm();                                                  // not every place is filled: saved anyway
        if (pets > 0)
        {
            Assert.True(Game.Until(() => form != null), "formation saved");
            Assert.Equal(Math.Min(2, pets), form.Count);
        }
        pa.actionFromUpdate -= seenForm;

        // A fight with the first place listed above; without pets of its own the role has nothing to fight with.
        Assert.True(foe.rank < me.rank);
        Assert.Equal("ok", Game.Do("click ColosseumWindow/mScroll/itemPrefab0.OnClickHead"));
        Assert.True(Game.Until(() => Game.Open<ColosseumAlertWindow>() != null), "alert");
        Assert.Equal("ok", Game.Do("click ColosseumAlertWindow.OnClickFight"));
        Handled();
        if (pets == 0)
        {
            Assert.Null(pa.GetPABattleAck());
            Leave<ColosseumAlertWindow>();
            Leave<ColosseumWindow>();
            return;
        }
        Assert.True(Game.Until(() => pa.GetPABattleAck() != null), "fought");
        bool won = pa.GetPABattleAck().eggId != 0;
        // A win takes the foe's place and lays an egg; a loss leaves the place.
        Assert.True(Game.Until(() => pa.GetPlayerInfo().rank == (won ? foe.rank : me.rank)), "the place");
        if (won)
        {
            PAEggsInfo egg = pa.GetEggs().Find(e => e.id == pa.GetPABattleAck().eggId);
            Assert.Equal(2, egg.status);
            // The egg: hatched (confirmed), hurried for money, then opened for its PitEggData award.
            int slot = pa.GetEggs().IndexOf(egg);
            string eggUI = "ColosseumWindow/mListAwardUI" + (slot == 0 ? "" : slot.ToString()) + ".OnClickEgg";
            Assert.Equal("ok", Game.Do("click " + eggUI));
            Confirm();
            Assert.True(Game.Until(() => pa.GetEggs()[slot].status == 3), "hatching");
            int money = MyTeamInfo.Instance.money;
            PitEggData kind = LoaderManager.Instance.GetConfigData<PitEggData>(egg.quality);
            Assert.True(money >= kind.cost, "money to hurry the egg");
            Assert.Equal("ok", Game.Do("click " + eggUI));
            Confirm();
            Assert.True(Game.Until(() => pa.GetEggs()[slot].status == 4), "hatched");
            Assert.Equal(money - kind.cost, MyTeamInfo.Instance.money);
            gold = MyTeamInfo.Instance.gold;
            Assert.Equal("ok", Game.Do("click " + eggUI));
            Assert.True(Game.Until(() => pa.GetEggs()[slot].status == 1), "opened");
            Assert.Equal(gold + AwardGold(kind.awardID), MyTeamInfo.Instance.gold);
        }

        // The reports: this fight, against the place fought for, with the record a replay plays.
        List<HistoryInfo> history = null;
        Action<List<HistoryInfo>> seenHistory = l => history = l;
        pa.actionHistoryInfoUpdate += seenHistory;
        Assert.Equal("ok", Game.Do("click ColosseumWindow.OnClickHistory"));
        Assert.True(Game.Until(() => history != null), "reports");
        pa.actionHistoryInfoUpdate -= seenHistory;
        HistoryInfo last = history[history.Count - 1];
        Assert.Equal(foe.roleId, last.enemy_id);
        Assert.True(last.battle_record_id > 0);

        // Its replay: the recorded fight plays by itself, then the town again.
        string row = Row<HistoryInfoUI>(Game.Open<ColosseumHistoryWindow>(), d => ((HistoryInfo)d).battle_record_id == last.battle_record_id);
        Assert.Equal("ok", Game.Do("click ColosseumHistoryWindow/" + row + ".OnClickPlay"));
        Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.battleType == WinBattleType.autopet
            && CombatStage.Instance.combatTurnCount > 0, 20000), "the replay plays");
        BackInTown();
        Assert.False(pa.replay);
        // The colosseum shows again, its places listed anew.
        Assert.True(Game.Until(() => Game.Open<ColosseumWindow>() != null
            && System.Array.Exists(Game.Open<ColosseumWindow>().GetComponentsInChildren<ColosseumFightUI>(), c => c.Data != null)), "the colosseum again");
        Leave<ColosseumHistoryWindow>();
        Leave<ColosseumWindow>();
    }
}
