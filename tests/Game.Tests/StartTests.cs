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
        Assert.NotEqual(0, MyTeamInfo.Instance.id);
        Assert.Equal("Hero", MyTeamInfo.Instance.name);
        string labels = Game.Do("show TownWindow");
        Assert.Contains("mLabMapName: Town", labels);
        Assert.Contains("mLabLevel: " + MyTeamInfo.Instance.level, labels);
    }
}
