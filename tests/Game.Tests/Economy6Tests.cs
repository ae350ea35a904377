using System.Collections.Generic;
using System.Linq;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>Items and economy from the town by the Player's lines: the bag and the equipment bag, using and selling
/// things, wearing, strengthening, raising, washing and repairing equipment, combining, gathering with a live skill. A
/// new role starts with the stand-in's start kit (AwardData 900001: 1000 gold, 100 diamonds, 3 Gold Pouches, 2 Lucky Boxes,
/// 2 Four-leaf Clovers, a Faded Treasure Map, 5 Herbs, 3 Iron Ore, an Iron Sword, a Leather Cap, a Knight Plate and a
/// Tarnished Ring).</summary>
public class Economy6Tests
{
    const int Miner = 102, Artisan = 2000, SparringMaster = 2001, Mining = 1, CopperOre = 20201;
    const int GoldPouch = 20001, Herb = 20002, IronOre = 20003, LuckyCharm = 20004, LuckyBox = 20005, Clover = 20006, FadedMap = 20502;
    const int IronSword = 30001, LeatherCap = 30002, KnightPlate = 30003, TarnishedRing = 30004;
    const int SoulBook = 20306, SoulKey = 20307, PartnerShard = 20308;
    const string EquipPage = "page/MwEquipPage(Clone)";
    const string Menu = "mTrRightDown/menu/MasterMenuUI(Clone)";

    static int Purse() { return MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney; }

    static PartnerInfo Hero { get { return MyTeamInfo.Instance.masterPartner; } }

    static EquipInfo Piece(int configId)
    {
        return BagManager.Instance.GetAllEquip().First(e => e.configID == configId);
    }

    /// <summary>The hero window (the town's head icon) on its Equip tab.</summary>
    static MasterWindow ToHeroEquipment()
    {
        Assert.Equal("ok", Do("click TownWindow.OnClickIcon"));
        Assert.True(Until(() => Open<MasterWindow>() != null), "hero window");
        Assert.Equal("ok", Do("click MasterWindow.OnClickChangePage mListCommonPageBtn1"));
        return Open<MasterWindow>();
    }

    /// <summary>The tips of a piece in the hero's equipment bag, or of the piece worn in that slot.</summary>
    static EquipTipsWindow Tips(int configId)
    {
        EquipInfo piece = Piece(configId);
        string cell = piece.owner == Hero ? EquipPage + "/mGridNowEquip/" + piece.equipType + "/PartnerEquipUI(Clone)"
            : Row<EquipPutItemUI>(Open<MasterWindow>(), d => d == piece);
        Assert.Equal("ok", Do("click MasterWindow/" + cell + ".OnClickEquip"));
        Assert.True(Until(() => Open<EquipTipsWindow>() != null), "tips");
        return Open<EquipTipsWindow>();
    }

    /// <summary>A piece's tips, then their upgrade button: the equipment window on its strengthen tab.</summary>
    static EquipWindow ToEquipWindow(int configId)
    {
        ToHeroEquipment();
        Tips(configId);
        Assert.Equal("ok", Do("click EquipTipsWindow.OnClickOp mGridBtn/up"));
        Assert.True(Until(() => Open<EquipWindow>() != null && Open<EquipTipsWindow>() == null), "equipment window");
        return Open<EquipWindow>();
    }

    /// <summary>The bag button of the town's master menu.</summary>
    internal static BagWindow ToBag()
    {
        Assert.True(Open<TownWindow>().transform.Find(Menu + "/bag").gameObject.activeInHierarchy, "the bag button shows");
        Assert.Equal("ok", Do("click TownWindow/" + Menu + ".OnClickMenu " + Menu + "/bag"));
        Assert.True(Until(() => Open<BagWindow>() != null), "bag window");
        return Open<BagWindow>();
    }

    /// <summary>The bag's shown cell of that item.</summary>
    internal static string BagCell(int configId)
    {
        string row = Row<BagUI>(Open<BagWindow>(), d => ((BagObjectInfo)d).configID == configId);
        Assert.True(row != null, "item " + configId + " shown");
        return row;
    }

    /// <summary>The shown cell of a list at that index (an empty or locked slot has no data).</summary>
    static string CellAt<T>(MyWindow wnd, int index) where T : BetterScrollObject
    {
        T cell = wnd.GetComponentsInChildren<T>().FirstOrDefault(c => c.CurIndex == index);
        Assert.True(cell != null, "cell " + index + " shown");
        return PathIn(wnd, cell);
    }

    [Fact]
    public void TheBagShowsItsPagesSortsAndBuysSlotsAndSoDoesTheEquipmentBag()
    {
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        BagWindow bag = ToBag();
        int slots = team.bagcount, gold = team.gold;
        Assert.Contains("mLabBagNum: " + BagManager.Instance.GetBagSumCount(Place.BAG) + "/" + slots, Do("show BagWindow"));
        Assert.Contains("value: " + gold.ToString("N0"), Do("show EasyBuyWindow"));   // the currency bar beside it

        // The materials tab (BagMainPage.makelive) shows only the things of ItemPageTypeData 5, such as herbs and ore.
        Assert.Equal("ok", Do("click BagWindow.OnClickChangePage mListCommonPageBtn5"));
        List<BagObjectInfo> shown = bag.GetComponentsInChildren<BagUI>().Where(u => u.nowInfo != null).Select(u => u.nowInfo).ToList();
        Assert.Equal(BagManager.Instance.GetItemList(i => i.place == Place.BAG && i.pageType == 5).Count, shown.Count);
        Assert.All(shown, o => Assert.Equal(5, o.pageType));

        // All things, sorted by quality: the picker lists ItemPageTypeData(page + 1).sortType; a pick closes it.
        Assert.Equal("ok", Do("click BagWindow.OnClickChangePage mListCommonPageBtn"));
        Assert.Equal("ok", Do("click BagWindow.OnClickChangeSortPage"));
        Assert.True(Until(() => Open<BagPageSelectWindow>() != null), "sort picker");
        string pick = Row<BagPageSelectUI>(Open<BagPageSelectWindow>(), d => ((BagPageInfo)d).pageType == (int)BagSortType.quality);
        Assert.Equal("ok", Do("click BagPageSelectWindow/" + pick + ".OnClickSort"));
        Assert.True(Until(() => Open<BagPageSelectWindow>() == null), "picker closed");
        Assert.Contains("mLabSortPage: Quality", Do("show BagWindow"));
        List<int> qualities = bag.GetComponentsInChildren<BagUI>().Where(u => u.nowInfo != null).OrderBy(u => u.CurIndex).Select(u => u.nowInfo.quality).ToList();
        Assert.Equal(qualities.OrderByDescending(q => q), qualities);

        // The cell after the owned slots is locked: scrolled down to it (the wheel over the list), it offers BagData(step)'s
        // 5 slots for 100 gold a step.
        Assert.Equal("ok", Do("scroll BagWindow/mScorllBag -30"));
        Frames(2);
        int step = BagManager.Instance.GetNowBagState() + 1;
        Assert.Equal("ok", Do("click BagWindow/" + CellAt<BagUI>(bag, slots) + ".OnClickLock"));
        Assert.True(Until(() => Open<ComfirmWindow>() != null), "price asked");
        Assert.Contains("Spend " + 100 * step + " Gold for 5 more slots?", Do("show ComfirmWindow"));
        Confirm();
        Assert.True(Until(() => team.bagcount == slots + 5), "bag expanded");
        Assert.Equal(gold - 100 * step, team.gold);
        Assert.Contains("mLabBagNum: " + BagManager.Instance.GetBagSumCount(Place.BAG) + "/" + (slots + 5), Do("show BagWindow"));
        Assert.Equal("ok", Do("click BagWindow.OnClickClose"));
        Leave<BagWindow>();

        // The equipment bag: the hero's window (the town's head icon), its Equip tab; the same lock after its slots.
        int equipSlots = team.equipBagCount;
        Assert.Equal("ok", Do("click TownWindow.OnClickIcon"));
        Assert.True(Until(() => Open<MasterWindow>() != null), "hero window");
        Assert.Equal("ok", Do("click MasterWindow.OnClickChangePage mListCommonPageBtn1"));
        MasterWindow hero = Open<MasterWindow>();
        Assert.Contains("mLabSortPage: Item id", Do("show MasterWindow"));   // text 434, an item for each BagSortType
        // Its sort picker lists ItemPageTypeData 9 (main page 8 + 1), the sorts its compare handles; by combat value.
        List<EquipInfo> pieces = hero.GetComponentsInChildren<EquipPutItemUI>().Where(u => u.Data != null).OrderBy(u => u.CurIndex).Select(u => (EquipInfo)u.Data).ToList();
        Assert.Equal("ok", Do("click MasterWindow/" + EquipPage + ".OnClickChangeSortPage"));
        Assert.True(Until(() => Open<BagPageSelectWindow>() != null), "equipment sort picker");
        Assert.Equal("ok", Do("click BagPageSelectWindow/" + Row<BagPageSelectUI>(Open<BagPageSelectWindow>(), d => ((BagPageInfo)d).pageType == (int)BagSortType.combatvalue) + ".OnClickSort"));
        Assert.True(Until(() => Open<BagPageSelectWindow>() == null), "picker closed");
        Assert.Contains("mLabSortPage: Combat value", Do("show MasterWindow"));
        List<EquipInfo> sorted = hero.GetComponentsInChildren<EquipPutItemUI>().Where(u => u.Data != null).OrderBy(u => u.CurIndex).Select(u => (EquipInfo)u.Data).ToList();
        Assert.Equal(pieces.OrderByDescending(e => e.combatValue).Select(e => e.combatValue), sorted.Select(e => e.combatValue));
        Assert.NotEqual(pieces, sorted);
        Assert.Equal("ok", Do("scroll MasterWindow/page/MwEquipPage(Clone)/mBagScroll -30"));
        Frames(2);
        gold = team.gold;
        step = BagManager.Instance.GetNowEquipBagState() + 1;
        Assert.Equal("ok", Do("click MasterWindow/" + CellAt<EquipPutItemUI>(hero, equipSlots) + ".OnClickLock"));
        Confirm();
        Assert.True(Until(() => team.equipBagCount == equipSlots + 5), "equipment bag expanded");
        Assert.Equal(gold - 100 * step, team.gold);
        Leave<MasterWindow>();
    }

    [Fact]
    public void SellingPicksWhatHasAPriceAndPaysGoldAndMallMoney()
    {
        // A Herb sells for 10 mall money (ItemData.price), a Gold Pouch for 5 gold (priceGold); Iron Ore has no price.
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        BagWindow bag = ToBag();
        int herbs = Count(Herb), pouches = Count(GoldPouch), ore = Count(IronOre), mall = team.mallMoney, gold = team.gold;
        Assert.True(herbs > 0 && pouches > 0 && ore > 0, "herbs, pouches and ore to pick");
        Assert.Equal("ok", Do("click BagWindow.OnClickSell"));
        Assert.Equal("ok", Do("click BagWindow.OnClickChangePage mListCommonPageBtn5"));   // materials
        Assert.Equal("ok", Do("click BagWindow/" + BagCell(IronOre) + ".OnClickItem"));
        Assert.True(Until(() => Open<NoticeWindow>() != null), "the ore can not be sold");
        Assert.Equal("ok", Do("click BagWindow/" + BagCell(Herb) + ".OnClickItem"));
        Assert.Equal("ok", Do("click BagWindow.OnClickChangePage mListCommonPageBtn1"));   // sundries
        Assert.Equal("ok", Do("click BagWindow/" + BagCell(GoldPouch) + ".OnClickItem"));
        Assert.Equal("ok", Do("click BagWindow.OnClickSell"));
        Assert.True(Until(() => Open<ComfirmWindow>() != null), "price asked");
        Assert.Contains("Sell 2 items for " + 5 * pouches + " gold and " + 10 * herbs + " mall money?", Do("show ComfirmWindow"));
        Confirm();
        Assert.True(Until(() => Count(Herb) == 0 && Count(GoldPouch) == 0), "sold");
        Assert.True(Until(() => team.mallMoney == mall + 10 * herbs && team.gold == gold + 5 * pouches), "paid");
        Assert.Equal(ore, Count(IronOre));
        Assert.Contains("value: " + team.gold.ToString("N0"), Do("show EasyBuyWindow"));
        Leave<BagWindow>();

        // Equipment: the sell button of a piece's tips opens the equipment sale, where the ring (EquipData price 40) is
        // picked and sold for mall money.
        EquipInfo ring = Piece(TarnishedRing);
        mall = team.mallMoney;
        ToHeroEquipment();
        Tips(TarnishedRing);
        Assert.Equal("ok", Do("click EquipTipsWindow.OnClickOp mGridBtn/sell"));
        Assert.True(Until(() => Open<EquipSellWindow>() != null && Open<EquipTipsWindow>() == null), "equipment sale");
        Assert.Equal("ok", Do("click EquipSellWindow.OnClickSell"));
        Assert.Equal("ok", Do("click EquipSellWindow/" + Row<EquipPutItemUI>(Open<EquipSellWindow>(), d => d == ring) + ".OnClickEquip"));
        Assert.Equal("ok", Do("click EquipSellWindow.OnClickSell"));
        Assert.True(Until(() => Open<ComfirmWindow>() != null), "price asked");
        Assert.Contains("Sell 1 pieces for 40?", Do("show ComfirmWindow"));
        Confirm();
        Assert.True(Until(() => !BagManager.Instance.GetAllEquip().Contains(ring) && team.mallMoney == mall + 40), "ring sold");
        Leave<EquipSellWindow>();
        Leave<MasterWindow>();
    }

    [Fact]
    public void BoxesOpenByTheHandfulAPouchIntoGoldAndAMapIntoItsTreasure()
    {
        // Lucky Box (ItemData 20005, a lottery box): AwardData 900102, a Gold Pouch; Gold Pouch: AwardData 900101, 100 gold.
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        BagWindow bag = ToBag();
        int boxes = Count(LuckyBox), pouches = Count(GoldPouch);
        Assert.True(boxes > 1, "boxes");
        Assert.Equal("ok", Do("click BagWindow.OnClickChangePage mListCommonPageBtn1"));   // sundries
        Assert.Equal("ok", Do("click BagWindow/" + BagCell(LuckyBox) + ".OnClickItem"));
        Assert.True(bag.mTrUseMoreBtn.gameObject.activeSelf, "a box can be opened by the handful");
        Assert.Equal("ok", Do("click BagWindow.OnClickUseMoreBtn"));
        Assert.True(Until(() => Open<TreasureEffectWindow>() != null), "the boxes open");
        Assert.True(Until(() => Count(LuckyBox) == 0 && Count(GoldPouch) == pouches + boxes), "each box gave its pouch");
        Frames(70);   // the last one is shown
        Assert.Equal("ok", Do("click TreasureEffectWindow.OnClickClose"));
        Assert.True(Until(() => Open<TreasureEffectWindow>() == null), "closed");

        pouches = Count(GoldPouch);
        int gold = team.gold;
        Assert.Equal("ok", Do("click BagWindow/" + BagCell(GoldPouch) + ".OnClickItem"));
        Assert.Contains("mLabUseBtn: Use", Do("show BagWindow"));
        Assert.Equal("ok", Do("click BagWindow.OnClickItemUse"));
        Assert.True(Until(() => Count(GoldPouch) == pouches - 1 && team.gold >= gold + 100), "pouch used");
        Assert.Contains(BagManager.Instance.GetLotteryItemList(), o => o.configID == 2 && o.count == 100);   // the award: 100 gold
        Assert.Contains("value: " + team.gold.ToString("N0"), Do("show EasyBuyWindow"));

        // A pouch got (ItemData quickShow) is offered on the quick-use card, whose use opens all that are left (so this
        // test runs after the sale, which counts the start kit's pouches).
        ItemShowUI card = null;
        Assert.True(Until(() => Open<QuickUseItemWindow>() != null
            && (card = Open<QuickUseItemWindow>().GetComponentInChildren<ItemShowUI>()) != null), "the card");
        pouches = Count(GoldPouch);
        gold = team.gold;
        Assert.Equal("ok", Do("click QuickUseItemWindow/" + PathIn(Open<QuickUseItemWindow>(), card) + "/usetr.OnClick"));
        Assert.True(Until(() => Count(GoldPouch) == 0 && team.gold >= gold + 100 * pouches && Open<QuickUseItemWindow>() == null), "the card used");

        // A treasure map closes the bag; the hero walks to its spot (LevelRadomData 1: the town, LevelPositionData 1) and
        // digs (TaskProgressData 2), which spends the map on the treasure the window shows (TreasureMapData).
        int maps = Count(FadedMap);
        Assert.True(maps > 0, "a map");
        Assert.Equal("ok", Do("click BagWindow/" + BagCell(FadedMap) + ".OnClickItem"));
        Assert.Equal("ok", Do("click BagWindow.OnClickItemUse"));
        Assert.True(Until(() => Open<BagWindow>() == null && Open<TreasureMapWindow>() != null, 20000), "the treasure window");
        Assert.Equal(maps - 1, Count(FadedMap));
        int herbs = Count(Herb), charms = Count(LuckyCharm);
        gold = team.gold;
        Assert.True(Until(() => Open<TreasureMapWindow>() == null, 6000), "dug up");
        // The treasure drawn (TreasureMapTable): 2 herbs, 100 gold or a lucky charm.
        Assert.True(Until(() => Count(Herb) == herbs + 2 || team.gold == gold + 100 || Count(LuckyCharm) == charms + 1), "the treasure");
        Leave<BagWindow>();
    }

    [Fact]
    public void EquipmentGoesOnFromItsTipsOrAllAtOnceAndComesOffFromItsSlot()
    {
        ToTown();
        EquipInfo sword = Piece(IronSword), cap = Piece(LeatherCap);
        Assert.True(sword.owner == null && cap.owner == null, "sword and cap in the equipment bag");
        ToHeroEquipment();
        Tips(IronSword);
        // Its tips show each of its attributes.
        string tips = Do("show EquipTipsWindow");
        Assert.Contains("mLabName: Attack\nmLabValue: " + sword.strengthenAttributeSet.GetAttributeValue(WinAttributeType.atk) + "\n", tips);
        Assert.Contains("mLabName: Speed\nmLabValue: " + sword.strengthenAttributeSet.GetAttributeValue(WinAttributeType.speed) + "\n", tips);
        Assert.Equal("ok", Do("click EquipTipsWindow.OnClickOp mGridBtn/equip"));
        Assert.True(Until(() => Hero.GetEqip(EquipType.weapon) == sword), "sword worn");
        // Its attributes (the EquipAttributeData rows the stand-in drew for it) raise the combat value by the sword's.
        Assert.True(sword.combatValue > 0, "the sword has attributes");
        Assert.True(Until(() => Do("show NoticeWindow").Contains("Combat value up " + sword.combatValue + ".")), "combat value up");

        // The page's one-click button puts on the best of each slot: the cap.
        Assert.Equal("ok", Do("click MasterWindow/" + EquipPage + ".OnClickPutOn " + EquipPage + "/putonlis"));
        Assert.True(Until(() => Hero.GetEqip(EquipType.hat) == cap), "cap worn");
        Assert.Null(Piece(KnightPlate).owner);   // it needs level 5

        // The plate's own button is refused for the level too (notice 43), and nothing is sent.
        Tips(KnightPlate);
        Assert.Equal("ok", Do("click EquipTipsWindow.OnClickOp mGridBtn/equip"));
        Handled();
        Assert.Null(Piece(KnightPlate).owner);
        Assert.Equal("ok", Do("click EquipTipsWindow.OnClickClose"));

        // The worn ones come off from their slots' tips.
        foreach (int piece in new[] { IronSword, LeatherCap })
        {
            Tips(piece);
            Assert.Equal("ok", Do("click EquipTipsWindow.OnClickOp mGridBtn/equip"));
            Assert.True(Until(() => Piece(piece).owner == null), "taken off");
            Assert.True(Until(() => Do("show NoticeWindow").Contains("Combat value down " + Piece(piece).combatValue + ".")), "combat value down");
        }
        Assert.Null(Hero.GetEqip(EquipType.weapon));
        Leave<EquipTipsWindow>();
        Leave<MasterWindow>();
    }

    [Fact]
    public void StrengtheningAndRaisingTheQualityFollowTheirTables()
    {
        // EquipStrengthenData 1: 50 gold and an Iron Ore, always succeeds; 2: 80 gold and an ore, never succeeds and
        // costs a level (failType 2). The sword's quality 0 → 1 costs its qualityUpCost of 100 gold and always succeeds
        // (EquipQualityData 1); the cap's quality tab asks as much.
        ToTown();
        EquipInfo sword = Piece(IronSword);
        Assert.Equal(0, sword.strengthenLevel);
        int ore = Count(IronOre), purse = Purse();
        Assert.True(ore >= 2, "two ore");
        ToEquipWindow(IronSword);
        string strengthen = "click EquipWindow/page/EwStrengthenPage(Clone).OnClickStrengthen page/EwStrengthenPage(Clone)/lisst";
        Assert.Contains("mLabStrengthenRate: 100%", Do("show EquipWindow"));
        int atk = sword.GetInitAttribute().GetAttributeValue(WinAttributeType.atk);
        Assert.Contains("name: Attack\nvalue: " + atk + "\n", Do("show EquipWindow"));
        Assert.Equal("ok", Do(strengthen));
        Assert.True(Until(() => sword.strengthenLevel == 1), "strengthened");
        Assert.Contains("name: Attack\nvalue: " + (atk + 4) + "\n", Do("show EquipWindow"));   // its growth, AttributeData 30001
        Assert.Equal(ore - 1, Count(IronOre));
        Assert.Equal(purse - 50, Purse());
        Assert.Contains("mLabStrengthenRate: 0%", Do("show EquipWindow"));
        Assert.Equal("ok", Do(strengthen));
        Assert.True(Until(() => sword.strengthenLevel == 0 && Count(IronOre) == ore - 2), "failed, a level down");
        Assert.Equal(purse - 130, Purse());

        // Quality: its tab, then its button's window and the confirmation.
        if (Count(IronOre) == 0)
        {
            Assert.Equal("ok", Do(strengthen));   // no ore left: refused (notice 154), nothing sent
            Handled();
            Assert.Equal(purse - 130, Purse());
        }
        RaiseQuality(sword);
        Assert.Equal(1, sword.quality);
        Assert.Equal(purse - 230, Purse());
        Leave<EquipWindow>();
        ToEquipWindow(LeatherCap);
        Assert.Equal("ok", Do("click EquipWindow.OnClickChangePage mListCommonPageBtn3"));
        Assert.Contains("mLabQualityNeedGold: 100\n", Do("show EquipWindow"));
        Leave<EquipWindow>();
    }

    /// <summary>The equipment window's quality tab, then its button's window and the confirmation: a quality up.</summary>
    static void RaiseQuality(EquipInfo piece)
    {
        int quality = piece.quality;
        Assert.Equal("ok", Do("click EquipWindow.OnClickChangePage mListCommonPageBtn3"));
        Assert.Equal("ok", Do("click EquipWindow/page/EwQualityPage(Clone).OnClickQuality page/EwQualityPage(Clone)/lisQua"));
        Assert.True(Until(() => Open<EquipCombatWindow>() != null), "quality window");
        Assert.Equal("ok", Do("click EquipCombatWindow.OnClickCombat"));
        Confirm();
        Assert.True(Until(() => piece.quality == quality + 1), "quality up");
        Leave<EquipCombatWindow>();
    }

    /// <summary>The equipment window's wash tab, then its button: the wash window.</summary>
    static void ToWash()
    {
        Assert.Equal("ok", Do("click EquipWindow.OnClickChangePage mListCommonPageBtn2"));
        Assert.Equal("ok", Do("click EquipWindow/page/EwWashPage(Clone).OnClickRecast page/EwWashPage(Clone)/lisrewash"));
        Assert.True(Until(() => Open<EquipWashWindow>() != null), "wash window");
    }

    [Fact]
    public void WashingDrawsNewAttributesThatReplaceTheOldOnlyWhenKept()
    {
        // EquipWashCostData 1 to 3: the day's first, second and third wash of a piece with n slots
        // (EquipQualityData(quality + 1).maxBonusAttributeNum) cost costGold[n - 1]; there is no fourth row, so the day's
        // washes end there. The draw is n different EquipSpecialData rows up to quality + 1 (at quality 0: skills 1 and 2;
        // at Epic and Legendary 4 of the 7 rows).
        ToTown();
        EquipInfo plate = Piece(KnightPlate);
        Assert.Equal(0, MyTeamInfo.Instance.todayWashCount);
        ToEquipWindow(KnightPlate);
        ToWash();
        Assert.False(plate.hasReplaceSpecialInfo);

        int purse = Purse();
        Assert.Equal("ok", Do("click EquipWashWindow.OnClickRecast data/wash"));
        Assert.True(Until(() => plate.hasReplaceSpecialInfo && MyTeamInfo.Instance.todayWashCount == 1), "washed");
        List<int> drawn = plate.GetSpecialInfoList(EquipInfo.SpecialAttriType.temp).Select(a => a.skillID).ToList();
        Assert.Single(drawn);
        Assert.Contains(drawn[0], new[] { 1, 2 });
        Assert.Empty(plate.GetSpecialInfoList(EquipInfo.SpecialAttriType.now));
        Assert.Equal(purse - 30, Purse());
        Assert.Contains(drawn[0] == 1 ? "Keen Edge" : "Iron Skin", Do("show EquipWashWindow"));

        // Kept: the drawn attribute becomes the plate's and nothing is left to keep.
        Assert.Equal("ok", Do("click EquipWashWindow.OnClickReplace data/replace"));
        Assert.True(Until(() => !plate.hasReplaceSpecialInfo), "kept");
        Assert.Equal(drawn, plate.GetSpecialInfoList(EquipInfo.SpecialAttriType.now).Select(a => a.skillID).ToList());

        // Raised to Epic (quality 3; each of the plate's quality ups costs its qualityUpCost of 100 gold), its 4 slots draw 4
        // of the 7 rows up to quality 4 for 120 gold, and the kept attribute stays as it is until kept again.
        Leave<EquipWashWindow>();
        while (plate.quality < 3)
            RaiseQuality(plate);
        ToWash();
        Assert.Equal("ok", Do("click EquipWashWindow.OnClickRecast data/wash"));
        Assert.True(Until(() => plate.hasReplaceSpecialInfo && MyTeamInfo.Instance.todayWashCount == 2), "washed again");
        Assert.Equal(purse - 450, Purse());
        Assert.Equal(drawn, plate.GetSpecialInfoList(EquipInfo.SpecialAttriType.now).Select(a => a.skillID).ToList());
        List<int> epic = plate.GetSpecialInfoList(EquipInfo.SpecialAttriType.temp).Select(a => a.skillID).ToList();
        Assert.True(epic.Distinct().Count() == 4 && epic.All(id => id >= 1 && id <= 7), "4 of the 7 rows");
        Assert.Equal("ok", Do("click EquipWashWindow.OnClickReplace data/replace"));
        Assert.True(Until(() => !plate.hasReplaceSpecialInfo && plate.GetSpecialInfoList(EquipInfo.SpecialAttriType.now).Count == 4), "kept at Epic");

        // Legendary (quality 4) has as many slots as the wash shows (EquipInfo.washAttributeNum): the third wash, 180 gold.
        Leave<EquipWashWindow>();
        RaiseQuality(plate);
        ToWash();
        Assert.Equal("ok", Do("click EquipWashWindow.OnClickRecast data/wash"));
        Assert.True(Until(() => plate.hasReplaceSpecialInfo && MyTeamInfo.Instance.todayWashCount == 3), "washed at Legendary");
        Assert.Equal(purse - 730, Purse());
        // The two draws are not bound to the first four rows (the chance that both are is 1 in 1225).
        Assert.Contains(epic.Concat(plate.GetSpecialInfoList(EquipInfo.SpecialAttriType.temp).Select(a => a.skillID)), id => id > 4);
        Assert.Equal("ok", Do("click EquipWashWindow.OnClickReplace data/replace"));
        Assert.True(Until(() => !plate.hasReplaceSpecialInfo), "kept at Legendary");
        Assert.Equal(4, plate.GetSpecialInfoList(EquipInfo.SpecialAttriType.now).Count);

        // No fourth wash today: nothing is sent, nothing paid.
        Assert.Equal("ok", Do("click EquipWashWindow.OnClickRecast data/wash"));
        Handled();
        Assert.Equal(3, MyTeamInfo.Instance.todayWashCount);
        Assert.Equal(purse - 730, Purse());
        Leave<EquipWashWindow>();
        Leave<EquipWindow>();

        // The plate's tips show all its wash attributes.
        ToHeroEquipment();
        Tips(KnightPlate);
        string tips = Do("show EquipTipsWindow");
        Assert.All(plate.GetSpecialInfoList(EquipInfo.SpecialAttriType.now), a => Assert.Contains(a.skillName, tips));
        Leave<EquipTipsWindow>();
        Leave<MasterWindow>();
    }

    static int In(int configId, Place place) { return BagManager.Instance.GetItemCountByConfigID(configId, place); }

    /// <summary>Gathers until at least n more ore are in the gathered place, then presses the button again while its bar
    /// runs: stop. Returns how many were gathered (the server's clock may hand out one more before the stop).</summary>
    static int Gather(int n)
    {
        MyTeamInfo team = MyTeamInfo.Instance;
        int had = In(CopperOre, Place.CAIJI_BAG);
        Assert.Equal("ok", Do("click LiveSkillWindow.OnClickStart"));
        Assert.True(Until(() => team.isCaiJi), "gathering");
        Assert.True(Until(() => In(CopperOre, Place.CAIJI_BAG) >= had + n && Get<bool>(Open<LiveSkillWindow>(), "mbCaiji")), n + " gathered");
        Assert.Equal("ok", Do("click LiveSkillWindow.OnClickStart"));
        Assert.True(Until(() => !team.isCaiJi), "stopped");
        return In(CopperOre, Place.CAIJI_BAG) - had;
    }

    [Fact]
    public void TheMinerGathersOreByTimeLevelsMiningAndTheBagTakesWhatWasGathered()
    {
        // CollectionSpeedCostData 1: a gather every 2 s, every 1 s while sped up (10 diamonds for 30 s); each costs the
        // ore's needSp of 1 vp. LiveSkillLevelData: 2 gathers to level 2, the top of the first stage (LiveCareerData 1,
        // whose advance costs 50 gold and a Copper Ore).
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        LiveSkillInfo mining = LiveManager.Instance.FindLiveSkill(Mining);
        Assert.True(mining.hasLearn && mining.state == 1 && mining.level == 1, "mining at its start");
        ChooseNpcFun(Npc(Miner), NpcFunType.caiji);
        Assert.True(Until(() => Open<LiveSkillWindow>() != null), "gathering window");

        // Too early to advance: the window refuses after the confirmation and sends nothing.
        Assert.Equal("ok", Do("click LiveSkillWindow.OnClickJinji"));
        Confirm();
        Handled();
        Assert.Equal(1, mining.state);

        int vp = team.vp, ore = In(CopperOre, Place.BAG);
        int got = Gather(2);
        Assert.Equal(vp - got, team.vp);
        Assert.Equal(2, mining.level);                                  // the top of the stage: the rest is proficiency
        Assert.Equal(System.Math.Min(got - 2, 3), mining.proficiency);  // up to LiveSkillLevelData 102's exp of 3

        // To the bag: the ore leaves the gathered place.
        Assert.Equal("ok", Do("click LiveSkillWindow.OnClickToBag"));
        Assert.True(Until(() => In(CopperOre, Place.BAG) == ore + got && In(CopperOre, Place.CAIJI_BAG) == 0), "ore in the bag");

        // Advance: 50 gold and an ore; mining may now reach its maxlevel of 3.
        int purse = Purse();
        Assert.Equal("ok", Do("click LiveSkillWindow.OnClickJinji"));
        Confirm();
        Assert.True(Until(() => mining.state == 2), "advanced");
        Assert.Equal(3, mining.GetMaxLevel());
        Assert.True(Until(() => In(CopperOre, Place.BAG) == ore + got - 1), "an ore paid");
        Assert.Equal(purse - 50, Purse());

        // A speed-up: 30 s of 1 s gathers, which each use up their second; then onto the bag's stack.
        int money = team.money;
        Assert.Equal("ok", Do("click LiveSkillWindow.OnClickAddSpeed"));
        Confirm();
        Assert.True(Until(() => team.caijiAddSpeedTime == 30 && team.caijiSpeedCount == 1), "sped up");
        Assert.Equal(money - 10, team.money);
        int more = Gather(1);
        Assert.Equal(30 - more, team.caijiAddSpeedTime);
        Assert.Equal("ok", Do("click LiveSkillWindow.OnClickToBag"));
        Assert.True(Until(() => In(CopperOre, Place.CAIJI_BAG) == 0 && In(CopperOre, Place.BAG) == ore + got - 1 + more), "stacked in the bag");
        Leave<LiveSkillWindow>();
    }

    [Fact]
    public void ABattleWearsTheWornSwordAndTheRepairCardRestoresItForGold()
    {
        // EquipData 30001: initendure 100, requireCost 20; a battle costs a worn piece 10 durability, so the repair
        // costs 20 * 10 / 100 = 2 gold. The Sparring Master (NpcData 2001) fights ChapterLevelData 10001, two goblins.
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        EquipInfo sword = Piece(IronSword);
        Assert.True(sword.owner == null && sword.durable == sword.maxDurable, "a whole sword in the equipment bag");
        ToHeroEquipment();
        Tips(IronSword);
        Assert.Equal("ok", Do("click EquipTipsWindow.OnClickOp mGridBtn/equip"));
        Assert.True(Until(() => sword.owner == Hero), "sword worn");
        Leave<MasterWindow>();

        ChooseNpcFun(Npc(SparringMaster), NpcFunType.challenge);
        Assert.True(Until(() => CombatStage.Instance != null && Open<CombatWindow>() != null, 20000), "combat");
        Assert.Equal("ok", Do("click CombatWindow.OnClickAoto"));
        BackInTown();
        Assert.Equal(90, sword.durable);

        // Back in town the quick-use window shows the repair card: its button, then the price.
        EquipFixShowUI card = null;
        Assert.True(Until(() => Open<QuickUseItemWindow>() != null
            && (card = Open<QuickUseItemWindow>().GetComponentsInChildren<EquipFixShowUI>().FirstOrDefault()) != null), "repair card");
        int purse = Purse();
        string path = PathIn(Open<QuickUseItemWindow>(), card);
        Assert.Equal("ok", Do("click QuickUseItemWindow/" + path + "/usetr.OnClick"));
        Assert.True(Until(() => Open<ComfirmWindow>() != null), "price asked");
        Assert.Contains("Repair the worn equipment (1 pieces) for 2 gold?", Do("show ComfirmWindow"));
        Confirm();
        Assert.True(Until(() => sword.durable == 100), "repaired");
        Assert.Equal(purse - 2, Purse());

        ToHeroEquipment();
        Tips(IronSword);
        Assert.Equal("ok", Do("click EquipTipsWindow.OnClickOp mGridBtn/equip"));
        Assert.True(Until(() => sword.owner == null), "sword off");
        Leave<MasterWindow>();
        if (Open<QuickUseItemWindow>() != null) Assert.Equal("ok", Do("click QuickUseItemWindow.OnClickCloseWindow"));
    }

    [Fact]
    public void TheArtisanCombinesACloverIntoALuckyCharmAndRecyclesTheCharmIntoAClover()
    {
        // The Artisan (NpcData 2000) combines (MachingWindow, GemCombinData 1 → CombinItemData 1: a Four-leaf Clover and
        // 10 gold make a Lucky Charm) and recycles (RecicleWindow, MpSoulExchangeData 1 → CombinItemData 3: a Lucky
        // Charm back into a clover). Each is sent when the window's 2 s bar has run.
        ToTown();
        int clovers = Count(Clover), charms = Count(LuckyCharm), purse = Purse();
        Assert.True(clovers > 0, "a clover");
        ChooseNpcFun(Npc(Artisan), NpcFunType.combin);
        Assert.True(Until(() => Open<MachingWindow>() != null), "combine window");
        string recipe = Row<JewelMachingUI>(Open<MachingWindow>(), d => ((CombinItemInfo)d).configID == 1);
        Assert.Equal("ok", Do("click MachingWindow/" + recipe + ".OnClickChoose"));
        Assert.Contains("mLabTarName: [139821]Lucky Charm[-]", Do("show MachingWindow"));
        Assert.Equal("ok", Do("click MachingWindow.OnClickMake"));
        Assert.True(Until(() => Count(Clover) == clovers - 1 && Count(LuckyCharm) == charms + 1), "combined");
        Assert.Equal(purse - 10, Purse());
        Leave<MachingWindow>();

        ChooseNpcFun(Npc(Artisan), NpcFunType.soulrecicle);
        Assert.True(Until(() => Open<RecicleWindow>() != null), "recycle window");
        Assert.Contains("mLabTarName: [ffffff]Four-leaf Clover[-]", Do("show RecicleWindow"));
        Assert.Equal("ok", Do("click RecicleWindow.OnClickMake"));
        Assert.True(Until(() => Count(Clover) == clovers && Count(LuckyCharm) == charms), "recycled");

        // The other tabs, one exchange each, round the circle: a Soul Place Key into a Soul Book (PofaSoulExchangeData 1
        // → CombinItemData 5), the book into a Partner Shard (PartnerExchangeNewData 1 → 6), the shard into a key
        // (JinghuaExchangeData 1 → 7).
        int[] circle = { SoulKey, SoulBook, PartnerShard, SoulKey };
        string[] groups = { "Souls", "Partners", "Essences" }, targets = { "Soul Book", "Partner Shard", "Soul Place Key" };
        for (int tab = 1; tab <= 3; tab++)
        {
            int from = Count(circle[tab - 1]), to = Count(circle[tab]);
            Assert.Equal("ok", Do("click RecicleWindow.OnClickChangePage mListCommonPageBtn" + tab));
            string shown = Do("show RecicleWindow");
            Assert.Contains("name: " + groups[tab - 1], shown);
            Assert.Contains("mLabTarName: [ffffff]" + targets[tab - 1] + "[-]", shown);
            Assert.Equal("ok", Do("click RecicleWindow.OnClickMake"));
            Assert.True(Until(() => Count(circle[tab - 1]) == from - 1 && Count(circle[tab]) == to + 1), "exchanged on tab " + tab);
        }
        Leave<RecicleWindow>();
    }
}
