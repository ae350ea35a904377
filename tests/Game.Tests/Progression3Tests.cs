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
