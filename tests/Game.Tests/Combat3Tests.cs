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

    [Fact]
    public void AnAutoFighterWhoseDefaultCommandIsASalveUsesItFromTheBag()
    {
        Game.ToTown();
        Buy(ShopSalve, Salve);
        int have = InBag(Salve);
        GameRecord.SetRecordAotoDefineSkill(MasterId, WinCommandType.item, Salve, string.Empty);
        try
        {
            EnterBattle(Chapter);
            Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
            Assert.True(Game.Until(() => CombatStage.Instance.useItemCount > 0, 20000), "the salve's use is played");
            Assert.Equal(have - 1, InBag(Salve));
            BackInTown();
        }
        finally
        {
            GameRecord.SetRecordAotoDefineSkill(MasterId, WinCommandType.skill, 0, string.Empty);
        }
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
    public void ASalveHealsUpToTheMaximumOnceAndIsSpent()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(2391, "Medic"))
        {
            Dictionary<int, long> items = new Dictionary<int, long>();
            long combat = StartBattle(other, Chapter, items);
            long master = other.id * 1000;
            List<WinCommandRes> cmds = Turn(other, combat, WinCommandType.defense, "0");
            int lost = ((WinSkillCommandRes)cmds[1]).damages[0].subhp + ((WinSkillCommandRes)cmds[2]).damages[0].subhp;

            // Turn 2: the master, fastest, uses the salve on itself: the skill's 100 hp, no more than it lost.
            cmds = Turn(other, combat, WinCommandType.item, items[Salve] + ";" + Salve + ";" + master);
            WinItemCommandRes use = (WinItemCommandRes)cmds[0];
            Assert.Equal(WinItemCommandResult.success, use.result);
            Assert.Equal(Salve, use.itemid);
            WinDamage heal = ((WinSkillCommandRes)cmds[1]).damages[0];
            Assert.Equal(master, heal.targetid);
            Assert.Equal(-100, heal.value);
            Assert.Equal(-System.Math.Min(100, lost), heal.subhp);
            Assert.Equal(new[] { "sItem", items[Salve].ToString(), Salve.ToString(), "0", "0", "0" }, other.Expect("sItem"));

            // The bag has none left now.
            cmds = Turn(other, combat, WinCommandType.item, items[Salve] + ";" + Salve + ";0");
            Assert.Equal(WinItemCommandResult.noitem, ((WinItemCommandRes)cmds[0]).result);
        }
    }

    [Fact]
    public void AColosseumFightIsReplayedFromItsReport()
    {
        Game.ToTown();
        ColosseumManager pa = ColosseumManager.Instance;
        // A colosseum fight first (Progression5Tests plays one through the colosseum's windows): the master alone in the
        // formation, against the first place listed.
        ColosseumPosInfo foe = null;
        System.Action<ColosseumPlayerInfo, List<ColosseumPosInfo>> seen = (me, list) => foe = list[0];
        pa.actionPlayerUpdate += seen;
        NetworkManager.Instance.SendMsgToServer(new MatrixSetReq { type = 1, first = "0,1," + MasterId });
        NetworkManager.Instance.SendMsgToServer(new PAQueryReq());
        Assert.True(Game.Until(() => foe != null), "places listed");
        pa.actionPlayerUpdate -= seen;
        NetworkManager.Instance.SendMsgToServer(new PABattleReq { enemy_player_id = foe.roleId });

        List<HistoryInfo> history = null;
        System.Action<List<HistoryInfo>> reports = l => history = l;
        pa.actionHistoryInfoUpdate += reports;
        UIManager.Instance.OpenWindow<ColosseumHistoryWindow>();
        Assert.True(Game.Until(() => history != null && history.Exists(h => h.enemy_id == foe.roleId)), "the fight's report");
        pa.actionHistoryInfoUpdate -= reports;
        int row = history.FindLastIndex(h => h.enemy_id == foe.roleId);
        Assert.Equal("ok", Game.Do("click ColosseumHistoryWindow/mScroll/itemPrefab" + row + ".OnClickPlay"));
        // Closed before the replay comes: the stage change destroys the UI without closing what is open, and an open
        // window's handlers would stay on ColosseumManager.
        Assert.Equal("ok", Game.Do("click ColosseumHistoryWindow.OnClickClose"));
        Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.battleType == WinBattleType.autopet
            && CombatStage.Instance.combatTurnCount > 0, 20000), "the recorded turns play");
        Assert.True(pa.replay);
        Assert.Equal(WinCombatCamp.Partner, CombatStage.Instance.FindWinCtrl(MasterId).winPlayer.camp);
        BackInTown();
        Assert.False(pa.replay);
    }
}
