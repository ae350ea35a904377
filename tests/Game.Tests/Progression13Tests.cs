using System.Collections.Generic;
using DraviLix;
using Xunit;
using static Game;

/// <summary>Progression jobs P18–P21: activities, sign-in and gifts, game targets, exp recovery.</summary>
public class Progression13Tests
{
    /// <summary>The town's gift menu, then its row of that entry (the menu lists the open ones in OperateActivity order).</summary>
    static void Gift(OperateActivity entry)
    {
        Assert.Equal("ok", Do("click TownWindow.OnClickGift"));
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
        Assert.Equal("ok", Do("click GameTargetWindow.OnClickAward"));
        Handled();
        Assert.Equal(gold + 100, MyTeamInfo.Instance.gold);
        Assert.False(far.hasGet);
        Leave<GameTargetWindow>();
    }
}
