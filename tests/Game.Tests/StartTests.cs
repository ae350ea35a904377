using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void LaunchReadsTheShippedGameConfig()
    {
        // MainGame.InitGameConfig_CO: the config is read through WWW from StreamingAssets, then parsed.
        WWW www = new WWW(Application.streamingAssetsPath + "/gameconfig.property");
        Assert.True(string.IsNullOrEmpty(www.error));
        Dictionary<string, string> config = GameConfigManager.ParseConfig(www.text);
        Assert.Equal("http://127.0.0.1/serverList.txt", config["specialserverlist"]);
        GameConfigManager.SetConfig(www.text);
        Assert.Equal("1000", GameConfigManager.getTestDeviceId());
        Assert.Null(GameConfigManager.getAuthUrl());
    }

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
}

public class TownTests
{
    [Fact]
    public void PlayersInTheTownSeeEachOtherComeMoveAndGo()
    {
        Game.ToTown();
        long otherId;
        using (OtherPlayer other = new OtherPlayer(2001, "Rival"))
        {
            otherId = other.id;
            Assert.True(Game.Until(() => NetPlayerManager.Instance.FindTeamInfo(otherId) != null), "the other player comes");
            Assert.Equal("Rival", NetPlayerManager.Instance.FindTeamInfo(otherId).name);
            other.net.SendMsgToServer(new MoveReq { levelid = other.map, x = 52, y = 0, z = 71 });
            Assert.True(Game.Until(() => NetPlayerManager.Instance.FindTeamInfo(otherId).position.x == 5.2f), "the other player moves");
            Assert.Equal(7.1f, NetPlayerManager.Instance.FindTeamInfo(otherId).position.z, 3);
        }
        Assert.True(Game.Until(() => NetPlayerManager.Instance.FindTeamInfo(otherId) == null), "the other player goes");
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
