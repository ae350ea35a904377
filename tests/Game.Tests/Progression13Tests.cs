using System.Collections.Generic;
using System.Linq;
using DraviLix;
using Xunit;
using static Game;

/// <summary>Progression jobs: activities, sign-in and gifts, game targets, exp recovery.</summary>
public class Progression13Tests
{
    /// <summary>The town's gift menu, then its row of that entry (the menu lists the open ones in OperateActivity order).</summary>
    internal static void Gift(OperateActivity entry)
    {
        Assert.Equal("ok", Do("click TownWindow/mTrJiangli.OnClickGift"));
        Assert.True(Until(() => Open<SimpleSelectWindow>() != null), "gift menu");
        string row = Row<SimpleSelectItemUI>(Open<SimpleSelectWindow>(), d => (OperateActivity)(int)((SimpleSelectInfo)d).param == entry);
        Assert.True(row != null, "gift menu offers " + entry);
        Assert.Equal("ok", Do("click SimpleSelectWindow/" + row + ".OnClickSelect"));
    }

    [Fact]
    public void SignInOncePerDay()
    {
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        Assert.False(team.hasSigned);
        int count = team.signCount, all = team.allSignCount, bag = Count(20102);
        Gift(OperateActivity.sign);
        Assert.True(Until(() => Open<SignWindow>() != null), "sign window");
        Assert.Equal("ok", Do("click SignWindow.OnClickSign"));
        Assert.True(Until(() => team.hasSigned), "signed");
        Assert.Equal(count + 1, team.signCount);
        Assert.Equal(all + 1, team.allSignCount);
        // The first day's reward of the first row (NewSignData 1: "20102,1;…") reached the bag.
        Assert.True(Until(() => Count(20102) == bag + 1), "sign reward");
        Assert.True(Until(() => Open<SignWindow>() == null), "it closes itself once signed");

        // Signed today: the window says so and sends nothing.
        Gift(OperateActivity.sign);
        Assert.True(Until(() => Open<SignWindow>() != null), "sign window again");
        Assert.Equal("ok", Do("click SignWindow.OnClickSign"));
        Assert.True(Until(() => Open<NoticeWindow>() != null), "signed already");
        Handled();
        Assert.Equal(count + 1, team.signCount);
        Assert.Equal(bag + 1, Count(20102));
        Leave<SignWindow>();
    }

    [Fact]
    public void ALevelGiftIsClaimedOnceAndOnlyAtItsLevel()
    {
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        int gold = team.gold;
        // LevelGiftData 1 (level 1, AwardData 900101: 100 gold) and 2 (level 5, not reached: its button is grey).
        Gift(OperateActivity.levelgift);
        Assert.True(Until(() => Open<OperateActivityWindow>() != null), "level gifts");
        string first = Row<LevelGiftItemUI>(Open<OperateActivityWindow>(), d => ((LevelGiftData)d).id == 1);
        string second = Row<LevelGiftItemUI>(Open<OperateActivityWindow>(), d => ((LevelGiftData)d).id == 2);
        Assert.Equal("ok", Do("click OperateActivityWindow/" + second + ".OnClickAward"));
        Assert.Equal("ok", Do("click OperateActivityWindow/" + first + ".OnClickAward"));
        Assert.True(Until(() => team.gold == gold + 100), "gift 1");
        Handled();
        Assert.Equal(gold + 100, team.gold);
        Assert.Equal(1 << 1, team.GetTeamAttribute(TeamAttribute.level_gift_award));
        // Nothing is left to claim at this level: the window closes itself.
        Assert.False(OperationActivityManager.HasFlag(OperateActivity.levelgift));
        Assert.True(Until(() => Open<OperateActivityWindow>() == null), "closed");
        Leave<OperateActivityWindow>();
    }

    [Fact]
    public void AGameTargetsAwardIsClaimedOnceItsConditionsAreMet()
    {
        ToTown();
        // GameTargetData 1 asks for level 1 (reached), 2 also for level 50 (not); each gives 100 gold.
        GameTargetInfo reached = GameTargetManager.Instance.GetGameTargetInfo(1), far = GameTargetManager.Instance.GetGameTargetInfo(2);
        int gold = MyTeamInfo.Instance.gold;
        Gift(OperateActivity.gametarget);
        Assert.True(Until(() => Open<GameTargetWindow>() != null && reached.CanGet()), "targets told");
        Assert.Same(reached, Open<GameTargetWindow>().getCurGameTargetInfo);   // the first one not claimed
        Assert.False(far.CanGet());
        Assert.False(far.targetInfoList[1].isFinish);
        Assert.Equal("ok", Do("click GameTargetWindow.OnClickAward"));
        Assert.True(Until(() => reached.hasGet && MyTeamInfo.Instance.gold == gold + 100), "claimed");
        Assert.Equal(1L << 1, MyTeamInfo.Instance.GetTeamLongAttribute(TeamAttribute.target_award));

        // The target not reached, chosen in the list: its award is not asked for.
        Assert.Equal("ok", Do("click GameTargetWindow/" + Row<GameTargetItemUI>(Open<GameTargetWindow>(), d => d == far) + ".OnClickItem"));
        Assert.Same(far, Open<GameTargetWindow>().getCurGameTargetInfo);
        Assert.Contains("Reach level 50 (" + far.targetInfoList[1].count + "/50)", Do("show GameTargetWindow"));   // its conditions
        Assert.DoesNotContain("can not find", Do("show GameTargetWindow"));
        Assert.Equal("ok", Do("click GameTargetWindow.OnClickAward"));
        Handled();
        Assert.Equal(gold + 100, MyTeamInfo.Instance.gold);
        Assert.False(far.hasGet);
        Leave<GameTargetWindow>();
    }

    [Fact]
    public void TheFestivalKeeperShowsTheNextHolidayGiftWhichWaitsForItsDay()
    {
        ToTown();
        // NpcData 2301's holidayGiftOpen; HolidayGiftData 1: the Winter Festival on 2099-12-25 (AwardData 900101).
        ChooseNpcFun(Npc(2301), NpcFunType.holidayGiftOpen);
        Assert.True(Until(() => Open<HolidayGiftWindow>() != null), "holiday gift");
        string shown = Do("show HolidayGiftWindow");
        Assert.Contains("Winter Festival", shown);
        Assert.Contains("Opens on 12/25", shown);
        Assert.False(Open<HolidayGiftWindow>().mTrgetBtn.gameObject.activeSelf);   // nothing to claim before the day
        Leave<HolidayGiftWindow>();
    }

    static string ActivityRow(LivenessActivityType type)
    {
        Assert.Equal("ok", Do("click TownWindow/left/fun/MasterFunUI(Clone).OnClickActivity"));
        Assert.True(Until(() => Open<ActivityWindow>() != null), "activity window");
        string row = Row<ActivityUI>(Open<ActivityWindow>(), d => ((ActivityInfo)d).GetActivityType == type);
        Assert.True(row != null, "activity row " + type);
        return "click ActivityWindow/" + row + ".OnClickBtn";
    }

    [Fact]
    public void SharingStaysBehindTheGameGateAndADailyActivityLeadsToItsNpc()
    {
        ToTown();
        ActivityInfo share = ActivityManager.Instance.GetActivityInfo(LivenessActivityType.activity_Shares);
        // The share row opens the card to share; its button takes the card's shot (through the UI camera) and hands it
        // to the share SDK, behind the game's sign-in gate: nothing is shared, no liveness counts.
        Assert.Equal("ok", Do(ActivityRow(LivenessActivityType.activity_Shares)));
        Assert.True(Until(() => Open<RoleInfoShareWindow>() != null), "share card");
        Assert.Equal("ok", Do("click RoleInfoShareWindow.OnClickShare"));
        Assert.True(Until(() => System.IO.File.Exists(UnityEngine.Application.persistentDataPath + "/screen.png")), "the shot");
        Handled();
        Assert.Equal(0, share.passCount);
        Assert.Equal("ok", Do("click RoleInfoShareWindow.OnClickClose"));
        Leave<ActivityWindow>();

        // A daily activity with an NPC (ActivityData 4: NPC 101) walks the master there and closes the window.
        NpcInfo npc = Npc(101);
        Assert.Equal("ok", Do(ActivityRow(LivenessActivityType.task_falancheng)));
        Assert.Null(Open<ActivityWindow>());
        Assert.True(Until(() => UnityEngine.Vector3.Distance(MyTeamInfo.Instance.position, npc.position) < 5f, 20000), "arrived");
        Assert.True(Until(() => Open<NpcFunWindow>() != null), "the NPC's functions");
        Leave<NpcFunWindow>();
    }

    /// <summary>The activity window's award tab (GuideFunData 52 shows it).</summary>
    static ActivityWindow AwardTab()
    {
        Assert.Equal("ok", Do("click TownWindow/left/fun/MasterFunUI(Clone).OnClickActivity"));
        Assert.True(Until(() => Open<ActivityWindow>() != null), "activity window");
        Assert.True(Open<ActivityWindow>().mTrBtn.Find("item").gameObject.activeSelf, "the award tab");
        Assert.Equal("ok", Do("click ActivityWindow.OnClickChangePage mTrBtn/item"));
        return Open<ActivityWindow>();
    }

    /// <summary>LivenessAwardData: the daily boxes 1-4 need 20, 40, 60, 100 liveness (the first gives AwardData 900101,
    /// 100 gold), the weekly 5 and 6 need 200 and 500; a gather (ActivityData 27) is worth 5.</summary>
    [Fact]
    public void GatheringRaisesTheLivenessAndABoxWithEnoughOfItIsTakenOnce()
    {
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        int before = team.livenessCount;
        Assert.Equal(before.ToString(), AwardTab().mLabLiveness.text);
        // The activity and challenge tabs (GuideFunData 50 and 51): the hero ghost's row (ActivityData mob_ghost; the guild's
        // bonfire and robbers only with a guild), and the towers'; the easy tower's Go walks the master to the Steward
        // (NpcData 162), whose functions open with the tower's (NpcFunData 67) marked.
        Assert.Equal("ok", Do("click ActivityWindow.OnClickChangePage mTrBtn/activity"));
        Assert.Equal(ActivityPage.activity, Open<ActivityWindow>().mGetCurPage);
        Assert.NotNull(Row<ActivityActPageUI>(Open<ActivityWindow>(), d => ((ActivityInfo)d).GetActivityType == LivenessActivityType.mob_ghost));
        Assert.DoesNotContain("No activities right now.", Do("show ActivityWindow"));
        Assert.Equal("ok", Do("click ActivityWindow.OnClickChangePage mTrBtn/challenge"));
        Assert.Equal(ActivityPage.challenge, Open<ActivityWindow>().mGetCurPage);
        // The hard tower's row (ActivityData 29) and its Go only on Wednesdays, the day its entrance admits.
        string hard = Row<ActivityActPageUI>(Open<ActivityWindow>(), d => ((ActivityInfo)d).GetActivityType == LivenessActivityType.activity_tower_hard);
        Assert.Equal(GameTime.ServerDataTime.DayOfWeek == System.DayOfWeek.Wednesday, hard != null && Open<ActivityWindow>().GetComponentsInChildren<ActivityActPageUI>()
            .Single(r => r.Data != null && ((ActivityInfo)r.Data).GetActivityType == LivenessActivityType.activity_tower_hard).mTrBtn.gameObject.activeSelf);
        string tower = Row<ActivityActPageUI>(Open<ActivityWindow>(), d => ((ActivityInfo)d).GetActivityType == LivenessActivityType.activity_tower);
        Assert.True(tower != null, "the easy tower's row");
        string shown = Do("show ActivityWindow");
        Assert.DoesNotContain("No challenges right now.", shown);
        Assert.DoesNotContain("can not find the language", shown);   // no week time text: none shown
        Assert.Equal("ok", Do("click ActivityWindow/" + tower + "/mTrBtn.OnClickGo"));
        Assert.Null(Open<ActivityWindow>());
        NpcInfo steward = Npc(162);
        Assert.True(Until(() => UnityEngine.Vector3.Distance(team.position, steward.position) < 5f && Open<NpcFunWindow>() != null, 20000), "at the Steward");
        Assert.Equal(new List<int> { 67 }, Get<List<int>>(Open<NpcFunWindow>(), "showEffectIdList"));
        Leave<NpcFunWindow>();

        // Gathering at the Miner (NpcData 102) until the first box's 20 are there.
        ChooseNpcFun(Npc(102), NpcFunType.caiji);
        Assert.True(Until(() => Open<LiveSkillWindow>() != null), "gathering window");
        Assert.Equal("ok", Do("click LiveSkillWindow.OnClickStart"));
        Assert.True(Until(() => team.livenessCount >= System.Math.Max(before + 5, 20) && Get<bool>(Open<LiveSkillWindow>(), "mbCaiji"), 40000), "liveness");
        Assert.Equal("ok", Do("click LiveSkillWindow.OnClickStart"));
        Assert.True(Until(() => !team.isCaiJi), "stopped");
        Leave<LiveSkillWindow>();

        // The tab shows it; the first box is taken once: its award, the notice, and it shows taken.
        ActivityWindow wnd = AwardTab();
        Assert.Equal(team.livenessCount.ToString(), wnd.mLabLiveness.text);
        int gold = team.gold;
        string box = "click ActivityWindow/mTrAwardDay/Grid/ActivityAwardUI0.OnClickAward";
        Assert.Equal("ok", Do(box));
        Assert.True(Until(() => team.gold == gold + 100 && Open<NoticeWindow>() != null && Do("show NoticeWindow").Contains("Liveness award taken.")), "taken");
        Assert.True(wnd.mTrAwardDay.Find("Grid/ActivityAwardUI0").GetComponent<ActivityAwardUI>().mTrGet.gameObject.activeSelf);
        Assert.Equal("ok", Do(box));
        // The last weekly box needs more: refused.
        Assert.Equal("ok", Do("click ActivityWindow/mTrAwardWeek/Grid/ActivityAwardUI1.OnClickAward"));
        Handled();
        Assert.Equal(gold + 100, team.gold);
        Assert.False(ActivityManager.Instance.GetItem(6));
        Leave<ActivityWindow>();
    }

    /// <summary>The server stand-in's last-login day of the hero's role (its state, not the game's).</summary>
    static void SetLastLogin(System.DateTime day)
    {
        const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        object world = typeof(GameServer).GetField("mWorld", Any).GetValue(Server);
        object role = world.GetType().GetMethod("FindRole").Invoke(world, new object[] { MyTeamInfo.Instance.id });
        role.GetType().GetField("lastLogin").SetValue(role, day);
    }

    [Fact]
    public void TheExpOfDaysMissedSinceTheLastLoginIsRecoveredForGoldButNotForDiamondsNotHeld()
    {
        // A role logging in on the day of its last login has missed nothing: the town's button says so.
        ToTown();
        Assert.Empty(ActivityManager.Instance.GetExpBackList());
        Assert.Equal("ok", Do("click TownWindow/left/fun/MasterFunUI(Clone).OnClickExpBack"));
        Assert.True(Until(() => Open<NoticeWindow>() != null && Do("show NoticeWindow").Contains("No exp to recover")), "nothing to recover");
        Assert.Null(Open<ExpBackWindow>());
        Leave<NoticeWindow>();

        // Last seen three days ago: logged in again, the two days between are recoverable.
        SetLastLogin(System.DateTime.Today.AddDays(-3));
        LogInAgain();
        Assert.True(Until(() => ActivityManager.Instance.GetExpBackList().Count == 2), "two days back");
        int level = MyTeamInfo.Instance.level;
        FindExpBackInfo day0 = ActivityManager.Instance.GetExpBackList()[0];
        Assert.Equal(level * 40 * 2, (int)day0.taskFindeExp);
        Assert.Equal(level * 50, (int)day0.taskFindHalfMoney);
        Assert.Equal(level * 200, (int)day0.taskFindAllMoney);

        // The window's first row: 70 % of the exp for the gold.
        Assert.Equal("ok", Do("click TownWindow/left/fun/MasterFunUI(Clone).OnClickExpBack"));
        Assert.True(Until(() => Open<ExpBackWindow>() != null), "exp back window");
        long exp = TotalExp();
        int gold = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
        Assert.Equal("ok", Do("click ExpBackWindow/canBackGrid/ExpBackUI0.OnClickBackHalf"));
        Assert.True(Until(() => !ActivityManager.Instance.GetExpBackList().ContainsKey(0)), "day 0 recovered");
        Assert.True(Until(() => Do("show NoticeWindow").Contains("exp (70%).")), "recovered notice");
        Assert.True(Until(() => TotalExp() == exp + level * 80 * 70 / 100), "exp");
        Assert.Equal(gold - level * 50, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);

        // All of the second day wants more diamonds than the hero has: the row refuses (offering a recharge).
        int money = MyTeamInfo.Instance.money;
        Assert.True(money < level * 200);
        Assert.Equal("ok", Do("click ExpBackWindow/canBackGrid/ExpBackUI1.OnClickBackAll"));
        Assert.True(Until(() => Open<ComfirmWindow>() != null), "not enough diamonds");
        Assert.Equal("ok", Do("click ComfirmWindow.OnClickCancel"));
        Handled();
        Assert.True(ActivityManager.Instance.GetExpBackList().ContainsKey(1));
        Assert.Equal(exp + level * 80 * 70 / 100, TotalExp());
        Assert.Equal(money, MyTeamInfo.Instance.money);
        Leave<ExpBackWindow>();
    }

    /// <summary>The exp of the levels reached (LevelUpData.exp each) and of this one: the recovered exp may raise a level.</summary>
    static long TotalExp()
    {
        long exp = MyTeamInfo.Instance.exp;
        for (int l = 1; l < MyTeamInfo.Instance.level; l++)
            exp += LoaderManager.Instance.GetConfigData<LevelUpData>(l).exp;
        return exp;
    }
}
