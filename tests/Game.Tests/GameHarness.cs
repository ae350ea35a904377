using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game once per test run the way the Player does (same root object, same frame loop), against the
/// game-server stand-in on a free 127.0.0.1 port, with a temporary persistentDataPath.</summary>
public static class Game
{
    public static GameServer Server;
    public static int Port;

    public static void Start()
    {
        if (Server != null) return;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        Server = new GameServer(Application.dataPath);
        Port = Server.Start(0);
        Player.Boot();
    }

    /// <summary>Runs frames until the condition holds (the network threads get a moment between frames); on a slow
    /// machine it goes on past maxFrames for up to 15 s, so a late answer from the server still arrives.</summary>
    public static bool Until(Func<bool> condition, int maxFrames = 4000)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < maxFrames || clock.ElapsedMilliseconds < 15000; i++)
        {
            if (condition()) return true;
            EngineLoop.RunFrame();
            if (i % 4 == 0) Thread.Sleep(1);
        }
        return condition();
    }

    public static void Frames(int n) { for (int i = 0; i < n; i++) EngineLoop.RunFrame(); }

    /// <summary>The open window of type T, or null.</summary>
    public static T Open<T>() where T : MyWindow
    {
        UIManager ui = UIManager.TryGetInstance();
        T w = ui == null ? null : ui.FindWindow<T>();
        return w != null && w.hasOpen ? w : null;
    }

    /// <summary>A line the user types on the Player.</summary>
    public static string Do(string line) { return Commands.Run(line); }

    /// <summary>The road to the town, as the user walks it: guest login, the local server picked from the list, a new
    /// role, the town.</summary>
    public static void ToTown()
    {
        Start();
        if (MainGame.Instance.curstage is TownStage && Open<TownWindow>() != null) return;
        Assert.True(Until(() => Open<LoginWindow>() != null), "login window");
        Assert.Equal("ok", Do("click LoginWindow.OnClickGuestLogin"));
        Assert.True(Until(() => PlatformAPI.Instance.hasServerList()), "server list");
        Assert.Equal("ok", Do("click LoginWindow.OnClickCurrentServer"));
        Assert.Equal("ok", Do("click LoginWindow/mSVServer/itemPrefab0.OnClickSelect"));
        PlatformAPI.Instance.currentServer.setSuggestIp("127.0.0.1", Port);   // the stand-in listens on a free port
        Assert.Equal("ok", Do("click LoginWindow.OnClickStartGame"));
        Assert.True(Until(() => Open<CreateRoleWindow>() != null), "create role window");
        Assert.Equal("ok", Do("type CreateRoleWindow.mInputUser Hero"));
        Assert.Equal("ok", Do("click CreateRoleWindow.OnClickCreateRole"));
        Assert.True(Until(() => MainGame.Instance.curstage is TownStage && Open<TownWindow>() != null), "town");
    }
}
