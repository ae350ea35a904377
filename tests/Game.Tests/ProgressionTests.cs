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

}
