using System.Collections.Generic;
using System.Linq;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>Items and economy: the market (browsing, searching, bookmarks, selling, buying, the trade
/// history, the details of what is offered), the shops, real money, the recharge gifts, VP, pets and treasure, each
/// walked from the town. The market's Equipment page (MallMainPageData 1, MallPageData 100: All|Weapons|Helmets)
/// trades the Leather Cap (EquipData 30002, sub type Helmets, initTradePrice 50, prices within 20 % in steps of 10 %);
/// a start kit holds one cap and five Herbs that sell for 10 mall money each.</summary>
public class Economy7Tests
{
    const int LeatherCap = 30002, Herb = 20002;
    const string Mall = "AuctionHouseWindow/page/AuctionMallPage(Clone)";

    /// <summary>The town's market button opens the auction house on its store tab; its first tab is the market.</summary>
    static AuctionHouseWindow OpenMarket()
    {
        Assert.Equal("ok", Do("click TownWindow/mTrMall.OnClickMall"));
        Assert.True(Until(() => Open<AuctionHouseWindow>() != null), "auction house");
        Assert.Equal("ok", Do("click AuctionHouseWindow.OnClickChangePage mListCommonPageBtn"));
        return Open<AuctionHouseWindow>();
    }

    /// <summary>Presses the shown row of type T whose data fits.</summary>
    static void Press<T>(MyWindow window, System.Func<object, bool> fits, string method) where T : BetterScrollObject
    {
        string row = null;
        Assert.True(Until(() => (row = Row<T>(window, fits)) != null), typeof(T).Name + " row");
        Assert.Equal("ok", Do("click " + window.GetType().Name + "/" + row + "." + method));
    }

    /// <summary>The market's Equipment page, Armour, from its rows.</summary>
    static void ToArmour(AuctionHouseWindow house)
    {
        Assert.Equal("ok", Do("click " + Mall + ".OnClickChangePage page/AuctionMallPage(Clone)/btn/buy"));
        Press<MallMainPageUI>(house, d => ((MallMainPageInfo)d).mainPageID == 1, "OnClickMallMainPage");
        Press<MallSubPageItemUI>(house, d => ((MallPageInfo)d).mallPageID == 100, "OnClickItem");
    }

    /// <summary>The path of the listing's row in the market list (from the window).</summary>
    static string ListingRow(AuctionHouseWindow house, long mallid)
    {
        string row = null;
        Assert.True(Until(() => (row = Row<MallItemUI>(house, d => ((MallItemInfo)d).mallid == mallid)) != null), "listing " + mallid);
        return row;
    }

    /// <summary>A second player whose start-kit cap is listed at that price; returns the listing's id.</summary>
    static long ListCap(OtherPlayer other, int price)
    {
        string[] cap = other.Expect("sEquip");
        while (cap[2] != LeatherCap.ToString()) cap = other.Expect("sEquip");
        other.net.SendMsgToServer(new MallSaleReq { id = long.Parse(cap[1]), type = 1, price = price, num = 1 });
        return long.Parse(other.Expect("sMallSale")[1]);
    }

    /// <summary>A second player sells its start kit's five herbs to the system: 50 mall money.</summary>
    static void SellsItsHerbs(OtherPlayer other)
    {
        string[] herbs = other.Expect("sItem");
        while (herbs[2] != Herb.ToString()) herbs = other.Expect("sItem");
        other.net.SendMsgToServer(new ItemSaleReq { info = "1," + herbs[1] + "," + herbs[3] });
    }

    /// <summary>The market's sell tab: an empty slot opens the sell window on the equipment; steps down from the cap's
    /// initTradePrice stop 20 % under it, at 40; confirmed, the cap is listed. Returns its slot.</summary>
    static MallSellInfo SellCap(AuctionHouseWindow house)
    {
        long capId = BagManager.Instance.GetAllEquip().First(e => e.configID == LeatherCap && e.owner == null).id;
        Assert.Equal("ok", Do("click " + Mall + ".OnClickChangePage page/AuctionMallPage(Clone)/btn/sell"));
        Press<MallSellPlaceItemUI>(house, d => ((MallSellInfo)d).isEmpty, "OnClickSellMallItem");
        Assert.True(Until(() => Open<MallSellWindow>() != null), "sell window");
        Assert.Equal("ok", Do("click MallSellWindow.OnClickChangePage mListCommonPageBtn1"));
        for (int i = 0; i < 3; i++) Assert.Equal("ok", Do("click MallSellWindow.OnClickSubRate"));
        Assert.Equal("40", Open<MallSellWindow>().mInputItemPrice.value);
        Assert.Equal("ok", Do("click MallSellWindow.OnClickSell"));
        Confirm();
        Assert.True(Until(() => Open<MallSellWindow>() == null && MallManager.Instance.FindMallSellInfoByID(ItemType.equip, capId) != null), "listed");
        Assert.DoesNotContain(BagManager.Instance.GetAllEquip(), e => e.id == capId);
        return MallManager.Instance.FindMallSellInfoByID(ItemType.equip, capId);
    }

    [Fact]
    public void TheMarketIsBrowsedAndSearchedAndAListingBookmarked()
    {
        ToTown();
        using (OtherPlayer trader = new OtherPlayer(7901, "Trader7"))
        {
            long mallid = ListCap(trader, 120);
            AuctionHouseWindow house = OpenMarket();
            ToArmour(house);
            Assert.Equal("120", house.transform.Find(ListingRow(house, mallid)).GetComponent<MallItemUI>().mLabPrice.text);
            Assert.Contains("Leather Cap", Do("show AuctionHouseWindow"));

            // The search box finds the cap's page and sub page (Helmets) by name.
            Assert.Equal("ok", Do("type " + Mall + ".mInputSearch Leather"));
            Assert.Equal("ok", Do("click " + Mall + ".OnClickSearch"));
            Assert.True(Until(() => Open<MallSearchResultWindow>() != null), "search results");
            Press<MallSearchResultItemUI>(Open<MallSearchResultWindow>(), d => ((MallSearchInfo)d).subName.Contains("Leather Cap"), "OnClickSelect");
            Assert.True(Until(() => Open<MallSearchResultWindow>() == null && MallManager.Instance.mallPageSubType == 2), "searched");
            string row = ListingRow(house, mallid);

            // Its star bookmarks it (TeamAttribute mall_forever); pressed again, the mark goes.
            Assert.Equal("ok", Do("click AuctionHouseWindow/" + row + ".OnClickView"));
            Assert.True(Until(() => MyTeamInfo.Instance.IsViewMallItem(mallid)), "bookmarked");
            Assert.Equal("ok", Do("click AuctionHouseWindow/" + row + ".OnClickView"));
            Assert.True(Until(() => !MyTeamInfo.Instance.IsViewMallItem(mallid)), "unmarked");
            Leave<AuctionHouseWindow>();
            trader.net.SendMsgToServer(new MallGetReq { mallid = mallid });
            trader.Expect("sMallGet");
        }
    }

    [Fact]
    public void ALeatherCapIsListedOnTheMarketAndTakenBack()
    {
        ToTown();
        AuctionHouseWindow house = OpenMarket();
        MallSellInfo slot = SellCap(house);
        long capId = slot.sellItemInfo.id;
        Assert.Equal(40, slot.price);
        Assert.Contains("Leather Cap", Do("show AuctionHouseWindow"));

        // The listed slot takes it back once confirmed.
        Press<MallSellPlaceItemUI>(house, d => d == slot, "OnClickSellMallItem");
        Confirm();
        Assert.True(Until(() => slot.isEmpty && BagManager.Instance.GetAllEquip().Any(e => e.id == capId)), "taken back");
        Leave<AuctionHouseWindow>();
    }

    [Fact]
    public void AnotherPlayerBuysMyListingITakeTheMoneyAndBuyTheirs()
    {
        ToTown();
        AuctionHouseWindow house = OpenMarket();
        MallSellInfo slot = SellCap(house);
        long mallid = slot.mallid;
        int mall = MyTeamInfo.Instance.mallMoney;
        using (OtherPlayer trader = new OtherPlayer(7902, "Trader8"))
        {
            // The trader sells its herbs to the system for 50 mall money and buys my cap at its price.
            SellsItsHerbs(trader);
            trader.net.SendMsgToServer(new MallBuyReq { mallid = mallid, count = 1, price = 40 });
            Assert.Equal(((int)MallBuyType.suc).ToString(), trader.Expect("sMallBuy")[1]);

            // My slot turns to "collect"; pressed, it pays the 40 out and empties.
            Assert.True(Until(() => slot.isGet), "sold");
            Press<MallSellPlaceItemUI>(house, d => d == slot, "OnClickSellMallItem");
            Assert.True(Until(() => slot.isEmpty && MyTeamInfo.Instance.mallMoney == mall + 40), "paid out");

            // The trade history lists the sale.
            Assert.Equal("ok", Do("click " + Mall + ".OnClickHistory"));
            Assert.True(Until(() => Open<MallHistoryWindow>() != null && Row<MallHistoryItemUI>(Open<MallHistoryWindow>(), d => ((MallItemInfo)d).mallid == mallid) != null), "history");
            Assert.Contains("Leather Cap", Do("show MallHistoryWindow"));
            Assert.Equal("ok", Do("click MallHistoryWindow.OnClickClose"));

            // The trader lists its own cap at 35 (the page shows it at once: showTime 0); bought with its row's buy
            // part, it comes into my bag.
            long theirs = ListCap(trader, 35);
            List<long> caps = BagManager.Instance.GetAllEquip().Where(e => e.configID == LeatherCap).Select(e => e.id).ToList();
            ToArmour(house);
            Assert.Equal("ok", Do("click AuctionHouseWindow/" + ListingRow(house, theirs) + ".OnClickItem"));
            Assert.True(Until(() => Open<MallBuyWindow>() != null), "buy window");
            Assert.Equal("ok", Do("click MallBuyWindow/mTrBuy.OnClickBuy"));
            Assert.True(Until(() => Open<MallBuyWindow>() == null && BagManager.Instance.GetAllEquip().Any(e => e.configID == LeatherCap && !caps.Contains(e.id))), "bought");
            Assert.Equal(mall + 5, MyTeamInfo.Instance.mallMoney);
            trader.net.SendMsgToServer(new MallGetReq { mallid = theirs });
            trader.Expect("sMallGet");

            // My old cap, listed by the trader above my mall money: a tap on plus leaves the count at 1, not 0.
            trader.Expect("sMallSale");   // my buy, told to the trader
            long dear = ListCap(trader, 1000000);
            ToArmour(house);
            Assert.Equal("ok", Do("click AuctionHouseWindow/" + ListingRow(house, dear) + ".OnClickItem"));
            Assert.True(Until(() => Open<MallBuyWindow>() != null), "buy window");
            Assert.Equal("ok", Do("click MallBuyWindow.OnClickAddOne AddLis true"));
            Assert.Equal("ok", Do("click MallBuyWindow.OnClickAddOne AddLis false"));
            Assert.Equal("1", Open<MallBuyWindow>().mLabSumNum.text);
            Leave<MallBuyWindow>();
            trader.net.SendMsgToServer(new MallGetReq { mallid = dear });
            trader.Expect("sMallGet");
        }
        Leave<AuctionHouseWindow>();
    }

    [Fact]
    public void TheDetailsOfAListingAndOfAnotherPlayersLinkedPieceAndPartnerAreShown()
    {
        ToTown();
        using (OtherPlayer seller = new OtherPlayer(7903, "Seller7"))
        {
            long mallid = ListCap(seller, 120);
            string[] plate = seller.Expect("sEquip");
            while (plate[2] != "30003") plate = seller.Expect("sEquip");

            // The listing's icon asks for the details of the piece (cTipsQuery), shown without buttons.
            AuctionHouseWindow house = OpenMarket();
            ToArmour(house);
            Assert.Equal("ok", Do("click AuctionHouseWindow/" + ListingRow(house, mallid) + ".OnClickIcon"));
            Assert.True(Until(() => Open<EquipTipsWindow>() != null), "listing details");
            Assert.Equal(LeatherCap, Get<EquipInfo>(Open<EquipTipsWindow>(), "mEquipInfo").configID);
            Assert.Contains("Can be sold on the market", Do("show EquipTipsWindow"));
            Leave<EquipTipsWindow>();
            Leave<AuctionHouseWindow>();

            // A line of the seller's in the world chat links its Knight Plate and its hero; the links show their details.
            Assert.Equal("ok", Do("click ChatSmallWindow.OnClickChat"));
            Assert.True(Until(() => Open<ChatWindow>() != null), "chat window");
            Assert.Equal("ok", Do("click ChatWindow.OnClickChangePage chatPanelTrans/btn/world"));
            string link = "0,30003," + plate[1] + ",0";
            seller.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.world, info = "[{\"Text\":\"see \"},{\"Item\":\"" + link + "\"},{\"Pet\":\"5," + seller.id * 1000 + ",0\"}]" });
            ChatItemUI line = null;
            Assert.True(Until(() => (line = Open<ChatWindow>().GetComponentsInChildren<ChatItemUI>().FirstOrDefault(c => c.Data != null && ((ChatInfo)c.Data).chatinfo.Any(p => p.Value == link))) != null), "linked line");
            string row = "ChatWindow/" + PathIn(Open<ChatWindow>(), line);
            Assert.Equal("ok", Do("click " + row + ".OnUIGroupEvent Item " + link));
            Assert.True(Until(() => Open<EquipTipsWindow>() != null), "linked details");
            Assert.Equal(long.Parse(plate[1]), Get<EquipInfo>(Open<EquipTipsWindow>(), "mEquipInfo").id);
            Leave<EquipTipsWindow>();

            // Its partner link asks for the details of that partner of the seller's.
            Assert.Equal("ok", Do("click " + row + ".OnUIGroupEvent Pet 5," + seller.id * 1000 + ",0"));
            Assert.True(Until(() => Open<PartnerTipsWindow>() != null), "partner details");
            Assert.Equal(seller.id * 1000, Get<PartnerInfo>(Open<PartnerTipsWindow>(), "mPartnerInfo").id);
            Leave<PartnerTipsWindow>();
            Leave<ChatWindow>();
            seller.net.SendMsgToServer(new MallGetReq { mallid = mallid });
            seller.Expect("sMallGet");
        }
    }

    [Fact]
    public void VpIsBoughtWithDiamondsFromTheTownUpToTheVipLimit()
    {
        // VipData 100 (VIP 0): two VP buys a day, ExchangeVPData 1 and 2 in diamonds.
        ToTown();
        Assert.Equal(0, MyTeamInfo.Instance.vip);
        while (MyTeamInfo.Instance.todayBuyVpCount < VIPManager.Instance.dayExchangeVpCount)
        {
            int count = MyTeamInfo.Instance.todayBuyVpCount, vp = MyTeamInfo.Instance.vp, money = MyTeamInfo.Instance.money;
            ExchangeVPData price = LoaderManager.Instance.GetConfigData<ExchangeVPData>(count + 1);
            Assert.Equal("ok", Do("click TownWindow.OnClickBuyVp"));
            Assert.True(Until(() => Open<ExchangeVpWindow>() != null), "vp window");
            Assert.Contains("Bought today: " + count + "/2", Do("show ExchangeVpWindow"));
            Assert.Equal("ok", Do("click ExchangeVpWindow.OnClickBuyVp"));
            Assert.True(Until(() => MyTeamInfo.Instance.todayBuyVpCount == count + 1 && Open<ExchangeVpWindow>() == null), "vp bought");
            Assert.Equal(vp + price.vp, MyTeamInfo.Instance.vp);
            Assert.Equal(money - price.cost, MyTeamInfo.Instance.money);
        }
        // The day's buys are used up: the window says so and buying sends nothing.
        Assert.Equal("ok", Do("click TownWindow.OnClickBuyVp"));
        Assert.True(Until(() => Open<ExchangeVpWindow>() != null), "vp window");
        Assert.Contains("Bought today: 2/2", Do("show ExchangeVpWindow"));
        int left = MyTeamInfo.Instance.money;
        Assert.Equal("ok", Do("click ExchangeVpWindow.OnClickBuyVp"));
        Handled();
        Assert.Equal(left, MyTeamInfo.Instance.money);
        Leave<ExchangeVpWindow>();
    }

    const string Store = "AuctionHouseWindow/page/AuctionStorePage(Clone)";

    [Fact]
    public void TheStoreSellsCharmsForDiamondsAndHerbsForGoldWithinTheDailyLimit()
    {
        // The town's market button opens the store on what it names, ShopItemData 10100 (sub page 1, Charms): a Lucky
        // Charm for 10 diamonds. Its Everyday tab sells Herbs for 20 gold, 5 a day.
        ToTown();
        Assert.Equal("ok", Do("click TownWindow/mTrMall.OnClickMall"));
        Assert.True(Until(() => Open<AuctionHouseWindow>() != null), "auction house");
        AuctionStorePage store = Open<AuctionHouseWindow>().GetComponentInChildren<AuctionStorePage>();
        Assert.Equal(10100, Get<ShopItemInfo>(store, "mNowShopItemInfo").configID);
        int charms = Count(20004), money = MyTeamInfo.Instance.money;
        Assert.Equal("ok", Do("click " + Store + ".OnClickBuy"));
        Assert.True(Until(() => Count(20004) == charms + 1), "charm bought");
        Assert.Equal(money - 10, MyTeamInfo.Instance.money);

        Assert.Equal("ok", Do("click " + Store + ".OnClickSubPageChange page/AuctionStorePage(Clone)/mGridSubPage/node0"));
        Press<ShopItemUI>(Open<AuctionHouseWindow>(), d => ((ShopItemInfo)d).configID == 10000, "OnClickItem");
        ShopItemInfo herbs = Get<ShopItemInfo>(store, "mNowShopItemInfo");
        Assert.Equal(10000, herbs.configID);
        while (herbs.leftCount > 0)
        {
            int have = Count(Herb), purse = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney, left = herbs.leftCount;
            Assert.Equal("ok", Do("click " + Store + ".OnClickBuy"));
            Assert.True(Until(() => herbs.leftCount == left - 1), "herb bought");
            Assert.Equal(have + 1, Count(Herb));
            Assert.Equal(purse - 20, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);
        }
        // The sixth of the day is refused (notice 181) and nothing is sent.
        int herbsNow = Count(Herb);
        Assert.Equal("ok", Do("click " + Store + ".OnClickBuy"));
        Assert.True(Until(() => Open<NoticeWindow>() != null), "limit notice");
        Handled();
        Assert.Equal(herbsNow, Count(Herb));
        Leave<AuctionHouseWindow>();
    }

    [Fact]
    public void TheMerchantSellsACapForGoldAndTheCurioDealerShowsTheMysteryOffer()
    {
        // NpcData 2100 offers shop 1 (ShopItemData 10001: a Leather Cap for 80 gold); 2102 the mystery shop, whose offer
        // (MysteryShopSetData 1) the server told at login.
        ToTown();
        ChooseNpcFun(Npc(2100), NpcFunType.shop);
        Assert.True(Until(() => Open<ShopWindow>() != null), "shop window");
        Press<ShopItemUI>(Open<ShopWindow>(), d => ((ShopItemInfo)d).configID == 10001, "OnClickItem");
        Assert.Contains("mLabDes: A plain leather cap that guards the head.\n", Do("show ShopWindow"));   // its tips' description (desLid)
        List<long> caps = BagManager.Instance.GetAllEquip().Where(e => e.configID == LeatherCap).Select(e => e.id).ToList();
        int purse = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
        Assert.Equal("ok", Do("click ShopWindow/mCwShopPage.OnClickBuy"));
        Assert.True(Until(() => BagManager.Instance.GetAllEquip().Any(e => e.configID == LeatherCap && !caps.Contains(e.id))), "cap bought");
        Assert.Equal(purse - 80, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);
        Leave<ShopWindow>();

        ChooseNpcFun(Npc(2102), NpcFunType.mysteryshop);
        Assert.True(Until(() => Open<MysteryShopWindow>() != null), "mystery shop");
        MysteryShopInfo offer = MysteryShopManager.Instance.GetShopInfo().Single();
        Assert.Equal(1, offer.configId);
        Assert.Equal(1, offer.count);
        Assert.False(Open<MysteryShopWindow>().mTrEmpty.gameObject.activeSelf);
        MysteryShopItemUI row = Open<MysteryShopWindow>().GetComponentsInChildren<MysteryShopItemUI>().Single(r => r.Data == offer);
        Assert.Equal("1", row.mLabId.text);
        Assert.Equal("1", row.mLabCount.text);
        Assert.Equal(offer.buyCount.ToString(), row.mLabBuyCount.text);
        Leave<MysteryShopWindow>();
    }

    [Fact]
    public void TheGuildWindowLeadsToTheQuartermasterWhoSellsTheGuildLevelsGoods()
    {
        // GuildLevelData: the guild's shop is shop 2 (a Lucky Charm for 30 gold), kept by NpcData 2101, whose shop
        // function (param 0) opens the shop of the guild's level.
        ToTown();
        MyGuild();
        Assert.Equal("ok", Do("click TownWindow/mTrRightDown/menu/MasterMenuUI(Clone).OnClickMenu mTrRightDown/menu/MasterMenuUI(Clone)/guild"));
        Assert.True(Until(() => Open<GuildWindow>() != null), "guild window");
        Assert.Equal("ok", Do("click GuildWindow.OnClickGuildShop"));
        Assert.True(Until(() => Open<NpcFunWindow>() != null), "at the quartermaster");
        Press<NpcFunUI>(Open<NpcFunWindow>(), d => ((NpcFunInfo)d).funType == NpcFunType.shop, "OnClickFun");
        Assert.True(Until(() => Open<ShopWindow>() != null), "guild shop");
        int charms = Count(20004), purse = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
        Assert.Equal(20000, Get<ShopItemInfo>(Open<ShopWindow>().mCwShopPage, "mNowShopItemInfo").configID);
        Assert.Equal("ok", Do("click ShopWindow/mCwShopPage.OnClickBuy"));
        Assert.True(Until(() => Count(20004) == charms + 1), "charm bought");
        Assert.Equal(purse - 30, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);
        Leave<ShopWindow>();
    }

    const string Recharge = "AuctionHouseWindow/page/AuctionRechargePage(Clone)";

    static bool Paying() { return Get<bool>(PlatformAPI.Instance, "paying"); }

    /// <summary>What the game logs while a press is handled.</summary>
    static string Logged(System.Action press)
    {
        System.IO.TextWriter output = System.Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        try { press(); }
        finally { System.Console.SetOut(output); }
        return log.ToString();
    }

    [Fact]
    public void RealMoneyBuysEndAtThePaymentSdkAndNothingIsPaid()
    {
        // Diamonds (BuyGoldData 1), the month card (MonthBuyGoldData 1, on sale this month: sMonthBuySwitch) and the
        // deposit package (SingleRechargeEventData 1) each go to the payment SDK (PlatformAPI.doSdkPay), which is not here.
        ToTown();
        int money = MyTeamInfo.Instance.money;
        Assert.False(Paying());
        Assert.Equal("ok", Do("click TownWindow/mTrMall.OnClickMall"));
        Assert.True(Until(() => Open<AuctionHouseWindow>() != null), "auction house");
        AuctionHouseWindow house = Open<AuctionHouseWindow>();
        Assert.Equal("ok", Do("click AuctionHouseWindow.OnClickChangePage mListCommonPageBtn2"));
        Press<BuyGoldItemUI>(house, d => ((BuyGoldInfo)d).AndroidProductID == "diamonds_60", "OnItemClick");
        Assert.True(Paying());
        Assert.Equal(MyTeamInfo.Instance.id.ToString(), PlayerPrefs.GetString("inapp_buyrole"));
        // No SDK answers here (the game's own gate keeps it off), so the first payment stays open: each later buy reaches
        // doSdkPay too, which holds it back while one is paying. The town's month-card button shows while buys are left
        // (GameParamData monthBuyTimes: 1, none bought).
        Leave<AuctionHouseWindow>();
        Assert.Equal("ok", Do("click TownWindow/monthBuyInBtn.OnClickMonthBuy"));
        Assert.True(Until(() => Open<AuctionHouseWindow>() != null), "month cards");
        house = Open<AuctionHouseWindow>();
        Assert.Equal("Monthly buys left: 1", house.GetComponentInChildren<AuctionRechargePage>().monthDes.text);
        Assert.Contains("paying ,hold on", Logged(() => Press<MonthBuyItemUI>(house, d => ((MonthBuyInfo)d).AndroidProductID == "month_card", "OnClickBuy")));
        Leave<AuctionHouseWindow>();

        Assert.Equal("ok", Do("click TownWindow/singleRechargeBtn.OnClickSingleRechargeBuy"));
        Assert.True(Until(() => Open<SingleRechargeWindow>() != null), "deposit packages");
        Assert.Contains("paying ,hold on", Logged(() => Press<SingleRechargeItemUI>(Open<SingleRechargeWindow>(), d => ((SingleRechargeEventInfo)d).Id == 1, "OnClickBuyGift")));
        Leave<SingleRechargeWindow>();
        Handled();
        Assert.Equal(money, MyTeamInfo.Instance.money);
    }

    [Fact]
    public void TheRechargeTabShowsWhatARechargeWouldBringAndTheTownTheOffersOnSale()
    {
        // RechargeData 1, the first-recharge gift (a Knight Plate once anything is recharged), and 2 (two Lucky Charms
        // for 60 diamonds recharged); nothing is ever recharged here.
        ToTown();
        // The town asks for the month cards on sale (this month's) on opening, and for the sales gift from its button.
        Assert.True(Until(() => BuyGoldManager.Instance.GetMonthBuyInfo() != null), "month cards");
        Assert.Equal(System.DateTime.Now.Month, BuyGoldManager.Instance.IsCloseMonthBuy());
        Assert.Equal("ok", Do("click TownWindow.OnClickOpenHolidayBuyGift"));
        Assert.True(Until(() => Get<BuySalesGiftSwitchAck>(BuySalesGiftManager.Instance, "buySalesGiftSwitch") != null), "gift switch");
        Assert.False(BuySalesGiftManager.Instance.BuySalesGiftHasOpen());

        Assert.Equal("ok", Do("click TownWindow/mTrMall.OnClickMall"));
        Assert.True(Until(() => Open<AuctionHouseWindow>() != null), "auction house");
        AuctionHouseWindow house = Open<AuctionHouseWindow>();
        Assert.Equal("ok", Do("click AuctionHouseWindow.OnClickChangePage mListCommonPageBtn2"));
        Assert.Equal("ok", Do("click " + Recharge + ".OnChangeViewNodeToggle page/AuctionRechargePage(Clone)/addBuy"));
        AddBuyItemUI tier = null;
        Assert.True(Until(() => (tier = house.GetComponentsInChildren<AddBuyItemUI>().FirstOrDefault(u => u.nowAddBuyItem != null && u.nowAddBuyItem.Id == 2)) != null), "bonus gift");
        Assert.Equal("0/60", tier.tip.text);
        Assert.False(tier.getBtn.gameObject.activeSelf);

        Leave<AuctionHouseWindow>();

        // The gift menu's first-recharge row opens it; the gift's button leads to the diamonds.
        Progression13Tests.Gift(OperateActivity.firstcost);
        Assert.True(Until(() => Open<AuctionHouseWindow>() != null), "first recharge");
        AuctionRechargePage page = Open<AuctionHouseWindow>().GetComponentInChildren<AuctionRechargePage>();
        Assert.Equal(BuyPage.oneBuy, page.currentPage);
        Assert.Contains("Knight Plate", page.nameLabelList[0].text);
        // Its tips: the plate's attributes at its shop quality (EquipAttributeData 300030000 and 300031000).
        string tips = Do("show AuctionHouseWindow");
        Assert.Contains("mLabName: Max HP\nmLabValue: 50\n", tips);
        Assert.Contains("mLabName: Defence\nmLabValue: 10\n", tips);
        Assert.NotEqual("0", page.equipTips.mLabCombat.text);
        Assert.Equal("ok", Do("click " + Recharge + "/getOnceBtn.OnClick"));
        Assert.Equal(BuyPage.buy, page.currentPage);
        Leave<AuctionHouseWindow>();
        // Shown again, the plate keeps its two attribute ids.
        Progression13Tests.Gift(OperateActivity.firstcost);
        Assert.True(Until(() => Open<AuctionHouseWindow>() != null), "first recharge again");
        Assert.Equal("300030000,300031000", ((EquipInfo)BuyGoldManager.Instance.GetOnceBuyInfo()[0].Award.awardItemList[0]).attributeID);
        Leave<AuctionHouseWindow>();
    }

    static int Seconds(string hms)
    {
        int[] p = hms.Substring(hms.IndexOf('d') + 1).Split(':').Select(x => int.Parse(x.Trim())).ToArray();
        return p[0] * 3600 + p[1] * 60 + p[2];
    }

    [Fact]
    public void TheDepositPackagesCountDownToTheEndOfTheDayAndMonthWithNothingBought()
    {
        // The town's deposit-package button opens SingleRechargeWindow, which asks on opening; the daily deals end at the
        // next midnight, the monthly ones with the month.
        ToTown();
        Assert.Equal("ok", Do("click TownWindow/singleRechargeBtn.OnClickSingleRechargeBuy"));
        Assert.True(Until(() => Open<SingleRechargeWindow>() != null
            && BuyGoldManager.Instance.HasOpenDayBuy() && BuyGoldManager.Instance.HasOpenMonthBuy()), "packages");
        System.DateTime now = System.DateTime.Now;
        int toMidnight = (int)(now.Date.AddDays(1) - now).TotalSeconds;
        Assert.InRange(Seconds(BuyGoldManager.Instance.DayBuyTimes()), toMidnight - 5, toMidnight + 1);
        string month = BuyGoldManager.Instance.MonthBuyTimes();
        int toMonthEnd = (int)(new System.DateTime(now.Year, now.Month, 1).AddMonths(1) - now).TotalSeconds;
        Assert.InRange(int.Parse(month.Substring(0, month.IndexOf('d'))) * 86400 + Seconds(month), toMonthEnd - 5, toMonthEnd + 1);
        Assert.Equal(0, BuyGoldManager.Instance.GetBuySingleItemCount(1));

        // The daily deals tab opens now and shows the countdown.
        Assert.Equal("ok", Do("click SingleRechargeWindow.OnClickPage pageBtnGrid/dailydeal"));
        SingleRechargeWindow window = Open<SingleRechargeWindow>();
        Assert.True(Until(() => !string.IsNullOrEmpty(window.countdownLabDay.text)), "countdown");
        Assert.InRange(Seconds(window.countdownLabDay.text), toMidnight - 10, toMidnight + 1);
        Leave<SingleRechargeWindow>();
    }

    /// <summary>A second player whose start-kit herbs are sold (50 mall money) and who catches the catcher's Rabbit with a
    /// start-kit card; returns its id.</summary>
    static long Breeder(OtherPlayer other)
    {
        SellsItsHerbs(other);
        other.net.SendMsgToServer(new PetCatchReq { npcid = Progression12Tests.Catcher, itemid = Progression12Tests.Card });
        return long.Parse(other.Expect("sPetCatch")[2]);
    }

    [Fact]
    public void APetBoughtInThePetShopKeepsAStallAndIsSoldThereAgain()
    {
        // PartnerData 1093, a Rabbit (taskPrice 40, prices within 20 % in steps of 10 %, no fee); PetStallData 1: a
        // small stall, 50 gold for 120 minutes, for a player with something on the market.
        ToTown();
        using (OtherPlayer breeder = new OtherPlayer(7904, "Breeder7"))
        {
            long rabbit = Breeder(breeder);
            breeder.net.SendMsgToServer(new PetShopSaleReq { petid = rabbit, price = 32 });
            long offer = long.Parse(breeder.Expect("sPetShopSale")[1].Split(',')[0]);

            // The Merchant's cap and my own: one sold to the breeder for 40 mall money, one kept on the market.
            ChooseNpcFun(Npc(2100), NpcFunType.shop);
            Assert.True(Until(() => Open<ShopWindow>() != null), "shop window");
            Press<ShopItemUI>(Open<ShopWindow>(), d => ((ShopItemInfo)d).configID == 10001, "OnClickItem");
            int caps = BagManager.Instance.GetAllEquip().Count(e => e.configID == LeatherCap);
            Assert.Equal("ok", Do("click ShopWindow/mCwShopPage.OnClickBuy"));
            Assert.True(Until(() => BagManager.Instance.GetAllEquip().Count(e => e.configID == LeatherCap) == caps + 1), "cap bought");
            Leave<ShopWindow>();
            AuctionHouseWindow house = OpenMarket();
            MallSellInfo sold = SellCap(house);
            breeder.net.SendMsgToServer(new MallBuyReq { mallid = sold.mallid, count = 1, price = 40 });
            Assert.True(Until(() => sold.isGet), "cap sold");
            Press<MallSellPlaceItemUI>(house, d => d == sold, "OnClickSellMallItem");
            Assert.True(Until(() => sold.isEmpty), "paid out");
            MallSellInfo kept = SellCap(house);
            Leave<AuctionHouseWindow>();

            // The Pet Dealer's shop: the breeder's rabbit, bought.
            int mall = MyTeamInfo.Instance.mallMoney;
            ChooseNpcFun(Npc(2103), NpcFunType.petshop);
            Assert.True(Until(() => Open<PetShopWindow>() != null), "pet shop");
            Press<PetShopShowUI>(Open<PetShopWindow>(), d => ((PartnerInfo)d).configID == Progression12Tests.Rabbit, "OnClickChoose");
            Press<PetShopBuyUI>(Open<PetShopWindow>(), d => ((PetShopInfo)d).petshopid == offer, "OnClickBuy");
            Assert.True(Until(() => Open<PetShopBuyWindow>() != null), "buy window");
            Assert.Equal("ok", Do("click PetShopBuyWindow.OnClickBuy"));
            Assert.True(Until(() => MyTeamInfo.Instance.GetPartnerInfo(rabbit) != null && Open<PetShopBuyWindow>() == null), "rabbit bought");
            Assert.Equal(mall - 32, MyTeamInfo.Instance.mallMoney);
            Leave<PetShopWindow>();

            // The market's sell window offers the rabbit on its partner page; a cleared price, submitted, is the minimum (0).
            house = OpenMarket();
            Assert.Equal("ok", Do("click " + Mall + ".OnClickChangePage page/AuctionMallPage(Clone)/btn/sell"));
            Press<MallSellPlaceItemUI>(house, d => ((MallSellInfo)d).isEmpty, "OnClickSellMallItem");
            Assert.True(Until(() => Open<MallSellWindow>() != null), "sell window");
            Assert.Equal("ok", Do("click MallSellWindow.OnClickChangePage mListCommonPageBtn3"));
            Assert.Equal("ok", Do("type MallSellWindow.mInputPartnerPrice "));
            Assert.Equal("ok", Do("click MallSellWindow.OnInptSumbit"));
            Assert.Equal("0", Open<MallSellWindow>().mInputPartnerPrice.value);
            Leave<MallSellWindow>();
            Leave<AuctionHouseWindow>();
            breeder.net.SendMsgToServer(new PetShopGetReq { petShopID = offer });
            breeder.Expect("sPetShopGet");

            // The partner window's stall button: the rabbit keeps a stall in the town, with a notice, until closed.
            StallPartnerInfo stall = MallManager.Instance.myStallPartnerInfo;
            Assert.Equal("ok", Do("click TownWindow.OnClickPartnerIcon"));
            Assert.True(Until(() => Open<PartnerWindow>() != null), "partner window");
            Press<PartnerHeadUI>(Open<PartnerWindow>(), d => ((PartnerInfo)d).id == rabbit, "OnClickPartner");
            Assert.Equal("ok", Do("click PartnerWindow/mTrData/PwDataPage(Clone).OnClickBaitan"));
            Assert.True(Until(() => Open<PetStallWindow>() != null && stall.stallID == 1), "stall window");
            Assert.True(Until(() => Row<MallSellPlaceItemUI>(Open<PetStallWindow>(), d => d == kept) != null), "its goods: the cap on the market");
            int gold = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
            Assert.Equal("ok", Do("click PetStallWindow.OnClickStall"));
            Assert.True(Until(() => stall.petStallState == PetStallState.stall && stall.stallPartnerID == rabbit), "stall open");
            Assert.Equal(gold - 50, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);
            Assert.Contains("mLabPetStallInfo: Stall on", Do("show PartnerWindow"));
            Assert.Equal("ok", Do("type PetStallWindow.mInputNotice Fine caps"));
            Assert.Equal("ok", Do("click PetStallWindow.OnNoticeInputChange"));   // what the input calls as it changes
            Assert.Equal("9/20", Open<PetStallWindow>().mLabNoticeInfo.text);
            Assert.Equal("ok", Do("click PetStallWindow.OnNoticeInputSubmit"));
            Assert.True(Until(() => stall.contentStr == "Fine\u3000caps"), "notice");
            Assert.Equal("ok", Do("click PetStallWindow.OnClickStall"));
            Confirm();
            Assert.True(Until(() => stall.petStallState == PetStallState.none), "stall closed");
            Assert.Contains("mLabPetStallInfo: Stall off", Do("show PartnerWindow"));
            Leave<PetStallWindow>();
            Leave<PartnerWindow>();

            // Put back in the pet shop at its taskPrice, the rabbit is bought by the breeder, and its slot pays out.
            mall = MyTeamInfo.Instance.mallMoney;
            ChooseNpcFun(Npc(2103), NpcFunType.petshop);
            Assert.True(Until(() => Open<PetShopWindow>() != null), "pet shop");
            Assert.Equal("ok", Do("click PetShopWindow.OnClickChangePage mListCommonPageBtn1"));
            Press<PetShopSellUI>(Open<PetShopWindow>(), d => d is PetShopSellInfo && ((PetShopSellInfo)d).isEmpty, "OnClickSellMallItem");
            Assert.True(Until(() => Open<PetShopSellWindow>() != null), "sell window");
            Press<PetShopSellHeadUI>(Open<PetShopSellWindow>(), d => ((PartnerInfo)d).id == rabbit, "OnClickPartner");
            Assert.Equal("40", Open<PetShopSellWindow>().mLabPrice.text);
            Assert.Equal("ok", Do("click PetShopSellWindow.OnClickSell"));
            Confirm();
            Assert.True(Until(() => PetShopManager.Instance.mySellCount == 1 && MyTeamInfo.Instance.GetPartnerInfo(rabbit) == null), "rabbit listed");
            breeder.net.SendMsgToServer(new PetShopBuyReq { petShopID = PetShopManager.Instance.GetMyPetShopInfo()[0].petshopid });
            Assert.True(Until(() => PetShopManager.Instance.GetMyPetShopInfo()[0].isGet), "rabbit sold");
            Press<PetShopSellUI>(Open<PetShopWindow>(), d => ((PetShopSellInfo)d).isGet, "OnClickSellMallItem");
            Assert.True(Until(() => PetShopManager.Instance.mySellCount == 0 && MyTeamInfo.Instance.mallMoney == mall + 40), "paid out");
            Leave<PetShopWindow>();

            // The cap kept on the market comes back.
            house = OpenMarket();
            Assert.Equal("ok", Do("click " + Mall + ".OnClickChangePage page/AuctionMallPage(Clone)/btn/sell"));
            Press<MallSellPlaceItemUI>(house, d => d == kept, "OnClickSellMallItem");
            Confirm();
            Assert.True(Until(() => kept.isEmpty), "cap back");
            Leave<AuctionHouseWindow>();
        }
    }

    [Fact]
    public void TheGoodsOfAnotherPlayersPetStallAreViewedByTappingIt()
    {
        // The keeper lists its start-kit Leather Cap at 120, catches a rabbit and opens a small stall beside me.
        ToTown();
        using (OtherPlayer keeper = new OtherPlayer(7905, "StallKeeper7"))
        {
            long mallid = ListCap(keeper, 120);
            long rabbit = Breeder(keeper);
            Vector3 me = MasterBehaviour.Instance.position;
            keeper.net.SendMsgToServer(new PetStallSetReq { type = (int)PetStallAttribute.stalltype, value = "1" });
            keeper.net.SendMsgToServer(new PetStallReq { partnerid = rabbit, x = (int)(me.x * 10) + 20, y = 0, z = (int)(me.z * 10), name = "Caps" });
            PetStallBehaviour stall = null;
            Assert.True(Until(() => (stall = Object.FindObjectsOfType<PetStallBehaviour>().FirstOrDefault(b => b.stallPartnerInfo.id == keeper.id)) != null), "stall seen");

            // Tapped, its stall window opens; viewing lists the cap.
            Vector3 at = Camera.main.WorldToScreenPoint(stall.trans.position + Vector3.up * 0.5f);
            Assert.Equal("ok", Do("press " + (int)at.x + " " + (int)at.y + " 2"));
            Assert.True(Until(() => Open<PetMallWindow>() != null), "stall window");
            Assert.Equal("ok", Do("click PetMallWindow.OnClickView"));
            PetMallWindow window = Open<PetMallWindow>();
            Assert.True(Until(() => window.goodsList.Count == 1), "goods");
            Assert.Equal(mallid, window.goodsList[0].mallid);
            Assert.Equal(LeatherCap, window.goodsList[0].sellItemInfo.configID);
            Assert.EndsWith(" 120", window.mLabGoods.text);
            Leave<PetMallWindow>();

            keeper.net.SendMsgToServer(new PetStallFinishReq());
            keeper.net.SendMsgToServer(new MallGetReq { mallid = mallid });
            keeper.Expect("sMallGet");
        }
    }

    const int OldMap = 20501, LuckyCharm = 20004;

    static int DrawnId(MyWindow window) { return Get<int>(window, "id"); }

    [Fact]
    public void TheRingMastersTaskSpinsTheWheelAndAMapWonThereDigsUpItsTreasure()
    {
        // NpcData 2104 gives the ring task (TaskData 9001), the Elder (101) takes it in; a finished ring task spins the
        // treasure wheel (TreasureKingData 1 and 1000: an Old Treasure Map, 2000: a Lucky Charm), which turns until it
        // stops on the drawn row and claims its item.
        ToTown();
        for (int i = 0; i < 10 && Count(OldMap) == 0; i++)
        {
            ChooseNpcFun(Npc(2104), NpcFunType.taskType);
            Assert.True(Until(() => TaskOfType((int)TaskType.single_circle) != null), "ring task");
            WalkToNpc(101);
            Assert.True(Until(() => Open<TreasureKingWindow>() != null), "wheel");
            int item = LoaderManager.Instance.GetConfigData<TreasureKingData>(DrawnId(Open<TreasureKingWindow>())).itemId;
            int had = Count(item);
            Assert.Contains(item, new[] { OldMap, LuckyCharm });
            Assert.True(Until(() => Open<TreasureKingWindow>() == null && Count(item) == had + 1, 6000), "spun and claimed");
        }
        Assert.True(Count(OldMap) > 0, "a map");

        // Used from the bag, the map is spent and the treasure window turns to the drawn TreasureMapData; its award
        // (1: two Herbs, 2: 100 gold, 1000 and 2000: a Lucky Charm) is claimed when it stops.
        int maps = Count(OldMap), herbs = Count(Herb), charms = Count(LuckyCharm), gold = MyTeamInfo.Instance.gold;
        Assert.Equal("ok", Do("click TownWindow/mTrRightDown/menu/MasterMenuUI(Clone).OnClickMenu mTrRightDown/menu/MasterMenuUI(Clone)/bag"));
        Assert.True(Until(() => Open<BagWindow>() != null), "bag");
        Press<BagUI>(Open<BagWindow>(), d => ((BagObjectInfo)d).configID == OldMap, "OnClickItem");
        Assert.Equal("ok", Do("click BagWindow.OnClickItemUse"));
        Assert.True(Until(() => Open<TreasureMapWindow>() != null), "treasure window");
        Assert.Equal(maps - 1, Count(OldMap));
        int id = DrawnId(Open<TreasureMapWindow>());
        Assert.True(Until(() => Open<TreasureMapWindow>() == null, 6000), "dug up");
        Assert.True(Until(() => id == 1 ? Count(Herb) == herbs + 2 : id == 2 ? MyTeamInfo.Instance.gold == gold + 100
            : Count(LuckyCharm) == charms + 1), "treasure " + id);
    }
}
