using System.Collections.Generic;
using System.Linq;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>Items and economy, the third part: gathering with a live skill at the town's Miner (NpcData 102), the
/// gathered and hang-up places taken to the bag, equipment wear and repair.</summary>
public class Economy3Tests
{
    const int Mining = 1, CopperOre = 20201, GoblinTooth = 20202, IronSword = 30001;

    static int Count(int configId, Place place) { return BagManager.Instance.GetItemCountByConfigID(configId, place); }

    static bool Bar(LiveSkillWindow w)
    {
        return (bool)typeof(LiveSkillWindow).GetField("mbCaiji", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(w);
    }

    /// <summary>Gathers until at least n more ore are in the gathered place, then presses the button again while its bar
    /// runs: stop. Returns how many were gathered (the server's clock may hand out one more before the stop).</summary>
    static int Gather(LiveSkillWindow w, int n)
    {
        MyTeamInfo team = MyTeamInfo.Instance;
        int had = Count(CopperOre, Place.CAIJI_BAG);
        Assert.Equal("ok", Game.Do("click LiveSkillWindow.OnClickStart"));
        Assert.True(Game.Until(() => team.isCaiJi), "gathering");
        Assert.True(Game.Until(() => Count(CopperOre, Place.CAIJI_BAG) >= had + n && Bar(w)), n + " gathered");
        Assert.Equal("ok", Game.Do("click LiveSkillWindow.OnClickStart"));
        Assert.True(Game.Until(() => !team.isCaiJi), "stopped");
        return Count(CopperOre, Place.CAIJI_BAG) - had;
    }

    [Fact]
    public void TheMinerGathersOreByTimeLevelsMiningAndTheBagTakesWhatWasGathered()
    {
        // CollectionSpeedCostData 1: a gather every 2 s, every 1 s while sped up (10 diamonds for 30 s); each costs the
        // ore's needSp of 1 vp. LiveSkillLevelData: 2 gathers to level 2, the top of the first stage (LiveCareerData 1,
        // whose advance costs 50 gold and an ore).
        Game.ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        LiveSkillInfo mining = LiveManager.Instance.FindLiveSkill(Mining);
        Assert.True(Game.Until(() => mining.hasLearn && NpcManager.Instance.FindNpcInfoByConfigID(102) != null), "mining known, the Miner in town");
        Assert.Equal(1, mining.level);
        Assert.Equal(2, mining.GetMaxLevel());
        NpcInfo miner = NpcManager.Instance.FindNpcInfoByConfigID(102);
        UIManager.Instance.OpenWindowByParamList<NpcFunWindow>(new List<object> { miner, null });
        typeof(NpcFunWindow).GetMethod("OnClickNpcOp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(Game.Open<NpcFunWindow>(), new object[] { miner.GetFunInfoList().Find(f => f.funType == NpcFunType.caiji) });
        Assert.True(Game.Until(() => Game.Open<LiveSkillWindow>() != null), "gathering window");
        LiveSkillWindow window = Game.Open<LiveSkillWindow>();

        // Too early to advance: the window refuses after the confirmation and sends nothing.
        Assert.Equal("ok", Game.Do("click LiveSkillWindow.OnClickJinji"));
        Confirm();
        Game.Frames(30);
        Assert.Equal(1, mining.state);

        int vp = team.vp, ore = Count(CopperOre, Place.BAG);
        int got = Gather(window, 2);
        Assert.Equal(vp - got, team.vp);
        Assert.Equal(2, mining.level);                                  // the top of the stage: the rest is proficiency
        Assert.Equal(System.Math.Min(got - 2, 3), mining.proficiency);  // up to LiveSkillLevelData 102's exp of 3

        // To the bag: the ore leaves the gathered place.
        Assert.Equal("ok", Game.Do("click LiveSkillWindow.OnClickToBag"));
        Assert.True(Game.Until(() => Count(CopperOre, Place.BAG) == ore + got), "ore in the bag");
        Assert.Equal(0, Count(CopperOre, Place.CAIJI_BAG));

        // Advance: 50 gold and an ore; mining may now reach its maxlevel of 3.
        int purse = team.gold + team.mallMoney;
        Assert.Equal("ok", Game.Do("click LiveSkillWindow.OnClickJinji"));
        Confirm();
        Assert.True(Game.Until(() => mining.state == 2), "advanced");
        Assert.Equal(3, mining.GetMaxLevel());
        Assert.True(Game.Until(() => Count(CopperOre, Place.BAG) == ore + got - 1), "an ore paid");
        Assert.Equal(purse - 50, team.gold + team.mallMoney);

        // A speed-up: 30 s of 1 s gathers, which each use up their second.
        int money = team.money;
        Assert.Equal("ok", Game.Do("click LiveSkillWindow.OnClickAddSpeed"));
        Confirm();
        Assert.True(Game.Until(() => team.caijiAddSpeedTime == 30 && team.caijiSpeedCount == 1), "sped up");
        Assert.Equal(money - 10, team.money);
        int more = Gather(window, 1);
        Assert.Equal(30 - more, team.caijiAddSpeedTime);

        // Onto the bag's stack: the gathered stack is emptied, which the window hears of.
        bool emptied = false;
        System.Action heard = () => emptied = true;
        BagManager.Instance.actionToCaiJiBagSuccess += heard;
        try
        {
            Assert.Equal("ok", Game.Do("click LiveSkillWindow.OnClickToBag"));
            Assert.True(Game.Until(() => emptied && Count(CopperOre, Place.BAG) == ore + got - 1 + more), "stacked in the bag");
        }
        finally
        {
            BagManager.Instance.actionToCaiJiBagSuccess -= heard;
        }
        Leave<LiveSkillWindow>();
    }

    [Fact]
    public void ABattleWearsTheWornSwordAndTheRepairCardRestoresItForGold()
    {
        // EquipData 30001: initendure 100, requireCost 20; a battle costs a worn piece 10 durability, so the repair
        // costs 20 * 10 / 100 = 2 gold.
        Game.ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        PartnerInfo hero = team.masterPartner;
        EquipInfo sword = BagManager.Instance.GetAllEquip().First(e => e.configID == IronSword);
        bool worn = sword.owner == hero;
        if (!worn)
        {
            GameUtils.OnChangeEquip(sword, hero);
            Assert.True(Game.Until(() => sword.owner == hero), "sword worn");
        }
        if (sword.durable < sword.maxDurable)
        {
            MsgManager.Instance.SendEquipFixReq(0);
            Assert.True(Game.Until(() => sword.durable == sword.maxDurable), "repaired before");
        }

        GameUtils.OnChallengeChapterLevel(10001, 0, (int)NpcFunType.challenge);
        Assert.True(Game.Until(() => CombatStage.Instance != null && Game.Open<CombatWindow>() != null, 20000), "combat");
        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
        Assert.True(Game.Until(() => MainGame.Instance.curstage is TownStage && Game.Open<TownWindow>() != null, 40000), "back in town");
        Assert.Equal(90, sword.durable);
        Assert.Equal(2, BagManager.Instance.GetAllEquipFixCost());

        // The repair card of the quick-use window: its button, then the confirmation.
        int fixes = 0;
        System.Action fixedAll = () => fixes++;
        BagManager.Instance.actionFixSuccess += fixedAll;
        try
        {
            int purse = team.gold + team.mallMoney;
            TownNoticeManager.Instance.PushQuickNotice(sword, QuickNoticeData.FunType.equipfix);
            Assert.True(Game.Until(() => Game.Open<QuickUseItemWindow>() != null
                && Game.Open<QuickUseItemWindow>().GetComponentsInChildren<EquipFixShowUI>(true).Length > 0), "repair card");
            EquipFixShowUI card = Game.Open<QuickUseItemWindow>().GetComponentsInChildren<EquipFixShowUI>(true)[0];
            UIEventListener.Get(card.usetr.gameObject).onClick(card.usetr.gameObject);   // the card's use button
            Confirm();
            Assert.True(Game.Until(() => fixes == 1 && sword.durable == 100), "repaired");
            Assert.Equal(purse - 2, team.gold + team.mallMoney);
            Assert.Equal(0, BagManager.Instance.GetAllEquipFixCost());

            // Nothing left to repair: the server refuses.
            MsgManager.Instance.SendEquipFixReq(0);
            Game.Frames(60);
            Assert.Equal(1, fixes);
            Assert.Equal(purse - 2, team.gold + team.mallMoney);
        }
        finally
        {
            BagManager.Instance.actionFixSuccess -= fixedAll;
        }
        // The card slides out; other cards may keep the quick-use window open, which then keeps them for later.
        QuickUseItemWindow quick = Game.Open<QuickUseItemWindow>();
        List<ShowUI> showing = quick == null ? new List<ShowUI>() : (List<ShowUI>)typeof(QuickUseItemWindow)
            .GetField("mListShowIngUI", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(quick);
        Assert.True(Game.Until(() => Game.Open<QuickUseItemWindow>() == null || !showing.Any(c => c is EquipFixShowUI)), "repair card gone");
        if (Game.Open<QuickUseItemWindow>() != null) UIManager.Instance.CloseWindow<QuickUseItemWindow>();
        if (!worn)
        {
            GameUtils.OnChangeEquip(sword, hero);
            Assert.True(Game.Until(() => sword.owner == null), "sword off");
        }
        Leave<NoticeWindow>();
    }
}
