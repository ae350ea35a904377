using System.Collections.Generic;
using DraviLix;
using Xunit;

public class Progression2Tests
{
    const int HangChapter = 10002;      // ChapterLevelData: needVp 40 hang points a round, showGold 12, showExp 8, mob 1001

    /// <summary>The hang-up NPC's window for the chapter level, as NpcFunWindow opens it.</summary>
    static HangUpWindow OpenHangUp()
    {
        UIManager.Instance.OpenWindowByParamList<HangUpWindow>(new List<object>
        {
            ChapterLevelInfo.NewChapterLevelInfo(HangChapter), MobInfo.NewMobInfo(1001)
        });
        Assert.True(Game.Until(() => Game.Open<HangUpWindow>() != null), "hang-up window");
        return Game.Open<HangUpWindow>();
    }

    static void CloseHangUp()
    {
        UIManager.Instance.CloseWindow<HangUpWindow>();
        Assert.True(Game.Until(() => Game.Open<HangUpWindow>() == null), "hang-up window closed");
    }

    [Fact]
    public void HangUpFightsARoundPerBeatUntilStoppedOrOutOfPoints()
    {
        Game.ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        Assert.True(team.hangPoint >= 80, "hang points for two rounds");
        int points = team.hangPoint, gold = team.gold;
        OpenHangUp();
        try
        {
            // Start: a first round is fought at once (seek, combat, result), then stopped by hand.
            Assert.Equal("ok", Game.Do("click HangUpWindow.OnClickStopHangUp"));
            Assert.True(Game.Until(() => team.isHangUp && team.hangPoint == points - 40), "hanging, a round paid");
            Assert.Equal(gold + 12, team.gold);
            Assert.Contains(HangUpManager.Instance.hangUplist, i => i.state == HangState.RESULT);
            Assert.Equal("ok", Game.Do("click HangUpWindow.OnClickStopHangUp"));
            Assert.True(Game.Until(() => !team.isHangUp), "stopped");
            Game.Frames(35 * 12);                       // two heartbeats: no round while stopped
            Assert.Equal(points - 40, team.hangPoint);

            // Started again, it fights a round per heartbeat until the points don't pay another, then stops itself.
            int left = team.hangPoint;
            Assert.Equal("ok", Game.Do("click HangUpWindow.OnClickStopHangUp"));
            Assert.True(Game.Until(() => team.isHangUp), "hanging again");
            Assert.True(Game.Until(() => !team.isHangUp, 20000), "out of points");
            Assert.Equal(left % 40, team.hangPoint);
            Assert.Equal(gold + 12 + left / 40 * 12, team.gold);

            // Too few points for a round: refused by the window, nothing sent.
            Assert.Equal("ok", Game.Do("click HangUpWindow.OnClickStopHangUp"));
            Game.Frames(35 * 12);
            Assert.False(team.isHangUp);
        }
        finally
        {
            CloseHangUp();
        }
    }

    static void FightCopy()
    {
        // What HangUpChapterWindow's fight button sends for the easy copies.
        LevelChallengeStarReq ask = new LevelChallengeStarReq();
        ask.type = (int)CopyType.easy;
        NetworkManager.Instance.SendMsgToServer(ask);
        Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "copy battle");
    }

    [Fact]
    public void AWonCopyFightMovesTheCopyOnAndCountsItsStars()
    {
        Game.ToTown();
        HangUpManager copies = HangUpManager.Instance;
        Assert.Equal(1011, copies.GetCopyFightId(CopyType.easy));      // copy 1, chapter 101: fights 1011 then 1012
        int gold = MyTeamInfo.Instance.gold;

        FightCopy();                                                    // lost on purpose: given up
        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickGiveUp"));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "asked to confirm");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => MainGame.Instance.curstage is TownStage && Game.Open<TownWindow>() != null, 40000), "back in town");
        Assert.Equal(1011, copies.GetCopyFightId(CopyType.easy));
        Assert.Equal(0, copies.GetAllStarCount(CopyType.easy));

        FightCopy();                                                    // won: the chapter level's goblins, its award
        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
        Assert.True(Game.Until(() => copies.GetCopyFightId(CopyType.easy) == 1012, 40000), "on to the next fight");
        Assert.True(Game.Until(() => MainGame.Instance.curstage is TownStage && Game.Open<TownWindow>() != null, 40000), "back in town");
        Assert.Equal(3, copies.GetAllStarCount(CopyType.easy));
        Assert.Equal(3, copies.GetAllCopyInfo().Find(c => c.configId == 1).NowStarCount);
        Assert.Equal(gold + 30, MyTeamInfo.Instance.gold);

        // The copy's star awards: the first (3 stars, AwardData 900101: 100 gold) is due, the second (6 stars) not yet.
        CopyInfo copy = copies.GetAllCopyInfo().Find(c => c.configId == 1);
        UIManager.Instance.OpenWindowByParamList<HangUpChapterAwardWindow>(new List<object> { copy });
        Assert.True(Game.Until(() => Game.Open<HangUpChapterAwardWindow>() != null), "star award window");
        try
        {
            Assert.Equal("ok", Game.Do("click HangUpChapterAwardWindow.OnClickGetAward"));
            Assert.True(Game.Until(() => copy.HasGetAward(0)), "first star award taken");
            Assert.True(Game.Until(() => MyTeamInfo.Instance.gold == gold + 130), "its gold");
            Assert.False(copy.HasGetAward(1));
        }
        finally
        {
            UIManager.Instance.CloseWindow<HangUpChapterAwardWindow>();
        }
        Assert.True(Game.Until(() => Game.Open<HangUpChapterAwardWindow>() == null), "closed");
    }

    [Fact]
    public void APartnerIdlesWithHangUpInAFreeSlotAndIsTakenBack()
    {
        Game.ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        if (team.GetPartnerList(p => !p.isMasterPartner).Count == 0)
            NetworkManager.Instance.SendMsgToServer(new PetExchangeReq { configid = 1001, count = 1 });
        Assert.True(Game.Until(() => team.GetPartnerList(p => !p.isMasterPartner).Count > 0), "a partner");
        PartnerInfo pet = team.GetPartnerList(p => !p.isMasterPartner)[0];
        Assert.Equal(1, HangUpManager.Instance.levelOpenCount);        // HangUpLevelPetData: one slot from level 1, one from 30

        MsgManager.Instance.SendHangSetPetReq(pet.id, true);            // what the chosen partner's slot sends
        Assert.True(Game.Until(() => team.GetHangPet != null && team.GetHangPet.id == pet.id), "idling");
        MsgManager.Instance.SendHangSetPetReq(pet.id, false);           // a click on the idling partner
        Assert.True(Game.Until(() => !team.haveHangPartner), "taken back");
    }
}
