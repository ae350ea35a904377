using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void GuestCreatesARoleAndReachesTheTown()
    {
        Game.ToTown();
        Assert.Equal("Local", PlatformAPI.Instance.currentServer.name);
        Assert.Equal(1, PlayerPrefs.GetInt("currentServer_id"));
        Assert.NotEqual(0, MyTeamInfo.Instance.id);
        Assert.Equal("Hero", MyTeamInfo.Instance.name);
        string labels = Game.Do("show TownWindow");
        Assert.Contains("mLabMapName: Town", labels);
        Assert.Contains("mLabLevel: " + MyTeamInfo.Instance.level, labels);
    }

    /// <summary>The notice server's board opened by itself on the day's first town entry (Game.ToTown closed it); the
    /// role window's button opens it again, a tab per proclamation, and a new login the same day opens it no more.</summary>
    [Fact]
    public void TheProclamationBoardOpensOnTheDaysFirstEntryAndFromTheRoleWindow()
    {
        Game.ToTown();
        Assert.Equal(GameUtils.GetCurTimeYMDInt() + "_" + MyTeamInfo.Instance.id, GameSetting.GameProclamationIsOpen);
        Assert.Equal("ok", Game.Do("click TownWindow.OnClickShe"));
        Assert.True(Game.Until(() => Game.Open<RoleInformationWindow>() != null), "role window");
        Assert.Equal("ok", Game.Do("click RoleInformationWindow.OnClickProclamation"));
        Assert.True(Game.Until(() => Game.Open<GameProclamationWindow>() != null), "board");
        string labels = Game.Do("show GameProclamationWindow");
        Assert.Contains("name: Welcome to the server", labels);
        Assert.Contains("mLabTitle: Welcome to the server", labels);
        Assert.Equal("ok", Game.Do("click GameProclamationWindow/mGridTab/mGoTab(Clone)[1].OnClick"));
        Assert.Contains("mLabTitle: Daily sign-in", Game.Do("show GameProclamationWindow"));
        Assert.Equal("ok", Game.Do("click GameProclamationWindow.OnClickClose"));
        Game.LogInAgain();
        Game.Frames(10);
        Assert.Null(Game.Open<GameProclamationWindow>());
    }

    /// <summary>The activity list holds a cell past its last row, hidden: a click on it is answered as a missing method is.</summary>
    [Fact]
    public void AClickOnARowThatIsNotShownIsAnsweredNo()
    {
        Game.ToTown();
        Assert.Equal("ok", Game.Do("click TownWindow/left/fun/MasterFunUI(Clone).OnClickActivity"));
        Assert.True(Game.Until(() => Game.Open<ActivityWindow>() != null), "activity window");
        string row = "mScroll/itemPrefab" + Game.Open<ActivityWindow>().GetComponentsInChildren<ActivityUI>().Length;
        Assert.Equal("no " + row + " in ActivityWindow(Clone)", Game.Do("click ActivityWindow/" + row + ".OnClickBtn"));
        Game.Leave<ActivityWindow>();
    }
}

public class TownTests
{
    /// <summary>The other player as the town shows it, or null.</summary>
    static NetPlayerBehaviour Shown(long _id)
    {
        return System.Array.Find(Object.FindObjectsOfType<NetPlayerBehaviour>(), b => b.teaminfo.id == _id);
    }

    [Fact]
    public void APressOnTheGroundWalksTheMasterThereAndAnotherPlayerIsSeenComingMovingAndGoing()
    {
        Game.ToTown();
        long otherId;
        using (OtherPlayer other = new OtherPlayer(2001, "Rival"))
        {
            otherId = other.id;
            Assert.True(Game.Until(() => Shown(otherId) != null), "the other player comes");
            // A press on the ground ahead (the follow camera looks along -x), clear of the NPCs (a press on one walks to
            // it): the master walks there, and the town (LevelData.updatepos) tells the other player where it stopped.
            Vector3 target = new[] { new Vector3(-4f, 0f, 3f), new Vector3(-4f, 0f, -3f), new Vector3(-6f, 0f, 0f) }
                .Select(o => MasterBehaviour.Instance.position + o)
                .OrderByDescending(t => Object.FindObjectsOfType<NpcBehaviour>().Select(n => Vector3.Distance(n.position, t)).DefaultIfEmpty(99f).Min())
                .First();
            Vector3 at = Camera.main.WorldToScreenPoint(target);
            Assert.Equal("ok", Game.Do("press " + (int)at.x + " " + (int)at.y + " 3"));
            Assert.True(Game.Until(() => Vector3.Distance(MasterBehaviour.Instance.position, target) < 0.1f), "walked there");
            string[] move;
            do move = other.Expect("sMove");
            while (Vector3.Distance(new Vector3(int.Parse(move[2]), 0, int.Parse(move[4])) / 10f, target) > 0.2f);
            Assert.Equal(MyTeamInfo.Instance.id.ToString(), move[1]);

            other.net.SendMsgToServer(new MoveReq { levelid = other.map, x = 52, y = 0, z = 71 });
            Assert.True(Game.Until(() => Vector3.Distance(Shown(otherId).transform.position, new Vector3(5.2f, 0f, 7.1f)) < 0.01f), "the other player walks");
        }
        Assert.True(Game.Until(() => Shown(otherId) == null), "the other player goes");
    }

    [Fact]
    public void TheHeartbeatIsAnsweredWhileInTheTown()
    {
        Game.ToTown();
        ulong sent = NetworkManager.Instance.sendHeartIndex;
        Game.Frames(MainGame.FrameRate * 11);   // the heartbeat repeats every 5 s
        Assert.True(Game.Until(() => NetworkManager.Instance.ackHeartIndex == NetworkManager.Instance.sendHeartIndex));
        Assert.True(NetworkManager.Instance.sendHeartIndex >= sent + 2);
    }
}
