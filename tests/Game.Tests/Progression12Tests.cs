using System.Collections.Generic;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>Progression roads, each walked from the town with the Player's lines. The start kit (AwardData
/// 900001) brings: 20301 exp pills (itemValue 150) x12, 20302 holy stones x3, 20303 intimacy fruit (itemValue 60) x6,
/// 20304 tame charms x5, 20305 pet cards x2, 20306 soul book (skill 501) x1, 20307 soul-place keys x3, 20308 partner
/// shards x2, 20309 mount tokens x2, 20310 career seals x2, 29302 catch cards x7, 29303 a worn catch card, 29304 a fire
/// bomb; the role's first partner is a Wolf (PartnerData 1001, career 101).</summary>
public class Progression12Tests
{
    static PartnerInfo Master { get { return MyTeamInfo.Instance.masterPartner; } }

    /// <summary>In the town, past the welcome story a new role is told first.</summary>
    internal static void Town()
    {
        ToTown();
        while (Open<NpcTalkWindow>() != null) Assert.Equal("ok", Do("click NpcTalkWindow.OnClickClose"));
    }

    /// <summary>The partner the role was created with (the oldest one).</summary>
    static PartnerInfo FirstPet()
    {
        List<PartnerInfo> pets = MyTeamInfo.Instance.GetPartnerList(p => !p.isMasterPartner);
        pets.Sort((a, b) => a.id.CompareTo(b.id));
        return pets[0];
    }

    const string DataPage = "PartnerWindow/mTrData/PwDataPage(Clone)";
    const string AttributePage = "MasterWindow/page/AttributeAddPointUI(Clone)";

    /// <summary>The town's master icon, then that tab of the master window (MasterWndPage order).</summary>
    static T MasterPage<T>(int tab) where T : MonoBehaviour
    {
        if (Open<MasterWindow>() == null) Assert.Equal("ok", Do("click TownWindow.OnClickIcon"));
        Assert.True(Until(() => Open<MasterWindow>() != null), "master window");
        Assert.Equal("ok", Do("click MasterWindow.OnClickChangePage mListCommonPageBtn" + (tab == 0 ? "" : tab.ToString())));
        T page = Open<MasterWindow>().GetComponentInChildren<T>();
        Assert.True(page != null, typeof(T).Name + " shown");
        return page;
    }

    /// <summary>The town's partner icon, then the partner's row in the list.</summary>
    static PartnerWindow Partners(PartnerInfo pet = null)
    {
        if (Open<PartnerWindow>() == null) Assert.Equal("ok", Do("click TownWindow.OnClickPartnerIcon"));
        Assert.True(Until(() => Open<PartnerWindow>() != null), "partner window");
        if (pet != null && Open<PartnerWindow>().mPartnerInfo != pet)
        {
            string row = Row<PartnerHeadUI>(Open<PartnerWindow>(), d => d == pet);
            Assert.True(row != null, "partner " + pet.id + " listed");
            Assert.Equal("ok", Do("click PartnerWindow/" + row + ".OnClickPartner"));
        }
        return Open<PartnerWindow>();
    }

    /// <summary>The combat value the partner's row in the partner window shows.</summary>
    static string CombatOnRow(PartnerInfo pet)
    {
        return Open<PartnerWindow>().transform.Find(Row<PartnerHeadUI>(Open<PartnerWindow>(), d => d == pet)).GetComponent<PartnerHeadUI>().mLabCombat.text;
    }

    /// <summary>The text of the value label at that path: an attribute's row on a page.</summary>
    static string Shown(Component page, string label) { return page.transform.Find(label).GetComponent<UILabel>().text; }

    /// <summary>The attribute window, from the button on that page, showing the attribute's row; closed again.</summary>
    static void AttributeWindowShows(string button, WinAttributeType attri, int value)
    {
        Assert.Equal("ok", Do("click " + button + ".OnClickOpenMyAttrWindow"));
        Assert.True(Until(() => Open<MyAttribyteWindow>() != null), "attribute window");
        Assert.Equal(value.ToString(), Shown(Open<MyAttribyteWindow>(), attri + "/mLabValue"));
        Assert.Equal("ok", Do("click MyAttribyteWindow.OnClickCloseWindow"));
    }

    /// <summary>Waits for the notice with that text, then lets the toast go.</summary>
    static void Noticed(string text)
    {
        Assert.True(Until(() => Open<NoticeWindow>() != null && Do("show NoticeWindow").Contains(text)), "notice: " + text + " (shown: " + Do("show NoticeWindow") + ")");
        UIManager.Instance.CloseWindow<NoticeWindow>();
    }

    [Fact]
    public void TheMastersAndAPartnersPointsAreAddedAndReset()
    {
        Town();
        int free = Master.freeePoint, tili = Master.GetPoint(WinAttributeType.tilipoint), combat = Master.combatValue;
        int hp = Master.GetValue(WinAttributeType.maxhp);
        Assert.True(free >= 2 * GameUtils.pointBase, "free points");
        AttributeAddPointUI page = MasterPage<AttributeAddPointUI>(0);
        Assert.Equal(hp.ToString(), Shown(page, "attritr/maxhp/value"));
        Assert.Equal("ok", Do("click " + AttributePage + "/pointtr/tilipoint/add.OnClick"));
        Assert.Equal("ok", Do("click " + AttributePage + "/pointtr/tilipoint/add.OnClick"));
        Assert.Equal((hp + 20).ToString(), Shown(page, "attritr/maxhp/value"));   // the preview
        Assert.Equal("ok", Do("click " + AttributePage + ".OnClickSaveAddPoint"));
        Assert.True(Until(() => Master.GetPoint(WinAttributeType.tilipoint) == tili + 2 * GameUtils.pointBase), "points saved");
        Assert.Equal(free - 2 * GameUtils.pointBase, Master.freeePoint);
        // Two points of Stamina: 20 max HP (MasterAttributeGrowData maxhp, 10 a point), told in the town, and so 20
        // combat value (AttributeParamData combatParam 1), on the information tab.
        Assert.True(Until(() => Do("show NoticeWindow").Contains("Max HP up 20.")), "max HP up");
        Noticed("Attribute points saved.");
        Assert.Equal(hp + 20, Master.GetValue(WinAttributeType.maxhp));
        Assert.Equal((hp + 20).ToString(), Shown(page, "attritr/maxhp/value"));
        AttributeWindowShows(AttributePage, WinAttributeType.maxhp, hp + 20);
        Leave<MasterWindow>();
        Assert.Equal("ok", Do("click TownWindow.OnClickShe"));
        Assert.True(Until(() => Open<RoleInformationWindow>() != null), "information");
        Assert.Equal("ok", Do("click RoleInformationWindow.OnClickChangePage mListCommonPageBtn"));
        Assert.Contains("mLabCombatValue: " + (combat + 20), Do("show RoleInformationWindow"));
        Leave<RoleInformationWindow>();
        MasterPage<AttributeAddPointUI>(0);
        Assert.Equal("ok", Do("click " + AttributePage + ".OnClickReSetPoint"));
        Confirm();
        Assert.True(Until(() => Master.GetPoint(WinAttributeType.tilipoint) == 0), "points reset");
        Assert.Equal(free + tili, Master.freeePoint);
        // With no points spent, the reset button's UIButton is off: a press on it does nothing.
        Assert.StartsWith("no ", Do("click " + AttributePage + "/mTrRetSetPointBtn.OnClickReSetPoint"));
        // The recommend button spreads all the free points, some to each (RecommendPointData 0, named by every career
        // and partner); cancelled again.
        Assert.Equal("ok", Do("click " + AttributePage + "/mTrTuiJian.OnClickTuiJianAdd"));
        Assert.Contains("mLabFreepoint: 0", Do("show MasterWindow"));
        foreach (WinAttributeType point in WinUtils.pointAttribute) Assert.NotEqual("0", Shown(page, "pointtr/" + point + "/value"));
        Assert.Equal("ok", Do("click " + AttributePage + "/mTrCancelTuiJian.OnClickCancel"));
        // No attribute takes more than half of all the points (notice 46).
        for (int i = 0; i <= Master.GetMaxPoint() / 2 / GameUtils.pointBase; i++)
            Assert.Equal("ok", Do("click " + AttributePage + "/pointtr/tilipoint/add.OnClick"));
        Noticed("An attribute can not take more than half of all the points.");
        Leave<MasterWindow>();

        // The partner's points, from the partner window's point button: no more than are free.
        PartnerInfo pet = FirstPet();
        int speed = pet.GetValue(WinAttributeType.speed);
        Component data = Partners(pet).transform.Find("mTrData/PwDataPage(Clone)");
        Assert.Equal(speed.ToString(), Shown(data, "attributetr/speed/mLabValue"));
        Assert.Equal("ok", Do("click PartnerWindow.OnClickPointBtn"));
        Assert.True(Until(() => Open<AddPointWindow>() != null), "add point window");
        Assert.Equal(speed.ToString(), Shown(Open<AddPointWindow>(), "attritr/speed/value"));
        int left = pet.freeePoint / GameUtils.pointBase, sudu = pet.GetPoint(WinAttributeType.sudupoint), combat2 = pet.combatValue;
        for (int i = 0; i < left; i++)
            Assert.Equal("ok", Do("click AddPointWindow/pointtr/sudupoint/add.OnClick"));
        Assert.StartsWith("no ", Do("click AddPointWindow/pointtr/sudupoint/add.OnClick"));   // none left: the button is hidden
        Assert.Equal("ok", Do("click AddPointWindow.OnClickSaveAddPoint"));
        Assert.True(Until(() => pet.freeePoint == 0), "partner's points saved");
        Assert.Equal(sudu + left * GameUtils.pointBase, pet.GetPoint(WinAttributeType.sudupoint));
        // Speed (PartnerAttributeGrowData speed, times the growth) and so the combat value rise: on its row, and told.
        Assert.True(Until(() => pet.combatValue > combat2 && CombatOnRow(pet) == pet.combatValue.ToString()), "combat value up");
        Assert.True(Until(() => Do("show NoticeWindow").Contains("Combat value up " + (pet.combatValue - combat2) + ".")), "told");
        // Speed rises on the data page, the add-point page and the attribute window.
        Assert.True(pet.GetValue(WinAttributeType.speed) > speed, "speed up");
        Assert.Equal(pet.GetValue(WinAttributeType.speed).ToString(), Shown(data, "attributetr/speed/mLabValue"));
        Assert.Equal(pet.GetValue(WinAttributeType.speed).ToString(), Shown(Open<AddPointWindow>(), "attritr/speed/value"));
        AttributeWindowShows("AddPointWindow", WinAttributeType.speed, pet.GetValue(WinAttributeType.speed));
        Assert.Equal("ok", Do("click AddPointWindow.OnClickReSetPoint"));
        Confirm();
        Assert.True(Until(() => pet.GetPoint(WinAttributeType.sudupoint) == 0), "partner's points reset");
        Assert.Equal("ok", Do("click AddPointWindow.OnClickClose"));
        Leave<PartnerWindow>();
    }

    const string ExpRow = "PartnerWindow/mTrAddExp/AddPartnerExpWindow(Clone)/mScroll/itemPrefab0/mLisBk";

    /// <summary>A short press on the row's item, as a tap is.</summary>
    static void Tap(string listener)
    {
        Assert.Equal("ok", Do("click " + listener + ".OnPress true"));
        Frames(2);
        Assert.Equal("ok", Do("click " + listener + ".OnPress false"));
    }

    [Fact]
    public void APartnerIsRaisedWithExpPillsHolyStonesStarsAndIntimacy()
    {
        Town();
        PartnerInfo pet = FirstPet();
        long exp = pet.exp;
        int level = pet.level, pills = Count(20301);
        Partners(pet);
        Assert.Equal("ok", Do("click PartnerWindow.OnClickExpBtn"));
        Tap(ExpRow);
        Assert.DoesNotContain("can not find", Do("show PartnerWindow"));   // the exp list's rows
        Assert.True(Until(() => pet.level > level || pet.exp > exp), "exp");
        Assert.Equal(pills - 1, Count(20301));
        // Pills in a row through a level (its sPet raises the star change): the list still holds the pills and feeds.
        Tap(ExpRow);
        Assert.True(Until(() => pet.level > level && Count(20301) == pills - 2), "a level");
        Assert.Contains("Exp Pill", Open<PartnerWindow>().transform.Find("mTrAddExp/AddPartnerExpWindow(Clone)/mScroll/itemPrefab0").GetComponent<AddPartnerExpUI>().mLabName.text);
        Tap(ExpRow);
        Assert.True(Until(() => Count(20301) == pills - 3), "a pill after the level");

        // Intimacy from the data page's button.
        int fruit = Count(20303), intimacy = pet.intimacy;
        Assert.Equal("ok", Do("click PartnerWindow.OnClickIntiMacyBtn"));
        Assert.True(Until(() => Open<AddIntimacyWindow>() != null), "intimacy window");
        Tap("AddIntimacyWindow/mLisBk");
        Assert.True(Until(() => pet.intimacy == intimacy + 60), "intimacy");
        Assert.Equal(fruit - 1, Count(20303));
        Assert.Equal("ok", Do("click AddIntimacyWindow.OnClickClose"));

        // Its free points spread by the recommend button (RecommendPointData 0) and saved: more max HP.
        int hp = pet.GetValue(WinAttributeType.maxhp);
        Assert.Equal("ok", Do("click PartnerWindow.OnClickPointBtn"));
        Assert.True(Until(() => Open<AddPointWindow>() != null), "add point window");
        Assert.Equal("ok", Do("click AddPointWindow/mTrTuiJian.OnClickTuiJianAdd"));
        Assert.Contains("mLabFreepoint: 0", Do("show AddPointWindow"));
        Assert.Equal("ok", Do("click AddPointWindow.OnClickSaveAddPoint"));
        Assert.True(Until(() => pet.freeePoint == 0 && pet.GetValue(WinAttributeType.maxhp) > hp), "recommended points saved");
        Assert.Equal("ok", Do("click AddPointWindow.OnClickClose"));
        hp = pet.GetValue(WinAttributeType.maxhp);
        int combat = pet.combatValue;

        // The wash page's holy stones: growth 100 + 10 a stone, up to 120 (PartnerData maxBaseGrowth), then refused.
        Assert.Equal("ok", Do("click PartnerWindow.OnClickChangePage mListCommonPageBtn1"));
        int stones = Count(20302);
        Assert.Equal("ok", Do("click PartnerWindow.OnClickCrtstalBtn"));
        Assert.Contains("Raises the growth by 10.", Do("show PartnerWindow"));   // the stone's row (ItemData simpleDesLid)
        Tap(ExpRow);
        Tap(ExpRow);
        Assert.True(Until(() => pet.crystalNum == 2 && Count(20302) == stones - 2), "holy stones");
        Noticed("The Holy Stone raised the growth.");
        Assert.Equal(120, pet.sumGrow);
        // The growth multiplies what the points give: max HP and the combat value on its row rise.
        Assert.True(Until(() => pet.GetValue(WinAttributeType.maxhp) > hp && pet.combatValue > combat && CombatOnRow(pet) == pet.combatValue.ToString()),
            "the points give more");
        Tap(ExpRow);
        Noticed("The growth is at its most.");
        Assert.Equal(stones - 2, Count(20302));
        Leave<PartnerWindow>();

        // A star on tili for one wash item (PartnerData transformItem 20101, updatePointGrowData 0: one), which task
        // 3001 gives.
        TaskInfo task = Accept(Elder, 3, 3001);
        WalkToNpc(Elder);
        Assert.True(Until(() => TaskManager.Instance.FindTask(task.id) == null && Count(20101) > 0), "a wash item");
        int wash = Count(20101), star = pet.GetGrowStar(WinAttributeType.tilipoint);
        Partners(pet);
        Assert.Equal("ok", Do("click PartnerWindow.OnClickChangePage mListCommonPageBtn1"));
        Assert.Equal("ok", Do("click PartnerWindow/mTrPetWash/PwPetWashPage(Clone)/wash/attr/Grid/tilipoint.OnClickBtn"));
        Assert.Contains("Wash Stone", Do("show PartnerWindow"));   // the wash item's row (ItemData nameLid, simpleDesLid)
        Assert.Contains("mLabDes: Adds a growth star.", Do("show PartnerWindow"));
        Tap(ExpRow);
        Assert.True(Until(() => pet.GetGrowStar(WinAttributeType.tilipoint) == star + 1), "a star");
        Assert.Equal(wash - 1, Count(20101));
        Leave<PartnerWindow>();
    }

    [Fact]
    public void APartnerIsRenamedFollowsFightsAndASlotIsBought()
    {
        Town();
        PartnerInfo pet = FirstPet();
        Partners(pet);
        Assert.Equal("ok", Do("click PartnerWindow.OnClickRename"));
        Assert.True(Until(() => Open<ChangeNameWindow>() != null), "rename window");
        Assert.Equal("ok", Do("type ChangeNameWindow.mInput "));
        Assert.Equal("ok", Do("click ChangeNameWindow.OnChangeName"));
        Noticed("Enter a new name.");
        string name = pet.name == "Rex" ? "Max" : "Rex";
        Assert.Equal("ok", Do("type ChangeNameWindow.mInput " + name));
        Assert.Equal("ok", Do("click ChangeNameWindow.OnChangeName"));
        Assert.True(Until(() => pet.name == name && Open<ChangeNameWindow>() == null), "renamed");

        // Follow in town, then stop following (the same button).
        bool follows = MyTeamInfo.Instance.showPartnerID == pet.id;
        Assert.Equal("ok", Do("click " + DataPage + ".OnClickPartnerFollow"));
        Assert.True(Until(() => (MyTeamInfo.Instance.showPartnerID == pet.id) != follows), "follow toggled");
        Assert.Equal("ok", Do("click " + DataPage + ".OnClickPartnerFollow"));
        Assert.True(Until(() => (MyTeamInfo.Instance.showPartnerID == pet.id) == follows), "follow toggled back");

        // Into the fight: with no partner fighting it goes at once (the master fights anyway, by no state of its own);
        // another one then takes its place once that is confirmed.
        Leave<PartnerWindow>();
        PartnerInfo other = MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define).Find(p => p != pet && p.partnerCombatState == PartnerCombatState.free)
            ?? MyTeamInfo.Instance.FindPartnerById(Throw(Card));
        foreach (PartnerInfo p in MyTeamInfo.Instance.GetPartnerList(p => p.partnerCombatState == PartnerCombatState.combat))
            Assert.False(p.isMasterPartner);
        ToFight(pet);
        Assert.Same(pet, MyTeamInfo.Instance.GetFirstCombatPartner());
        Partners(pet);
        Assert.Equal("ok", Do("click " + DataPage + ".OnClickBaitan"));   // a fighting partner keeps no stall (notice 281)
        Noticed("A fighting partner can not keep a stall.");
        Partners(other);
        Assert.Equal("ok", Do("click " + DataPage + ".OnClickChooseCombat"));
        Confirm();
        Assert.True(Until(() => other.partnerCombatState == PartnerCombatState.combat && pet.partnerCombatState == PartnerCombatState.free), "in its place");
        int seat = MyTeamInfo.Instance.combatSeat;
        Assert.Equal("ok", Do("click " + DataPage + ".OnClickSetCombatPos"));
        Assert.True(Until(() => MyTeamInfo.Instance.combatSeat != seat), "seat");

        // PartnerPlaceData: three free places, the fourth for 100 gold.
        int slots = MyTeamInfo.Instance.maxPartnerCount, gold = MyTeamInfo.Instance.gold;
        Assert.Equal("ok", Do("click PartnerWindow.OnClickOpenPlace"));
        Confirm();
        Assert.True(Until(() => MyTeamInfo.Instance.maxPartnerCount == slots + 1), "slot bought");
        Assert.True(gold - MyTeamInfo.Instance.gold > 0, "paid");
        Leave<PartnerWindow>();
    }

    internal const int Card = 29302, WornCard = 29303, Rabbit = 1093, Catcher = 193;

    /// <summary>Lets a partner go through the data page's release button.</summary>
    static void Release(PartnerInfo pet)
    {
        Partners(pet);
        Assert.Equal("ok", Do("click " + DataPage + "/disbandbtn.OnClickDisband"));
        Confirm();
        Assert.True(Until(() => MyTeamInfo.Instance.GetPartnerInfo(pet.id) == null), "released");
    }

    /// <summary>Free partner slots, as a player makes room: of the partners the window lists (the first of each slot),
    /// the newest that neither fights nor assists goes; the role's first partner stays.</summary>
    internal static void Room(int free = 1)
    {
        while (MyTeamInfo.Instance.partnerCount + free > MyTeamInfo.Instance.maxPartnerCount)
        {
            List<PartnerInfo> listed = MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define).GetRange(0, System.Math.Min(MyTeamInfo.Instance.partnerCount, MyTeamInfo.Instance.maxPartnerCount));
            listed.RemoveAll(p => p.partnerCombatState != PartnerCombatState.free || p == FirstPet());
            listed.Sort((a, b) => b.id.CompareTo(a.id));
            Release(listed[0]);
        }
        Leave<PartnerWindow>();
    }

    /// <summary>The catcher's grab function and a card thrown from its list; the new pet, or 0 when it got away.</summary>
    internal static long Throw(int card, int npc = Catcher)
    {
        Room();
        ChooseNpcFun(Npc(npc), NpcFunType.grabpet);
        Assert.True(Until(() => Open<GrabPetWindow>() != null), "grab window");
        List<long> before = MyTeamInfo.Instance.GetPartnerList(p => true).ConvertAll(p => p.id);
        int cards = Count(card);
        string row = Row<GrabPetItemUI>(Open<GrabPetWindow>(), d => ((ItemInfo)d).configID == card);
        Assert.DoesNotContain("can not find", Do("show GrabPetWindow"));   // the cards' fight texts
        Assert.Equal("ok", Do("click GrabPetWindow/" + row + ".OnClickUseItem"));
        Assert.True(Until(() => Count(card) == cards - 1), "thrown");
        long caught = 0;
        if (card == Card)
        {
            Assert.True(Until(() => Open<PetGetWindow>() != null), "the pet's window");
            caught = MyTeamInfo.Instance.GetPartnerList(p => !before.Contains(p.id))[0].id;
            Assert.Equal("ok", Do("click PetGetWindow.OnClickClose"));
        }
        Assert.True(Until(() => Do("click GrabPetWindow.OnClickClose") == "ok" && Open<GrabPetWindow>() == null), "grab window closes");
        return caught;
    }

    [Fact]
    public void TheCatchersRabbitIsCaughtWithACardAndMissedWithAWornOne()
    {
        Town();
        Room();
        int pets = MyTeamInfo.Instance.partnerCount;
        Assert.Equal(0, Throw(WornCard));
        Assert.Equal(pets, MyTeamInfo.Instance.partnerCount);
        PartnerInfo rabbit = MyTeamInfo.Instance.FindPartnerById(Throw(Card));
        Assert.Equal(Rabbit, rabbit.configID);
    }

    [Fact]
    public void ACaughtPartnerIsReleasedForSoul()
    {
        Town();
        PartnerInfo pet = MyTeamInfo.Instance.FindPartnerById(Throw(Card));
        int soul = MyTeamInfo.Instance.soul;
        Release(pet);
        Assert.True(Until(() => MyTeamInfo.Instance.soul > soul), "soul");
        Leave<PartnerWindow>();
    }

    /// <summary>The handbook, from an empty slot of the partner list.</summary>
    static HandBookWindow HandBook()
    {
        Partners();
        string empty = null;
        foreach (PartnerHeadUI cell in Open<PartnerWindow>().GetComponentsInChildren<PartnerHeadUI>())
            if (empty == null && cell.Data == null && cell.CurIndex == MyTeamInfo.Instance.partnerCount && cell.CurIndex < MyTeamInfo.Instance.maxPartnerCount)
                empty = cell.name;
        Assert.True(empty != null, "an empty slot");
        Assert.Equal("ok", Do("click PartnerWindow/mPartnerScroll/" + empty + ".OnClickPartner"));
        Assert.True(Until(() => Open<HandBookWindow>() != null), "handbook");
        return Open<HandBookWindow>();
    }

    [Fact]
    public void TheHandBookShowsWhatWasGotAndCombinesAPartnerOnce()
    {
        Town();
        Room(2);
        HandBook();
        Assert.True(Until(() => HandBookManager.Instance.HasGetPartner(FirstPet().configID)), "the first partner marked got");
        // The exchange tab is not open in this version.
        Assert.Equal("ok", Do("click HandBookWindow.OnClickChangeHandBookPage mListCommonPageBtn1"));
        Noticed("Not open yet.");

        // The Wolf's page: combined of two shards (CombinItemData 2) and 50 gold, once; with no shards left it is refused.
        int gold = MyTeamInfo.Instance.gold, shards = Count(20308), pets = MyTeamInfo.Instance.partnerCount;
        Assert.Equal("ok", Do("click HandBookWindow/" + Row<HandBookPartnerUI>(Open<HandBookWindow>(), d => ((PartnerInfo)d).configID == 1001) + ".OnClickView"));
        Assert.True(Until(() => Open<HandBookPartnerWindow>() != null), "the partner's page");
        Assert.Equal("ok", Do("click HandBookPartnerWindow.OnClickCombin"));
        Assert.True(Until(() => MyTeamInfo.Instance.partnerCount == pets + 1), "combined");
        Assert.Equal(gold - 50, MyTeamInfo.Instance.gold);
        Assert.Equal(shards - 2, Count(20308));
        Assert.Equal("ok", Do("click HandBookPartnerWindow.OnClickCombin"));
        Noticed("Not enough items.");
        Assert.Equal("ok", Do("click HandBookPartnerWindow.OnClickClose"));
        Assert.Equal("ok", Do("click HandBookWindow.OnClickClose"));
        Leave<PartnerWindow>();
    }


    const int Elder = 101, Taskmaster = 2201, Pup = 2204, Token = 20401;

    /// <summary>Walks to the NPC and presses its function of that type and param.</summary>
    static void Fun(int npc, NpcFunType type, int param)
    {
        string row = Row<NpcFunUI>(ToNpc(npc), d => ((NpcFunInfo)d).funType == type && ((NpcFunInfo)d).param == param);
        Assert.True(row != null, "npc " + npc + " offers " + type + " " + param);
        Assert.Equal("ok", Do("click NpcFunWindow/" + row + ".OnClickFun"));
    }

    /// <summary>The town's task panel opens the task window on that task's row.</summary>
    static TaskWindow Tasks(TaskInfo task)
    {
        if (Open<TaskWindow>() == null) Assert.Equal("ok", Do("click TownWindow/mTrRight/task/MasterTaskUI(Clone).OnClickOpenTask"));
        Assert.True(Until(() => Open<TaskWindow>() != null), "task window");
        string row = Row<TaskUI>(Open<TaskWindow>(), d => ((TaskTriggerInfo)d).taskInfo == task);
        Assert.True(row != null, "task " + task.taskID + " listed");
        Assert.Equal("ok", Do("click TaskWindow/" + row + ".OnClickTaskInfo"));
        return Open<TaskWindow>();
    }

    static void GiveUp(TaskInfo task)
    {
        Tasks(task);
        Assert.True(Open<TaskWindow>().transform.Find("data/drop").gameObject.activeSelf, "the drop button");
        Assert.Equal("ok", Do("click TaskWindow.OnClickDrop"));
        Assert.True(Until(() => TaskManager.Instance.FindTask(task.id) == null), "given up");
        Assert.Equal("ok", Do("click TaskWindow.OnClickClose"));
    }

    /// <summary>The task of that type the NPC's function gives: the next of the type's ring each time; others given on the
    /// way are given up.</summary>
    static TaskInfo Accept(int npc, int type, int taskId)
    {
        for (int i = 0; i < 5; i++)
        {
            TaskInfo had = TaskOfType(type);
            if (had != null && had.taskID == taskId) return had;
            if (had != null) GiveUp(had);
            Fun(npc, NpcFunType.taskType, type);
            Assert.True(Until(() => TaskOfType(type) != null), "task of type " + type);
        }
        Assert.Equal(taskId, TaskOfType(type).taskID);
        return TaskOfType(type);
    }

    [Fact]
    public void TasksAreTakenInTurnGivenUpOrFinishedAtOnceByPaying()
    {
        Town();
        // The Elder's tasks (type 3) come in turn: after 3001, 3004, then 3005.
        TaskInfo first = Accept(Elder, 3, 3001);
        GiveUp(first);
        Fun(Elder, NpcFunType.taskType, 3);
        Assert.True(Until(() => TaskOfType(3) != null), "the next task");
        Assert.Equal(3004, TaskOfType(3).taskID);
        GiveUp(TaskOfType(3));

        // The guild task: a career past tier 0 is offered to finish it at once for GameParamData.completeTask mall money,
        // which gives the level's LevelUpData guildExp, guildContribution and guildmoney. Mall money comes from the herbs
        // sold (10 each); it is paid while it lasts, then too little is refused.
        MyTeamInfo team = MyTeamInfo.Instance;
        int cost = GameParamData.Instance.completeTask;
        Economy6Tests.ToBag();
        Assert.Equal("ok", Do("click BagWindow.OnClickSell"));
        Assert.Equal("ok", Do("click BagWindow.OnClickChangePage mListCommonPageBtn5"));
        Assert.Equal("ok", Do("click BagWindow/" + Economy6Tests.BagCell(20002) + ".OnClickItem"));
        Assert.Equal("ok", Do("click BagWindow.OnClickSell"));
        Confirm();
        Assert.True(Until(() => Count(20002) == 0 && team.mallMoney >= cost), "herbs sold");
        Leave<BagWindow>();
        while (team.mallMoney >= cost)
        {
            LevelUpData level = LoaderManager.Instance.GetConfigData<LevelUpData>(team.level);
            GuildInfo guild = GuildManager.Instance.GetMyGuild();
            int mall = team.mallMoney, contribution = team.guildContribution, founds = guild != null ? guild.founds : 0;
            long exp = team.exp;
            Fun(Taskmaster, NpcFunType.taskType, 5);
            Assert.True(Until(() => Open<ComfirmWindow>() != null), "price asked");
            Assert.Contains("Finish the guild task at once for " + cost + " Mall money?", Do("show ComfirmWindow"));
            Assert.Equal("ok", Do("click ComfirmWindow.OnClickOk"));
            Assert.True(Until(() => Open<ComfirmWindow>() != null && Do("show ComfirmWindow").Contains("Go on?")), "reward shown");
            Assert.Contains("gives " + level.guildExp + " exp, " + level.guildContribution + " contribution and " + level.guildmoney + " guild money.", Do("show ComfirmWindow"));
            Assert.Equal("ok", Do("click ComfirmWindow.OnClickOk"));
            Assert.True(Until(() => team.mallMoney == mall - cost && team.guildContribution == contribution + level.guildContribution && team.exp == exp + level.guildExp
                && (guild == null || guild.founds == founds + level.guildmoney)), "paid, rewarded");
            Assert.Null(TaskOfType(5));
        }
        Fun(Taskmaster, NpcFunType.taskType, 5);
        Confirm();
        Assert.True(Until(() => Open<ComfirmWindow>() != null && Do("show ComfirmWindow").Contains("Not enough mall money.")), "refused");
        Assert.Equal("ok", Do("click ComfirmWindow.OnClickCancel"));
        Handled();
        Assert.Null(TaskOfType(5));
        // Declined, it is taken the usual way.
        Fun(Taskmaster, NpcFunType.taskType, 5);
        Assert.True(Until(() => Open<ComfirmWindow>() != null), "offered again");
        Assert.Equal("ok", Do("click ComfirmWindow.OnClickCancel"));
        Assert.True(Until(() => TaskOfType(5) != null), "accepted");
        GiveUp(TaskOfType(5));
    }

    [Fact]
    public void TasksAreTurnedInWithTheItemOrPartnerChosen()
    {
        Town();
        // The plain task: walking to the Elder turns it in. It counts for the Elder's Tasks (ActivityData 4, taskType 3:
        // 5 liveness each, up to 50), as its row shows.
        int gold = MyTeamInfo.Instance.gold, wash = Count(20101);
        ActivityInfo elderTasks = ActivityManager.Instance.GetActivityInfo(LivenessActivityType.task_falancheng);
        int passed = elderTasks.passCount;
        TaskInfo task = Accept(Elder, 3, 3001);
        WalkToNpc(Elder);
        Assert.True(Until(() => TaskManager.Instance.FindTask(task.id) == null), "turned in");
        Assert.True(Until(() => MyTeamInfo.Instance.gold == gold + 200 && Count(20101) == wash + 1 && elderTasks.passCount == passed + 1), "its award");
        Leave<NpcFunWindow>();
        Assert.Equal("ok", Do("click TownWindow/left/fun/MasterFunUI(Clone).OnClickActivity"));
        Assert.True(Until(() => Open<ActivityWindow>() != null), "activity window");
        string row = Row<ActivityUI>(Open<ActivityWindow>(), d => d == elderTasks);
        Assert.Equal(System.Math.Min(5 * (passed + 1), 50) + "/50", Open<ActivityWindow>().transform.Find(row).GetComponent<ActivityUI>().mLabLiveness.text);
        Leave<ActivityWindow>();

        // Any item of a kind (ItemData taskNeed 7: the guild task's token, the award of guild task 5001, which the Elder
        // takes in): the one chosen goes.
        if (Count(Token) == 0)
        {
            Fun(Taskmaster, NpcFunType.taskType, 5);
            Assert.True(Until(() => Open<ComfirmWindow>() != null), "instant finish offered");
            Assert.Equal("ok", Do("click ComfirmWindow.OnClickCancel"));
            Assert.True(Until(() => TaskOfType(5) != null), "guild task");
            WalkToNpc(Elder);
            Assert.True(Until(() => Count(Token) > 0), "a token");
        }
        int tokens = Count(Token);
        task = Accept(Elder, 3, 3004);
        WalkToNpc(Elder);
        Assert.True(Until(() => Open<SumbitItemWindow>() != null), "the item to give");
        Assert.Equal("ok", Do("click SumbitItemWindow.OnClickSumbit"));
        Assert.True(Until(() => TaskManager.Instance.FindTask(task.id) == null && Count(Token) == tokens - 1), "turned in with the token");

        // A partner (PartnerData 1004, the Pup): the one chosen leaves.
        PartnerInfo pup = MyTeamInfo.Instance.FindPartnerById(Throw(Card, Pup));
        task = Accept(Elder, 3, 3005);
        WalkToNpc(Elder);
        Assert.True(Until(() => Open<SumbitPartnerWindow>() != null), "the partner to give");
        Assert.Equal("ok", Do("click SumbitPartnerWindow.OnClickSumbit"));
        Assert.True(Until(() => TaskManager.Instance.FindTask(task.id) == null && MyTeamInfo.Instance.GetPartnerInfo(pup.id) == null), "turned in with the Pup");
    }

    [Fact]
    public void AProgressTaskRunsItsBarsInTurnAndCannotBeGivenUp()
    {
        Town();
        // The Taskmaster's task 3003 (type 4): two progress bars (TaskProgressData 101 and 102, each at its
        // TaskPositionData), then the Elder takes it in.
        Fun(Taskmaster, NpcFunType.taskType, 4);
        Assert.True(Until(() => TaskOfType(4) != null), "task 3003");
        TaskInfo task = TaskOfType(4);
        Tasks(task);
        Assert.False(Open<TaskWindow>().transform.Find("data/drop").gameObject.activeSelf, "no drop button");
        for (int step = 1; step <= 2; step++)
        {
            Assert.Equal(100 + step, task.curTaskProgressData.id);
            Tasks(task);
            Assert.Equal("ok", Do("click TaskWindow.OnClickGo"));
            Assert.True(Until(() => task.progress == step, 20000), "bar " + step);
        }
        int gold = MyTeamInfo.Instance.gold;
        WalkToNpc(Elder);
        Assert.True(Until(() => TaskManager.Instance.FindTask(task.id) == null && MyTeamInfo.Instance.gold == gold + 100), "turned in");
    }

    const int Tamer = 2202, Charm = 20304;

    /// <summary>The partner goes into the fight from its data page (in place of the one fighting, once confirmed).</summary>
    internal static void ToFight(PartnerInfo pet)
    {
        Partners(pet);
        if (pet.partnerCombatState != PartnerCombatState.combat)
        {
            bool other = MyTeamInfo.Instance.GetFirstCombatPartner() != null;
            Assert.Equal("ok", Do("click " + DataPage + ".OnClickChooseCombat"));
            if (other) Confirm();
            Assert.True(Until(() => pet.partnerCombatState == PartnerCombatState.combat), "fights");
        }
        Leave<PartnerWindow>();
    }

    [Fact]
    public void TheFightingPartnerIsTamedWithCharmsUpToTheTameCount()
    {
        Town();
        // Before any tame the town's buff panel leaves out the pet taming row (RoleBuffData 8) and keeps the VP row (7).
        Assert.False(MyTeamInfo.Instance.HasTeamBuff(TeamBuff.pettame));
        Assert.Equal("ok", Do("click TownWindow/left/buff/MasterBuffUI(Clone).OnClickBuff"));
        Assert.True(Until(() => Open<BuffWindow>() != null), "buff window");
        BuffUI[] rows = Open<BuffWindow>().GetComponentsInChildren<BuffUI>();
        Assert.DoesNotContain(rows, r => r.Buff == BuffType.pettame);
        Assert.Contains(rows, r => r.Buff == BuffType.mastervp);
        Assert.Equal("ok", Do("click BuffWindow.OnClickClose"));
        Assert.True(Until(() => Open<BuffWindow>() == null), "closed");
        PartnerInfo pet = FirstPet();
        ToFight(pet);
        int charms = Count(Charm), tamed = pet.tameCount;
        ChooseNpcFun(Npc(Tamer), NpcFunType.pettame);
        Assert.True(Until(() => Open<PetTameWindow>() != null), "tame window");
        Assert.Equal("ok", Do("click PetTameWindow.OnClickUse"));
        Noticed("Choose how many charms");
        Assert.Equal("ok", Do("click PetTameWindow.OnClickAdd"));
        Assert.Equal("ok", Do("click PetTameWindow.OnClickUse"));
        Assert.True(Until(() => pet.tameCount == tamed + 1 && pet.tameTime > 0), "taming");
        // While it runs, more are typed in (up to GameParamData.tameCount, 3, in all): the window counts the running tame
        // (60 intimacy, 3600 s a charm) into its "(+n)", and they lengthen it.
        int left = pet.tameTime;
        Assert.Equal("ok", Do("type PetTameWindow.mInpuit 99"));
        Assert.Equal("ok", Do("click PetTameWindow.OnInput"));
        Assert.Equal("ok", Do("click PetTameWindow.OnClickUse"));
        Noticed("You do not have that many charms.");
        Assert.Equal("ok", Do("type PetTameWindow.mInpuit " + (2 - tamed)));
        Assert.Equal("ok", Do("click PetTameWindow.OnInput"));
        Assert.Contains("(+" + (60 + (2 - tamed) * 60) + ")", Do("show PetTameWindow"));
        Assert.Equal("ok", Do("click PetTameWindow.OnClickUse"));
        Assert.True(Until(() => pet.tameCount == 3 && pet.tameTime > left + (2 - tamed) * 3600 - 60), "tamed");
        Assert.Equal(charms - (3 - tamed), Count(Charm));
        Assert.True(MyTeamInfo.Instance.HasTeamBuff(TeamBuff.pettame));
        // Left open, the window counts the time left down, a minute each minute.
        string time = Get<UILabel>(Open<PetTameWindow>(), "mLabLeftTime").text;
        Frames(61 * 35);
        Assert.NotEqual(time, Get<UILabel>(Open<PetTameWindow>(), "mLabLeftTime").text);
        Assert.Equal("ok", Do("click PetTameWindow.OnClickItem"));
        Assert.True(Until(() => Open<ItemTipsWindow>() != null), "the charm's tips");
        Assert.Contains("Tame Charm", Do("show ItemTipsWindow"));   // its name
        Leave<ItemTipsWindow>();
        Assert.Equal("ok", Do("click PetTameWindow.OnClickClose"));
    }

    [Fact]
    public void TheTownsBuffPanelShowsTheRunningTameAndItsTimeLeft()
    {
        // The town's buff panel opens the buff window; its pet taming row (RoleBuffData 8) asks the server for the time
        // left of each partner being tamed and counts it down (text 1656: hours and minutes).
        Town();
        PartnerInfo pet = FirstPet();
        System.Threading.Thread.Sleep(1000);   // a moment on: the row shows the time once the server's (whole seconds) has moved
        Assert.Equal("ok", Do("click TownWindow/left/buff/MasterBuffUI(Clone).OnClickBuff"));
        Assert.True(Until(() => Open<BuffWindow>() != null), "buff window");
        System.Func<string> shown = () => { int s = pet.tameTime - 1; return pet.name + ": " + LanguageManager.Instance.GetLanguage(1656, s / 3600, s / 60 % 60); };
        Assert.True(Until(() => Do("show BuffWindow").Contains("Pet taming\nmLabDes: Partners being tamed at the Tamer, and the time left.")), "the row");
        Assert.True(Until(() => Do("show BuffWindow").Contains("mLabValue: " + shown())), "the time: " + Do("show BuffWindow"));
        Assert.Equal("ok", Do("click BuffWindow.OnClickClose"));
        Assert.True(Until(() => Open<BuffWindow>() == null), "closed");
    }

    /// <summary>The path of the master window's page of that prefab.</summary>
    static string Page(string prefab) { return "MasterWindow/page/" + prefab + "(Clone)"; }

    [Fact]
    public void TheMasterTakesAPetCardAndReplacesItOnceConfirmed()
    {
        Town();
        int cards = Count(20305);
        Assert.Equal(0, MyTeamInfo.Instance.petCard);
        // The buff window seen once without a card: its card row hides the value line.
        Assert.Equal("ok", Do("click TownWindow/left/buff/MasterBuffUI(Clone).OnClickBuff"));
        Assert.True(Until(() => Open<BuffWindow>() != null), "buff window");
        Assert.Equal("ok", Do("click BuffWindow.OnClickClose"));
        Assert.True(Until(() => Open<BuffWindow>() == null), "closed");
        MasterPage<MwPetCardPage>(5);
        // No card yet: card 1 (for good) is taken at once; card 5 (two hours) replaces it once confirmed.
        foreach (int card in new[] { 1, 5 })
        {
            Assert.Equal("ok", Do("click MasterWindow/" + Row<PetCardUI>(Open<MasterWindow>(), d => ((MasterWuXingData)d).id == card) + ".OnClickCard"));
            Assert.Equal("ok", Do("click " + Page("MwPetCardPage") + ".OnClickUse"));
            if (card == 5) Confirm();
            Assert.True(Until(() => MyTeamInfo.Instance.petCard == card), "card " + card);
        }
        Assert.Equal(cards - 2, Count(20305));
        Assert.True(MyTeamInfo.Instance.HasTeamBuff(TeamBuff.petcard));
        // Card 6 needs level 30 (LevelUpData 30's showLevel): the page says so and sends nothing for it.
        Assert.Equal("ok", Do("click MasterWindow/" + Row<PetCardUI>(Open<MasterWindow>(), d => ((MasterWuXingData)d).id == 6) + ".OnClickCard"));
        Assert.Contains("mLabBtnUse: Needs Lv.30", Do("show MasterWindow"));
        Assert.Equal("ok", Do("click " + Page("MwPetCardPage") + ".OnClickUse"));
        Handled();
        Assert.Equal(5, MyTeamInfo.Instance.petCard);
        Leave<MasterWindow>();
        // The town's buff window shows the held card with its element (WuXingData 1).
        Assert.Equal("ok", Do("click TownWindow/left/buff/MasterBuffUI(Clone).OnClickBuff"));
        Assert.True(Until(() => Open<BuffWindow>() != null), "buff window");
        Assert.Contains("mLabName: Metal", Do("show BuffWindow"));
        BuffUI row = System.Array.Find(Open<BuffWindow>().GetComponentsInChildren<BuffUI>(), r => r.Buff == BuffType.card);
        Assert.True(row.mLabValue.gameObject.activeSelf, "the card's time left is shown");   // card 5 lasts two hours
        Assert.True(Until(() => row.mLabValue.text.StartsWith("Lasts: 01:")), "counted down: " + row.mLabValue.text);
        Assert.Equal("ok", Do("click BuffWindow.OnClickClose"));
    }

    [Fact]
    public void AMountIsGotRiddenRaisedAndAdvancedInItsCareer()
    {
        Town();
        MountInfo mount = MountManager.Instance.FindMountInfoByConfigID(1);
        Assert.False(mount.hasGet);
        int keys = Count(20309), gold = MyTeamInfo.Instance.gold;
        string page = Page("MwMountsPage");
        MwMountsPage mounts = MasterPage<MwMountsPage>(3);
        Assert.Same(mount, mounts.getCurMountsInfo);
        Assert.Equal("+25%", mounts.mLabMoveSpeed.text);   // MountData 1's moveSpeed 4.375 over the walk's 3.5
        Assert.Equal("ok", Do("click " + page + ".OnClickGetMount mTrGetOp"));   // MountData 1: one 20309
        Assert.True(Until(() => mount.hasGet), "got");
        Assert.Equal(keys - 1, Count(20309));

        // The ride button rides, and pressed again gets off (its label, text 20102 while riding).
        Assert.Equal("ok", Do("click " + page + ".OnClickMountRide"));
        Assert.True(Until(() => MyTeamInfo.Instance.mountID == 1 && mount.isRide), "riding");
        Assert.True(Until(() => Do("show MasterWindow").Contains("mLabRideInfo: Dismount")), "the label while riding");
        Assert.Equal("ok", Do("click " + page + ".OnClickMountRide"));
        Assert.True(Until(() => MyTeamInfo.Instance.mountID == 0), "got off");

        // Career 901 → 902 needs mount level 2: an exp pill (150) from the exp button raises it; 30 gold and a 20309.
        Assert.Equal("ok", Do("click " + page + ".OnClickExpBtn"));
        Tap(page + "/mTrAddExp/AddPartnerExpWindow(Clone)/mScroll/itemPrefab0/mLisBk");
        Assert.True(Until(() => mount.level == 2), "mount level 2");
        Assert.Equal("ok", Do("click " + page + ".OnClickMountCareerUp"));
        Assert.Equal("ok", Do("click " + page + ".OnClickMountCareerUpReq"));
        Assert.True(Until(() => Open<ComfirmWindow>() != null && Do("show ComfirmWindow").Contains("Raise the mount to rank 1?")), "asked");
        Confirm();
        Assert.True(Until(() => mount.careerId == 902), "advanced");
        Assert.Equal(gold - 30, MyTeamInfo.Instance.gold);
        Assert.Equal(keys - 2, Count(20309));
        Leave<MasterWindow>();
    }

    internal static SkillInfo MasterSkill(int configid)
    {
        return Master.GetSkillList().Find(k => k.configID == configid);
    }

    [Fact]
    public void TheMasterLearnsASkillAndLevelsItUpToTheCap()
    {
        Town();
        string page = Page("MwSkillPage");
        MasterPage<MwSkillPage>(2);
        // The learn list offers what the career may learn at this level first: 101 (102 needs level 3); unless the
        // repeat button's road learned it already (Combat2Tests).
        if (MasterSkill(101) == null)
        {
            Assert.Equal("ok", Do("click " + page + ".OnClickLearnSkill"));
            Assert.True(Until(() => Open<SkillWindow>() != null), "learn window");
            Assert.Equal("ok", Do("click SkillWindow.OnClickLearn"));
            Assert.True(Until(() => MasterSkill(101) != null && Open<SkillWindow>() == null), "learned");
        }
        Assert.Equal(1, MasterSkill(101).level);

        // Each press of the level-up button raises it, up to LevelUpData.normalMaxSkillLevel (3 at level 1, one more a level).
        int cap = LoaderManager.Instance.GetConfigData<LevelUpData>(MyTeamInfo.Instance.level).normalMaxSkillLevel;
        for (int level = 2; level <= cap; level++)
        {
            Assert.Equal("ok", Do("click " + page + "/mTrLevelUp.OnClick"));
            Assert.True(Until(() => MasterSkill(101).level == level && SkillManager.Instance.GetSkillTmpValue == 0), "level " + level);
        }
        Assert.StartsWith("no ", Do("click " + page + "/mTrLevelUp.OnClick"));   // at the cap the button is hidden
        Assert.Contains("mLabToplevelValue: Lv." + (MyTeamInfo.Instance.level + 1), Do("show MasterWindow"));   // the level the next one needs
        Leave<MasterWindow>();
    }

    const string SoulPage = "PartnerWindow/mTrSoul/PwSoulPage(Clone)";

    /// <summary>The pet's soul skill chosen on the soul page, then that button, confirmed.</summary>
    static void SoulPress(PartnerInfo pet, string button)
    {
        Assert.Equal("ok", Do("click PartnerWindow/" + Row<PetSoulUI>(Open<PartnerWindow>(), d => d == Soul(pet)) + ".OnClickPetSoulUI"));
        Assert.Equal("ok", Do("click " + SoulPage + "." + button));
        Confirm();
    }

    static SkillInfo Soul(PartnerInfo pet) { return pet.GetPetSoulSkill().Count > 0 ? pet.GetPetSoulSkill()[0] : null; }

    [Fact]
    public void ASoulSkillIsLearnedIntoABoughtPlaceLockedAndForgotten()
    {
        Town();
        PartnerInfo pet = FirstPet();
        Assert.Null(Soul(pet));
        Partners(pet);
        Assert.Equal("ok", Do("click PartnerWindow.OnClickChangePage mListCommonPageBtn4"));
        int keys = Count(20307), places = pet.petsoulSkillCount;
        Assert.Equal("ok", Do("click " + SoulPage + ".OnClickOpenSoulGrid"));   // OpenBeastColumnData: one or two keys
        Confirm();
        Assert.True(Until(() => pet.petsoulSkillCount == places + 1), "place bought");
        Assert.True(Count(20307) < keys, "keys spent");

        // The soul library lists the book (20306, soul skill 501); learning it takes the book.
        Assert.Equal("ok", Do("click " + SoulPage + ".OnClickAddSoul"));
        Assert.True(Until(() => Open<PetSoulWindow>() != null), "soul library");
        Assert.Equal("ok", Do("click PetSoulWindow/" + Row<PetSoulLearnUI>(Open<PetSoulWindow>(), d => ((BagObjectInfo)d).configID == 20306) + ".OnClickLearn"));
        Confirm();
        Assert.True(Until(() => Soul(pet) != null && Open<PetSoulWindow>() == null), "learned");
        Assert.Equal(501, Soul(pet).configID);
        Assert.Equal(0, Count(20306));

        // Learned, it is the skill selected: the lock button locks it as it is, and it is unlocked again.
        Assert.Equal("ok", Do("click " + SoulPage + ".OnClickLockSoul"));
        Confirm();
        Assert.True(Until(() => Soul(pet).isOn), "locked as learned");
        SoulPress(pet, "OnClickLockSoul");
        Assert.True(Until(() => !Soul(pet).isOn), "unlocked again");

        // Locked (20 gold) it cannot be forgotten; unlocked for nothing, it is forgotten for 10 gold.
        int gold = MyTeamInfo.Instance.gold;
        SoulPress(pet, "OnClickLockSoul");
        Assert.True(Until(() => Soul(pet).isOn), "locked");
        Assert.Equal(gold - 20, MyTeamInfo.Instance.gold);
        SoulPress(pet, "OnClickLockSoul");
        Assert.True(Until(() => !Soul(pet).isOn), "unlocked");
        Assert.Equal(gold - 20, MyTeamInfo.Instance.gold);
        Assert.Equal("ok", Do("click PartnerWindow/" + Row<PetSoulUI>(Open<PartnerWindow>(), d => d == Soul(pet)) + ".OnClickPetSoulUI"));
        Assert.Equal("ok", Do("click " + SoulPage + ".OnClickForgetSoul"));
        Confirm();
        Assert.True(Until(() => Soul(pet) == null), "forgotten");
        Assert.Equal(gold - 30, MyTeamInfo.Instance.gold);
        Leave<PartnerWindow>();
    }

    const int CareerMaster = 2203;

    [Fact]
    public void TheMasterAdvancesItsCareerAfterItsCareerTask()
    {
        Town();
        int career = Master.careerID, seals = Count(20310);
        Assert.True(career < 10, "a first-tier career");
        // The career page asks for the career task first.
        MasterPage<MwCareerUpPage>(4);
        Assert.StartsWith("no ", Do("click " + Page("MwCareerUpPage") + "/mTrMasterCareerUpBtn.OnClick"));   // greyed
        string shown = Do("show MasterWindow");
        Assert.Contains("Career task not done", shown);
        // The skill and equipment caps now and after (CareerData skillMaxLevelDesLid, equipMaxLevelDesLid).
        Assert.Contains("mLabNowSkillLevelMax: Lv.10\nmLabNextSkillLevelMax: Lv.20\n", shown);
        Assert.Contains("mLabNowEquipLevelMax: Lv.50\nmLabNextEquipLevelMax: Lv.100\n", shown);
        Leave<MasterWindow>();

        // The Career Master's career task (type 1), taken and turned in there.
        Fun(CareerMaster, NpcFunType.taskType, 1);
        Assert.True(Until(() => Open<ComfirmWindow>() != null), "instant finish offered");
        Assert.Contains("Finish the career task at once for " + GameParamData.Instance.completeTask + " Mall money?", Do("show ComfirmWindow"));
        Assert.Equal("ok", Do("click ComfirmWindow.OnClickCancel"));
        Assert.True(Until(() => TaskOfType(1) != null), "career task");
        TaskInfo task = TaskOfType(1);
        WalkToNpc(CareerMaster);
        Assert.True(Until(() => TaskManager.Instance.FindTask(task.id) == null && MyTeamInfo.Instance.hasFinishCareerTask), "career task done");
        Leave<NpcFunWindow>();

        // His careerUp function opens the career window: a seal (CareerData needItem) for the next tier.
        ChooseNpcFun(Npc(CareerMaster), NpcFunType.careerUp);
        Assert.True(Until(() => Open<CareerUpWindow>() != null), "career window");
        Assert.Equal("ok", Do("click CareerUpWindow/mTrMasterCareerUpBtn.OnClick"));
        Confirm();
        Assert.True(Until(() => Master.careerID == career + 10 && MyTeamInfo.Instance.career == career + 10), "advanced");
        Assert.Equal(seals - 1, Count(20310));
        Assert.False(MyTeamInfo.Instance.hasFinishCareerTask);
        Assert.True(Until(() => Open<CareerUpWindow>() == null), "career window closed");
        // The career page shows the new career as the top tier (its cap from CareerData id - 1).
        Leave<NpcFunWindow>();
        MasterPage<MwCareerUpPage>(4);
        Assert.Contains("mLabNeedChengHao0: " + Master.careerName, Do("show MasterWindow"));
        Leave<MasterWindow>();
    }

    [Fact]
    public void APartnerAdvancesItsCareerFromTheCareerPage()
    {
        Town();
        PartnerInfo pet = FirstPet();
        // CareerData 101 (needlevel 1) leads to 102, the last tier; a pet rises no higher than its master's tier
        // (qualityCount), so its button is open once the master has advanced.
        Assert.Equal(101, pet.careerID);
        Partners(pet);
        Assert.Equal("ok", Do("click PartnerWindow.OnClickChangePage mListCommonPageBtn3"));
        Assert.Equal("ok", Do("click PartnerWindow/mTrQuality/MwCareerUpPage(Clone)/mTrPetJinJieBtn.OnClick"));
        Confirm();
        Assert.True(Until(() => pet.careerID == 102), "advanced");
        Noticed(" is now a ");
        // Its head sparkles (EffectData 1001), and the page shows the last tier: none is offered again.
        PartnerHeadUI head = System.Array.Find(Open<PartnerWindow>().GetComponentsInChildren<PartnerHeadUI>(), h => h.nowPartnerInfo == pet);
        Assert.True(Get<ParticleCtrl>(head, "mParticlePromoteEffect") != null, "promote effect");
        Assert.False(Open<PartnerWindow>().GetComponentInChildren<MwCareerUpPage>().mTrPetJinJieBtn.gameObject.activeSelf, "no tier offered");
        Leave<PartnerWindow>();
    }

    [Fact]
    public void TheMasterChangesCareerWithinItsTierAtTheCareerMaster()
    {
        Town();
        // A new role's one free change (language 1156 counts it), then each for the new career's CareerData costNum
        // diamonds, paid while they last; then too few are refused.
        MyTeamInfo team = MyTeamInfo.Instance;
        int career, money;
        for (int free = 1; ; free = 0)
        {
            career = Master.careerID;
            money = team.money;
            ChooseNpcFun(Npc(CareerMaster), NpcFunType.careerChange);
            Assert.True(Until(() => Open<ChangeCareerWindow>() != null), "career change window");
            string row = Row<ShowChangeCareerUI>(Open<ChangeCareerWindow>(), d => ((CareerData)d).id != career);
            CareerData target = (CareerData)Open<ChangeCareerWindow>().transform.Find(row).GetComponent<ShowChangeCareerUI>().Data;
            Assert.Equal("ok", Do("click ChangeCareerWindow/" + row + ".OnClickCareerIcon"));
            Assert.Equal(free == 1, Open<ChangeCareerWindow>().mLabLab.gameObject.activeSelf && Do("show ChangeCareerWindow").Contains("mLabLab: Free changes left: 1"));
            Assert.Equal("ok", Do("click ChangeCareerWindow.OnClickChangeNormolCareer"));
            Assert.True(Until(() => Open<ComfirmWindow>() != null), "asked");
            string name = LanguageManager.Instance.GetLanguage(target.nameLid);
            Assert.Contains(free == 1 ? "Change your career to " + name + " for free?" : "Change your career to " + name + " for " + target.costNum + " Diamonds?",
                Do("show ComfirmWindow"));
            if (free == 0 && money < target.costNum) break;
            Assert.Equal("ok", Do("click ComfirmWindow.OnClickOk"));
            Assert.True(Until(() => Master.careerID == target.id && Open<ChangeCareerWindow>() == null), "changed");
            Assert.Equal(LoaderManager.Instance.GetConfigData<CareerData>(career).qualityCount, target.qualityCount);
            Assert.Equal(free == 1 ? money : money - target.costNum, team.money);
            Assert.Equal(0, team.GetTeamAttribute(TeamAttribute.freechangecareercount));
            Noticed("Your career has changed.");
        }
        Assert.Equal("ok", Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Until(() => Open<ComfirmWindow>() != null && Do("show ComfirmWindow").Contains("Not enough diamonds. Recharge?")), "refused");
        Assert.Equal("ok", Do("click ComfirmWindow.OnClickCancel"));
        Noticed("Not enough diamonds.");
        Handled();
        Assert.Equal(career, Master.careerID);
        Assert.Equal(money, team.money);
        Leave<ChangeCareerWindow>();

        // Too few for the next VP buy too (the day's two were bought: ExchangeVPData 3, 40): the town's buy says so
        // and sends nothing.
        int bought = team.todayBuyVpCount;
        Assert.True(money < LoaderManager.Instance.GetConfigData<ExchangeVPData>(bought + 1).cost, "too few for the next VP");
        Assert.Equal("ok", Do("click TownWindow.OnClickBuyVp"));
        Assert.True(Until(() => Open<ExchangeVpWindow>() != null), "vp window");
        // The notice window keeps the earlier notice's node (its tween never ends here): the newest node is read.
        List<NoticeNodeUI> shown = UIManager.Instance.FindWindow<NoticeWindow>().mListShowingNotice;
        NoticeNodeUI before = shown.Count > 0 ? shown[0] : null;
        Assert.Equal("ok", Do("click ExchangeVpWindow.OnClickBuyVp"));
        Assert.True(Until(() => Open<NoticeWindow>() != null && shown[0] != before && shown[0].mLabInfo.text == "Not enough diamonds."),
            "diamonds notice");
        UIManager.Instance.CloseWindow<NoticeWindow>();
        Handled();
        Assert.Equal(bought, team.todayBuyVpCount);
        Assert.Equal(money, team.money);
        Leave<ExchangeVpWindow>();
    }

    static KindWindow.KindMatchType KindPage()
    {
        return Get<KindWindow.KindMatchType>(Open<KindWindow>(), "mKindMatchType");
    }

    [Fact]
    public void AFiveRingPartnerIsMatchedAndOnAgreeingTheTwoTeamUpForTheTask()
    {
        Town();
        // The Taskmaster's switch for task matching (fiveMatch 1) turns it on, and then offers the way back.
        Fun(Taskmaster, NpcFunType.fiveMatch, 1);
        Assert.True(GameSetting.GetGameSetting(GameSettingType.taskmatch));
        Assert.NotNull(Row<NpcFunUI>(ToNpc(Taskmaster), d => ((NpcFunInfo)d).funType == NpcFunType.fiveMatch && ((NpcFunInfo)d).param == 0));
        Leave<NpcFunWindow>();
        using (OtherPlayer other = new OtherPlayer(7401, "Ringer"))
        {
            // Without a team the five-ring task looks for a partner; closing the window keeps looking.
            Fun(Taskmaster, NpcFunType.taskType, MultiTaskType.rt_love_task);
            Assert.True(Until(() => Open<KindWindow>() != null), "looking for a partner");
            Assert.Equal("ok", Do("click KindWindow.OnClickClose"));
            Frames(20);

            // The next one to look is matched with the Hero, who is asked to agree.
            other.net.SendMsgToServer(new AcceptTaskReq { tasktype = MultiTaskType.rt_love_task });
            string[] invite = other.Expect("sFiveRingTaskInvite");
            Assert.Equal(MyTeamInfo.Instance.id.ToString(), invite[1]);
            Assert.True(Until(() => Open<KindWindow>() != null), "asked to agree");
            Assert.Equal("ok", Do("click KindWindow.OnClickAgress"));

            // The asker leads the new team, and both have the task.
            MultiTeamInfo team = MyTeam(2);
            Assert.Equal(other.id, team.GetTeamByPos(1).id);
            Assert.Equal(MultiTaskType.rt_love_task, team.TaskType);
            Assert.Equal("10001", other.Expect("sTask")[2]);
            Assert.True(Until(() => TaskOfType(MultiTaskType.rt_love_task) != null), "task");
            Assert.Null(Open<KindWindow>());

            GiveUp(TaskOfType(MultiTaskType.rt_love_task));
            other.net.SendMsgToServer(new TeamChargeLeadReq { id = 0 });
            Assert.True(Until(() => MyTeamInfo.Instance.teamid == 0), "disbanded");
        }
    }

    [Fact]
    public void AFiveRingMatchEndsWhenCancelledOrRefused()
    {
        Town();
        long me = MyTeamInfo.Instance.id;
        using (OtherPlayer other = new OtherPlayer(7402, "RingSeeker"))
        {
            // The other looks first; the Hero's search finds it and waits on the match page for its answer.
            other.net.SendMsgToServer(new AcceptTaskReq { tasktype = MultiTaskType.rt_love_task });
            Frames(20);
            Fun(Taskmaster, NpcFunType.taskType, MultiTaskType.rt_love_task);
            Assert.Equal(me.ToString(), other.Expect("sFiveRingTaskAccept")[1]);
            Assert.True(Until(() => Open<KindWindow>() != null && KindPage() == KindWindow.KindMatchType.match), "match page");

            // The Hero cancels: the other's offer ends, and agreeing to it after that makes no team.
            Assert.Equal("ok", Do("click KindWindow.OnClickChancelMatch"));
            Assert.Equal(me.ToString(), other.Expect("sFiveRingTaskCancel")[1]);
            other.net.SendMsgToServer(new TaskAcceptMatchReq { id = me, type = 1 });

            // Matched again, the other refuses: the Hero's window goes back to searching.
            other.net.SendMsgToServer(new AcceptTaskReq { tasktype = MultiTaskType.rt_love_task });
            Frames(20);
            Fun(Taskmaster, NpcFunType.taskType, MultiTaskType.rt_love_task);
            Assert.Equal(me.ToString(), other.Expect("sFiveRingTaskAccept")[1]);
            Assert.True(Until(() => Open<KindWindow>() != null && KindPage() == KindWindow.KindMatchType.match), "matched again");
            other.net.SendMsgToServer(new TaskAcceptMatchReq { id = me, type = 0 });
            Assert.True(Until(() => KindPage() == KindWindow.KindMatchType.matching), "searching again");
            Assert.Equal("ok", Do("click KindWindow.OnClickChancelMatchIng"));
            Assert.Null(Open<KindWindow>());
            Frames(35 * 6);   // the search that the refusal scheduled stays stopped
            Assert.Equal(0, MyTeamInfo.Instance.teamid);
        }
        Assert.Null(TaskOfType(MultiTaskType.rt_love_task));
    }

    const int Gossip = 141, Ferryman = 161, Warden = 2205;

    [Fact]
    public void AnNpcWithoutFunctionsTalksAndAFerrymanTakesTheMasterAcross()
    {
        Town();
        // NpcData 141 has no functions: reaching it plays its lines (14101, 14102) in turn.
        string first = null;
        for (int i = 0; i < 2; i++)
        {
            WalkToNpc(Gossip);
            Assert.True(Until(() => Open<NpcTalkWindow>() != null), "talk");
            string said = Do("show NpcTalkWindow");
            Assert.True(said.Contains("Fine weather for a walk.") || said.Contains("The ferry runs all day."), said);
            Assert.NotEqual(first, said);
            first = said;
            Assert.Equal("ok", Do("click NpcTalkWindow.OnClickClose"));
            Assert.Null(Open<NpcTalkWindow>());
        }

        // A transfer NPC (type 2) triggers on arrival (cTriggerNpc, function 18): map 11, and its ferryman back.
        WalkToNpc(Ferryman);
        Assert.True(Until(() => OnMap(11), 20000), "across");
        WalkToNpc(164);
        Assert.True(Until(() => OnMap(1), 20000), "back");
    }

    [Fact]
    public void TheTeamLeadersStoryTalkReachesTheMembers()
    {
        Town();
        using (OtherPlayer mate = new OtherPlayer(7403, "Listener"))
        {
            MultiTeamInfo team = TeamWith(mate);
            Assert.Equal(MyTeamInfo.Instance.id, team.GetTeamByPos(1).id);
            // The Warden's challenge plays story 51 first; the leader's steps go to the team.
            Fun(Warden, NpcFunType.challenge, 51);
            Assert.True(Until(() => Open<NpcTalkWindow>() != null), "story");
            string[] talk = mate.Expect("sTeamTalk");
            Assert.Equal("51", talk[1]);
            Assert.Equal("0", talk[2]);
            // The story goes on by itself, then the fight of the Warden's chapter level (19301) starts.
            Assert.True(Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "the fight");
            Assert.Equal("ok", Do("click CombatWindow.OnClickAoto"));
            BackInTown();
            Assert.Equal("ok", Do("click TownWindow.OnClickTeam"));
            Assert.True(Until(() => Open<MultiTeamWindow>() != null), "team window");
            Assert.Equal("ok", Do("click MultiTeamWindow.OnClickDisband"));
            Assert.True(Until(() => MyTeamInfo.Instance.teamid == 0), "disbanded");
            Assert.Equal("ok", Do("click MultiTeamWindow.OnClickClose"));
        }
    }
}
