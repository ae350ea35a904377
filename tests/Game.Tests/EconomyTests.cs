using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>Items and economy: the bag, using, selling and wearing things, shops, the market, VP, payments. A new role starts with the
/// stand-in's start kit (AwardData 900001: 1000 gold, 100 diamonds, 3 Gold Pouches, 5 Herbs, 2 Iron Ore, three pieces of
/// equipment).</summary>
public class EconomyTests
{
    const int GoldPouch = 20001, Herb = 20002, IronOre = 20003, IronSword = 30001, LeatherCap = 30002, KnightPlate = 30003;

    static T Get<T>(object o, string field)
    {
        for (System.Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return (T)f.GetValue(o);
        }
        throw new System.ArgumentException(field);
    }

    static BagWindow OpenBag()
    {
        // What the bag button of the master menu (MasterMenuUI) opens.
        UIManager.Instance.OpenWindowByParamList<BagWindow>(new List<object> { BagWindow.BagMainPage.all, 0 });
        Assert.True(Game.Until(() => Game.Open<BagWindow>() != null), "bag window");
        return Game.Open<BagWindow>();
    }

    static BagUI Cell(BagWindow bag, System.Func<BagUI, bool> which)
    {
        return Get<List<BagUI>>(bag, "mListBagItemUI").First(u => u.gameObject.activeSelf && which(u));
    }

    static BagUI ItemCell(BagWindow bag, int configId)
    {
        return Cell(bag, u => u.nowInfo != null && u.nowInfo.configID == configId);
    }

    static EquipInfo BagEquip(int configId)
    {
        return BagManager.Instance.GetAllEquip().FirstOrDefault(e => e.configID == configId && e.owner == null);
    }

    [Fact]
    public void BagShowsTheItemsAndBuysMoreSlots()
    {
        Game.ToTown();
        BagWindow bag = OpenBag();
        int slots = MyTeamInfo.Instance.bagcount;
        int gold = MyTeamInfo.Instance.gold;
        Assert.Equal(BagManager.Instance.GetBagSumCount(Place.BAG) + "/" + slots, Get<UILabel>(bag, "mLabBagNum").text);
        Assert.Contains(Get<List<BagUI>>(bag, "mListBagItemUI"), u => u.nowInfo != null && u.nowInfo.configID == GoldPouch);

        // Sort by quality: the sort picker lists ItemPageTypeData(page + 1).sortType; a pick closes it.
        Assert.Equal("ok", Game.Do("click BagWindow.OnClickChangeSortPage"));
        BagPageSelectWindow picker = Game.Open<BagPageSelectWindow>();
        Assert.NotNull(picker);
        Get<List<BagPageSelectUI>>(picker, "mListBagSortPage").First(u => ((BagPageInfo)u.Data).pageType == (int)BagSortType.quality).OnClickSort();
        Assert.True(Game.Until(() => Game.Open<BagPageSelectWindow>() == null), "picker closed");
        Assert.Equal("Quality", Get<UILabel>(bag, "mLabSortPage").text);
        List<int> qualities = Get<List<BagUI>>(bag, "mListBagItemUI").Where(u => u.gameObject.activeSelf && u.nowInfo != null)
            .OrderBy(u => u.CurIndex).Select(u => u.nowInfo.quality).ToList();
        Assert.Equal(qualities.OrderByDescending(q => q), qualities);

        // The cell after the owned slots is the lock (BagUI.OnClickLock): BagData(step + 1) costs 100 gold per step and
        // gives 5 slots, once the price is confirmed. The player scrolls down to it.
        Get<BetterScrollView>(bag, "mScorllBag").ToEnd();
        int step = BagManager.Instance.GetNowBagState() + 1;
        Cell(bag, u => u.CurIndex == slots).OnClickLock();
        Confirm();
        Assert.True(Game.Until(() => MyTeamInfo.Instance.bagcount == slots + 5), "bag expanded");
        Assert.Equal(gold - 100 * step, MyTeamInfo.Instance.gold);
        Assert.Equal(step + 1, BagManager.Instance.GetNowBagState() + 1);
        Assert.EndsWith("/" + (slots + 5), Get<UILabel>(bag, "mLabBagNum").text);
        Leave<BagWindow>();
    }

    [Fact]
    public void UsingAGoldPouchOpensItIntoGold()
    {
        Game.ToTown();
        BagWindow bag = OpenBag();
        int pouches = Count(GoldPouch);
        int gold = MyTeamInfo.Instance.gold;
        ItemCell(bag, GoldPouch).OnClickItem();
        Assert.Equal("ok", Game.Do("click BagWindow.OnClickItemUse"));
        Assert.True(Game.Until(() => Count(GoldPouch) == pouches - 1 && MyTeamInfo.Instance.gold == gold + 100), "pouch used");
        // The award's list (sItemLottery) shows the gold as the gold item (2).
        List<BagObjectInfo> lottery = BagManager.Instance.GetLotteryItemList();
        Assert.Contains(lottery, o => o.configID == 2 && o.count == 100);
        Leave<BagWindow>();
    }

    [Fact]
    public void SellingPicksPricedItemsAndPaysMallMoney()
    {
        Game.ToTown();
        BagWindow bag = OpenBag();
        int herbs = Count(Herb);
        int ore = Count(IronOre);
        int mall = MyTeamInfo.Instance.mallMoney;
        Assert.Equal("ok", Game.Do("click BagWindow.OnClickSell"));
        ItemCell(bag, IronOre).OnClickItem();   // no price: refused with a notice, not picked
        ItemCell(bag, Herb).OnClickItem();
        Assert.Single(Get<List<BagObjectInfo>>(bag, "mListSelectItem"));
        Assert.Equal("ok", Game.Do("click BagWindow.OnClickSell"));
        Confirm();
        Assert.True(Game.Until(() => Count(Herb) == 0 && MyTeamInfo.Instance.mallMoney == mall + 10 * herbs), "herbs sold");
        Assert.Equal(ore, Count(IronOre));
        Leave<BagWindow>();
    }

    [Fact]
    public void EquipmentGoesOnAndComesOffTheHero()
    {
        Game.ToTown();
        PartnerInfo hero = MyTeamInfo.Instance.masterPartner;
        EquipInfo sword = BagEquip(IronSword) ?? hero.GetEqip(EquipType.weapon);
        if (sword.owner == hero)
        {
            GameUtils.OnChangeEquip(sword, hero);
            Assert.True(Game.Until(() => sword.owner == null));
        }
        UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object> { sword, EquipTipsOpenType.bag });
        // The tips' "equip" button (a child of its button grid, wired to OnClickOp).
        GameObject button = Game.Open<EquipTipsWindow>().mGridBtn.transform.Find("equip").gameObject;
        UIEventListener.Get(button).onClick(button);
        Assert.True(Game.Until(() => sword.owner == hero && hero.GetEqip(EquipType.weapon) == sword), "sword worn");
        Leave<EquipTipsWindow>();

        // Taking it off puts it back into the equipment bag.
        GameUtils.OnChangeEquip(sword, hero);
        Assert.True(Game.Until(() => sword.owner == null && hero.GetEqip(EquipType.weapon) == null), "sword off");

        // The plate needs level 5: the client refuses it and nothing is sent.
        EquipInfo plate = BagEquip(KnightPlate);
        GameUtils.OnChangeEquip(plate, hero);
        Game.Frames(20);
        Assert.Null(plate.owner);
        Leave<NoticeWindow>();
    }

    [Fact]
    public void StrengtheningAndQualityFollowTheirTables()
    {
        // EquipStrengthenData 1: 50 gold and an Iron Ore, always succeeds; 2: 80 gold and an ore, never succeeds and
        // costs a level (failType 2). What EwStrengthenPage.OnClickStrengthen and EquipCombatWindow.OnClickCombat
        // send once their checks pass.
        Game.ToTown();
        EquipInfo sword = BagManager.Instance.GetAllEquip().First(e => e.configID == IronSword);
        Assert.Equal(0, sword.strengthenLevel);
        int ore = Count(IronOre);
        int purse = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
        List<EquipStrengthenAck> results = new List<EquipStrengthenAck>();
        System.Action<EquipStrengthenAck> seen = a => results.Add(a);
        EquipManager.Instance.actionStrengthenResult += seen;
        try
        {
            MsgManager.Instance.SendEquipStrengthenReq(sword.id, false);
            Assert.True(Game.Until(() => results.Count == 1), "strengthened");
            Assert.Equal(EquipOpReslut.success, results[0].resutlt);
            Assert.Equal(1, sword.strengthenLevel);
            Assert.Equal(ore - 1, Count(IronOre));
            Assert.Equal(purse - 50, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);

            MsgManager.Instance.SendEquipStrengthenReq(sword.id, false);
            Assert.True(Game.Until(() => results.Count == 2), "failed");
            Assert.Equal(EquipOpReslut.failed_down, results[1].resutlt);
            Assert.Equal(0, sword.strengthenLevel);
            Assert.Equal(ore - 2, Count(IronOre));

            // No ore left: refused, nothing paid.
            int left = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
            MsgManager.Instance.SendEquipStrengthenReq(sword.id, false);
            Game.Frames(30);
            Assert.Equal(2, results.Count);
            Assert.Equal(left, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);
        }
        finally
        {
            EquipManager.Instance.actionStrengthenResult -= seen;
        }

        // Quality 0 → 1: the sword's qualityUpCost of 100 gold, EquipQualityData(1) always succeeds.
        int purseUp = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
        EquipUpAck up = null;
        System.Action<EquipUpAck> seenUp = a => up = a;
        EquipManager.Instance.actionEquipUpAck += seenUp;
        try
        {
            MsgManager.Instance.SendEquipUpReq(sword.id);
            Assert.True(Game.Until(() => up != null), "quality up");
        }
        finally
        {
            EquipManager.Instance.actionEquipUpAck -= seenUp;
        }
        Assert.Equal(EquipOpReslut.success, up.resutlt);
        Assert.Equal(1, sword.quality);
        Assert.Equal(purseUp - 100, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);
    }

    [Fact]
    public void CombiningTurnsAGoldPouchAndTenGoldIntoALuckyCharm()
    {
        // CombinItemData 1: one Gold Pouch and 10 gold make a Lucky Charm (20004). What RecicleWindow.OnUpdateComBin
        // sends once its timer ran out and the materials still cover the recipe.
        Game.ToTown();
        int pouches = Count(GoldPouch);
        int charms = Count(20004);
        int purse = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
        int done = 0;
        System.Action<int> seen = flag => done = flag;
        CombinManager.Instance.actionCombinSuccess += seen;
        try
        {
            MsgManager.Instance.SendItemCombinReq(0, 1, "0", 1);
            Assert.True(Game.Until(() => done == 1), "combined");
        }
        finally
        {
            CombinManager.Instance.actionCombinSuccess -= seen;
        }
        Assert.Equal(pouches - 1, Count(GoldPouch));
        Assert.Equal(charms + 1, Count(20004));
        Assert.Equal(purse - 10, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);
    }
}
