using System.Linq;
using DraviLix;
using Xunit;

/// <summary>Items and economy, the fifth part: another player's pet stall goods; the exp of
/// missed days recovered. ActivityData 4 alone is recoverable: per missed day LevelUpData.circleTaskExp * 2 exp, 70 %
/// for LevelUpData.gold gold, all of it for LevelUpData.mallmoney (200 a level) diamonds.</summary>
public class Economy5Tests
{
    const int Fox = 1003, LeatherCap = 30002;

    static void Close<T>() where T : MyWindow
    {
        if (Game.Open<T>() != null) UIManager.Instance.CloseWindow(Game.Open<T>());
        Assert.True(Game.Until(() => Game.Open<T>() == null), "closed");
    }

    [Fact]
    public void TheGoodsOfAnotherPlayersPetStallAreViewedFromItsWindow()
    {
        // The keeper lists its start-kit Leather Cap at 120, takes a fox and opens a small stall (50 of its 1000 gold).
        Game.ToTown();
        using (OtherPlayer keeper = new OtherPlayer(7851, "StallKeeper5"))
        {
            string[] cap = keeper.Expect("sEquip");
            while (cap[2] != LeatherCap.ToString()) cap = keeper.Expect("sEquip");
            keeper.net.SendMsgToServer(new MallSaleReq { id = long.Parse(cap[1]), type = 1, price = 120, num = 1 });
            long mallid = long.Parse(keeper.Expect("sMallSale")[1]);
            keeper.net.SendMsgToServer(new PetExchangeReq { configid = Fox, count = 1 });
            string[] pet = keeper.Expect("sPet")[1].Split(',');
            while (pet[1] != Fox.ToString()) pet = keeper.Expect("sPet")[1].Split(',');

            // Not open yet: nothing to view.
            NetworkManager.Instance.SendMsgToServer(new PetStallQueryReq { id = keeper.id });
            Game.Handled();
            keeper.net.SendMsgToServer(new PetStallSetReq { type = (int)PetStallAttribute.stalltype, value = "1" });
            keeper.net.SendMsgToServer(new PetStallReq { partnerid = long.Parse(pet[0]), x = 10, y = 0, z = 10, name = "Caps" });
            Assert.True(Game.Until(() => MallManager.Instance.GetStallPartnerInfo(keeper.id) != null), "stall seen");
            Assert.DoesNotContain(MallManager.Instance.GetCurrentItemInfoList(), i => i.ownerid == keeper.id);

            // Its title opens the stall window (PetStallBehaviour.OnClickStallTitle); viewing lists the cap.
            UIManager.Instance.OpenWindowByParam<PetMallWindow>(MallManager.Instance.GetStallPartnerInfo(keeper.id), false);
            Assert.True(Game.Until(() => Game.Open<PetMallWindow>() != null), "stall window");
            Assert.Equal("ok", Game.Do("click PetMallWindow.OnClickView"));
            PetMallWindow window = Game.Open<PetMallWindow>();
            Assert.True(Game.Until(() => window.goodsList.Count == 1), "goods");
            MallItemInfo good = window.goodsList[0];
            Assert.Equal(mallid, good.mallid);
            Assert.Equal(120, good.price);
            Assert.Equal(keeper.id, good.ownerid);
            Assert.Equal(LeatherCap, good.sellItemInfo.configID);
            Assert.EndsWith(" 120", window.mLabGoods.text);
            Assert.InRange(MallManager.Instance.GetStallPartnerInfo(keeper.id).leftTime, 120 * 60 - 10, 120 * 60);
            Close<PetMallWindow>();

            keeper.net.SendMsgToServer(new PetStallFinishReq());
            keeper.net.SendMsgToServer(new MallGetReq { mallid = mallid });
            keeper.Expect("sMallGet");
        }
    }
    /// <summary>The server stand-in's last-login day of the hero's role (its state, not the game's).</summary>
    static void SetLastLogin(System.DateTime day)
    {
        const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        object world = typeof(GameServer).GetField("mWorld", Any).GetValue(Game.Server);
        object role = world.GetType().GetMethod("FindRole").Invoke(world, new object[] { MyTeamInfo.Instance.id });
        role.GetType().GetField("lastLogin").SetValue(role, day);
    }

    [Fact]
    public void TheExpOfDaysMissedSinceTheLastLoginIsRecoveredForGoldButNotForDiamondsNotHeld()
    {
        // A role logging in on the day of its last login has missed nothing.
        Game.ToTown();
        Assert.Empty(ActivityManager.Instance.GetExpBackList());

        // Last seen three days ago: back after a lost connection, the two days between are recoverable.
        SetLastLogin(System.DateTime.Today.AddDays(-3));
        NetworkManager.Instance.DisconnectToServer();
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "the lost connection notice");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => ActivityManager.Instance.GetExpBackList() != null && ActivityManager.Instance.GetExpBackList().Count == 2 && Game.Open<TownWindow>() != null
            && Game.Open<ComfirmWindow>() == null && NetworkManager.Instance.Connected), "two days back");
        int level = MyTeamInfo.Instance.level;
        FindExpBackInfo day0 = ActivityManager.Instance.GetExpBackList()[0];
        Assert.Equal(level * 40 * 2, (int)day0.taskFindeExp);
        Assert.Equal(level * 50, (int)day0.taskFindHalfMoney);
        Assert.Equal(level * 200, (int)day0.taskFindAllMoney);

        // The window's first row: 70 % of the exp for the gold.
        UIManager.Instance.OpenWindow<ExpBackWindow>();
        Assert.True(Game.Until(() => Game.Open<ExpBackWindow>() != null), "exp back window");
        long exp = MyTeamInfo.Instance.exp;
        int gold = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
        Assert.Equal("ok", Game.Do("click ExpBackWindow/canBackGrid/ExpBackUI0.OnClickBackHalf"));
        Assert.True(Game.Until(() => !ActivityManager.Instance.GetExpBackList().ContainsKey(0)), "day 0 recovered");
        Assert.True(Game.Until(() => MyTeamInfo.Instance.exp == exp + level * 80 * 70 / 100), "exp");
        Assert.Equal(gold - level * 50, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);

        // All of the second day wants more diamonds than the hero has: the row refuses, and so does the server; a
        // claimed day is not claimed again.
        int money = MyTeamInfo.Instance.money;
        Assert.True(money < level * 200);
        Assert.Equal("ok", Game.Do("click ExpBackWindow/canBackGrid/ExpBackUI1.OnClickBackAll"));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "not enough diamonds");
        UIManager.Instance.CloseWindow(Game.Open<ComfirmWindow>());
        NetworkManager.Instance.SendMsgToServer(new ActivityFindExpReq { dayIdx = 1, percentType = 2 });
        NetworkManager.Instance.SendMsgToServer(new ActivityFindExpReq { dayIdx = 0, percentType = 1 });
        Game.Frames(30);
        Assert.True(ActivityManager.Instance.GetExpBackList().ContainsKey(1));
        Assert.Equal(exp + level * 80 * 70 / 100, MyTeamInfo.Instance.exp);
        Assert.Equal(money, MyTeamInfo.Instance.money);
        Close<ExpBackWindow>();
        Close<ComfirmWindow>();
        Close<NoticeWindow>();
    }
}
