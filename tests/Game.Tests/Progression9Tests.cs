using DraviLix;
using Xunit;
using static Game;

/// <summary>The Cr battle from the town's Cr button: seek, match on the PK server, fight or watch, result, home.</summary>
public class Progression9Tests
{
    const int Town = 1;

    /// <summary>The town's Cr button, the Cr window's seek button: with no one else seeking, the seek window waits.</summary>
    static void Seek(bool waits = true)
    {
        Assert.Equal("ok", Do("click TownWindow.OnClickCr"));
        Assert.True(Until(() => Open<CrInformationWindow>() != null), "the Cr window");
        Assert.Equal("ok", Do("click CrInformationWindow.OnClickSeek"));
        if (waits)
            Assert.True(Until(() => Open<CrSeekWindow>() != null), "seeking");
    }

    /// <summary>The result window's close button: home to the own server's town.</summary>
    static string GoHome()
    {
        Assert.True(Until(() => Open<CrCombatResultWindow>() != null, 40000), "the result");
        string crowns = Open<CrCombatResultWindow>().mLabCrown.text;
        Assert.Equal("ok", Do("click CrCombatResultWindow.OnClickCloseWindow"));
        Assert.True(Until(() => OnMap(Town), 20000), "back home");
        return crowns;
    }

    [Fact]
    public void ACrBattleIsSoughtMatchedLoadedFoughtAndScoredFromTheTown()
    {
        ToTown();
        int fights = MyTeamInfo.Instance.crTodayTotlefight;
        using (OtherPlayer rival = new OtherPlayer(9901, "Rival9"))
        {
            Seek();
            Assert.Equal("Bronze", Open<CrInformationWindow>().mLabChallengeRank.text);   // PvPGroupAwardData 1: 0..99 crowns
            Assert.True(MyTeamInfo.Instance.crRemainTime > 0);

            // The rival seeks too: both go to the PK server; the hero, who waited, fights the rival's team.
            rival.ToPkServer(ServiceMapType.cr);
            string[] match = rival.Expect("sCrMatch");
            Assert.StartsWith(rival.id + ",Rival9,", match[1]);
            Assert.StartsWith(MyTeamInfo.Instance.id + ",Hero,", match[2]);
            // The hero's client loads the fight behind the wait window and tells its loading; the rival has loaded.
            Assert.Equal(MyTeamInfo.Instance.id.ToString(), rival.Expect("sCrLoading")[1]);
            Assert.Equal("Rival9", PvpActivityManager.crMatchOhterTeam.name);
            Assert.True(PvpActivityManager.hasCrTeamReady, "the fight waits for the rival's loading");
            rival.net.SendMsgToServer(new CrLoadingReq { rate = 100 });
            float loaded = UnityEngine.Time.realtimeSinceStartup;
            Assert.True(Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "the fight");
            Assert.True(UnityEngine.Time.realtimeSinceStartup - loaded < 10, "the fight began once both had loaded, not after the 20 s wait");
            Assert.Equal(ServiceMapType.cr, MainGame.Instance.GetCurLevelInfo().serviceMap);
            Assert.Equal("ok", Do("click CombatWindow.OnClickAoto"));
            string crowns = GoHome();
            rival.Expect("sCrossCrFightResult");

            Assert.Equal(fights + 1, MyTeamInfo.Instance.crTodayTotlefight);
            Assert.Equal("ok", Do("click TownWindow.OnClickCr"));
            Assert.True(Until(() => Open<CrInformationWindow>() != null
                && Open<CrInformationWindow>().mLabChallengeCrown.text == crowns), "the crowns kept");
            Leave<CrInformationWindow>();
        }
    }

    [Fact]
    public void TheSecondSeekerIsShownTheFightOfItsTeamAndGoesHomeWithItsResult()
    {
        ToTown();
        int fights = MyTeamInfo.Instance.crTodayTotlefight;
        using (OtherPlayer rival = new OtherPlayer(9903, "Waiter9"))
        {
            rival.net.SendMsgToServer(new PVPEnlistReq { npvpType = (int)ServiceMapType.cr });
            Assert.Equal(((int)ServiceMapType.cr).ToString(), rival.Expect("sPVPEnlist")[1]);
            Seek(false);                                                // matched at once: both to the PK server
            string key = rival.Expect("sConnectPK")[6];                 // the rival's trip, as its client makes it
            rival.net.InitSerialNum();
            rival.net.SendMsgToServer(new PkLoginReq { account = 9903, idActor = rival.id, type = (int)ServiceMapType.cr, idKey = key, name = "Waiter9" });
            rival.net.SendMsgToServer(new LoadUserReq { idAcconut = rival.id });
            rival.Expect("sCrMatch");
            // The rival, who waited, fights (its client plays the turns) once both have loaded; the hero's team is the
            // server's, the hero is shown the fight.
            long combat = long.Parse(rival.Expect("sCombatStart")[2]);
            rival.net.SendMsgToServer(new CrLoadingReq { rate = 100 });
            Assert.True(Until(() => CombatStage.Instance != null && Open<CombatWindow>() != null), "the fight shown");
            rival.net.SendMsgToServer(new WinCombatStartReq { combatid = combat });
            for (int i = 0; i < 21; i++)
                rival.net.SendMsgToServer(new CombatOverTurnReq { combatid = combat });
            rival.Expect("sCrossCrFightResult");
            GoHome();
            Assert.Equal(fights + 1, MyTeamInfo.Instance.crTodayTotlefight);
            Leave<CrInformationWindow>();
        }
    }

    [Fact]
    public void ACancelledSeekLeavesTheNextSeekerWaiting()
    {
        ToTown();
        using (OtherPlayer seeker = new OtherPlayer(9902, "Seeker9"))
        {
            Seek();
            Assert.Equal("ok", Do("click CrSeekWindow.OnClickCancelSeek"));
            Assert.True(Until(() => Open<CrSeekWindow>() == null), "no longer seeking");
            Handled();
            // No one seeks now: the next seeker waits instead of going to the PK server.
            seeker.net.SendMsgToServer(new PVPEnlistReq { npvpType = (int)ServiceMapType.cr });
            Assert.Equal(((int)ServiceMapType.cr).ToString(), seeker.Expect("sPVPEnlist")[1]);
            seeker.net.SendMsgToServer(new CRmatchCancelReq());
            Leave<CrInformationWindow>();
        }
    }
}
