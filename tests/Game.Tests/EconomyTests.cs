using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>Items and economy: shops, the market, VP, payments. A new role starts with the stand-in's start kit (AwardData
/// 900001: 1000 gold, 100 diamonds, 3 Gold Pouches, 2 Lucky Boxes, 2 Four-leaf Clovers, 5 Herbs, 2 Iron Ore, three pieces
/// of equipment).</summary>
public class EconomyTests
{
    const int Herb = 20002, LeatherCap = 30002, KnightPlate = 30003;

    static T Get<T>(object o, string field)
    {
        for (System.Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return (T)f.GetValue(o);
        }
        throw new System.ArgumentException(field);
    }

    static EquipInfo BagEquip(int configId)
    {
        return BagManager.Instance.GetAllEquip().FirstOrDefault(e => e.configID == configId && e.owner == null);
    }

    [Fact]
    public void TheShopSellsForGoldWithinTheDailyLimit()
    {
        // ShopItemData 10000 in shop 1: a Herb for 20 gold, 5 a day, picked in the shop window and bought one at a time.
        Game.ToTown();
        ShopItemInfo herbs = ShopManager.Instance.GetShopItemInfo(10000);
        Assert.Equal(ShopBuyLimitType.day, herbs.buyLimitType);
        UIManager.Instance.OpenWindowByParamList<ShopWindow>(new List<object> { 1 });
        Assert.True(Game.Until(() => Game.Open<ShopWindow>() != null), "shop window");
        CwShopPage page = Game.Open<ShopWindow>().mCwShopPage;
        Get<List<ShopItemUI>>(page, "mListShopItemUI").First(u => u.nowInfo == herbs).OnClickItem();
        while (herbs.leftCount > 0)
        {
            int have = Count(Herb);
            int purse = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
            int left = herbs.leftCount;
            page.OnClickBuy(null);
            Assert.True(Game.Until(() => herbs.leftCount == left - 1), "herb bought");
            Assert.Equal(have + 1, Count(Herb));
            Assert.Equal(purse - 20, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);
        }
        // Over the limit the window refuses (notice 63), and the server sells nothing when asked all the same.
        int herbsNow = Count(Herb);
        int purseNow = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
        page.OnClickBuy(null);
        Assert.True(Game.Until(() => Game.Open<NoticeWindow>() != null), "limit notice");
        MsgManager.Instance.SendBuyItemReq(herbs.configID, 1);
        Game.Frames(30);
        Assert.Equal(herbsNow, Count(Herb));
        Assert.Equal(purseNow, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);
        Leave<ShopWindow>();
    }

    [Fact]
    public void VpIsBoughtWithDiamondsUpToTheVipLimit()
    {
        Game.ToTown();
        Assert.Equal(0, MyTeamInfo.Instance.vip);
        Assert.Equal(2, VIPManager.Instance.dayExchangeVpCount);
        while (MyTeamInfo.Instance.todayBuyVpCount < VIPManager.Instance.dayExchangeVpCount)
        {
            int count = MyTeamInfo.Instance.todayBuyVpCount;
            int vp = MyTeamInfo.Instance.vp;
            int money = MyTeamInfo.Instance.money;
            ExchangeVPData price = LoaderManager.Instance.GetConfigData<ExchangeVPData>(count + 1);
            UIManager.Instance.OpenWindow<ExchangeVpWindow>();
            Assert.Contains("Bought today: " + count + "/2", Game.Do("show ExchangeVpWindow"));
            Assert.Equal("ok", Game.Do("click ExchangeVpWindow.OnClickBuyVp"));
            Assert.True(Game.Until(() => MyTeamInfo.Instance.todayBuyVpCount == count + 1), "vp bought");
            Assert.Equal(vp + price.vp, MyTeamInfo.Instance.vp);
            Assert.Equal(money - price.cost, MyTeamInfo.Instance.money);
        }
        // The day's buys are used up: the window says so and no request changes anything.
        UIManager.Instance.OpenWindow<ExchangeVpWindow>();
        Assert.Contains("Bought today: 2/2", Game.Do("show ExchangeVpWindow"));
        int left = MyTeamInfo.Instance.money;
        Assert.Equal("ok", Game.Do("click ExchangeVpWindow.OnClickBuyVp"));
        Game.Frames(30);
        Assert.Equal(left, MyTeamInfo.Instance.money);
        Leave<ExchangeVpWindow>();
    }

    [Fact]
    public void RealMoneyBuysWaitForTheSdkAndAreNeverPaidHere()
    {
        Game.ToTown();
        int money = MyTeamInfo.Instance.money;
        FieldInfo paying = typeof(PlatformAPI).GetField("paying", BindingFlags.Instance | BindingFlags.NonPublic);
        BuyGoldManager.Instance.SalesGiftBuy("diamonds_60");
        Assert.True((bool)paying.GetValue(PlatformAPI.Instance));   // waiting for the payment SDK, which is not here
        PlatformAPI.Instance.OnGetPayJson("");                       // the SDK's "nothing bought"
        Assert.False((bool)paying.GetValue(PlatformAPI.Instance));

        // The order check the SDK's success would send: the billing stand-in answers unpaid (sRecharge 0).
        object result = null;
        System.Action<BuyGoldManager.BackPage, object> seen = (page, r) => result = r;
        BuyGoldManager.Instance.RechargeNotify += seen;
        try
        {
            BuyGoldManager.Instance.SendAward("diamonds_60", "1");
            Assert.True(Game.Until(() => result != null), "order checked");
        }
        finally
        {
            BuyGoldManager.Instance.RechargeNotify -= seen;
        }
        Assert.Equal(0, (int)result);
        Game.Frames(10);
        Assert.Equal(money, MyTeamInfo.Instance.money);
    }

    [Fact]
    public void TheTownLearnsTheMonthCardsOnSaleAndThatNoSaleGiftRuns()
    {
        // TownWindow asks for the month cards on opening, and for the sales gift on a click of its gift button.
        Game.ToTown();
        Assert.True(Game.Until(() => BuyGoldManager.Instance.GetMonthBuyInfo() != null), "month cards");
        Assert.Equal(System.DateTime.Now.Month, BuyGoldManager.Instance.IsCloseMonthBuy());
        MonthBuyInfo card = BuyGoldManager.Instance.GetMonthBuyInfo().Single();
        Assert.Equal("month_card", card.AndroidProductID);
        Assert.Equal("ok", Game.Do("click TownWindow.OnClickOpenHolidayBuyGift"));
        Assert.True(Game.Until(() => Get<BuySalesGiftSwitchAck>(BuySalesGiftManager.Instance, "buySalesGiftSwitch") != null), "gift switch");
        Assert.False(BuySalesGiftManager.Instance.BuySalesGiftHasOpen());

        // Buying the card goes to the payment SDK, which is not here: nothing happens until its answer.
        FieldInfo paying = typeof(PlatformAPI).GetField("paying", BindingFlags.Instance | BindingFlags.NonPublic);
        BuyGoldManager.Instance.MonthBuy(card);
        Assert.True((bool)paying.GetValue(PlatformAPI.Instance));
        PlatformAPI.Instance.OnGetPayJson("");
        Assert.False((bool)paying.GetValue(PlatformAPI.Instance));
    }

    [Fact]
    public void ALeatherCapIsListedOnTheMarketFoundThereAndTakenBack()
    {
        // What MallSellWindow.OnClickSell sends once confirmed, AuctionMallPage.QueryMallInfo asks and
        // AuctionMallPage.OnClickSellItem sends for a listed slot. The cap's EquipData is on market page 1, sub page 2.
        Game.ToTown();
        EquipInfo cap = BagEquip(LeatherCap);
        long capId = cap.id;
        MsgManager.Instance.SendMallSaleReq(cap.id, ItemType.equip, 500, 1);
        Assert.True(Game.Until(() => MallManager.Instance.FindMallSellInfoByID(ItemType.equip, capId) != null), "listed");
        MallSellInfo slot = MallManager.Instance.FindMallSellInfoByID(ItemType.equip, capId);
        Assert.Equal(500, slot.price);
        Assert.Null(BagManager.Instance.GetAllEquip().FirstOrDefault(e => e.id == capId));

        MallManager.Instance.QueryMallPageInfo(1, 2, 0, MallPriceSortType.up, true, false);
        Assert.True(Game.Until(() => MallManager.Instance.GetCurrentItemInfoList().Any(m => m.mallid == slot.mallid)), "found on the market");
        MallItemInfo found = MallManager.Instance.GetCurrentItemInfoList().First(m => m.mallid == slot.mallid);
        Assert.Equal(MyTeamInfo.Instance.id, found.ownerid);
        Assert.Equal(LeatherCap, found.sellItemInfo.configID);

        // A second listing of the same object is refused: it is no longer in the bag.
        MsgManager.Instance.SendMallSaleReq(capId, ItemType.equip, 400, 1);
        Game.Frames(30);
        Assert.Equal(1, MallManager.Instance.mallSellInfoList.Count(m => m.mallid != 0 && m.sellItemInfo.id == capId));

        long mallid = slot.mallid;
        MsgManager.Instance.SendMallGetReq(mallid);
        Assert.True(Game.Until(() => MallManager.Instance.FindMallSellInfo(mallid) == null && BagEquip(LeatherCap) != null), "taken back");
        Assert.Equal(capId, BagEquip(LeatherCap).id);
    }

    [Fact]
    public void AnotherPlayerBuysMyListingAndITakeTheMoney()
    {
        // A fresh cap from the shop (ShopItemData 10001, 80 gold), listed at 40 mall money.
        Game.ToTown();
        List<long> before = BagManager.Instance.GetAllEquip().Where(e => e.configID == LeatherCap).Select(e => e.id).ToList();
        MsgManager.Instance.SendBuyItemReq(10001, 1);
        Assert.True(Game.Until(() => BagManager.Instance.GetAllEquip().Any(e => e.configID == LeatherCap && !before.Contains(e.id))), "cap bought");
        long capId = BagManager.Instance.GetAllEquip().First(e => e.configID == LeatherCap && !before.Contains(e.id)).id;
        MsgManager.Instance.SendMallSaleReq(capId, ItemType.equip, 40, 1);
        Assert.True(Game.Until(() => MallManager.Instance.FindMallSellInfoByID(ItemType.equip, capId) != null), "listed");
        MallSellInfo slot = MallManager.Instance.FindMallSellInfoByID(ItemType.equip, capId);
        long mallid = slot.mallid;

        using (OtherPlayer trader = new OtherPlayer(7701, "Trader"))
        {
            // The trader sells its start kit's herbs to the system for mall money (MallBuyWindow's money check is the
            // client's), then buys the cap at the listed price.
            string[] herbs = trader.Expect("sItem");
            while (herbs[2] != Herb.ToString()) herbs = trader.Expect("sItem");
            trader.net.SendMsgToServer(new ItemSaleReq { info = "1," + herbs[1] + "," + herbs[3] });
            trader.net.SendMsgToServer(new MallBuyReq { mallid = mallid, count = 1, price = 30 });
            Assert.Equal(((int)MallBuyType.price).ToString(), trader.Expect("sMallBuy")[1]);
            trader.net.SendMsgToServer(new MallBuyReq { mallid = mallid, count = 1, price = 40 });
            Assert.Equal(((int)MallBuyType.suc).ToString(), trader.Expect("sMallBuy")[1]);
        }

        // My slot shows what the sale brought; taking the listing back pays it out and empties the slot.
        Assert.True(Game.Until(() => slot.mallmoney == 40), "sold");
        int mall = MyTeamInfo.Instance.mallMoney;
        MsgManager.Instance.SendMallGetReq(mallid);
        Assert.True(Game.Until(() => MallManager.Instance.FindMallSellInfo(mallid) == null && MyTeamInfo.Instance.mallMoney == mall + 40), "paid out");
        Assert.DoesNotContain(BagManager.Instance.GetAllEquip(), e => e.id == capId);

        // The trade history (MallHistoryWindow asks on opening) lists the cap among my sales.
        List<MallItemInfo> sold = null;
        System.Action<List<MallItemInfo>, List<MallItemInfo>> seen = (s, b) => sold = s;
        MallManager.Instance.actionMallHistotyUpdate += seen;
        try
        {
            UIManager.Instance.OpenWindow<MallHistoryWindow>();
            Assert.True(Game.Until(() => sold != null), "history");
        }
        finally
        {
            MallManager.Instance.actionMallHistotyUpdate -= seen;
        }
        MallItemInfo sale = sold.First(m => m.mallid == mallid);
        Assert.Equal(40, sale.price);
        Assert.Equal(LeatherCap, sale.sellItemInfo.configID);
        Leave<MallHistoryWindow>();
    }

    [Fact]
    public void AChatLinkedPieceOfEquipmentShowsItsDetails()
    {
        // ChatItemUI.OnClickItem on a linked piece of equipment: GameUtils.OnQueryTips asks the server, whose answer
        // opens the equipment tips without buttons.
        Game.ToTown();
        EquipInfo plate = BagManager.Instance.GetAllEquip().First(e => e.configID == KnightPlate);
        GameUtils.OnQueryTips(ItemType.equip, KnightPlate, plate.id, TipsQueryType.chat);
        Assert.True(Game.Until(() => Game.Open<EquipTipsWindow>() != null), "equipment tips");
        EquipInfo shown = Get<EquipInfo>(Game.Open<EquipTipsWindow>(), "mEquipInfo");
        Assert.Equal(plate.id, shown.id);
        Assert.Equal(KnightPlate, shown.configID);
        Assert.NotSame(plate, shown);
        Leave<EquipTipsWindow>();
    }
}
