using UnityEngine;
using System.Collections.Generic;
using DraviLix;
using Xunit;
using static Game;

public class ProgressionTests
{
    static PartnerInfo Master { get { return MyTeamInfo.Instance.masterPartner; } }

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
    public void TheCityMapWalksTheMasterToAnNpcAndTheOthersSeeIt()
    {
        Game.ToTown();
        Assert.True(Game.Until(() => NpcManager.Instance.FindNpcInfoByConfigID(101) != null), "town npc");
        NpcInfo npc = NpcManager.Instance.FindNpcInfoByConfigID(101);
        using (OtherPlayer other = new OtherPlayer(7001, "Walker"))
        {
            Assert.Equal("ok", Game.Do("click TownWindow.OnClickBigMap"));
            Game.Open<CityMapWindow>().OnClickNpc(npc);   // the NPC's entry on the map
            Assert.Null(Game.Open<CityMapWindow>());
            Assert.True(Game.Until(() => Vector3.Distance(MyTeamInfo.Instance.position, npc.position) < 5f, 20000), "arrived");
            // The town syncs positions (LevelData.updatepos): the other player there sees where the master stopped.
            string[] move = other.Expect("sMove");
            Assert.Equal(MyTeamInfo.Instance.id.ToString(), move[1]);
            Assert.True(Vector3.Distance(new Vector3(int.Parse(move[2]), 0, int.Parse(move[4])) / 10f, npc.position) < 5f);
        }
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
