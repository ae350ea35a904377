using System.Collections.Generic;
using DraviLix;
using Xunit;
using static Game;

/// <summary>Copies and hang-up: the town's hang-up button lists the hang-up modes; the automatic one leads
/// to the copy chapters and, once the first copy is cleared, to hang-up on its hang-up chapter.</summary>
public class Progression2Tests
{
    // CopyData 1: fights 1011, 1012 (chapter 101), each won for 3 stars; its hang-up chapter 102 idles on ChapterLevelData
    // 10003 (10 hang points a round, showGold 5, showExp 4, AwardData 900302: a Goblin Tooth). CopyData 2 follows.
    const int GoblinTooth = 20202;

    static void HangUpList()
    {
        Assert.Equal("ok", Do("click TownWindow/left/fun/MasterFunUI(Clone).OnClickHangUp"));
        Assert.True(Until(() => Open<HangUpShowWindow>() != null), "hang-up list");
    }

    /// <summary>Copy 1 cleared, the hang-up list's first row pressed: the hang-up window.</summary>
    static void ToHangUp()
    {
        ClearFirstCopy();
        HangUpList();
        Assert.Contains("Hang-up at chapter 1", Do("show HangUpShowWindow"));   // copy 1's hang-up chapter
        Assert.Equal("ok", Do("click HangUpShowWindow/mScroll/itemPrefab0.OnClickBtn"));
        Assert.True(Until(() => Open<HangUpWindow>() != null), "hang-up window");
    }

    /// <summary>The automatic hang-up row's copies button: the chapters of the easy copies.</summary>
    static HangUpChapterWindow Copies()
    {
        HangUpList();
        Assert.Equal("ok", Do("click HangUpShowWindow/mScroll/itemPrefab0.OnClickOpCopyWnd"));
        Assert.True(Until(() => Open<HangUpChapterWindow>() != null), "copies");
        return Open<HangUpChapterWindow>();
    }

    /// <summary>The copy's next fight, pressed in the copy window.</summary>
    static void FightCopy()
    {
        string fight = Row<CopyFightUI>(Open<HangUpChapterWindow>(), d => !((CopyChapterInfo)d).isPass);
        Assert.True(fight != null, "a fight to press");
        Assert.Equal("ok", Do("click HangUpChapterWindow/" + fight + ".OnClickCopy"));
        Assert.True(Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "copy battle");
    }

    [Fact]
    public void AWonCopyFightMovesTheCopyOnAndCountsItsStars()
    {
        ToTown();
        HangUpManager copies = HangUpManager.Instance;
        Copies();
        int fightId = copies.GetCopyFightId(CopyType.easy), stars = copies.GetAllStarCount(CopyType.easy);
        int gold = MyTeamInfo.Instance.gold;

        FightCopy();                                                    // lost on purpose: given up
        Assert.Equal("ok", Do("click CombatWindow.OnClickGiveUp"));
        Confirm();
        BackInTown();
        Assert.Equal(fightId, copies.GetCopyFightId(CopyType.easy));
        Assert.Equal(stars, copies.GetAllStarCount(CopyType.easy));

        if (Open<HangUpChapterWindow>() == null) Copies();
        string shown = Do("show HangUpChapterWindow");                  // the chapters and the copy's fights
        Assert.Contains("Chapter 1", shown);
        Assert.Contains("Goblin Road", shown);
        Assert.DoesNotContain("can not find", shown);
        FightCopy();                                                    // won: the copy moves on, its stars count
        Assert.Equal("ok", Do("click CombatWindow.OnClickAoto"));
        Assert.True(Until(() => copies.GetAllStarCount(CopyType.easy) == stars + 3, 40000), "the fight's stars");
        Assert.True(Until(() => Open<CopyFightEndWindow>() != null, 40000), "the copy fight's end window");
        Assert.Contains("Stage cleared: 1 win needed.", Do("show CopyFightEndWindow"));   // CopyChapterFightData winLid
        Assert.Equal(3, Get<int>(Open<CopyFightEndWindow>(), "starCount"));
        CopyFightEnd();
        Assert.Equal(gold + 5, MyTeamInfo.Instance.gold);

        // Copy 1, chosen in the chapter list, has its 3 stars: its first star award (3 stars, AwardData 900101: 100 gold)
        // is taken from its box.
        CopyInfo first = copies.GetCopyInfo(1);
        if (Open<HangUpChapterWindow>() == null) Copies();
        Assert.Equal("ok", Do("click HangUpChapterWindow/" + Row<ChapterUI>(Open<HangUpChapterWindow>(), d => d == first) + ".OnClickCopy"));
        Assert.Equal("ok", Do("click HangUpChapterWindow/mGridAward/item0.OnClickBox"));
        Assert.True(Until(() => Open<HangUpChapterAwardWindow>() != null), "star award window");
        gold = MyTeamInfo.Instance.gold;
        Assert.Equal("ok", Do("click HangUpChapterAwardWindow.OnClickGetAward"));
        Assert.True(Until(() => first.HasGetAward(0) && MyTeamInfo.Instance.gold == gold + 100), "first star award taken");
        Leave<HangUpChapterAwardWindow>();
        Leave<HangUpChapterWindow>();
        Leave<HangUpShowWindow>();
    }

    /// <summary>The copy fight's end window pressed: back in the town.</summary>
    static void CopyFightEnd()
    {
        Assert.True(Until(() => Open<CopyFightEndWindow>() != null, 40000), "the copy fight's end window");
        Assert.Equal("ok", Do("click CopyFightEndWindow.OnClick"));
        BackInTown();
    }

    /// <summary>Copy 1 cleared (its fights won from the copy window), so that hang-up opens on its hang-up chapter.</summary>
    static void ClearFirstCopy()
    {
        while (HangUpManager.Instance.GetCopyId(CopyType.easy) == 1)
        {
            int fight = HangUpManager.Instance.GetCopyFightId(CopyType.easy);
            if (Open<HangUpChapterWindow>() == null) Copies();
            FightCopy();
            Assert.Equal("ok", Do("click CombatWindow.OnClickAoto"));
            Assert.True(Until(() => HangUpManager.Instance.GetCopyFightId(CopyType.easy) != fight, 40000), "copy fight " + fight + " won");
            CopyFightEnd();
        }
        Leave<HangUpChapterWindow>();
        Leave<HangUpShowWindow>();
    }

    [Fact]
    public void HangUpFightsARoundPerBeatWhoseWinsWaitUntilCollectedTillThePointsRunOut()
    {
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        ToHangUp();
        Assert.True(team.hangPoint >= 20, "hang points for two rounds");
        int points = team.hangPoint, gold = team.gold, won = Count(GoblinTooth), kept = BagManager.Instance.GetItemCountByConfigID(GoblinTooth, Place.GUAJI_BAG);

        // Start: a first round is fought at once (seek, combat, result); its tooth waits in the hang-up place. Stopped by hand.
        Assert.Equal("ok", Do("click HangUpWindow.OnClickStopHangUp"));
        Assert.True(Until(() => team.isHangUp && team.hangPoint == points - 10), "hanging, a round paid");
        Assert.True(Until(() => BagManager.Instance.GetItemCountByConfigID(GoblinTooth, Place.GUAJI_BAG) > kept), "a tooth won");
        Assert.Equal(gold + 5, team.gold);
        Assert.Equal("ok", Do("click HangUpWindow.OnClickStopHangUp"));
        Assert.True(Until(() => !team.isHangUp), "stopped");
        Frames(35 * 12);                                                // two heartbeats: no round while stopped
        Assert.Equal(points - 10, team.hangPoint);

        // Collected, the teeth go to the bag; with nothing left, the button sends nothing.
        kept = BagManager.Instance.GetItemCountByConfigID(GoblinTooth, Place.GUAJI_BAG);
        Assert.Equal("ok", Do("click HangUpWindow.OnClickGetItem"));
        Assert.True(Until(() => Count(GoblinTooth) == won + kept), "collected");
        Assert.Empty(BagManager.Instance.GetItemListByItemType(ItemType.item, Place.GUAJI_BAG));
        Assert.Equal("ok", Do("click HangUpWindow.OnClickGetItem"));
        Handled();
        Assert.Equal(won + kept, Count(GoblinTooth));

        // The five-exp button spends the start kit's Hang-up Exp Card (ItemData 113, 600 s): the rounds then give 5 x
        // showExp; with no card left it only says so (notice 799).
        Assert.Equal(1, Count(113));
        Assert.Equal("ok", Do("click HangUpWindow.OnClickFiveExpBtn"));
        Assert.True(Until(() => team.hangDoubleExpLeftTime > 0 && Count(113) == 0), "exp card used");
        Assert.Equal("Exp a round: 4 x 5", Open<HangUpWindow>().mLabExp.text);
        Assert.Equal("ok", Do("click HangUpWindow.OnClickFiveExpBtn"));
        Assert.True(Until(() => Open<NoticeWindow>() != null), "no card left");
        Leave<NoticeWindow>();

        // Left while hanging, it fights on while away: back, the town tells the rounds won (notice 169), whose button
        // moves the hang-up place to the bag; hang-up ended with the return.
        Assert.Equal("ok", Do("click HangUpWindow.OnClickStopHangUp"));
        Assert.True(Until(() => team.isHangUp), "hanging");
        Leave<HangUpWindow>();
        SwitchAccount();
        Assert.True(Until(() => Open<ComfirmWindow>() != null && Open<TownWindow>() != null), "the rounds won while away");
        Assert.Matches("Goblin Camp for 1 min and won:\nGold \\+\\d+\nExp \\+\\d+,Items: .*Goblin Tooth.*x\\d", Do("show ComfirmWindow"));
        team = MyTeamInfo.Instance;
        won = Count(GoblinTooth) + BagManager.Instance.GetItemCountByConfigID(GoblinTooth, Place.GUAJI_BAG);
        Confirm();
        Assert.True(Until(() => Count(GoblinTooth) == won), "to the bag");
        Assert.False(team.isHangUp);
        Leave<RoleInformationWindow>();
        ToHangUp();

        // Started again, it fights a round per heartbeat until the points don't pay another, then stops itself; with
        // too few points for a round the window refuses to start.
        int left = team.hangPoint;
        long exp = team.exp;
        gold = team.gold;
        Assert.Equal("ok", Do("click HangUpWindow.OnClickStopHangUp"));
        Assert.True(Until(() => team.isHangUp), "hanging again");
        Assert.True(Until(() => !team.isHangUp, 40000), "out of points");
        Assert.Equal(left % 10, team.hangPoint);
        Assert.Equal(gold + left / 10 * 5, team.gold);
        Assert.Equal(exp + left / 10 * 4 * 5, team.exp);
        Assert.Equal("ok", Do("click HangUpWindow.OnClickStopHangUp"));
        Frames(35 * 12);
        Assert.False(team.isHangUp);
        Leave<HangUpWindow>();
    }

    [Fact]
    public void APartnerIdlesInAFreeSlotAndSlotsAreBoughtInTheirOrderWhileTheMoneyLasts()
    {
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        ToHangUp();
        // The slots: the master, one open from level 1, one from level 30 (HangUpLevelPetData), then the two to buy.
        Assert.Equal(1, HangUpManager.Instance.levelOpenCount);
        Assert.Equal("ok", Do("click HangUpWindow/mPetHangUpScroll/itemPrefab1.OnClickPartner"));
        List<PartnerInfo> free = team.GetNotHangUpPartnerInfo(PartnerSortType.level);
        if (free.Count == 0)
            Assert.True(Until(() => Open<NoticeWindow>() != null), "no partner to choose");
        else
        {
            PartnerInfo pet = free[0];
            Assert.True(Until(() => Open<ChooseHangUpPartnerWindow>() != null), "partners to choose");
            Assert.Equal("ok", Do("click ChooseHangUpPartnerWindow/" + Row<HangUpPartnerUI>(Open<ChooseHangUpPartnerWindow>(), d => d == pet) + ".OnClickPartner"));
            Assert.True(Until(() => team.GetHangPet != null && team.GetHangPet.id == pet.id), "idling");
            Assert.Equal("ok", Do("click HangUpWindow/" + Row<PartnerHangUpUI>(Open<HangUpWindow>(), d => d == team.GetHangPet) + ".OnClickPartner"));   // pressed: taken back
            Assert.True(Until(() => !team.haveHangPartner), "taken back");
        }
        Leave<NoticeWindow>();

        // HangUpBuyPetData 1: 20 gold; 2: 5000 mall money, more than the role has: refused.
        Assert.Equal(0, team.hangPetBuyCount);
        int gold = team.gold;
        Assert.True(gold >= 20 && team.mallMoney < 5000, "gold for the first slot, too little mall money for the second");
        Assert.Equal("ok", Do("click HangUpWindow/mPetHangUpScroll/itemPrefab3.OnClickPartner"));
        Confirm();
        Assert.True(Until(() => team.hangPetBuyCount == 1), "bought");
        Assert.Equal(gold - 20, team.gold);
        Assert.Equal(2, HangUpManager.Instance.sumOpenCount);
        Assert.Equal("ok", Do("click HangUpWindow/mPetHangUpScroll/itemPrefab4.OnClickPartner"));
        Confirm();
        Assert.True(Until(() => Open<ComfirmWindow>() != null), "not enough mall money: buy some?");
        Assert.Equal("ok", Do("click ComfirmWindow.OnClickCancel"));
        Handled();
        Assert.Equal(1, team.hangPetBuyCount);
        Leave<HangUpWindow>();
    }
}
