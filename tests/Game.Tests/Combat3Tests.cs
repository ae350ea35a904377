using System.Collections.Generic;
using DraviLix;
using Xunit;
using static Game;

public class Combat3Tests
{
    const int Salve = 29301, Card = 29302, WornCard = 29303;    // ItemData: a food whose skill heals 100 hp; catch cards of chance 1000 and 0 per mille
    const int ShopSalve = 19301, ShopCard = 19302, ShopWornCard = 19303;
    const int Chapter = 10001, WildChapter = 19301;               // two goblins; a goblin (slot 0) with its wild Rabbit (slot 5)
    const long Goblin0 = -100100, Rabbit = -109305;
    const int RabbitPet = 1093, Catcher = 193;                    // PartnerData; the town NPC whose grabpet function gives a Rabbit

    static long MasterId { get { return MyTeamInfo.Instance.id * 1000; } }

    static int InBag(int _item) { return BagManager.Instance.GetItemCountByConfigID(_item, Place.BAG); }

    static void Buy(int _shopItem, int _item)
    {
        int have = InBag(_item);
        MsgManager.Instance.SendBuyItemReq(_shopItem, 1);
        Assert.True(Game.Until(() => InBag(_item) == have + 1), "bought " + _item);
    }

    static void EnterBattle(int _chapter)
    {
        GameUtils.OnChallengeChapterLevel(_chapter, 0, (int)NpcFunType.challenge);
        Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "first command asked for");
    }

    /// <summary>Lets a partner go again, so later tests see the partners they saw before.</summary>
    static void Release(long _petid)
    {
        NetworkManager.Instance.SendMsgToServer(new PetDisbandReq { type = 1, petid = _petid.ToString() });
        Assert.True(Game.Until(() => MyTeamInfo.Instance.FindPartnerById(_petid) == null), "released");
    }

    /// <summary>A free partner slot for a caught pet: partners other tests left are let go, as a player makes room.</summary>
    static void MakeRoom()
    {
        while (MyTeamInfo.Instance.partnerCount >= MyTeamInfo.Instance.maxPartnerCount)
            Release(MyTeamInfo.Instance.GetPartnerList(p => !p.isMasterPartner && p.partnerCombatState != PartnerCombatState.assist)[0].id);
    }

    /// <summary>Another player's battle of the chapter level, straight through the protocol, up to the first command phase;
    /// the player first buys one of each item ("configid" → bag object id).</summary>
    static long StartBattle(OtherPlayer _p, int _chapter, Dictionary<int, long> _items)
    {
        foreach (int shopItem in new[] { ShopSalve, ShopCard, ShopWornCard })
        {
            _p.net.SendMsgToServer(new BuyItemReq { configid = shopItem, num = 1 });
            string[] item = _p.Expect("sItem");
            while (item[2] != (shopItem + 10000).ToString())   // the start kit came with the login
                item = _p.Expect("sItem");
            _items[int.Parse(item[2])] = long.Parse(item[1]);
        }
        _p.net.SendMsgToServer(new LevelChallengeReq { levelid = _chapter, type = (int)NpcFunType.challenge });
        CombatStartAck start = new CombatStartAck();
        start.OnDeserialize(_p.Expect("sCombatStart")[1..]);
        _p.net.SendMsgToServer(new WinCombatStartReq { combatid = start.combatid });
        _p.Expect("sWinCombatStart");
        _p.net.SendMsgToServer(new CombatOverTurnReq { combatid = start.combatid });
        _p.Expect("sWinWait");
        return start.combatid;
    }

    /// <summary>The master's command for the turn, then the turn as played.</summary>
    static List<WinCommandRes> Turn(OtherPlayer _p, long _combat, WinCommandType _type, string _info)
    {
        _p.net.SendMsgToServer(new WinCombatCommandReq { combatid = _combat, partnerid = _p.id * 1000, commandtype = (int)_type, info = _info });
        _p.net.SendMsgToServer(new CombatOverTurnReq { combatid = _combat });
        BattleTurnResultAck turn = new BattleTurnResultAck();
        turn.OnDeserialize(_p.Expect("sBattleTurnResult")[1..]);
        _p.net.SendMsgToServer(new CombatOverTurnReq { combatid = _combat });
        _p.Expect("sWinWait");
        return turn.GetWinTurnResult().turnList;
    }

    [Fact]
    public void ACatchCardThrownInBattleCatchesTheWildRabbit()
    {
        Game.ToTown();
        Buy(ShopCard, Card);
        MakeRoom();
        EnterBattle(WildChapter);
        WinCtrl master = CombatStage.Instance.FindWinCtrl(MasterId);
        Assert.True(CombatStage.Instance.FindWinCtrl(Rabbit).winPlayer.canGrab);
        Assert.False(CombatStage.Instance.FindWinCtrl(Goblin0).winPlayer.canGrab);
        // What the grab-pet button, the card and a tap on the rabbit end in.
        CombatStage.Instance.UseGrapPet(master, BagManager.Instance.FindItemByConfigID(Card, Place.BAG), Rabbit);
        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
        Assert.True(Game.Until(() => CombatStage.Instance.FindWinCtrl(Rabbit) == null, 20000), "the rabbit leaves the field");
        PartnerInfo caught = MyTeamInfo.Instance.GetPartnerList(p => p.configID == RabbitPet).Find(p => true);
        Assert.NotNull(caught);
        Assert.Equal(0, InBag(Card));
        BackInTown();
        Release(caught.id);
    }

    [Fact]
    public void ACatchMissesAnythingButAWildPetAndWithAWornCard()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(2392, "Trapper"))
        {
            Dictionary<int, long> items = new Dictionary<int, long>();
            long combat = StartBattle(other, WildChapter, items);
            WinGrabPetCommandRes grab = (WinGrabPetCommandRes)Turn(other, combat, WinCommandType.grabpet, items[WornCard] + "," + Rabbit)[0];
            Assert.Equal(WinGrabPetCommandResult.fail, grab.result);
            grab = (WinGrabPetCommandRes)Turn(other, combat, WinCommandType.grabpet, items[Card] + "," + Goblin0)[0];
            Assert.Equal(WinGrabPetCommandResult.fail, grab.result);
            // Both cards were spent: none is left to throw.
            grab = (WinGrabPetCommandRes)Turn(other, combat, WinCommandType.grabpet, items[Card] + "," + Rabbit)[0];
            Assert.Equal(WinGrabPetCommandResult.fail, grab.result);
        }
    }

    [Fact]
    public void TheCatchersRabbitIsCaughtWithACardAndMissedWithAWornOne()
    {
        Game.ToTown();
        Buy(ShopCard, Card);
        Buy(ShopWornCard, WornCard);
        MakeRoom();
        Assert.True(Game.Until(() => NpcManager.Instance.FindNpcInfoByConfigID(Catcher) != null), "the catcher in town");
        List<long> results = new List<long>();
        System.Action<int, long> seen = (item, pet) => results.Add(pet);
        TownNoticeManager.Instance.actionGrabPetResult += seen;
        try
        {
            // The catcher's grabpet function, as NpcFunWindow.OnFun runs it; the rows list GameParamData.grabPetItemID.
            UIManager.Instance.OpenWindowByParam<GrabPetWindow>(NpcManager.Instance.FindNpcInfoByConfigID(Catcher));
            Assert.Equal("ok", Game.Do("click GrabPetWindow/mScrollItem/itemPrefab1.OnClickUseItem"));
            Assert.True(Game.Until(() => results.Count == 1), "the worn card's throw");
            Assert.Equal(0, results[0]);
            Assert.Equal(0, InBag(WornCard));
            UIManager.Instance.CloseWindow<GrabPetWindow>();

            UIManager.Instance.OpenWindowByParam<GrabPetWindow>(NpcManager.Instance.FindNpcInfoByConfigID(Catcher));
            Assert.Equal("ok", Game.Do("click GrabPetWindow/mScrollItem/itemPrefab0.OnClickUseItem"));
            Assert.True(Game.Until(() => results.Count == 2), "the card's throw");
            Assert.Equal(RabbitPet, MyTeamInfo.Instance.FindPartnerById(results[1]).configID);
            UIManager.Instance.CloseWindow<GrabPetWindow>();
            Release(results[1]);
        }
        finally
        {
            TownNoticeManager.Instance.actionGrabPetResult -= seen;
        }
    }
}
