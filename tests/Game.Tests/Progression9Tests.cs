using DraviLix;
using Xunit;
using static Game;

public class Progression9Tests
{
    const int Town = 1;

    /// <summary>After a failure: the master back on the own server's town, the Cr windows closed.</summary>
    static void BackHome(bool home)
    {
        UIManager.Instance.CloseWindow<CrInformationWindow>();
        if (home) return;
        MainGame.Instance.GoBackOwnServer();
        Game.Until(() => OnMap(Town) && Game.Open<CrSeekWindow>() == null, 20000);
    }

    [Fact]
    public void ACrBattleIsSoughtMatchedLoadedFoughtAndScoredFromTheTown()
    {
        Game.ToTown();
        bool home = false;
        int fights = MyTeamInfo.Instance.crTodayTotlefight;
        using (OtherPlayer rival = new OtherPlayer(9901, "Rival9"))
        {
            try
            {
                Assert.Equal("ok", Game.Do("click TownWindow.OnClickCr"));
                Assert.True(Game.Until(() => Game.Open<CrInformationWindow>() != null), "the Cr window");
                Assert.Equal("Bronze", Game.Open<CrInformationWindow>().mLabChallengeRank.text);   // PvPGroupAwardData 1: 0..99 crowns
                Assert.True(MyTeamInfo.Instance.crRemainTime > 0);
                Assert.Equal("ok", Game.Do("click CrInformationWindow.OnClickSeek"));
                Assert.True(Game.Until(() => Game.Open<CrSeekWindow>() != null), "seeking");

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
                Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "the fight");
                Assert.True(UnityEngine.Time.realtimeSinceStartup - loaded < 10, "the fight began once both had loaded, not after the 20 s wait");
                Assert.Equal(ServiceMapType.cr, MainGame.Instance.GetCurLevelInfo().serviceMap);
                Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
                Assert.True(Game.Until(() => Game.Open<CrCombatResultWindow>() != null, 40000), "the result");
                string crowns = Game.Open<CrCombatResultWindow>().mLabCrown.text;
                rival.Expect("sCrossCrFightResult");

                Assert.Equal("ok", Game.Do("click CrCombatResultWindow.OnClickCloseWindow"));
                Assert.True(Game.Until(() => OnMap(Town), 20000), "back home");
                home = true;
                Assert.Equal(fights + 1, MyTeamInfo.Instance.crTodayTotlefight);
                Assert.Equal("ok", Game.Do("click TownWindow.OnClickCr"));
                Assert.True(Game.Until(() => Game.Open<CrInformationWindow>() != null
                    && Game.Open<CrInformationWindow>().mLabChallengeCrown.text == crowns), "the crowns kept");
            }
            finally
            {
                BackHome(home);
            }
        }
    }

    [Fact]
    public void ACancelledSeekLeavesTheNextSeekerWaiting()
    {
        Game.ToTown();
        using (OtherPlayer seeker = new OtherPlayer(9902, "Seeker9"))
        {
            try
            {
                Assert.Equal("ok", Game.Do("click TownWindow.OnClickCr"));
                Assert.True(Game.Until(() => Game.Open<CrInformationWindow>() != null), "the Cr window");
                Assert.Equal("ok", Game.Do("click CrInformationWindow.OnClickSeek"));
                Assert.True(Game.Until(() => Game.Open<CrSeekWindow>() != null), "seeking");
                Assert.Equal("ok", Game.Do("click CrSeekWindow.OnClickCancelSeek"));
                Assert.True(Game.Until(() => Game.Open<CrSeekWindow>() == null), "no longer seeking");
                Handled();
                // No one seeks now: the next seeker waits instead of going to the PK server.
                seeker.net.SendMsgToServer(new PVPEnlistReq { npvpType = (int)ServiceMapType.cr });
                Assert.Equal(((int)ServiceMapType.cr).ToString(), seeker.Expect("sPVPEnlist")[1]);
                seeker.net.SendMsgToServer(new CRmatchCancelReq());
            }
            finally
            {
                BackHome(true);
            }
        }
    }
}
