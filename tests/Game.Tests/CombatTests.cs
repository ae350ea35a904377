using System.Collections.Generic;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

public class CombatTests
{
    const int Chapter = 10001;          // ChapterLevelData: two goblins (CombatData 10001), showGold 30, showExp 20
    const long Goblin0 = -100100, Goblin1 = -100101;   // mob 1001 at slots 0 and 1

    static long MasterId { get { return MyTeamInfo.Instance.id * 1000; } }

    /// <summary>The chapter NPC's challenge, as NpcFunWindow runs it; returns once the first command is asked for.</summary>
    static void EnterBattle()
    {
        GameUtils.OnChallengeChapterLevel(Chapter, 0, (int)NpcFunType.challenge);
        Assert.True(Game.Until(() => CombatStage.Instance != null && Game.Open<CombatWindow>() != null, 20000), "combat");
        Assert.True(Game.Until(() => CombatStage.Instance.nowCommandCtrl != null, 20000), "first command asked for");
    }

    [Fact]
    public void ChallengeAChapterLevelFightItOutAutomaticallyAndReturnToTheTown()
    {
        Game.ToTown();
        int gold = MyTeamInfo.Instance.gold;
        long exp = MyTeamInfo.Instance.exp;
        EnterBattle();
        WinCtrl master = CombatStage.Instance.FindWinCtrl(MasterId);
        Assert.Equal(WinCombatCamp.Partner, master.winPlayer.camp);
        Assert.Equal(320, master.winPlayer.maxHp);
        Assert.Equal(WinCombatCamp.Enemy, CombatStage.Instance.FindWinCtrl(Goblin0).winPlayer.camp);
        Assert.Equal(WinCombatCamp.Enemy, CombatStage.Instance.FindWinCtrl(Goblin1).winPlayer.camp);

        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
        BackInTown();
        Assert.Equal(gold + 30, MyTeamInfo.Instance.gold);
        Assert.Equal(exp + 20, MyTeamInfo.Instance.exp);
    }

    [Fact]
    public void AnAttackOnAChosenFoeHitsThatFoeFirst()
    {
        Game.ToTown();
        EnterBattle();
        WinCtrl master = CombatStage.Instance.nowCommandCtrl;
        Assert.Equal(MasterId, master.winPlayer.id);
        // What the attack button and a tap on the second goblin end in.
        CombatStage.Instance.UseFinalSkill(master, master.info.baseNormalSkill, new List<long> { Goblin1 });
        Assert.True(Game.Until(() => CombatStage.Instance.FindWinCtrl(Goblin1) == null || CombatStage.Instance.FindWinCtrl(Goblin1).isDie, 20000), "the chosen goblin falls");
        Assert.Equal(1, CombatStage.Instance.combatTurnCount);
        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
        BackInTown();
    }

    [Fact]
    public void GivingUpLeavesTheBattleWithoutAward()
    {
        Game.ToTown();
        int gold = MyTeamInfo.Instance.gold;
        EnterBattle();
        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickGiveUp"));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "asked to confirm");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        BackInTown();
        Assert.Equal(gold, MyTeamInfo.Instance.gold);
    }

    [Fact]
    public void AnAutoFighterWhoseDefaultCommandIsEscapeLeavesTheBattle()
    {
        Game.ToTown();
        int gold = MyTeamInfo.Instance.gold;
        GameRecord.SetRecordAotoDefineSkill(MasterId, WinCommandType.escape, 0, string.Empty);
        try
        {
            EnterBattle();
            Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
            BackInTown();
            Assert.Equal(gold, MyTeamInfo.Instance.gold);
        }
        finally
        {
            GameRecord.SetRecordAotoDefineSkill(MasterId, WinCommandType.skill, 0, string.Empty);
        }
    }

    [Fact]
    public void WalkingAFieldWithEncountersMeetsItsMobs()
    {
        Game.ToTown();
        MsgManager.Instance.SendEnterMapReq(21, true);    // the field: step encounters, CombatData 21 a goblin in slot 1
        Assert.True(Game.Until(() => MainGame.Instance.curstage is TownStage && MainGame.Instance.GetCurLevelInfo().levelID == 21
            && MasterBehaviour.Instance != null && Game.Open<TownWindow>() != null, 20000), "on the field");
        MasterBehaviour.Instance.MoveTo(new Vector3(90, 0, 90));
        Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "an encounter");
        Assert.Equal(WinCombatCamp.Enemy, CombatStage.Instance.FindWinCtrl(Goblin1).winPlayer.camp);
        Assert.Null(CombatStage.Instance.FindWinCtrl(Goblin0));
        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
        Assert.True(Game.Until(() => MainGame.Instance.curstage is TownStage && MainGame.Instance.GetCurLevelInfo().levelID == 21, 40000), "back on the field");
        MsgManager.Instance.SendEnterMapReq(1, true);
        Assert.True(Game.Until(() => MainGame.Instance.curstage is TownStage && MainGame.Instance.GetCurLevelInfo().levelID == 1
            && Game.Open<TownWindow>() != null, 20000), "back in town");
    }

    [Fact]
    public void AWonChapterBattleCanBeReplayed()
    {
        Game.ToTown();
        EnterBattle();
        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
        BackInTown();
        int gold = MyTeamInfo.Instance.gold;
        MsgManager.Instance.SendCombatRecordReq(Chapter);   // the chapter NPC's record function, once confirmed
        Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.combatType == CombatType.replay, 20000), "replay");
        Assert.NotNull(CombatStage.Instance.FindWinCtrl(MasterId));
        BackInTown();
        Assert.Equal(gold, MyTeamInfo.Instance.gold);
    }

    [Fact]
    public void WatchAnotherPlayersBattleTurnByTurnThenLeave()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(2304, "Gladiator"))
        {
            long combat = StartBattle(other);
            MsgManager.Instance.SendWatchMatch(true, combat);   // an NPC's watch function
            Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.combatType == CombatType.view
                && CombatStage.Instance.FindWinCtrl(Goblin1) != null, 20000), "watching");
            Assert.Equal(WinCombatCamp.Partner, CombatStage.Instance.FindWinCtrl(other.id * 1000).winPlayer.camp);

            other.net.SendMsgToServer(new WinCombatCommandReq { combatid = combat, partnerid = other.id * 1000, commandtype = (int)WinCommandType.attack, info = "1;" + Goblin1 });
            other.net.SendMsgToServer(new CombatOverTurnReq { combatid = combat, turnCount = 1 });
            Assert.True(Game.Until(() => CombatStage.Instance.FindWinCtrl(Goblin1) == null || CombatStage.Instance.FindWinCtrl(Goblin1).isDie, 20000), "the watched attack lands");
            Assert.Equal("ok", Game.Do("click CombatWindow.OnClickExitView"));
            BackInTown();
        }
    }

    /// <summary>Another player's battle, straight through the protocol: start, the first command phase.</summary>
    static long StartBattle(OtherPlayer _p)
    {
        _p.net.SendMsgToServer(new LevelChallengeReq { levelid = Chapter, type = (int)NpcFunType.challenge });
        CombatStartAck start = new CombatStartAck();
        string[] f = _p.Expect("sCombatStart");
        start.OnDeserialize(f[1..]);
        Assert.Equal(3, start.owners.Count);
        _p.net.SendMsgToServer(new WinCombatStartReq { combatid = start.combatid });
        _p.Expect("sWinCombatStart");
        _p.net.SendMsgToServer(new CombatOverTurnReq { combatid = start.combatid });
        Assert.Equal("1", _p.Expect("sWinWait")[2]);
        return start.combatid;
    }

    [Fact]
    public void TheServerPlaysTheFasterFighterFirstWithTheGamesDamageFormula()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(2301, "Brawler"))
        {
            long combat = StartBattle(other);
            long master = other.id * 1000;
            other.net.SendMsgToServer(new WinCombatCommandReq { combatid = combat, partnerid = master, commandtype = (int)WinCommandType.attack, info = "1;" + Goblin1 });
            Assert.Equal(other.id.ToString(), other.Expect("sWinReady")[3]);
            other.net.SendMsgToServer(new CombatOverTurnReq { combatid = combat, turnCount = 1 });
            BattleTurnResultAck turn = new BattleTurnResultAck();
            turn.OnDeserialize(other.Expect("sBattleTurnResult")[1..]);
            WinTurnResult result = turn.GetWinTurnResult();

            // speed 60 before 30: the master strikes first; atk 90 on def 15 is 90²*3/(90+45) = 180, times 0.9–1.1
            // (1.5 on a crit), on the goblin's 120 hp.
            WinSkillCommandRes first = (WinSkillCommandRes)result.turnList[0];
            Assert.Equal(master, first.playerid);
            Assert.Equal(WinSkillCommandResult.success, first.result);
            WinDamage hit = first.damages[0];
            Assert.Equal(Goblin1, hit.targetid);
            Assert.InRange(hit.value, 162, 297);
            Assert.Equal(120, hit.subhp);
            Assert.Equal(WinDieType.normal, hit.dieType);
            // The fallen goblin does not act; the other hits back: 40²*3/(40+90) = 36, times 0.9–1.1.
            Assert.Equal(2, result.turnList.Count);
            WinSkillCommandRes second = (WinSkillCommandRes)result.turnList[1];
            Assert.Equal(Goblin0, second.playerid);
            Assert.Equal(master, second.damages[0].targetid);
            Assert.InRange(second.damages[0].subhp, 32, 40);

            // The snapshot after the turn: the master's hp is what the hit left.
            other.net.SendMsgToServer(new CombatSyncReq { playerinfo = master + "," + Goblin0 });
            CombatSyncAck sync = new CombatSyncAck();
            sync.OnDeserialize(other.Expect("sCombatSync")[1..]);
            Assert.Equal(combat, sync.combat.combatid);
            Assert.Equal(320 - second.damages[0].subhp, sync.combat.GetWinPbSyncPlayer(master).hp);
            Assert.Empty(sync.combat.newplayers);
        }
    }

    [Fact]
    public void ADefenderTakesHalfTheHits()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(2306, "Guard"))
        {
            long combat = StartBattle(other);
            long master = other.id * 1000;
            other.net.SendMsgToServer(new WinCombatCommandReq { combatid = combat, partnerid = master, commandtype = (int)WinCommandType.defense, info = "0" });
            other.net.SendMsgToServer(new CombatOverTurnReq { combatid = combat, turnCount = 1 });
            BattleTurnResultAck turn = new BattleTurnResultAck();
            turn.OnDeserialize(other.Expect("sBattleTurnResult")[1..]);
            List<WinCommandRes> cmds = turn.GetWinTurnResult().turnList;
            Assert.Equal(WinCommandType.defense, cmds[0].commandType);
            Assert.Equal(WinDefenseCommandResult.success, ((WinDefenseCommandRes)cmds[0]).result);
            // Both goblins strike the defending master: 36 times 0.9–1.1, halved.
            Assert.Equal(3, cmds.Count);
            foreach (WinCommandRes c in cmds.GetRange(1, 2))
                Assert.InRange(((WinSkillCommandRes)c).damages[0].subhp, 16, 20);
        }
    }

    [Fact]
    public void ALearnedSkillCostsItsMpAndHitsHarder()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(2303, "Adept"))
        {
            long master = other.id * 1000;
            other.net.SendMsgToServer(new SkillUseReq { idpet = master, idskillup = 101 });
            other.Expect("sSkill");
            long combat = StartBattle(other);
            other.net.SendMsgToServer(new WinCombatCommandReq { combatid = combat, partnerid = master, commandtype = (int)WinCommandType.skill, info = "101;" + Goblin0 });
            other.Expect("sWinReady");
            other.net.SendMsgToServer(new CombatOverTurnReq { combatid = combat, turnCount = 1 });
            BattleTurnResultAck turn = new BattleTurnResultAck();
            turn.OnDeserialize(other.Expect("sBattleTurnResult")[1..]);
            WinSkillCommandRes first = (WinSkillCommandRes)turn.GetWinTurnResult().turnList[0];
            Assert.Equal(101, first.skillid);
            // SkillData 101: costmp 8, reported first as a hidden damage on the caster; atkbeishu 300: 180 * 1.3 = 234,
            // times 0.9–1.1 (1.5 on a crit).
            Assert.Equal(DamageType.hidedamage, first.damages[0].damageType);
            Assert.Equal(master, first.damages[0].targetid);
            Assert.Equal(8, first.damages[0].submp);
            Assert.Equal(Goblin0, first.damages[1].targetid);
            Assert.InRange(first.damages[1].value, 210, 386);
        }
    }

    [Fact]
    public void TheMasterSummonsAPartnerOnceABattle()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(2305, "Caller"))
        {
            long master = other.id * 1000;
            other.net.SendMsgToServer(new PetExchangeReq { configid = 1001, count = 1 });
            string[] sPet = other.Expect("sPet")[1].Split(',');
            while (sPet[1] != "1001")     // the master's came with the login
                sPet = other.Expect("sPet")[1].Split(',');
            long pet = long.Parse(sPet[0]);
            long combat = StartBattle(other);
            other.net.SendMsgToServer(new WinCombatCommandReq { combatid = combat, partnerid = master, commandtype = (int)WinCommandType.summon, info = pet.ToString() });
            other.net.SendMsgToServer(new CombatOverTurnReq { combatid = combat, turnCount = 1 });
            BattleTurnResultAck turn = new BattleTurnResultAck();
            turn.OnDeserialize(other.Expect("sBattleTurnResult")[1..]);
            WinSummonCommandRes summon = (WinSummonCommandRes)turn.GetWinTurnResult().turnList[0];
            Assert.Equal(WinSummonCommandResult.success, summon.result);
            Assert.Equal(pet, summon.partner.playerid);
            Assert.Equal(2, summon.partner.pos);    // the combat partner's slot, before the master

            // Turn 2: the partner fights now; the same partner cannot be called again.
            other.net.SendMsgToServer(new CombatOverTurnReq { combatid = combat, turnCount = 1 });
            other.Expect("sWinWait");
            other.net.SendMsgToServer(new WinCombatCommandReq { combatid = combat, partnerid = master, commandtype = (int)WinCommandType.summon, info = pet.ToString() });
            other.net.SendMsgToServer(new CombatOverTurnReq { combatid = combat, turnCount = 2 });
            turn = new BattleTurnResultAck();
            turn.OnDeserialize(other.Expect("sBattleTurnResult")[1..]);
            List<WinCommandRes> cmds = turn.GetWinTurnResult().turnList;
            Assert.Equal(WinSummonCommandResult.fail, ((WinSummonCommandRes)cmds.Find(c => c.playerid == master)).result);
            Assert.Contains(cmds, c => c.playerid == pet && c.commandType == WinCommandType.skill);
        }
    }

    [Fact]
    public void AGivenUpBattleTakesNoMoreCommands()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(2302, "Quitter"))
        {
            long combat = StartBattle(other);
            long master = other.id * 1000;
            other.net.SendMsgToServer(new CombatGiveUpReq { combatid = combat, turnCount = 1 });
            Assert.Equal(new[] { "sCombatGiveUp", combat.ToString(), "1" }, other.Expect("sCombatGiveUp"));
            long next = StartBattle(other);
            Assert.NotEqual(combat, next);
            other.net.SendMsgToServer(new WinCombatCommandReq { combatid = combat, partnerid = master, commandtype = (int)WinCommandType.defense, info = "0" });
            other.net.SendMsgToServer(new WinCombatCommandReq { combatid = next, partnerid = master, commandtype = (int)WinCommandType.defense, info = "0" });
            Assert.Equal(next.ToString(), other.Expect("sWinReady")[1]);
        }
    }
}
