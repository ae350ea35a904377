using System.Linq;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>Items and economy: the timed items and their stop buttons, the hang-up exp card, crafting
/// with a live skill, the arena and colosseum stores and the herald's horn, each walked from the town. The start kit
/// (AwardData 900001) brings a Beast Detector (GameParamData.grapItemID 20701), two Repel Incenses (20702), a Hang-up Exp
/// Card (113), each running ItemData.itemValue 600 s, a Herald's Horn (20703, use type 17), a Smithing Manual (20704, use
/// type 18), 20 honor and 20 pit points.</summary>
public class Economy8Tests
{
    const int Detector = 20701, Incense = 20702, Horn = 20703, LuckyCharm = 20004;

    /// <summary>The bag's use button on that item (the bag from the town's master menu, the item's cell).</summary>
    static void UseFromBag(int configId)
    {
        string menu = "mTrRightDown/menu/MasterMenuUI(Clone)";
        Assert.Equal("ok", Do("click TownWindow/" + menu + ".OnClickMenu " + menu + "/bag"));
        Assert.True(Until(() => Open<BagWindow>() != null), "bag");
        string cell = Row<BagUI>(Open<BagWindow>(), d => ((BagObjectInfo)d).configID == configId);
        Assert.True(cell != null, "item " + configId + " in the bag");
        Assert.Equal("ok", Do("click BagWindow/" + cell + ".OnClickItem"));
        Assert.Equal("ok", Do("click BagWindow.OnClickItemUse"));
    }

    [Fact]
    public void TheDetectorAndTheRepelIncenseRunUntilTheirStopButtons()
    {
        ToTown();
        // The detector closes the bag and opens its countdown (HandBookManager's end, from attr detector_item_time).
        int detectors = Count(Detector);
        UseFromBag(Detector);
        Assert.True(Until(() => Open<DetectorItemTimeWindow>() != null && Open<BagWindow>() == null), "detector window");
        Assert.Equal(detectors - 1, Count(Detector));
        Assert.InRange(HandBookManager.Instance.GetLeftDetectorItemTime(), 590, 600);
        Assert.Contains("Beast Detector", Do("show DetectorItemTimeWindow"));
        Assert.Equal("ok", Do("click DetectorItemTimeWindow.OnClickClose"));
        Confirm();
        Assert.True(Until(() => Open<DetectorItemTimeWindow>() == null && HandBookManager.Instance.detectorItemTime == 0), "detector stopped");

        // The incense shows its countdown in the town window; its stop button puts it out.
        TownWindow town = Open<TownWindow>();
        UseFromBag(Incense);
        Assert.True(Until(() => MyTeamInfo.Instance.bidiLeftTime > 0), "incense burning");
        Leave<BagWindow>();
        Assert.True(town.mLabBidi.gameObject.activeSelf);
        Assert.Matches("^(10:00|09:5[0-9])$", town.mLabBidi.text);
        Assert.Equal("ok", Do("click TownWindow.OnClickBidiClose"));
        Confirm();
        Assert.True(Until(() => MyTeamInfo.Instance.bidiLeftTime == 0 && !town.mLabBidi.gameObject.activeSelf), "incense out");
        Leave<NoticeWindow>();

        // The second one: the hidden-UI view (the town's hide button) shows it too, and stops it as well.
        UseFromBag(Incense);
        Assert.True(Until(() => MyTeamInfo.Instance.bidiLeftTime > 0), "incense burning again");
        Leave<BagWindow>();
        Assert.Equal("ok", Do("click TownWindow.OnClickHideUI"));
        Assert.True(Until(() => Open<RecoveryUIWindow>() != null), "hidden-UI view");
        RecoveryUIWindow view = Open<RecoveryUIWindow>();
        Assert.True(view.mLabBidi.gameObject.activeSelf);
        Assert.Equal("ok", Do("click RecoveryUIWindow.OnClickBidiClose"));
        Confirm();
        Assert.True(Until(() => MyTeamInfo.Instance.bidiLeftTime == 0 && !view.mLabBidi.gameObject.activeSelf), "incense out again");
        Assert.Equal("ok", Do("click RecoveryUIWindow.OnClickClose"));
        Leave<NoticeWindow>();
    }

    const int Manual = 20704, IronOre = 20003, IronSword = 30001, CopperOre = 20201, Smithing = 4, Ruby = 20801, Sapphire = 20802;

    /// <summary>A jewel slot of the forge, pressed: its picker (the bag's jewels the recipe takes), the jewel's row.</summary>
    static void SetJewel(string slot, int jewel)
    {
        Assert.Equal("ok", Do("click MakeLiveWindow/" + slot + "/mTrNode.OnClickAddJewel " + slot + "/mTrNode"));
        Assert.True(Until(() => Open<BagObjectSelectWindow>() != null), "jewel picker");
        Assert.Equal("You have no Lv.1 Jewel.", Open<BagObjectSelectWindow>().mLabEmpty.text);   // language 1780: the recipe's addcan is 1; GemCombinData 1's group
        // Its sort picker lists ItemPageTypeData 8 (main page 7 + 1), the sorts SortJewel handles; a pick closes it.
        Assert.Equal("ok", Do("click BagObjectSelectWindow.OnClickChangeSortPage"));
        Assert.True(Until(() => Open<BagPageSelectWindow>() != null), "jewel sort picker");
        Assert.Equal(new[] { (int)BagSortType.none, (int)BagSortType.needlevel }, Open<BagPageSelectWindow>().GetComponentsInChildren<BagPageSelectUI>().Where(u => u.Data != null).Select(u => ((BagPageInfo)u.Data).pageType));
        Assert.Equal("ok", Do("click BagPageSelectWindow/" + Row<BagPageSelectUI>(Open<BagPageSelectWindow>(), d => ((BagPageInfo)d).pageType == (int)BagSortType.needlevel) + ".OnClickSort"));
        Assert.True(Until(() => Open<BagPageSelectWindow>() == null), "sort picked");
        Assert.Equal("ok", Do("click BagObjectSelectWindow/" + Row<BagObjectSelectItemUI>(Open<BagObjectSelectWindow>(), d => ((BagObjectInfo)d).configID == jewel) + ".OnClickChoosItem"));
        Assert.True(Until(() => Open<BagObjectSelectWindow>() == null), "jewel picked");
    }

    /// <summary>Weaponsmithing (LiveSkillData 4) crafts CombinData 401/402's recipe, CombinItemData 4: an Iron Sword from an
    /// Iron Ore and 20 gold. A craft is a proficiency point; LiveSkillLevelData 401's one point makes level 2, the top of
    /// its first stage, whose advance (LiveCareerData 1) costs 50 gold and a Copper Ore. The recipe takes jewels up to level
    /// 1 (addcan): the start kit's Ruby (20801) and Sapphire (20802), set in a weapon for +10 Attack and +5 Speed.</summary>
    [Fact]
    public void TheSmithingManualOpensTheForgeWhereACraftTrainsTheSkillForItsAdvance()
    {
        ToTown();
        LiveSkillInfo smithing = LiveManager.Instance.FindLiveSkill(Smithing);
        Assert.True(smithing.level == 1 && smithing.state == 1, "smithing at its start");
        UseFromBag(Manual);
        Assert.True(Until(() => Open<MakeLiveWindow>() != null), "forge");
        MakeLiveWindow forge = Open<MakeLiveWindow>();
        Assert.Equal("Weaponsmithing", forge.mLabTarName.text);
        Assert.Equal("Lv.1/2", forge.mLabLiveSkillLv.text);

        // Too early to advance: asked, then refused (notice 542), nothing sent.
        Assert.Equal("ok", Do("click MakeLiveWindow.OnClickJinji"));
        Confirm();
        Handled();
        Assert.Equal(1, smithing.state);

        // The sword's recipe with two jewels, made: the 2 s bar runs, then the ore, the jewels and gold go and the sword
        // comes with the jewels set.
        int ore = Count(IronOre), swords = BagManager.Instance.GetAllEquip().Count(e => e.configID == IronSword);
        int purse = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
        Assert.Equal("ok", Do("click MakeLiveWindow/" + Row<LiveSkillMakeItemUI>(forge, d => ((BagObjectInfo)d).configID == IronSword) + ".OnClickItem"));
        Assert.True(Count(Ruby) == 1 && Count(Sapphire) == 1, "the start kit's jewels");
        SetJewel("mListNeedJewel", Ruby);
        SetJewel("mListNeedJewel1", Sapphire);
        Assert.Equal("ok", Do("click MakeLiveWindow.OnClickMake"));
        Confirm();   // notice 284: the jewels are used up
        Assert.True(Until(() => BagManager.Instance.GetAllEquip().Count(e => e.configID == IronSword) == swords + 1), "sword made");
        Assert.Equal(ore - 1, Count(IronOre));
        Assert.Equal(purse - 20, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);
        Assert.True(Until(() => Count(Ruby) == 0 && Count(Sapphire) == 0), "jewels set");
        Assert.True(Until(() => smithing.level == 2), "smithing level 2");
        Leave<EquipTipsWindow>();

        // Advanced: 50 gold and a Copper Ore; the skill may now reach its maxlevel 3.
        int copper = Count(CopperOre);
        purse = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
        Assert.Equal("ok", Do("click MakeLiveWindow.OnClickJinji"));
        Confirm();
        Assert.True(Until(() => smithing.state == 2), "advanced");
        Assert.Equal(3, smithing.GetMaxLevel());
        Assert.True(Until(() => Count(CopperOre) == copper - 1), "an ore paid");
        Assert.Equal(purse - 50, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);
        Assert.Equal("ok", Do("click MakeLiveWindow.OnClickCloseWindow"));
        Leave<MakeLiveWindow>();

        // The jewelled sword's tips (the hero window's equipment bag) show each jewel's attribute.
        EquipInfo jewelled = BagManager.Instance.GetAllEquip().First(e => e.configID == IronSword && e.jewelCount > 0);
        Assert.Equal(new[] { Ruby, Sapphire }, jewelled.jewelIDList);
        Assert.Equal("ok", Do("click TownWindow.OnClickIcon"));
        Assert.True(Until(() => Open<MasterWindow>() != null), "hero window");
        Assert.Equal("ok", Do("click MasterWindow.OnClickChangePage mListCommonPageBtn1"));
        Assert.Equal("ok", Do("click MasterWindow/" + Row<EquipPutItemUI>(Open<MasterWindow>(), d => d == jewelled) + ".OnClickEquip"));
        Assert.True(Until(() => Open<EquipTipsWindow>() != null), "the sword's tips");
        string tips = Do("show EquipTipsWindow");
        Assert.Contains("mLabAttr1: Attack\nmLabValue:  +10\n", tips);
        Assert.Contains("mLabAttr1: Speed\nmLabValue:  +5\n", tips);
        Leave<EquipTipsWindow>();
        Leave<MasterWindow>();
    }

    /// <summary>Mining (LiveSkillData 1) gathers Copper Ore at the Miner (CollectionNPCData 20201: NPC 102).</summary>
    [Fact]
    public void TheGatheringRowOpensTheCollectWindowWhoseAdvanceAsksFirstAndWhoseOreLeadsToTheMiner()
    {
        ToTown();
        LiveSkillInfo mining = LiveManager.Instance.FindLiveSkill(1);
        Activity(LivenessActivityType.hang);
        Assert.True(Until(() => Open<CollectLiveWindow>() != null), "collect window");
        CollectLiveWindow window = Open<CollectLiveWindow>();
        Assert.Equal("ok", Do("click CollectLiveWindow.OnClickChangePage mListCommonPageBtn1"));
        Assert.Equal("Mining", window.mLabItemName.text);
        Assert.Equal("Lv." + mining.level + "/" + mining.GetMaxLevel(), window.mLabLv.text);
        Assert.DoesNotContain("can not find", Do("show CollectLiveWindow"));   // both pages: the ore rows, the hang-up row

        // The advance button shows until the last stage; below its stage's top level it asks, then refuses (notice 542).
        Assert.Equal(!mining.IsArriveLastMaxLevel(mining), window.mTrJinjiBtn.gameObject.activeSelf);
        if (mining.level < mining.GetMaxLevel())
        {
            int state = mining.state;
            Assert.Equal("ok", Do("click CollectLiveWindow.OnClickJinji"));
            Confirm();
            Handled();
            Assert.Equal(state, mining.state);
            Leave<NoticeWindow>();
        }

        // The ore's row, confirmed: the window closes and the master walks to the Miner.
        Assert.Equal("ok", Do("click CollectLiveWindow/" + Row<CollectLiveChooseUI>(window, d => ((ItemInfo)d).configID == CopperOre) + ".OnClickItem"));
        Confirm();
        Assert.True(Until(() => Open<CollectLiveWindow>() == null && Open<NpcFunWindow>() != null, 20000), "at the Miner");
        Assert.True(Vector3.Distance(MyTeamInfo.Instance.position, Npc(102).position) < 5f);
        Leave<NpcFunWindow>();
        Leave<ActivityWindow>();
    }

    /// <summary>The arena's store (GameParamData.arenaShopID 3: ShopItemData 30000, a Lucky Charm for 10 honor) and the
    /// colosseum's store page (shop 17: ShopItemData 170000, a Lucky Charm for 10 pit points, one a week).</summary>
    [Fact]
    public void TheArenaStoreSellsForHonorAndTheColosseumStoreForPitPoints()
    {
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        Activity(LivenessActivityType.activity_arena);
        Assert.True(Until(() => Open<ArenaWindow>() != null), "arena");
        Assert.Equal("ok", Do("click ArenaWindow.OnClickShop"));
        Assert.True(Until(() => Open<ShopWindow>() != null), "arena store");
        int charms = Count(LuckyCharm), honor = team.honor;
        Assert.True(honor >= 10, "honor for a charm");
        Assert.Equal(30000, Get<ShopItemInfo>(Open<ShopWindow>().mCwShopPage, "mNowShopItemInfo").configID);
        Assert.Equal("ok", Do("click ShopWindow/mCwShopPage.OnClickBuy"));
        Assert.True(Until(() => Count(LuckyCharm) == charms + 1), "charm bought for honor");
        Assert.Equal(honor - 10, team.honor);
        Leave<ShopWindow>();
        Leave<ArenaWindow>();
        Leave<ActivityWindow>();

        Activity(LivenessActivityType.colosseum);
        Assert.True(Until(() => Open<ColosseumWindow>() != null), "colosseum");
        Assert.Equal("ok", Do("click ColosseumWindow.OnClickChangePage mListCommonPageBtn3"));
        CwShopPage page = null;
        Assert.True(Until(() => (page = Open<ColosseumWindow>().GetComponentInChildren<CwShopPage>()) != null), "store page");
        ShopItemInfo offer = Get<ShopItemInfo>(page, "mNowShopItemInfo");
        Assert.Equal(170000, offer.configID);
        charms = Count(LuckyCharm);
        int points = team.petPoint;
        string buy = "click ColosseumWindow/data/shop/" + page.name + ".OnClickBuy";
        Assert.True(points >= 10 && offer.leftCount == 1, "pit points for this week's charm");
        Assert.Equal("ok", Do(buy));
        Assert.True(Until(() => Count(LuckyCharm) == charms + 1 && offer.leftCount == 0), "charm bought for pit points");
        Assert.Equal(points - 10, team.petPoint);
        // The week's one is bought: refused, nothing sent.
        Assert.Equal("ok", Do(buy));
        Handled();
        Assert.Equal(charms + 1, Count(LuckyCharm));
        Leave<ColosseumWindow>();
        Leave<ActivityWindow>();
    }

    /// <summary>The Herald's Horn (use type 17) opens the broadcast window; its line (GameNotice 16005's channel, the world)
    /// goes to every player online, the sender too, and the horn is used up.</summary>
    [Fact]
    public void AHornsBroadcastReachesAnotherPlayer()
    {
        ToTown();
        using (OtherPlayer listener = new OtherPlayer(7801, "Listener8"))
        {
            int horns = Count(Horn);
            UseFromBag(Horn);
            Assert.True(Until(() => Open<PlayerRideoWindow>() != null), "broadcast window");
            Assert.Equal("ok", Do("type PlayerRideoWindow.mInput Fine caps at the market"));
            Assert.Equal("ok", Do("click PlayerRideoWindow.OnClickSend"));
            string[] line = listener.Expect("sBroadcast");
            Assert.Equal(((int)ChatChannel.world).ToString(), line[1]);
            Assert.Equal(MyTeamInfo.Instance.id.ToString(), line[2]);
            Assert.EndsWith(" Fine\u3000caps\u3000at\u3000the\u3000market", string.Join(" ", line));
            Assert.True(Until(() => Count(Horn) == horns - 1), "horn used up");
            Assert.True(Until(() => ChatManager.Instance.GetChatInfoList(ChatChannel.world)
                .Exists(c => c.playerId == MyTeamInfo.Instance.id && c.info.EndsWith("the\u3000market"))), "in my world chat too");
            Assert.Null(Open<PlayerRideoWindow>());
            Leave<BagWindow>();
        }
    }
}
