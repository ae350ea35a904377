using System.Collections.Generic;
using System.Linq;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>A new master levelled by its fights, the combat commands beyond a plain attack, catching up after a
/// pause and the catch in battle, each from the town: the Drillmaster's challenge (two goblins), the Warden's (a
/// goblin with a wild Rabbit behind it), a duel. The command buttons are CombatWindow's mTrOpBtn children named after WinCommandType.</summary>
public class Combat2Tests
{
    const int Drillmaster = 2500, Warden = 2205, Bomb = 29304;
    const long Goblin0 = -100100, Rabbit = -109305;   // the Warden's wild Rabbit (PartnerData 1093) behind the goblin of slot 0

    static WinCtrl Ctrl(long _id) { return CombatStage.Instance.FindWinCtrl(_id); }

    /// <summary>The NPC's challenge; returns once the master's first command is asked for.</summary>
    static void Fight(int _npc)
    {
        ChooseNpcFun(Npc(_npc), NpcFunType.challenge);
        Assert.True(Until(() => AskedForCommand() && Open<CombatWindow>() != null, 20000), "first command asked for");
    }

    /// <summary>A short press on the fighter, that high above its feet (as the combat camera shows it).</summary>
    static void Press(long _fighter, float _height = 0.5f)
    {
        Vector3 at = Camera.main.WorldToScreenPoint(Ctrl(_fighter).trans.position + Vector3.up * _height);
        Assert.Equal("ok", Do("press " + (int)at.x + " " + (int)at.y + " 3"));
    }

    const int Slash = 101, Mighty = 102;   // SkillData 101: 8 mp; 102: Mighty Strike (learnCareer level 3)

    /// <summary>Slash learned on the master window's skill page, unless it is already.</summary>
    static void LearnSlash()
    {
        if (Progression12Tests.MasterSkill(Slash) != null) return;
        Assert.Equal("ok", Do("click TownWindow.OnClickIcon"));
        Assert.True(Until(() => Open<MasterWindow>() != null), "master window");
        Assert.Equal("ok", Do("click MasterWindow.OnClickChangePage mListCommonPageBtn2"));
        // The first slot's learn button opens the learn window too, without the notice of nothing to learn (295).
        PartnerSkillUI slot = Open<MasterWindow>().GetComponentsInChildren<PartnerSkillUI>().First(s => s.SkillNum == 0);
        Assert.Equal("ok", Do("click MasterWindow/" + PathIn(Open<MasterWindow>(), slot) + ".OnClickSkillLearn"));
        Assert.True(Until(() => Open<SkillWindow>() != null), "learn window from the slot");
        Frames(35);
        Assert.False(Open<NoticeWindow>() != null && Do("show NoticeWindow").Contains("No skill can be learned now."), "no notice 295");
        Leave<SkillWindow>();
        Assert.Equal("ok", Do("click MasterWindow/page/MwSkillPage(Clone).OnClickLearnSkill"));
        Assert.True(Until(() => Open<SkillWindow>() != null), "learn window");
        Assert.Equal("ok", Do("click SkillWindow.OnClickLearn"));
        Assert.True(Until(() => Progression12Tests.MasterSkill(Slash) != null), "learned");
        Assert.True(Until(() => Shown() == Slash), "the skill page shows it");
        Leave<MasterWindow>();
    }

    /// <summary>The skill chosen on the master window's skill page.</summary>
    static int? Shown() { return Open<MasterWindow>().GetComponentInChildren<MwSkillPage>().NowSkillInfo?.configID; }

    /// <summary>The skill page's change button (for the master's skill), and that skill's row picked in the list.</summary>
    static SkillWindow ChangeTo(int _skill)
    {
        Assert.Equal("ok", Do("click TownWindow.OnClickIcon"));
        Assert.True(Until(() => Open<MasterWindow>() != null), "master window");
        Assert.Equal("ok", Do("click MasterWindow.OnClickChangePage mListCommonPageBtn2"));
        Assert.Equal("ok", Do("click MasterWindow/page/MwSkillPage(Clone).OnClickChangeSkill"));
        Assert.True(Until(() => Open<SkillWindow>() != null), "change window");
        Assert.Equal("ok", Do("click SkillWindow/" + Row<SkillShowUI>(Open<SkillWindow>(), d => ((SkillInfo)d).configID == _skill) + ".OnClickSkill"));
        return Open<SkillWindow>();
    }

    /// <summary>The new role's master levels by its fights' exp through LevelUpData.exp (100 at level 1, 200 at 2; the
    /// Drillmaster gives 20): Slash changes to Mighty Strike at level 3, not before.</summary>
    [Fact]
    public void FightsRaiseANewMasterToLevelThreeWhereSlashChangesToMightyStrike()
    {
        Progression12Tests.Town();
        Assert.Equal(1, MyTeamInfo.Instance.level);
        LearnSlash();
        // Its row shows the level it needs; the change button is grey (takes no press).
        Assert.False(ChangeTo(Mighty).mTrChangeBtn.GetComponent<BoxCollider>().enabled);
        Assert.Contains("mLabLearnLevel: Lv.3", Do("show SkillWindow"));
        // Its page buttons are named by the skill types (language 70: active, passive, soul).
        Assert.Contains("name: Active\nname: Passive", Do("show SkillWindow"));
        Leave<SkillWindow>();
        Leave<MasterWindow>();
        int fights = 0;
        for (; MyTeamInfo.Instance.level < 3; fights++)
        {
            Fight(Drillmaster);
            AutoToTown();
        }
        Assert.Equal(15, fights);
        Assert.Contains("mLabLevel: 3", Do("show TownWindow"));
        Assert.True(ChangeTo(Mighty).mTrChangeBtn.GetComponent<BoxCollider>().enabled);
        Assert.Equal("ok", Do("click SkillWindow.OnClickChange"));
        Assert.True(Until(() => Progression12Tests.MasterSkill(Mighty) != null && Open<SkillWindow>() == null), "changed");
        Assert.True(Until(() => Shown() == Mighty), "the skill page shows it");
        Leave<MasterWindow>();
        // Slash back in its place, for the fights below.
        ChangeTo(Slash);
        Assert.Equal("ok", Do("click SkillWindow.OnClickChange"));
        Assert.True(Until(() => Progression12Tests.MasterSkill(Slash) != null && Open<SkillWindow>() == null), "changed back");
        Leave<MasterWindow>();
    }

    [Fact]
    public void TheWardensWildRabbitIsCaughtWithACardFromTheGrabCommand()
    {
        Progression12Tests.Town();
        Progression12Tests.Room();
        int cards = Count(Progression12Tests.Card);
        List<long> before = MyTeamInfo.Instance.GetPartnerList(p => true).ConvertAll(p => p.id);
        Fight(Warden);
        Assert.True(Ctrl(Rabbit).winPlayer.canGrab);
        Assert.Equal("ok", Do("click CombatWindow.OnClickCommand mTrOpBtn/grabpet"));
        Assert.True(Until(() => Open<CombatChooseItemWindow>() != null), "the catch items");
        string row = Row<CombatItemUI>(Open<CombatChooseItemWindow>(), d => ((ItemInfo)d).configID == Progression12Tests.Card);
        Assert.DoesNotContain("can not find", Do("show CombatChooseItemWindow"));
        Assert.Equal("ok", Do("click CombatChooseItemWindow/" + row + ".OnClickUseItem"));
        Press(Rabbit, 1.5f);   // its head, over the goblin in front of it
        Assert.True(Until(() => MyTeamInfo.Instance.GetPartnerList(p => !before.Contains(p.id)).Count == 1, 20000), "caught");
        Assert.Equal(Progression12Tests.Rabbit, MyTeamInfo.Instance.GetPartnerList(p => !before.Contains(p.id))[0].configID);
        Assert.Equal(cards - 1, Count(Progression12Tests.Card));
        AutoToTown();
    }

    [Fact]
    public void APetCaughtAtTheCatcherIsSummonedFromTheCommandListsPartnerPage()
    {
        Progression12Tests.Town();
        long pet = Progression12Tests.Throw(Progression12Tests.Card);
        Fight(Drillmaster);
        Assert.True(Until(() => Open<CombatOperaWindow>() != null), "the command list");
        Assert.Equal("ok", Do("click CombatOperaWindow.OnClickChangePage mListCommonPageBtn1"));
        string row = Row<CombatPartnerUI>(Open<CombatOperaWindow>(), d => ((CombatPartnerInfo)d).partner.id == pet);
        Assert.Equal("ok", Do("click CombatOperaWindow/" + row + ".OnClickSummon"));
        Assert.True(Until(() => Ctrl(MasterId).nowCombatCtrl != null && Ctrl(MasterId).nowCombatCtrl.winPlayer.id == pet, 20000), "summoned");
        Assert.DoesNotContain(CombatStage.Instance.GetCombatPartnerInfoList(), c => c.partner.id == pet);
        AutoToTown();
    }

    [Fact]
    public void ABombPickedAsTheMastersDefaultIsThrownFromTheBagThenTheAttackTakesOver()
    {
        Progression12Tests.Town();
        Assert.Equal(1, Count(Bomb));   // the start kit's
        Fight(Drillmaster);
        Assert.Equal("ok", Do("click CombatWindow.OnClickAoto"));
        CombatTests.PickDefault(d => d.iteminfo != null && d.iteminfo.configID == Bomb);
        Assert.True(Until(() => Count(Bomb) == 0, 20000), "thrown");
        BackInTown();
        // With no bomb left the default went back to the plain attack (Strike, skill 1) and the goblins fell.
        WinAotoCommandRecord record = GameRecord.GetRecordAotoDefineSkill(MasterId);
        Assert.Equal(WinCommandType.skill, record.cmdType);
        Assert.Equal(1, record.configID);
    }

    [Fact]
    public void TheLastSkillUsedIsRepeatedInTheNextFightFromTheRepeatButton()
    {
        Progression12Tests.Town();
        LearnSlash();
        Fight(Drillmaster);
        Assert.True(Until(() => Open<CombatOperaWindow>() != null), "the command list");
        string row = Row<CombatSkillUI>(Open<CombatOperaWindow>(), d => ((ItemSkillOpData)d).skillinfo.configID == Slash);
        Assert.Equal("ok", Do("click CombatOperaWindow/" + row + ".OnClickUseSkill"));
        Press(Goblin0);
        Assert.True(Until(() => Ctrl(MasterId).mp == Ctrl(MasterId).maxMp - 8, 20000), "its mp spent");
        AutoToTown();

        // The next fight: the repeat button aims that skill at once.
        Fight(Drillmaster);
        Assert.Equal("ok", Do("click CombatWindow.OnClickCommand mTrOpBtn/noteskill"));
        Assert.Equal(CombatOpType.choosetarget, CombatStage.Instance.combatOpType);
        Assert.Equal(Slash, CombatStage.Instance.nowSkillInfo.configID);
        Press(Goblin0);
        Assert.True(Until(() => Ctrl(MasterId).mp == Ctrl(MasterId).maxMp - 8, 20000), "its mp spent again");
        AutoToTown();
    }

    /// <summary>The lines the game has received and not read yet.</summary>
    static int Unread()
    {
        object queue = typeof(TcpPipe).GetField("mRecvQueue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .GetValue(NetworkManager.Instance.pipe);
        lock (typeof(TcpPipe).GetField("mRecvLock", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(NetworkManager.Instance.pipe))
            return ((System.Collections.ICollection)queue).Count;
    }

    [Fact]
    public void TurnsPlayedWhileTheGameIsInTheBackgroundAreCaughtUpOnItsReturn()
    {
        Progression12Tests.Town();
        // A partner fights beside each master: no turn decides the duel (a hit takes at most 222 of 320 hp).
        if (MyTeamInfo.Instance.GetFirstCombatPartner() == null)
            Progression12Tests.ToFight(MyTeamInfo.Instance.GetPartnerList(p => !p.isMasterPartner && p.partnerCombatState == PartnerCombatState.free)[0]);
        using (OtherPlayer other = new OtherPlayer(7951, "Dozer"))
        {
            string[] pet = other.Expect("sPet")[1].Split(',');
            while (long.Parse(pet[0]) == other.id * 1000) pet = other.Expect("sPet")[1].Split(',');
            other.net.SendMsgToServer(new PetSetStateReq { petid = long.Parse(pet[0]), state = 2 });
            other.Expect("sPet");
            other.net.SendMsgToServer(new ChallengeReq { id = MyTeamInfo.Instance.id });
            Confirm();
            Assert.True(Until(() => AskedForCommand() && Open<CombatWindow>() != null, 20000), "the duel");
            Assert.NotNull(Ctrl(long.Parse(pet[0])));
            Assert.NotNull(Ctrl(MasterId).nowCombatCtrl);
            List<int> played = new List<int>();
            CombatStage.Instance.actionCombatStateChange += s => { if (s == CombatState.combat) played.Add(CombatStage.Instance.combatTurnCount); };

            // In the background the game runs no frames; the server plays turn 1 without it and opens turn 2.
            Assert.Equal("ok", Do("pause"));
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            while (Unread() < 3 && clock.ElapsedMilliseconds < 15000) System.Threading.Thread.Sleep(10);
            Assert.Equal("ok", Do("resume"));
            AutoToTown();
            Assert.Equal(2, played[0]);   // turn 1 was not played through: the sync caught the fight up to turn 2
        }
    }
}
