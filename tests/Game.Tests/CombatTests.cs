using DraviLix;
using UnityEngine;
using Xunit;

/// <summary>The combat jobs, each from the town: the Drillmaster's challenge (chapter level 10001: two goblins,
/// showGold 30, showExp 20), the Field Guide's field with its encounters, the Champion's fights that others watch, the
/// Chronicler's replays.</summary>
public class CombatTests
{
    const int Drillmaster = 2500, Chronicler = 2501, Champion = 2502, FieldGuide = 2503, Steward = 162, Field = 21, Town = 1;
    const int MonsterTask = 26;   // TaskType.monster_task: TaskData 2500, an encounter with the Bandit (NpcData 2505) in the town
    const long Goblin0 = -100100, Goblin1 = -100101;   // mob 1001 at slots 0 and 1

    /// <summary>The Drillmaster's challenge; returns once the first command is asked for.</summary>
    static void EnterBattle()
    {
        Game.ChooseNpcFun(Game.Npc(Drillmaster), NpcFunType.challenge);
        Assert.True(Game.Until(() => Game.AskedForCommand() && Game.Open<CombatWindow>() != null, 20000), "first command asked for");
    }

    /// <summary>A finger on the fighter (its screen point, as the combat camera shows it) for that many frames.</summary>
    static void Press(long _fighter, int _frames)
    {
        Vector3 at = Camera.main.WorldToScreenPoint(CombatStage.Instance.FindWinCtrl(_fighter).trans.position + Vector3.up * 0.5f);
        Assert.Equal("ok", Game.Do("press " + (int)at.x + " " + (int)at.y + " " + _frames));
    }

    [Fact]
    public void TheDrillmastersChallengeIsFoughtAndWonAndItsAwardComesBackInTown()
    {
        Game.ToTown();
        int gold = MyTeamInfo.Instance.gold;
        long exp = MyTeamInfo.Instance.exp, need = MyTeamInfo.Instance.maxExp;
        int level = MyTeamInfo.Instance.level;
        EnterBattle();
        Assert.Equal(WinCombatCamp.Partner, CombatStage.Instance.FindWinCtrl(Game.MasterId).winPlayer.camp);
        Assert.Equal(WinCombatCamp.Enemy, CombatStage.Instance.FindWinCtrl(Goblin0).winPlayer.camp);
        Assert.Equal(WinCombatCamp.Enemy, CombatStage.Instance.FindWinCtrl(Goblin1).winPlayer.camp);
        Game.AutoToTown();
        Assert.Equal(gold + 30, MyTeamInfo.Instance.gold);
        Assert.Equal(exp + 20, MyTeamInfo.Instance.exp + (MyTeamInfo.Instance.level - level) * need);   // a level up takes its exp
    }

    [Fact]
    public void AnAttackChosenInTheCommandListHitsTheFoePressedOnAndNoOneElse()
    {
        Game.ToTown();
        EnterBattle();
        Assert.True(Game.Until(() => Game.Open<CombatOperaWindow>() != null), "the command list");
        Assert.Equal("ok", Game.Do("click CombatOperaWindow/mSkillBetterScrollView/itemPrefab0.OnClickUseSkill"));   // Strike
        WinCtrl goblin0 = CombatStage.Instance.FindWinCtrl(Goblin0);
        Assert.True(CombatStage.Instance.FindWinCtrl(Goblin1).showSlectFlag);
        // The own master is no foe to pick: nothing goes out, the choice goes on.
        Press(Game.MasterId, 3);
        Game.Frames(10);
        Assert.Equal(CombatOpType.choosetarget, CombatStage.Instance.combatOpType);
        Press(Goblin1, 3);
        Assert.True(Game.Until(() => CombatStage.Instance.FindWinCtrl(Goblin1) == null || CombatStage.Instance.FindWinCtrl(Goblin1).isDie, 20000), "the chosen goblin falls");
        Assert.Equal(1, CombatStage.Instance.combatTurnCount);
        Assert.Equal(goblin0.winPlayer.maxHp, goblin0.winPlayer.hp);
        Game.AutoToTown();
    }

    [Fact]
    public void HoldingAFingerOnAFighterForASecondShowsItsBuffs()
    {
        Game.ToTown();
        EnterBattle();
        Press(Goblin0, 20);   // a tap: let go before the second
        Game.Frames(60);
        Assert.Null(Game.Open<DetailBuffWindow>());
        Press(Goblin0, 40);   // 40 frames, over the second a long press takes
        Assert.True(Game.Until(() => Game.Open<DetailBuffWindow>() != null, 60), "the buff details");
        Assert.Empty(CombatStage.Instance.FindWinCtrl(Goblin0).GetCurBuffList());   // the stand-in's battles give no buffs
        Assert.Equal("name: Goblin\ninfo: No buffs", Game.Do("show DetailBuffWindow"));
        Assert.Equal("ok", Game.Do("click DetailBuffWindow.OnClickClose"));
        Game.AutoToTown();
    }

    /// <summary>The auto panel's default-command slot of the master, then the entry of its picker that fits.</summary>
    internal static void PickDefault(System.Func<ItemSkillOpData, bool> _fits)
    {
        Assert.Equal("ok", Game.Do("click CombatWindow/mMastrtAotoSkillUI.OnClickSkill"));
        Assert.True(Game.Until(() => Game.Open<CombatChooseSkillWindow>() != null), "the commands to pick from");
        string row = Game.Row<CombatSkillUI>(Game.Open<CombatChooseSkillWindow>(), d => _fits((ItemSkillOpData)d));
        Assert.Equal("ok", Game.Do("click CombatChooseSkillWindow/" + row + ".OnClickUseSkill"));
    }

    [Fact]
    public void TheMasterDefendsInTheAutoFightWhilePickedAsItsDefaultCommandThenStrikes()
    {
        Game.ToTown();
        EnterBattle();
        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
        PickDefault(d => d.skillinfo == null && d.iteminfo == null);   // defend: the entry of neither skill nor item
        Assert.True(Game.Until(() => CombatStage.Instance.FindWinCtrl(Game.MasterId).winPlayer.isDefense, 20000), "the master defends");
        PickDefault(d => d.skillinfo != null && d.skillinfo.configID == 1);   // Strike
        Game.BackInTown();   // the auto fight wins
        WinAotoCommandRecord record = GameRecord.GetRecordAotoDefineSkill(Game.MasterId);
        Assert.Equal(WinCommandType.skill, record.cmdType);
        Assert.Equal(1, record.configID);
    }

    [Fact]
    public void GivingUpLeavesTheBattleWithoutAward()
    {
        Game.ToTown();
        int gold = MyTeamInfo.Instance.gold;
        EnterBattle();
        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickGiveUp"));
        Game.Confirm();
        Game.BackInTown();
        Assert.Equal(gold, MyTeamInfo.Instance.gold);
    }

    [Fact]
    public void TheFieldGuideLeadsToTheFieldWhereWalkingMeetsItsMobs()
    {
        Game.ToTown();
        Game.WalkToNpc(FieldGuide);
        Assert.True(Game.Until(() => Game.OnMap(Field), 20000), "on the field");
        // A press on the ground far ahead: the master walks, and a goblin comes (CombatData 21: slot 1).
        Vector3 ahead = Camera.main.WorldToScreenPoint(MasterBehaviour.Instance.position + new Vector3(-6, 0, 0));
        Assert.Equal("ok", Game.Do("press " + (int)ahead.x + " " + (int)ahead.y + " 3"));
        Assert.True(Game.Until(Game.AskedForCommand, 20000), "an encounter");
        Assert.Equal(WinCombatCamp.Enemy, CombatStage.Instance.FindWinCtrl(Goblin1).winPlayer.camp);
        Assert.Null(CombatStage.Instance.FindWinCtrl(Goblin0));
        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
        Assert.True(Game.Until(() => Game.OnMap(Field), 40000), "back on the field");
        Assert.Equal("ok", Game.Do("click TownWindow.OnClickGoBack"));
        Assert.True(Game.Until(() => Game.OnMap(Town), 20000), "back in town");
    }

    [Fact]
    public void TheDrillmastersBanditHuntMeetsItsBanditOnAWalkThroughTheTownAndIsDoneOnTheWin()
    {
        Game.ToTown();
        int gold = MyTeamInfo.Instance.gold;
        Game.ChooseNpcFun(Game.Npc(Drillmaster), NpcFunType.taskType);
        Assert.True(Game.Until(() => Game.TaskOfType(MonsterTask) != null), "the hunt taken");
        // The bandit comes after 30 to 60 s on the move (GameParamData min/maxAnLeiTime): to the Steward and back.
        for (int i = 0; i < 8 && !Game.AskedForCommand(); i++)
        {
            // Searched from a standstill: a bandit met during the search would close the city map under it.
            Game.Until(() => Game.AskedForCommand() || !MasterBehaviour.Instance.isRun);
            if (Game.AskedForCommand()) break;
            Game.WalkToNpc(i % 2 == 0 ? Steward : Drillmaster);
            Game.Until(() => Game.AskedForCommand() || Game.Open<NpcFunWindow>() != null, 20000);
            if (Game.Open<NpcFunWindow>() != null) Assert.Equal("ok", Game.Do("click NpcFunWindow.OnClickClose"));
        }
        Assert.True(Game.AskedForCommand(), "the bandit");
        Game.AutoToTown();
        Assert.True(Game.Until(() => Game.TaskOfType(MonsterTask) == null), "the hunt done");
        Assert.Equal(gold + 30 + 100, MyTeamInfo.Instance.gold);   // the level's showGold, the task's award
    }

    [Fact]
    public void TheChroniclerReplaysTheLastWonFightOfItsLevel()
    {
        Game.ToTown();
        EnterBattle();
        Game.AutoToTown();
        int gold = MyTeamInfo.Instance.gold;
        Game.ChooseNpcFun(Game.Npc(Chronicler), NpcFunType.combat_record);
        Game.Confirm();
        Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.combatType == CombatType.replay
            && CombatStage.Instance.combatTurnCount > 0, 20000), "the recorded turns play");
        Assert.NotNull(CombatStage.Instance.FindWinCtrl(Game.MasterId));
        Game.BackInTown();
        Assert.Equal(gold, MyTeamInfo.Instance.gold);
    }

    [Fact]
    public void AFightAtTheChampionIsWatchedTurnByTurnThenLeft()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(2304, "Gladiator"))
        {
            // The other player challenges the Champion, a server NPC by the Drillmaster.
            other.net.SendMsgToServer(new LevelChallengeReq { levelid = 10001, npcid = Champion, type = (int)NpcFunType.challenge });
            CombatStartAck start = new CombatStartAck();
            start.OnDeserialize(other.Expect("sCombatStart")[1..]);
            other.net.SendMsgToServer(new WinCombatStartReq { combatid = start.combatid });
            other.Expect("sWinCombatStart");
            other.net.SendMsgToServer(new CombatOverTurnReq { combatid = start.combatid });
            other.Expect("sWinWait");

            NpcInfo champion = Game.Npc(Champion);
            Assert.True(Game.Until(() => champion.idBattle == start.combatid), "the champion fights");
            Game.ToNpc(Drillmaster);
            Assert.Equal("ok", Game.Do("click NpcFunWindow.OnClickClose"));
            Vector3 at = Camera.main.WorldToScreenPoint(champion.position + Vector3.up);
            Assert.Equal("ok", Game.Do("press " + (int)at.x + " " + (int)at.y + " 3"));
            Assert.True(Game.Until(() => Game.Open<NpcFunWindow>() != null), "at the champion");
            string row = Game.Row<NpcFunUI>(Game.Open<NpcFunWindow>(), d => ((NpcFunInfo)d).funType == NpcFunType.viewCombat);
            Assert.Equal("ok", Game.Do("click NpcFunWindow/" + row + ".OnClickFun"));
            Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.combatType == CombatType.view
                && CombatStage.Instance.FindWinCtrl(Goblin1) != null, 20000), "watching");
            Assert.Equal(WinCombatCamp.Partner, CombatStage.Instance.FindWinCtrl(other.id * 1000).winPlayer.camp);

            other.net.SendMsgToServer(new WinCombatCommandReq { combatid = start.combatid, partnerid = other.id * 1000, commandtype = (int)WinCommandType.attack, info = "1;" + Goblin1 });
            other.net.SendMsgToServer(new CombatOverTurnReq { combatid = start.combatid, turnCount = 1 });
            Assert.True(Game.Until(() => CombatStage.Instance.FindWinCtrl(Goblin1) == null || CombatStage.Instance.FindWinCtrl(Goblin1).isDie, 20000), "the watched attack lands");
            Assert.Equal("ok", Game.Do("click CombatWindow.OnClickExitView"));
            Game.BackInTown();

            // The fight given up, the champion is free again.
            other.net.SendMsgToServer(new CombatGiveUpReq { combatid = start.combatid, turnCount = 1 });
            Assert.True(Game.Until(() => champion.idBattle == 0), "the champion is free");
        }
    }
}
