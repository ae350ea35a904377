using System.Collections.Generic;
using DraviLix;
using Xunit;
using static Game;

public class Progression3Tests
{
    // The start kit (AwardData 900001) brings: 20301 exp pills (itemValue 150) x12, 20302 holy stones x3, 20303
    // intimacy fruit (itemValue 60) x6, 20304 tame charms x5, 20305 pet cards x2, 20306 soul book (skill 501) x1,
    // 20307 soul-place keys x3, 20308 partner shards x2, 20309 mount tokens x2.

    /// <summary>A new partner of PartnerData 1001 by exchange (PartnerExchangeData 1001: no soul).</summary>
    static PartnerInfo NewPet()
    {
        List<long> before = MyTeamInfo.Instance.GetPartnerList(p => true).ConvertAll(p => p.id);
        NetworkManager.Instance.SendMsgToServer(new PetExchangeReq { configid = 1001, count = 1 });
        Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001 && !before.Contains(p.id)).Count > 0), "new pet");
        return MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001 && !before.Contains(p.id))[0];
    }

    static void UseOn(PartnerInfo pet, int item, int num)
    {
        MsgManager.Instance.SendUseItemReq(BagManager.Instance.FindItemByConfigID(item, Place.BAG), num, pet.id, 1);
    }

    [Fact]
    public void APetGainsIntimacyFromTheIntimacyWindowUpToItsLastLevel()
    {
        Game.ToTown();
        PartnerInfo pet = NewPet();
        int fruit = Count(20303);
        Assert.Equal(1, pet.intimacyLevel);
        UIManager.Instance.OpenWindowByParam<AddIntimacyWindow>(pet);
        AddIntimacyWindow w = Game.Open<AddIntimacyWindow>();
        Assert.NotNull(w);
        // A short press on the item uses one.
        w.mLisBk.onPress(w.mLisBk.gameObject, true);
        Game.Frames(2);
        w.mLisBk.onPress(w.mLisBk.gameObject, false);
        Assert.True(Game.Until(() => pet.intimacy == 60), "intimacy");
        Assert.Equal(fruit - 1, Count(20303));
        w.mLisBk.onPress(w.mLisBk.gameObject, true);
        Game.Frames(2);
        w.mLisBk.onPress(w.mLisBk.gameObject, false);
        Assert.True(Game.Until(() => pet.intimacy == 120), "intimacy 2");
        Assert.Equal(2, pet.intimacyLevel);                          // IntimacyData 2 from 100
        Assert.StartsWith("Lv.2", w.mLabLevel.text);                 // the window heard of it
        Assert.Equal("ok", Game.Do("click AddIntimacyWindow.OnClickClose"));

        // Past the last level (300) no more is taken: 120 + 3*60 = 300, then refused.
        UseOn(pet, 20303, 3);
        Assert.True(Game.Until(() => pet.intimacy == 300), "intimacy 3");
        UseOn(pet, 20303, 1);
        Game.Frames(100);
        Assert.Equal(300, pet.intimacy);
        Assert.Equal(fruit - 5, Count(20303));
    }

    [Fact]
    public void ExpPillsLevelAPetOnlyUpToTheCapAndStonesAndStarsStopAtTheirMost()
    {
        Game.ToTown();
        PartnerInfo pet = NewPet();
        int pills = Count(20301);
        // 2 x 150 exp: level 2 (100), then 200 more needed, 200 there... level 3 (200), 0 left.
        UseOn(pet, 20301, 2);
        Assert.True(Game.Until(() => pet.level == 3 && pet.exp == 0), "level 3, no exp over");
        Assert.Equal(300, pet.maxExp);                                   // LevelUpData 3 PartnerLevelUpExp
        Assert.Equal(pills - 2, Count(20301));
        // The master (and a level at the cap: the role's level + 5, the last LevelUpData row 5) takes none.
        UseOn(MyTeamInfo.Instance.masterPartner, 20301, 1);
        UseOn(pet, 20301, 8);                                            // 1200: level 5 (300 + 400), 500 over
        Assert.True(Game.Until(() => pet.level == 5 && pet.exp == 500), "level 5, 500 over");
        UseOn(pet, 20301, 1);
        Game.Frames(100);
        Assert.Equal(5, pet.level);
        Assert.Equal(pills - 10, Count(20301));

        // Holy stones: growth 100 + 10 a stone, up to 120 (PartnerData maxBaseGrowth).
        UseOn(pet, 20302, 1);
        UseOn(pet, 20302, 1);
        Assert.True(Game.Until(() => pet.crystalNum == 2), "stones");
        Assert.Equal(120, pet.sumGrow);
        UseOn(pet, 20302, 1);
        Game.Frames(100);
        Assert.Equal(2, pet.crystalNum);
        Assert.Equal(1, Count(20302));

        // A star on tili for one wash item (task 3001's award; updatePointGrowData 0: one); the master takes none.
        MsgManager.Instance.SendAcceptTaskReq(3, 3001);
        Assert.True(Game.Until(() => TaskManager.Instance.GetTaskList().Exists(t => t.taskID == 3001)), "task");
        int wash = Count(20101);
        MsgManager.Instance.SendSubmitTaskReq(NpcManager.Instance.FindNpcInfoByConfigID(101), ItemType.equip, 0, 0);
        Assert.True(Game.Until(() => Count(20101) == wash + 1), "wash item");
        NetworkManager.Instance.SendMsgToServer(new PetAddStarPointReq { petid = MyTeamInfo.Instance.masterPartner.id, type = 0 });
        NetworkManager.Instance.SendMsgToServer(new PetAddStarPointReq { petid = pet.id, type = 0 });
        Assert.True(Game.Until(() => pet.GetGrowStar(WinAttributeType.tilipoint) == 1), "star");
        Assert.Equal(0, pet.GetGrowStar(WinAttributeType.liliangpoint));
        Assert.Equal(wash, Count(20101));
    }

    [Fact]
    public void APetIsTamedWithCharmsOneTameAtATimeUpToTheTameCount()
    {
        Game.ToTown();
        PartnerInfo pet = NewPet();
        int charms = Count(20304);
        UIManager.Instance.OpenWindowByParam<PetTameWindow>(pet);
        Assert.NotNull(Game.Open<PetTameWindow>());
        Assert.Equal("ok", Game.Do("click PetTameWindow.OnClickAdd"));
        Assert.Equal("ok", Game.Do("click PetTameWindow.OnClickAdd"));
        Assert.Equal("ok", Game.Do("click PetTameWindow.OnClickUse"));
        Assert.True(Game.Until(() => pet.tameCount == 2 && pet.tameTime > 0), "tamed");
        Assert.InRange(pet.tameTime, 2 * 3600 - 5, 2 * 3600);            // GameParamData.tameTime a charm
        Assert.Equal(1, pet.leftTameCount);
        Assert.Equal(2, pet.petsoulSkillCount);                            // the soul places follow the tame count
        Assert.Equal(charms - 2, Count(20304));
        Assert.True(MyTeamInfo.Instance.HasTeamBuff(TeamBuff.pettame));
        Assert.Equal("ok", Game.Do("click PetTameWindow.OnClickClose"));

        // While it runs no more is fed; a refresh tells the time left (no cycle of 600 s done: no intimacy yet).
        NetworkManager.Instance.SendMsgToServer(new PetTameReq { petid = pet.id, num = 1 });
        NetworkManager.Instance.SendMsgToServer(new PetTameRefreshReq { petid = pet.id });
        Game.Frames(100);
        Assert.Equal(2, pet.tameCount);
        Assert.Equal(0, pet.intimacy);
        Assert.Equal(charms - 2, Count(20304));

        // Another pet: more than GameParamData.tameCount (3) in all, or the master, are refused.
        PartnerInfo other = NewPet();
        NetworkManager.Instance.SendMsgToServer(new PetTameReq { petid = other.id, num = 4 });
        NetworkManager.Instance.SendMsgToServer(new PetTameReq { petid = MyTeamInfo.Instance.masterPartner.id, num = 1 });
        NetworkManager.Instance.SendMsgToServer(new PetTameReq { petid = other.id, num = 3 });
        Assert.True(Game.Until(() => other.tameCount == 3), "other tamed");
        Assert.Equal(charms - 5, Count(20304));
    }

    [Fact]
    public void TheMasterTakesAFiveElementPetCardForItsItem()
    {
        Game.ToTown();
        int cards = Count(20305);
        Assert.Equal(0, MyTeamInfo.Instance.petCard);
        UIManager.Instance.OpenWindowByParamList<MasterWindow>(new List<object> { MasterWindow.MasterWndPage.PetCard, 0 });
        MwPetCardPage page = Game.Open<MasterWindow>().GetComponentInChildren<MwPetCardPage>(true);
        // No card yet: card 1 (for good) is taken at once.
        page.OnClickUse();
        Assert.True(Game.Until(() => MyTeamInfo.Instance.petCard == 1), "card 1");
        Assert.Equal(0, MyTeamInfo.Instance.petCardTime);
        Assert.Equal(cards - 1, Count(20305));
        // Card 5 (two hours) replaces it once confirmed.
        page.SetPage(5);
        page.OnClickUse();
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "replace asked");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => MyTeamInfo.Instance.petCard == 5), "card 5");
        Assert.InRange(MyTeamInfo.Instance.petCardTime - GameTime.CurrentTime, 7000, 7300);
        Assert.True(MyTeamInfo.Instance.HasTeamBuff(TeamBuff.petcard));
        Assert.Equal("ok", Game.Do("click MasterWindow.OnClickClose"));

        // Card 6 needs level 30; with no card item left card 1 is refused too.
        NetworkManager.Instance.SendMsgToServer(new ChangeWuxingReq { num = 6 });
        NetworkManager.Instance.SendMsgToServer(new ChangeWuxingReq { num = 1 });
        Game.Frames(100);
        Assert.Equal(5, MyTeamInfo.Instance.petCard);
        Assert.Equal(0, Count(20305));
    }

    static SkillInfo Soul(PartnerInfo pet) { return pet.GetPetSoulSkill().Count > 0 ? pet.GetPetSoulSkill()[0] : null; }

    [Fact]
    public void ASoulSkillIsLearnedIntoABoughtPlaceLockedAndForgotten()
    {
        Game.ToTown();
        PartnerInfo pet = NewPet();
        Assert.Equal(0, pet.petsoulSkillCount);
        // No place yet: the book (20306, soul skill 501) is refused.
        NetworkManager.Instance.SendMsgToServer(new SkillSoulLearnReq { petid = pet.id, skillid = 501 });
        Game.Frames(100);
        Assert.Null(Soul(pet));

        UIManager.Instance.OpenWindowByParamList<PartnerWindow>(new List<object> { pet, PartnerWindow.PartnerPage.soul });
        PwSoulPage page = Game.Open<PartnerWindow>().GetComponentInChildren<PwSoulPage>(true);
        page.SetPartnerInfo(pet, 0);                                        // the pet as chosen in the window's list
        int keys = Count(20307);
        page.OnClickOpenSoulGrid();                                        // OpenBeastColumnData 1: one key
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "buy asked");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => pet.petsoulSkillCount == 1), "place bought");
        Assert.Equal(keys - 1, Count(20307));

        bool learned = false;
        System.Action<SkillInfo> heard = k => learned = true;
        SkillManager.Instance.actionLeanSoulSuccess += heard;
        try
        {
            NetworkManager.Instance.SendMsgToServer(new SkillSoulLearnReq { petid = pet.id, skillid = 501 });
            Assert.True(Game.Until(() => Soul(pet) != null), "learned");
        }
        finally { SkillManager.Instance.actionLeanSoulSuccess -= heard; }
        Assert.True(learned);                                               // the soul page hears of it
        Assert.Equal(501, Soul(pet).configID);
        Assert.Equal(0, Count(20306));

        // Locked (20 gold), it cannot be forgotten; unlocked for nothing, it is forgotten for 10 gold.
        int gold = MyTeamInfo.Instance.gold;
        NetworkManager.Instance.SendMsgToServer(new SkillLockReq { skillid = Soul(pet).id });
        Assert.True(Game.Until(() => Soul(pet).isOn), "locked");
        Assert.Equal(gold - 20, MyTeamInfo.Instance.gold);
        NetworkManager.Instance.SendMsgToServer(new SkillDelReq { skillid = Soul(pet).id });
        NetworkManager.Instance.SendMsgToServer(new SkillLockReq { skillid = Soul(pet).id });
        Assert.True(Game.Until(() => !Soul(pet).isOn), "unlocked");
        Assert.Equal(gold - 20, MyTeamInfo.Instance.gold);
        Assert.NotNull(Soul(pet));
        System.Array.Find(page.GetComponentsInChildren<PetSoulUI>(true), u => u.nowSkillInfo != null).OnClickPetSoulUI();
        page.OnClickForgetSoul();
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "forget asked");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => Soul(pet) == null), "forgotten");
        Assert.Equal(gold - 30, MyTeamInfo.Instance.gold);
        Assert.Equal("ok", Game.Do("click PartnerWindow.OnClickClose"));
    }

    [Fact]
    public void TheHandBookShowsWhatWasGotAndItsOffersAndPartnersAreExchangedAndCombined()
    {
        Game.ToTown();
        bool offers = false;
        System.Action answered = () => offers = true;
        HandBookManager.Instance.actionExchangeInfoUpdate += answered;
        try
        {
            UIManager.Instance.OpenWindowByParamList<HandBookWindow>(new List<object> { HandBookPage.exchange });
            Assert.True(Game.Until(() => offers), "offers");
        }
        finally { HandBookManager.Instance.actionExchangeInfoUpdate -= answered; }
        PartnerExchangeInfo offer = HandBookManager.Instance.GetPartnerExchangeInfo(1001);
        Assert.Equal(1001, offer.partnerInfo.configID);
        int taken = offer.buyCount;
        int pets = MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001).Count;
        UIManager.Instance.OpenWindowByParamList<PartnerExchangeWindow>(new List<object> { offer.partnerInfo, offer });
        Assert.Equal("ok", Game.Do("click PartnerExchangeWindow.OnClickExchange"));
        Assert.True(Game.Until(() => offer.buyCount == taken + 1), "count taken");
        Assert.True(Game.Until(() => Game.Open<PartnerExchangeWindow>() == null), "exchange window closes");
        Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001).Count == pets + 1), "partner");
        Assert.Equal("ok", Game.Do("click HandBookWindow.OnClickClose"));

        // The book page: partner 1001 is marked got, and counted for its race.
        UIManager.Instance.OpenWindowByParamList<HandBookWindow>(new List<object> { HandBookPage.book });
        Assert.True(Game.Until(() => HandBookManager.Instance.HasGetPartner(1001)), "got");
        Assert.True(Game.Until(() => HandBookManager.Instance.GetPartnerCollectInfo(1).num > 0), "race 1 collected");
        Assert.Equal("ok", Game.Do("click HandBookWindow.OnClickClose"));

        // Combining (CombinItemData 2: two 20308 and 50 gold make a 1001) once; no more material, no second one.
        int gold = MyTeamInfo.Instance.gold;
        NetworkManager.Instance.SendMsgToServer(new PetCombinReq { combinID = 2 });
        NetworkManager.Instance.SendMsgToServer(new PetCombinReq { combinID = 2 });
        NetworkManager.Instance.SendMsgToServer(new PetCombinReq { combinID = 1 });       // makes an item, not a partner
        Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001).Count == pets + 2), "combined");
        Game.Frames(100);
        Assert.Equal(pets + 2, MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001).Count);
        Assert.Equal(gold - 50, MyTeamInfo.Instance.gold);
        Assert.Equal(0, Count(20308));
    }

    static void Press(object page, string method, params object[] args)
    {
        page.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(page, args);
    }

    [Fact]
    public void AMountIsGotRiddenRaisedAndAdvancedInItsCareer()
    {
        Game.ToTown();
        MountInfo mount = MountManager.Instance.FindMountInfoByConfigID(1);
        Assert.False(mount.hasGet);
        int keys = Count(20309);
        UIManager.Instance.OpenWindowByParamList<MasterWindow>(new List<object> { MasterWindow.MasterWndPage.Mounts, 1 });
        MwMountsPage page = Game.Open<MasterWindow>().GetComponentInChildren<MwMountsPage>(true);
        Assert.Same(mount, page.getCurMountsInfo);
        Press(page, "OnClickGetMount", page.mTrGetOp.gameObject);           // MountData 1: one 20309
        Assert.True(Game.Until(() => mount.hasGet), "got");
        Assert.Equal(keys - 1, Count(20309));
        Assert.Equal(901, mount.careerId);

        // The ride button rides, and pressed again gets off.
        Press(page, "OnClickMountRide");
        Assert.True(Game.Until(() => MyTeamInfo.Instance.mountID == 1), "riding");
        Assert.Same(mount, MountManager.Instance.GetNowMount());
        Assert.True(mount.isRide);
        Press(page, "OnClickMountRide");
        Assert.True(Game.Until(() => MyTeamInfo.Instance.mountID == 0), "got off");

        // Career 901 → 902 needs mount level 2, 30 gold and one 20309: refused at 1; an exp pill (150) raises it.
        int gold = MyTeamInfo.Instance.gold;
        bool advanced = false;
        System.Action done = () => advanced = true;
        MountManager.Instance.actionCareerSuccess += done;
        try
        {
            Press(page, "OnClickMountCareerUp");
            Press(page, "OnClickMountCareerUpReq");
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "asked");
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
            Game.Frames(100);
            Assert.False(advanced);
            MsgManager.Instance.SendUseItemReq(BagManager.Instance.FindItemByConfigID(20301, Place.BAG), 1, mount.id, 2);
            Assert.True(Game.Until(() => mount.level == 2), "mount level 2");
            Assert.Equal(50, mount.exp);
            Press(page, "OnClickMountCareerUpReq");
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "asked again");
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
            Assert.True(Game.Until(() => advanced), "advanced");
        }
        finally { MountManager.Instance.actionCareerSuccess -= done; }
        Assert.Equal(902, mount.careerId);
        Assert.Equal(gold - 30, MyTeamInfo.Instance.gold);
        Assert.Equal("ok", Game.Do("click MasterWindow.OnClickClose"));

        // A second one of the same, or mount 2 (level 30), is not got.
        NetworkManager.Instance.SendMsgToServer(new HorseGetReq { configid = 1 });
        NetworkManager.Instance.SendMsgToServer(new HorseGetReq { configid = 2 });
        Game.Frames(100);
        Assert.False(MountManager.Instance.FindMountInfoByConfigID(2).hasGet);
        Assert.Equal(keys - 2, Count(20309));
    }
}
