using System.Collections.Generic;
using System.Linq;
using DraviLix;
using Xunit;
using static Game;

/// <summary>Items and economy, the fourth part: the pet shop, the pet stall, the treasure wheel and treasure maps.
/// PartnerData 1003 (a Glimmer Fox, rare 3 whose PartnerRareData may be sold, taskPrice 40) comes free by exchange;
/// GameParamData: no listing fee (petshopcoeff 0), prices within mallMaxPriceRate 20 % of taskPrice in steps of 10 %.
/// A start kit's five Herbs sell for 10 mall money each. The foxes a test adds are released at its end.</summary>
public class Economy4Tests
{
    const int Fox = 1003, Herb = 20002, LuckyCharm = 20004, OldMap = 20501;

    static List<PartnerInfo> Foxes() { return MyTeamInfo.Instance.GetPartnerList(p => p.configID == Fox); }

    static PartnerInfo NewFox()
    {
        List<long> had = Foxes().Select(p => p.id).ToList();
        NetworkManager.Instance.SendMsgToServer(new PetExchangeReq { configid = Fox, count = 1 });
        Assert.True(Game.Until(() => Foxes().Any(p => !had.Contains(p.id))), "fox");
        return Foxes().First(p => !had.Contains(p.id));
    }

    /// <summary>A fox released again, so later tests find the partners as they were.</summary>
    static void Release(long id)
    {
        NetworkManager.Instance.SendMsgToServer(new PetDisbandReq { type = 1, petid = id.ToString() });
        Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerInfo(id) == null), "released");
    }

    /// <summary>A second player whose start-kit herbs are sold (50 mall money) and who has a fox; returns the fox's id.</summary>
    static long Breeder(OtherPlayer other)
    {
        string[] herbs = other.Expect("sItem");
        while (herbs[2] != Herb.ToString()) herbs = other.Expect("sItem");
        other.net.SendMsgToServer(new ItemSaleReq { info = "1," + herbs[1] + "," + herbs[3] });
        other.net.SendMsgToServer(new PetExchangeReq { configid = Fox, count = 1 });
        string[] pet = other.Expect("sPet")[1].Split(',');
        while (pet[1] != Fox.ToString()) pet = other.Expect("sPet")[1].Split(',');
        return long.Parse(pet[0]);
    }

    static void Leave<T>() where T : MyWindow
    {
        foreach (MyWindow w in new MyWindow[] { Game.Open<T>(), Game.Open<ComfirmWindow>(), Game.Open<NoticeWindow>(), Game.Open<EasyBuyWindow>() })
            if (w != null) UIManager.Instance.CloseWindow(w);
        Assert.True(Game.Until(() => Game.Open<T>() == null && Game.Open<ComfirmWindow>() == null && Game.Open<NoticeWindow>() == null), "closed");
    }

    [Fact]
    public void APetIsListedSoldAndPaidOutAndAnotherBoughtInThePetShop()
    {
        Game.ToTown();
        PartnerInfo fox = NewFox();
        long foxId = fox.id;
        int mall = MyTeamInfo.Instance.mallMoney;

        // The pet shop NPC opens the buy tab; its second tab lists my slots, all empty.
        UIManager.Instance.OpenWindowByParamList<PetShopWindow>(new List<object> { PetShopWindow.ShopPage.buy });
        Assert.True(Game.Until(() => Game.Open<PetShopWindow>() != null), "pet shop");
        Assert.Equal("ok", Game.Do("click PetShopWindow.OnClickChangePage mListCommonPageBtn1"));
        Game.Frames(10);
        Assert.Equal(0, PetShopManager.Instance.mySellCount);

        // An empty slot opens the sell window on the fox at taskPrice; one step down makes 36; confirmed, it is listed.
        Assert.Equal("ok", Game.Do("click PetShopWindow/sell/pets/itemPrefab0.OnClickSellMallItem"));
        Assert.True(Game.Until(() => Game.Open<PetShopSellWindow>() != null), "sell window");
        Assert.Equal("40", Game.Open<PetShopSellWindow>().mLabPrice.text);
        Assert.Equal("ok", Game.Do("click PetShopSellWindow.OnClickSubRate"));
        Assert.Equal("36", Game.Open<PetShopSellWindow>().mLabPrice.text);
        Assert.Equal("ok", Game.Do("click PetShopSellWindow.OnClickSell"));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "confirm");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => PetShopManager.Instance.mySellCount == 1 && MyTeamInfo.Instance.GetPartnerInfo(foxId) == null), "listed");
        Assert.Equal(mall, MyTeamInfo.Instance.mallMoney);
        PetShopSellInfo slot = PetShopManager.Instance.GetMyPetShopInfo()[0];
        Assert.Equal(36, slot.price);
        Assert.True(slot.leftTime > 23 * 3600);

        long theirs;
        using (OtherPlayer breeder = new OtherPlayer(7801, "Breeder"))
        {
            theirs = Breeder(breeder);
            // The breeder buys my fox; my slot turns to "collect" and pays 36 when clicked.
            breeder.net.SendMsgToServer(new PetShopBuyReq { petShopID = slot.petshopid });
            Assert.Equal(slot.petshopid.ToString(), breeder.Expect("sPetShopBuy")[1]);
            Assert.Equal(foxId.ToString(), breeder.Expect("sPet")[1].Split(',')[0]);
            Assert.True(Game.Until(() => PetShopManager.Instance.GetMyPetShopInfo()[0].isGet), "sold");
            Assert.Equal("ok", Game.Do("click PetShopWindow/sell/pets/itemPrefab0.OnClickSellMallItem"));
            Assert.True(Game.Until(() => PetShopManager.Instance.mySellCount == 0 && MyTeamInfo.Instance.mallMoney == mall + 36), "paid out");

            // The breeder lists its own fox at 32; the buy tab pages the foxes on sale, and I buy it.
            breeder.net.SendMsgToServer(new PetShopSaleReq { petid = theirs, price = 32 });
            breeder.Expect("sPetShopSale");
            Assert.Equal("ok", Game.Do("click PetShopWindow.OnClickChangePage mListCommonPageBtn"));
            Assert.True(Game.Until(() => PetShopManager.Instance.GetPetShopInfo().Any(o => o.id == theirs)), "offered");
            PetShopInfo offer = PetShopManager.Instance.GetPetShopInfo().First(o => o.id == theirs);
            Assert.Equal(breeder.id, offer.saler);
            Assert.Equal(32, offer.price);
            Assert.Equal("1/1", Game.Open<PetShopWindow>().transform.Find("buy/pagenum").GetComponent<UILabel>().text);
            Assert.Equal("ok", Game.Do("click PetShopWindow/buy/pets/itemPrefab0.OnClickBuy"));
            Assert.True(Game.Until(() => Game.Open<PetShopBuyWindow>() != null), "buy window");
            Assert.Equal("ok", Game.Do("click PetShopBuyWindow.OnClickBuy"));
            Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerInfo(theirs) != null && Game.Open<PetShopBuyWindow>() == null), "bought");
            Assert.Equal(mall + 4, MyTeamInfo.Instance.mallMoney);
            Assert.DoesNotContain(PetShopManager.Instance.GetPetShopInfo(), o => o.id == theirs);

            // The breeder collects what its fox brought.
            breeder.net.SendMsgToServer(new PetShopGetReq { petShopID = offer.petshopid });
            Assert.Equal(offer.petshopid.ToString(), breeder.Expect("sPetShopGet")[1]);
        }
        Leave<PetShopWindow>();
        Release(theirs);
    }

    [Fact]
    public void OnlyATradedIdlePetAtAFairPriceIsListedAndAnUnsoldOneComesBack()
    {
        Game.ToTown();
        PartnerInfo fox = NewFox();
        long foxId = fox.id;
        int mall = MyTeamInfo.Instance.mallMoney;

        // Refused: the master, a price more than 20 % off taskPrice (31, 49).
        NetworkManager.Instance.SendMsgToServer(new PetShopSaleReq { petid = MyTeamInfo.Instance.masterPartner.id, price = 40 });
        NetworkManager.Instance.SendMsgToServer(new PetShopSaleReq { petid = foxId, price = 31 });
        NetworkManager.Instance.SendMsgToServer(new PetShopSaleReq { petid = foxId, price = 49 });
        NetworkManager.Instance.SendMsgToServer(new PetShopSaleReq { petid = foxId, price = 32 });
        Assert.True(Game.Until(() => PetShopManager.Instance.mySellCount > 0), "listed");
        Game.Frames(20);
        Assert.Equal(1, PetShopManager.Instance.mySellCount);
        PetShopSellInfo slot = PetShopManager.Instance.GetMyPetShopInfo()[0];
        Assert.Equal(32, slot.price);

        // My own listing is not mine to buy; taken back, the fox returns.
        NetworkManager.Instance.SendMsgToServer(new PetShopBuyReq { petShopID = slot.petshopid });
        NetworkManager.Instance.SendMsgToServer(new PetShopGetReq { petShopID = slot.petshopid });
        Assert.True(Game.Until(() => PetShopManager.Instance.mySellCount == 0 && MyTeamInfo.Instance.GetPartnerInfo(foxId) != null), "taken back");
        Assert.Equal(mall, MyTeamInfo.Instance.mallMoney);

        // A fighting fox is not sold.
        MsgManager.Instance.SendPetSetStateReq(foxId, PartnerCombatState.assist);
        Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerInfo(foxId).partnerCombatState == PartnerCombatState.assist), "assists");
        NetworkManager.Instance.SendMsgToServer(new PetShopSaleReq { petid = foxId, price = 40 });
        Game.Frames(20);
        Assert.Equal(0, PetShopManager.Instance.mySellCount);
        MsgManager.Instance.SendPetSetStateReq(foxId, PartnerCombatState.free);
        Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerInfo(foxId).partnerCombatState == PartnerCombatState.free), "idle");
        Release(foxId);
    }

    static int DrawnId(MyWindow window)
    {
        return (int)window.GetType().GetField("id", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
    }

    /// <summary>A finished ring task (TaskData 9001, completed at once) spins the treasure wheel: the window opens on the
    /// drawn TreasureKingData, turns until it stops there, claims, and the row's item comes into the bag.</summary>
    static int Spin()
    {
        MsgManager.Instance.SendTaskCompleteReq((int)TaskType.single_circle);
        Assert.True(Game.Until(() => Game.Open<TreasureKingWindow>() != null), "wheel");
        int id = DrawnId(Game.Open<TreasureKingWindow>());
        int item = LoaderManager.Instance.GetConfigData<TreasureKingData>(id).itemId;
        int had = Count(item);
        Assert.True(Game.Until(() => Game.Open<TreasureKingWindow>() == null && Count(item) == had + 1, 6000), "spun and claimed");
        return item;
    }

    [Fact]
    public void TheWheelGivesItsItemAndAMapWonThereDigsUpItsTreasure()
    {
        // TreasureKingData 1 and 1000 give an Old Treasure Map (ItemData type treasuremap_high), 2000 a Lucky Charm.
        Game.ToTown();
        for (int i = 0; i < 10 && Count(OldMap) == 0; i++)
            Assert.Contains(Spin(), new[] { OldMap, LuckyCharm });
        Assert.True(Count(OldMap) > 0, "a map");

        // Used from the bag, the map is spent and the treasure window turns to the drawn TreasureMapData; its award
        // (1: two Herbs, 2: 100 gold, 1000 and 2000: a Lucky Charm) is claimed when it stops.
        int maps = Count(OldMap), herbs = Count(Herb), charms = Count(LuckyCharm), gold = MyTeamInfo.Instance.gold;
        GameUtils.OnUseItem(BagManager.Instance.FindItemByConfigID(OldMap), 1);
        Assert.True(Game.Until(() => Game.Open<TreasureMapWindow>() != null), "treasure window");
        Assert.Equal(maps - 1, Count(OldMap));
        int id = DrawnId(Game.Open<TreasureMapWindow>());
        Assert.True(Game.Until(() => Game.Open<TreasureMapWindow>() == null, 6000), "dug up");
        Assert.True(Game.Until(() => (id == 1 ? Count(Herb) == herbs + 2 : id == 2 ? MyTeamInfo.Instance.gold == gold + 100
            : Count(LuckyCharm) == charms + 1)), "treasure " + id);

        // Nothing drawn, nothing to claim.
        NetworkManager.Instance.SendMsgToServer(new TreasureMapAwardReq());
        NetworkManager.Instance.SendMsgToServer(new TreasureKingAwardReq());
        int all = BagManager.Instance.GetItemList(x => true).Sum(x => x.count);
        Game.Frames(30);
        Assert.Equal(all, BagManager.Instance.GetItemList(x => true).Sum(x => x.count));
        Leave<TreasureMapWindow>();
    }

    [Fact]
    public void APetKeepsAStallInTheTownThatTheNeighboursSeeOpenAndClose()
    {
        // The town (LevelData 1) is its own stall level; PetStallData 1: a small stall, 50 gold for 120 minutes, for
        // a player with something on the market. A fresh Leather Cap (ShopItemData 10001) is listed first.
        Game.ToTown();
        List<long> caps = BagManager.Instance.GetAllEquip().Where(e => e.configID == 30002).Select(e => e.id).ToList();
        MsgManager.Instance.SendBuyItemReq(10001, 1);
        Assert.True(Game.Until(() => BagManager.Instance.GetAllEquip().Any(e => e.configID == 30002 && !caps.Contains(e.id))), "cap");
        long cap = BagManager.Instance.GetAllEquip().First(e => e.configID == 30002 && !caps.Contains(e.id)).id;
        MsgManager.Instance.SendMallSaleReq(cap, ItemType.equip, 300, 1);
        Assert.True(Game.Until(() => MallManager.Instance.FindMallSellInfoByID(ItemType.equip, cap) != null), "on the market");
        PartnerInfo fox = NewFox();
        StallPartnerInfo stall = MallManager.Instance.myStallPartnerInfo;

        using (OtherPlayer neighbour = new OtherPlayer(7802, "Neighbour"))
        {
            // The stall window (from the partner window) picks the small stall on opening.
            UIManager.Instance.OpenWindowByParam<PetStallWindow>(fox);
            Assert.True(Game.Until(() => Game.Open<PetStallWindow>() != null && stall.stallID == 1), "stall type");
            int gold = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
            Assert.Equal("ok", Game.Do("click PetStallWindow.OnClickStall"));
            Assert.True(Game.Until(() => stall.petStallState == PetStallState.stall && stall.leftTime > 0), "open");
            Assert.Equal(fox.id, stall.stallPartnerID);
            Assert.True(fox.isStallPartner);
            Assert.InRange(stall.leftTime, 120 * 60 - 5, 120 * 60);
            Assert.Equal(gold - 50, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);
            string[] seen = neighbour.Expect("sPetStallEnter");
            Assert.Equal(MyTeamInfo.Instance.id.ToString(), seen[1]);
            Assert.Equal(fox.id.ToString(), seen[7]);
            using (OtherPlayer late = new OtherPlayer(7803, "Latecomer"))
                Assert.Equal(MyTeamInfo.Instance.id.ToString(), late.Expect("sPetStallEnter")[1]);   // one who comes later sees it too

            // The board's notice is set while it is open; the kind is not.
            Assert.Equal("ok", Game.Do("type PetStallWindow.mInputNotice Fine caps"));
            Assert.Equal("ok", Game.Do("click PetStallWindow.OnNoticeInputSubmit"));
            // (The client sends a typed space as U+3000, GameUtils.ReplaceToBigSpace.)
            Assert.True(Game.Until(() => stall.contentStr == "Fine\u3000caps"), "content");
            string[] attr = neighbour.Expect("sPetStallAttr");
            while (attr[2] != "6") attr = neighbour.Expect("sPetStallAttr");     // after starttime, remaintime, isstall
            Assert.Equal(new[] { "sPetStallAttr", MyTeamInfo.Instance.id.ToString(), "6", "Fine\u3000caps" }, attr);
            MsgManager.Instance.SendPetStallSetReq(PetStallAttribute.stalltype, "2");
            Game.Frames(20);
            Assert.Equal(1, stall.stallID);

            // Pressed again, the stall closes once confirmed.
            Assert.Equal("ok", Game.Do("click PetStallWindow.OnClickStall"));
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "confirm");
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
            Assert.True(Game.Until(() => stall.petStallState == PetStallState.none), "closed");
            Assert.False(fox.isStallPartner);
            Assert.Equal(MyTeamInfo.Instance.id.ToString(), neighbour.Expect("sPetStallLeave")[1]);
        }
        long mallid = MallManager.Instance.FindMallSellInfoByID(ItemType.equip, cap).mallid;
        MsgManager.Instance.SendMallGetReq(mallid);
        Assert.True(Game.Until(() => MallManager.Instance.FindMallSellInfo(mallid) == null), "cap taken back");
        Leave<PetStallWindow>();
        Release(fox.id);
    }
}
