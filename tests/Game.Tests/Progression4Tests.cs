using System.Collections.Generic;
using DraviLix;
using Xunit;
using static Game;

public class Progression4Tests
{
    static int Bag(int configid)
    {
        return BagManager.Instance.GetItemCountByConfigID(configid, Place.BAG);
    }

    [Fact]
    public void AGameTargetsAwardIsClaimedOnceItsConditionsAreMet()
    {
        Game.ToTown();
        // GameTargetData 1 asks for level 1 (reached), 2 also for level 50 (not); each gives 100 gold.
        GameTargetInfo reached = GameTargetManager.Instance.GetGameTargetInfo(1), far = GameTargetManager.Instance.GetGameTargetInfo(2);
        int gold = MyTeamInfo.Instance.gold;
        UIManager.Instance.OpenWindow<GameTargetWindow>();
        GameTargetWindow window = Game.Open<GameTargetWindow>();
        Assert.NotNull(window);
        Assert.True(Game.Until(() => reached.CanGet()), "targets told");
        Assert.Same(reached, window.getCurGameTargetInfo);   // the first one not claimed
        Assert.False(far.CanGet());
        Assert.Equal(1, far.targetInfoList[0].count);
        Assert.False(far.targetInfoList[1].isFinish);

        Assert.Equal("ok", Game.Do("click GameTargetWindow.OnClickAward"));
        Assert.True(Game.Until(() => reached.hasGet), "claimed");
        Assert.True(Game.Until(() => MyTeamInfo.Instance.gold == gold + 100), "award");
        Assert.Equal(1L << 1, MyTeamInfo.Instance.GetTeamLongAttribute(TeamAttribute.target_award));
        Assert.Equal("ok", Game.Do("click GameTargetWindow.OnClickClose"));
        Assert.Null(Game.Open<EasyBuyWindow>());

        // A target not reached, or one claimed already, gives nothing.
        NetworkManager.Instance.SendMsgToServer(new GameTargetAwardReq { configID = 2 });
        NetworkManager.Instance.SendMsgToServer(new GameTargetAwardReq { configID = 1 });
        Game.Frames(100);
        Assert.Equal(gold + 100, MyTeamInfo.Instance.gold);
        Assert.False(far.hasGet);
    }

    [Fact]
    public void DoubleExpPointsAreTakenOnceADayAndBoughtUpToTheDaysLimit()
    {
        Game.ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        Assert.Equal(4, team.canGetDExpCount);   // GameParamData.givedblExp, given at the day's first login
        int held = team.nowDExpCount, money = team.money;
        Assert.True(money >= 20, "money for two points");

        UIManager.Instance.OpenWindow<ActivitydExpWindow>();
        Assert.Equal("ok", Game.Do("click ActivitydExpWindow.OnClickGet"));
        Assert.True(Game.Until(() => team.canGetDExpCount == 0), "taken");
        Assert.Equal(held + 4, team.nowDExpCount);
        Assert.Null(Game.Open<ActivitydExpWindow>());   // the pool changed: it closes to be read again

        // Two bought in the buy window (GameParamData.cost 10 money each).
        UIManager.Instance.OpenWindow<ActivitydExpWindow>();
        Assert.Equal("ok", Game.Do("click ActivitydExpWindow.OnClickBuy"));
        Assert.NotNull(Game.Open<ActivityBuyExpWindow>());
        Assert.Equal("ok", Game.Do("type ActivityBuyExpWindow.mInput 2"));
        Assert.Equal("ok", Game.Do("click ActivityBuyExpWindow.Input"));
        Assert.Equal("ok", Game.Do("click ActivityBuyExpWindow.OnClickBuy"));
        Assert.True(Game.Until(() => team.dExpBuyCount == 2), "bought");
        Assert.Equal(held + 6, team.nowDExpCount);
        Assert.Equal(money - 20, team.money);
        Assert.Null(Game.Open<ActivityBuyExpWindow>());

        // Nothing is left to take today, and more than the day's five are not sold.
        UIManager.Instance.OpenWindow<ActivitydExpWindow>();
        Assert.Equal("ok", Game.Do("click ActivitydExpWindow.OnClickGet"));
        Assert.True(Game.Until(() => Game.Open<NoticeWindow>() != null), "none to take");
        Assert.Equal("ok", Game.Do("click ActivitydExpWindow.OnClickClose"));
        NetworkManager.Instance.SendMsgToServer(new TakeDExpPointReq());
        NetworkManager.Instance.SendMsgToServer(new BuyDExpPointReq { count = 4 });
        Game.Frames(100);
        Assert.Equal(2, team.dExpBuyCount);
        Assert.Equal(held + 6, team.nowDExpCount);
    }

    [Fact]
    public void SharingCountsOnceADayForLivenessAndADailyActivityLeadsToItsNpc()
    {
        Game.ToTown();
        ActivityInfo share = ActivityManager.Instance.GetActivityInfo(LivenessActivityType.activity_Shares);
        Assert.Equal(0, share.passCount);
        UIManager.Instance.OpenWindow<ActivityWindow>();
        ActivityWindow window = Game.Open<ActivityWindow>();
        Assert.NotNull(window);

        // The share row's second button claims the share: its liveness counts for today (ActivityData 25: 10, once a day).
        window.mListActivityUI.Find(u => u.nowActivityInfo == share).OnClickBtn2();
        Assert.True(Game.Until(() => share.passCount == 1), "shared");
        Assert.True(share.isShare);
        Assert.Equal(10, share.liveness);
        MsgManager.Instance.SendShareReq();
        Game.Frames(100);
        Assert.Equal(1, share.passCount);

        // A daily activity with an NPC (ActivityData 4: NPC 101) walks the master there and closes the window.
        NpcInfo npc = NpcManager.Instance.FindNpcInfoByConfigID(101);
        window.mListActivityUI.Find(u => u.nowActivityInfo.GetActivityType == LivenessActivityType.task_falancheng).OnClickBtn();
        Assert.Null(Game.Open<ActivityWindow>());
        Assert.Null(Game.Open<EasyBuyWindow>());
        Assert.True(Game.Until(() => UnityEngine.Vector3.Distance(MyTeamInfo.Instance.position, npc.position) < 5f, 20000), "arrived");
        Assert.True(Game.Until(() => Game.Open<NpcFunWindow>() != null), "the NPC's functions");
        UIManager.Instance.CloseWindow<NpcFunWindow>();
    }

}
