using UnityEngine;
using System.Collections.Generic;
using DraviLix;
using Xunit;
using static Game;

public class ProgressionTests
{
    static PartnerInfo Master { get { return MyTeamInfo.Instance.masterPartner; } }

    [Fact]
    public void MasterAddsAttributePointsAndResetsThem()
    {
        Game.ToTown();
        int free = Master.freeePoint;
        Assert.True(free >= 2 * GameUtils.pointBase, "free points to spend");
        int tili = Master.GetPoint(WinAttributeType.tilipoint);

        UIManager.Instance.OpenWindowByParam<AddPointWindow>(Master);
        Assert.NotNull(Game.Open<AddPointWindow>());
        Assert.Equal("ok", Game.Do("click AddPointWindow.OnAddPoint tilipoint true false"));
        Assert.Equal("ok", Game.Do("click AddPointWindow.OnAddPoint tilipoint true false"));
        Assert.Equal("ok", Game.Do("click AddPointWindow.OnClickSaveAddPoint"));
        Assert.True(Game.Until(() => Master.GetPoint(WinAttributeType.tilipoint) == tili + 2 * GameUtils.pointBase), "points saved");
        Assert.Equal(free - 2 * GameUtils.pointBase, Master.freeePoint);
        // The window reloaded from the new free points, and the save notice is up.
        Assert.Contains("mLabFreepoint: " + (free / GameUtils.pointBase - 2), Game.Do("show AddPointWindow"));
        Assert.True(Game.Until(() => Game.Open<NoticeWindow>() != null), "saved notice");

        Assert.Equal("ok", Game.Do("click AddPointWindow.OnClickReSetPoint"));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "reset confirm");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => Master.GetPoint(WinAttributeType.tilipoint) == 0), "points reset");
        Assert.Equal(free + tili, Master.freeePoint);
        Assert.Equal("ok", Game.Do("click AddPointWindow.OnClickClose"));
    }

    [Fact]
    public void MorePointsThanAreFreeAreRefused()
    {
        Game.ToTown();
        int free = Master.freeePoint;
        MasterAddGrowPointReq req = new MasterAddGrowPointReq();
        req.id = Master.id;
        req.sudu = free + GameUtils.pointBase;
        NetworkManager.Instance.SendMsgToServer(req);
        req.sudu = -GameUtils.pointBase;
        NetworkManager.Instance.SendMsgToServer(req);
        // A valid request after the refused ones is answered, and only it counts.
        req.sudu = GameUtils.pointBase;
        NetworkManager.Instance.SendMsgToServer(req);
        Assert.True(Game.Until(() => Master.freeePoint != free), "answer");
        Assert.Equal(free - GameUtils.pointBase, Master.freeePoint);
        NetworkManager.Instance.SendMsgToServer(new PetResetGrowPointReq { petid = Master.id });
        Assert.True(Game.Until(() => Master.GetPoint(WinAttributeType.sudupoint) == 0), "reset");
    }

    [Fact]
    public void SignInOncePerDay()
    {
        Game.ToTown();
        Assert.False(MyTeamInfo.Instance.hasSigned);
        int count = MyTeamInfo.Instance.signCount;
        int all = MyTeamInfo.Instance.allSignCount;
        int bag = BagManager.Instance.GetItemCountByConfigID(20102, Place.BAG);
        UIManager.Instance.OpenWindow<SignWindow>();
        Assert.NotNull(Game.Open<SignWindow>());
        Assert.Equal("ok", Game.Do("click SignWindow.OnClickSign"));
        Assert.True(Game.Until(() => MyTeamInfo.Instance.hasSigned), "signed");
        Assert.Equal(count + 1, MyTeamInfo.Instance.signCount);
        Assert.Equal(all + 1, MyTeamInfo.Instance.allSignCount);
        // The first day's reward of the first row (NewSignData 1: "20102,1;…") reached the bag.
        Assert.True(Game.Until(() => BagManager.Instance.GetItemCountByConfigID(20102, Place.BAG) == bag + 1), "sign reward");

        Assert.Null(Game.Open<SignWindow>());   // it closes itself once signed
        Assert.Null(Game.Open<EasyBuyWindow>());

        // A second sign the same day is refused by the server.
        MsgManager.Instance.SendSignReq();
        Game.Frames(100);
        Assert.Equal(count + 1, MyTeamInfo.Instance.signCount);
        Assert.Equal(bag + 1, BagManager.Instance.GetItemCountByConfigID(20102, Place.BAG));
    }

    static SkillInfo MasterSkill(int _configid)
    {
        foreach (SkillInfo k in Master.GetSkillList())
            if (k.configID == _configid) return k;
        return null;
    }

    [Fact]
    public void MasterLearnsASkillLevelsItUpToTheCapAndTakesItOff()
    {
        Game.ToTown();
        // The learn list offers what the career may learn at this level first: 101 (102 needs level 3).
        UIManager.Instance.OpenWindowByParamList<SkillWindow>(new List<object> { Master, SkillPage.learn, null });
        Assert.Equal("ok", Game.Do("click SkillWindow.OnClickLearn"));
        Assert.True(Game.Until(() => MasterSkill(101) != null), "skill learned");
        Assert.Equal(1, MasterSkill(101).level);
        Assert.True(Game.Until(() => Game.Open<SkillWindow>() == null), "learn window closes");

        // The skill page's level-up button: each press raises the level, up to LevelUpData.normalMaxSkillLevel (3).
        UIManager.Instance.OpenWindowByParamList<MasterWindow>(new List<object> { MasterWindow.MasterWndPage.Skill, 1 });
        MwSkillPage page = Game.Open<MasterWindow>().GetComponentInChildren<MwSkillPage>(true);
        long id = MasterSkill(101).id;
        page.mTrLevelUp.gameObject.SendMessage("OnClick");
        Assert.True(Game.Until(() => MasterSkill(101).level == 2 && SkillManager.Instance.GetSkillTmpValue == 0), "level 2");
        page.mTrLevelUp.gameObject.SendMessage("OnClick");
        Assert.True(Game.Until(() => MasterSkill(101).level == 3), "level 3");
        // Past the cap the server refuses, and the level stays.
        MsgManager.Instance.SendSkillUpReq(id, 1);
        Game.Frames(100);
        Assert.Equal(3, MasterSkill(101).level);

        // Taking the skill off (what the page's DownSkill sends) removes it.
        Assert.Equal("ok", Game.Do("click MasterWindow.OnClickClose"));
        Assert.Null(Game.Open<EasyBuyWindow>());
        SkillUseReq down = new SkillUseReq();
        down.idpet = Master.id;
        down.idskilldown = id;
        NetworkManager.Instance.SendMsgToServer(down);
        Assert.True(Game.Until(() => MasterSkill(101) == null), "skill taken off");
    }

    [Fact]
    public void SkillsAreLearnedOnlyByTheRightCareerAndLevelIntoAFreeSlot()
    {
        Game.ToTown();
        int count = Master.GetSkillList().Count;
        SkillUseReq req = new SkillUseReq();
        req.idpet = Master.id;
        req.idskillup = 102;   // learnCareer asks level 3
        NetworkManager.Instance.SendMsgToServer(req);
        req.idskillup = 2;     // not taught (id < 100)
        NetworkManager.Instance.SendMsgToServer(req);
        req.idskillup = 101;
        NetworkManager.Instance.SendMsgToServer(req);
        Assert.True(Game.Until(() => MasterSkill(101) != null), "101 learned");
        // The one skill slot (initSkillCount 1) is taken: a second learn is refused even when allowed.
        NetworkManager.Instance.SendMsgToServer(req);
        Game.Frames(100);
        Assert.Null(MasterSkill(102));
        Assert.Equal(count + 1, Master.GetSkillList().Count);
        SkillUseReq down = new SkillUseReq();
        down.idpet = Master.id;
        down.idskilldown = MasterSkill(101).id;
        NetworkManager.Instance.SendMsgToServer(down);
        Assert.True(Game.Until(() => MasterSkill(101) == null), "skill taken off");
    }

    [Fact]
    public void TaskIsAcceptedAtAnNpcAndTurnedInThereForItsAward()
    {
        Game.ToTown();
        Assert.True(Game.Until(() => NpcManager.Instance.FindNpcInfoByConfigID(101) != null), "town npc");
        NpcInfo npc = NpcManager.Instance.FindNpcInfoByConfigID(101);
        int gold = MyTeamInfo.Instance.gold;

        // The NPC's task-type entry (NpcFunData 1: taskType 3) accepts the next task of type 3.
        ChooseNpcFun(npc, NpcFunType.taskType);
        Assert.True(Game.Until(() => TaskOfType(3) != null), "task accepted");
        TaskInfo task = TaskOfType(3);
        Assert.Equal(3001, task.taskID);
        Assert.Null(Game.Open<NpcFunWindow>());

        // The task's target is this NPC: walking there again turns the task in.
        Game.WalkToNpc(101);
        Assert.True(Game.Until(() => TaskManager.Instance.FindTask(task.id) == null), "task turned in");
        Assert.True(Game.Until(() => MyTeamInfo.Instance.gold == gold + 200), "award gold");
        Assert.Null(Game.Open<NpcFunWindow>());
    }

    [Fact]
    public void TaskIsGivenUpOnlyWhenItMayBeOrFinishedByPaying()
    {
        Game.ToTown();
        MsgManager.Instance.SendAcceptTaskReq(3, 3001);
        Assert.True(Game.Until(() => TaskOfType(3) != null), "3001 accepted");
        TaskInfo task = TaskOfType(3);
        MsgManager.Instance.SendAcceptTaskReq(3, 3002);   // one task of a type at a time: refused
        NetworkManager.Instance.SendMsgToServer(new GiveupTaskReq { taskid = task.id });
        Assert.True(Game.Until(() => TaskManager.Instance.FindTask(task.id) == null), "3001 given up");
        Assert.Null(TaskOfType(3));

        // Task 3002 cannot be given up.
        MsgManager.Instance.SendAcceptTaskReq(3, 3002);
        Assert.True(Game.Until(() => TaskOfType(3) != null), "3002 accepted");
        task = TaskOfType(3);
        Assert.Equal(3002, task.taskID);
        NetworkManager.Instance.SendMsgToServer(new GiveupTaskReq { taskid = task.id });
        Game.Frames(100);
        Assert.NotNull(TaskManager.Instance.FindTask(task.id));

        // Paying to finish it (GameParamData.completeTask mall money) ends it with its award.
        int gold = MyTeamInfo.Instance.gold;
        MsgManager.Instance.SendTaskCompleteReq(3);
        Assert.True(Game.Until(() => TaskManager.Instance.FindTask(task.id) == null), "3002 finished");
        Assert.True(Game.Until(() => MyTeamInfo.Instance.gold == gold + 200), "award gold");
    }

    [Fact]
    public void ATasksProgressBarsCountOnlyInTheirOrder()
    {
        Game.ToTown();
        // Task 3003 (type 4) has the progress steps "1,2" (TaskProgressData), what MasterBehaviour reports when a bar ends.
        MsgManager.Instance.SendAcceptTaskReq(4, 0);
        Assert.True(Game.Until(() => TaskOfType(4) != null), "task");
        TaskInfo task = TaskOfType(4);
        Assert.Equal(1, task.curTaskProgressData.id);
        MsgManager.Instance.SendTaskProgressReq(2);   // not yet
        MsgManager.Instance.SendTaskProgressReq(1);
        Assert.True(Game.Until(() => task.progress == 1), "step 1");
        Assert.Equal(2, task.curTaskProgressData.id);
        MsgManager.Instance.SendTaskProgressReq(2);
        Assert.True(Game.Until(() => task.progress == 2), "step 2");
        Assert.Null(task.curTaskProgressData);
        NetworkManager.Instance.SendMsgToServer(new GiveupTaskReq { taskid = task.id });
        Assert.True(Game.Until(() => TaskOfType(4) == null), "given up");
    }

    [Fact]
    public void APartnerIsRenamedFollowsInTownAndFights()
    {
        Game.ToTown();
        // A partner of PartnerData 1001 by exchange (PartnerExchangeData 1001: no soul, five at most).
        NetworkManager.Instance.SendMsgToServer(new PetExchangeReq { configid = 1001, count = 1 });
        Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001 && p.name != "Rex").Count > 0), "partner");
        PartnerInfo pet = MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001 && p.name != "Rex")[0];

        UIManager.Instance.OpenWindowByParamList<ChangeNameWindow>(new List<object> { pet });
        Assert.Equal("ok", Game.Do("type ChangeNameWindow.mInput Rex"));
        Assert.Equal("ok", Game.Do("click ChangeNameWindow.OnChangeName"));
        Assert.True(Game.Until(() => pet.name == "Rex"), "renamed");
        Assert.Equal("ok", Game.Do("click ChangeNameWindow.OnClickClose"));

        // Follow in town, then stop following (the same button).
        UIManager.Instance.OpenWindowByParamList<PartnerWindow>(new List<object> { pet, PartnerWindow.PartnerPage.data });
        Assert.Same(pet, Game.Open<PartnerWindow>().mPartnerInfo);   // in the list: the role has free partner slots
        Assert.Equal("ok", Game.Do("click PartnerWindow.OnClickPartnerFollow"));
        Assert.True(Game.Until(() => MyTeamInfo.Instance.showPartnerID == pet.id), "follows");
        Assert.Equal("ok", Game.Do("click PartnerWindow.OnClickPartnerFollow"));
        Assert.True(Game.Until(() => MyTeamInfo.Instance.showPartnerID == 0), "follows no more");
        Assert.Equal("ok", Game.Do("click PartnerWindow.OnClickClose"));

        // Into the fight, then the master's row swaps; the master itself cannot be sent out of it.
        MsgManager.Instance.SendPetSetStateReq(pet.id, PartnerCombatState.combat);
        Assert.True(Game.Until(() => pet.partnerCombatState == PartnerCombatState.combat), "fights");
        MsgManager.Instance.SendPetSetStateReq(Master.id, PartnerCombatState.free);
        int seat = MyTeamInfo.Instance.combatSeat;
        NetworkManager.Instance.SendMsgToServer(new ChangeSeatReq());
        Assert.True(Game.Until(() => MyTeamInfo.Instance.combatSeat != seat), "seat");
        Assert.Equal(PartnerCombatState.combat, Master.partnerCombatState);
        MsgManager.Instance.SendPetSetStateReq(pet.id, PartnerCombatState.free);
        Assert.True(Game.Until(() => pet.partnerCombatState == PartnerCombatState.free), "back to free");
    }

    [Fact]
    public void APartnerIsReleasedForSoulButNeverTheMaster()
    {
        Game.ToTown();
        int before = MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001).Count;
        NetworkManager.Instance.SendMsgToServer(new PetExchangeReq { configid = 1001, count = 1 });
        Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001).Count == before + 1), "partner");
        PartnerInfo pet = MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001).Find(p => p.name != "Rex");
        long petId = pet.id;
        long asked = 0;
        int offered = 0;
        System.Action<long, int, int, int> query = (id, soul, gold, mall) => { asked = id; offered = soul; };
        MyTeamInfo.Instance.actionPetDisbandQuery += query;
        try
        {
            NetworkManager.Instance.SendMsgToServer(new PetDisbandReq { type = 0, petid = Master.id.ToString() });
            NetworkManager.Instance.SendMsgToServer(new PetDisbandReq { type = 0, petid = petId.ToString() });
            Assert.True(Game.Until(() => asked != 0), "query answered");
        }
        finally { MyTeamInfo.Instance.actionPetDisbandQuery -= query; }
        Assert.Equal(petId, asked);
        Assert.Equal(pet.level * 10, offered);

        int soulBefore = MyTeamInfo.Instance.soul;
        NetworkManager.Instance.SendMsgToServer(new PetDisbandReq { type = 1, petid = Master.id.ToString() });
        NetworkManager.Instance.SendMsgToServer(new PetDisbandReq { type = 1, petid = petId.ToString() });
        Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerInfo(petId) == null), "released");
        Assert.True(Game.Until(() => MyTeamInfo.Instance.soul == soulBefore + offered), "soul");
        Assert.NotNull(Master);
    }

    [Fact]
    public void ALevelGiftIsClaimedOnceAndOnlyAtItsLevel()
    {
        Game.ToTown();
        int gold = MyTeamInfo.Instance.gold;
        NetworkManager.Instance.SendMsgToServer(new LevelGiftAwardReq { giftid = 2 });   // needs level 5
        NetworkManager.Instance.SendMsgToServer(new LevelGiftAwardReq { giftid = 1 });
        NetworkManager.Instance.SendMsgToServer(new LevelGiftAwardReq { giftid = 1 });   // claimed already
        Assert.True(Game.Until(() => MyTeamInfo.Instance.gold == gold + 100), "gift 1 (AwardData 900101: 100 gold)");
        Game.Frames(100);
        Assert.Equal(gold + 100, MyTeamInfo.Instance.gold);
        Assert.Equal(1 << 1, MyTeamInfo.Instance.GetTeamAttribute(TeamAttribute.level_gift_award));
        Assert.True(OperationActivityManager.HasFlag(OperateActivity.levelgift) == false);
    }

    [Fact]
    public void TheMasterChangesCareerWithinItsTier()
    {
        Game.ToTown();
        int career = MyTeamInfo.Instance.career;
        int other = career == 2 ? 3 : 2;
        NetworkManager.Instance.SendMsgToServer(new ChangeCareerReq { careerid = career });   // no change: refused
        NetworkManager.Instance.SendMsgToServer(new ChangeCareerReq { careerid = 99 });       // no such career
        NetworkManager.Instance.SendMsgToServer(new ChangeCareerReq { careerid = other });
        Assert.True(Game.Until(() => MyTeamInfo.Instance.career == other && Master.careerID == other), "changed");
        NetworkManager.Instance.SendMsgToServer(new ChangeCareerReq { careerid = career });
        Assert.True(Game.Until(() => MyTeamInfo.Instance.career == career && Master.careerID == career), "changed back");
    }

    [Fact]
    public void APetAdvancesItsCareerOnceItsTierAllows()
    {
        Game.ToTown();
        int before = MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001).Count;
        NetworkManager.Instance.SendMsgToServer(new PetExchangeReq { configid = 1001, count = 1 });
        Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001).Count == before + 1), "partner");
        PartnerInfo pet = MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001 && p.careerID == 101).Find(p => p.name != "Rex");
        long advanced = 0;
        System.Action<long> done = id => advanced = id;
        MyTeamInfo.Instance.actionCareerUpdateSuccess += done;
        try
        {
            // CareerData 101 (needlevel 1) leads to 102, the last tier.
            NetworkManager.Instance.SendMsgToServer(new PetUpdateStarReq { idpet = pet.id });
            Assert.True(Game.Until(() => advanced == pet.id), "career up");
            Assert.Equal(102, pet.careerID);
            // The master needs its career task first; the pet is at its last tier.
            NetworkManager.Instance.SendMsgToServer(new PetUpdateStarReq { idpet = Master.id });
            NetworkManager.Instance.SendMsgToServer(new PetUpdateStarReq { idpet = pet.id });
            advanced = 0;
            Game.Frames(100);
            Assert.Equal(0, advanced);
            Assert.Equal(102, pet.careerID);
        }
        finally { MyTeamInfo.Instance.actionCareerUpdateSuccess -= done; }
    }

    [Fact]
    public void APartnerSlotIsBoughtAtThePriceOfTheNextPlace()
    {
        Game.ToTown();
        // Gold first: task 3001 turned in at its NPC gives 200.
        MsgManager.Instance.SendAcceptTaskReq(3, 3001);
        Assert.True(Game.Until(() => TaskOfType(3) != null), "task");
        int gold = MyTeamInfo.Instance.gold;
        MsgManager.Instance.SendSubmitTaskReq(NpcManager.Instance.FindNpcInfoByConfigID(101), ItemType.equip, 0, 0);
        Assert.True(Game.Until(() => MyTeamInfo.Instance.gold == gold + 200), "task gold");

        // PartnerPlaceData: three free places, the fourth for 100 gold.
        int slots = MyTeamInfo.Instance.maxPartnerCount;
        Assert.Equal(3, slots);
        gold = MyTeamInfo.Instance.gold;
        UIManager.Instance.OpenWindowByParamList<PartnerWindow>(new List<object> { null, PartnerWindow.PartnerPage.data });
        Assert.Equal("ok", Game.Do("click PartnerWindow.OnClickOpenPlace"));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "price asked");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => MyTeamInfo.Instance.maxPartnerCount == slots + 1), "slot bought");
        Assert.Equal(gold - 100, MyTeamInfo.Instance.gold);
        Assert.Equal("ok", Game.Do("click PartnerWindow.OnClickClose"));
    }

    [Fact]
    public void APetIsWashedForNewStarGrowthThatIsKeptOnlyWhenApplied()
    {
        Game.ToTown();
        // The wash item (PartnerData 1001: one 20101) comes with task 3001's award.
        MsgManager.Instance.SendAcceptTaskReq(3, 3001);
        Assert.True(Game.Until(() => TaskOfType(3) != null), "task");
        int items = BagManager.Instance.GetItemCountByConfigID(20101, Place.BAG);
        MsgManager.Instance.SendSubmitTaskReq(NpcManager.Instance.FindNpcInfoByConfigID(101), ItemType.equip, 0, 0);
        Assert.True(Game.Until(() => BagManager.Instance.GetItemCountByConfigID(20101, Place.BAG) == items + 1), "wash item");
        int before = MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001).Count;
        NetworkManager.Instance.SendMsgToServer(new PetExchangeReq { configid = 1001, count = 1 });
        Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001).Count == before + 1), "partner");
        PartnerInfo pet = MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1001).Find(p => p.GetTmpGrowStar(WinAttributeType.tilipoint) == 0 && p.GetGrowStar(WinAttributeType.tilipoint) == 0 && p.name != "Rex" && p.careerID == 101);

        UIManager.Instance.OpenWindowByParamList<PetWashWindow>(new List<object> { pet });
        Assert.Equal("ok", Game.Do("click PetWashWindow.OnClickWash"));
        Assert.True(Game.Until(() => pet.GetTmpGrowStar(WinAttributeType.tilipoint) > 0), "washed");
        Assert.Equal(items, BagManager.Instance.GetItemCountByConfigID(20101, Place.BAG));
        foreach (WinAttributeType t in WinUtils.pointAttribute)
        {
            Assert.InRange(pet.GetTmpGrowStar(t), 1, 5);   // PartnerData min…max pointgrow
            Assert.Equal(0, pet.GetGrowStar(t));
        }
        int tili = pet.GetTmpGrowStar(WinAttributeType.tilipoint);
        Assert.Equal("ok", Game.Do("click PetWashWindow.OnClcikWashApply"));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "apply asked");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => pet.GetGrowStar(WinAttributeType.tilipoint) == tili), "applied");
        Assert.Equal(0, pet.GetTmpGrowStar(WinAttributeType.tilipoint));
        Assert.Equal("ok", Game.Do("click PetWashWindow.OnClickClose"));
    }
}
