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
}
