using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DraviLix;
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
        PlayerPrefs.SetInt("GameProclamationFristOpen", 1);   // a device the game started on before: the day's board opens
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
        LogIn();
        Assert.True(Until(() => Open<CreateRoleWindow>() != null), "create role window");
        Assert.Equal("ok", Do("type CreateRoleWindow.mInputUser Hero"));
        Assert.Equal("ok", Do("click CreateRoleWindow.OnClickCreateRole"));
        Assert.True(Until(() => MainGame.Instance.curstage is TownStage && Open<TownWindow>() != null), "town");
        // A new role's daily sign-in and the day's proclamation board open by themselves: closed for now (the gift menu
        // and the role window open them again).
        Assert.True(Until(() => Open<SignWindow>() != null && Open<GameProclamationWindow>() != null), "sign-in and board");
        Assert.Equal("ok", Do("click GameProclamationWindow.OnClickClose"));
        Assert.Equal("ok", Do("click SignWindow.OnClickClose"));
        Assert.True(Until(() => Open<SignWindow>() == null && Open<EasyBuyWindow>() == null && Open<GameProclamationWindow>() == null), "closed");
    }

    /// <summary>From the login window: the guest login and the local server picked from the list.</summary>
    public static void LogIn()
    {
        Assert.True(Until(() => Open<LoginWindow>() != null), "login window");
        Assert.Equal("ok", Do("click LoginWindow.OnClickGuestLogin"));
        Assert.True(Until(() => PlatformAPI.Instance.hasServerList()), "server list");
        Assert.Equal("ok", Do("click LoginWindow.OnClickCurrentServer"));
        Assert.Equal("ok", Do("click LoginWindow/mSVServer/itemPrefab0.OnClickSelect"));
        PlatformAPI.Instance.currentServer.setSuggestIp("127.0.0.1", Port);   // the stand-in listens on a free port
        Assert.Equal("ok", Do("click LoginWindow.OnClickStartGame"));
    }

    /// <summary>The settings' switch account, confirmed, and the guest login again into the town (the role exists).</summary>
    public static void LogInAgain()
    {
        SwitchAccount();
        Assert.True(Until(() => MainGame.Instance.curstage is TownStage && Open<TownWindow>() != null && NetworkManager.Instance.Connected), "town");
        Leave<RoleInformationWindow>();
    }

    /// <summary>The settings' switch account, confirmed, and the guest login again.</summary>
    public static void SwitchAccount()
    {
        Assert.Equal("ok", Do("click TownWindow.OnClickShe"));
        Assert.True(Until(() => Open<RoleInformationWindow>() != null), "settings");
        Assert.Equal("ok", Do("click RoleInformationWindow.OnClickSwitchAccount"));
        Confirm();
        LogIn();
    }

    /// <summary>The activity list's row of that activity (the town's activity button), pressed.</summary>
    public static void Activity(LivenessActivityType type)
    {
        Assert.Equal("ok", Do("click TownWindow/left/fun/MasterFunUI(Clone).OnClickActivity"));
        Assert.True(Until(() => Open<ActivityWindow>() != null), "activity window");
        string row = Row<ActivityUI>(Open<ActivityWindow>(), d => ((ActivityInfo)d).GetActivityType == type);
        Assert.True(row != null, "activity row " + type);
        Assert.Equal("ok", Do("click ActivityWindow/" + row + ".OnClickBtn"));
    }

    /// <summary>Waits for the answer to the next heartbeat: the server has then handled every request this client sent
    /// before it (another player's requests come on another connection, in no set order with these).</summary>
    public static void Handled()
    {
        ulong beat = NetworkManager.Instance.sendHeartIndex;
        Assert.True(Until(() => NetworkManager.Instance.ackHeartIndex > beat), "requests handled");
    }

    /// <summary>The count of that item in the bag.</summary>
    public static int Count(int configId) { return BagManager.Instance.GetItemCountByConfigID(configId, Place.BAG); }

    /// <summary>The master's fighter id in a battle.</summary>
    public static long MasterId { get { return MyTeamInfo.Instance.id * 1000; } }

    /// <summary>A battle waits for a command of the user's.</summary>
    public static bool AskedForCommand() { return CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null; }

    /// <summary>The battle's auto fight, then back in the town once it is over.</summary>
    public static void AutoToTown()
    {
        Assert.Equal("ok", Do("click CombatWindow.OnClickAoto"));
        BackInTown();
    }

    public static void BackInTown()
    {
        Assert.True(Until(() => MainGame.Instance.curstage is TownStage && Open<TownWindow>() != null, 40000), "back in town");
    }

    /// <summary>In the town stage on that map, with the master and the town window there.</summary>
    public static bool OnMap(int level)
    {
        return MainGame.Instance.curstage is TownStage && MainGame.Instance.GetCurLevelInfo().levelID == level
            && MasterBehaviour.Instance != null && Open<TownWindow>() != null;
    }

    public static NpcInfo Npc(int id)
    {
        Assert.True(Until(() => NpcManager.Instance.FindNpcInfoByConfigID(id) != null), "npc " + id);
        return NpcManager.Instance.FindNpcInfoByConfigID(id);
    }

    /// <summary>The user's road to an NPC of this city: the town's map button, then the city map's NPC search; the master
    /// walks there, and what the NPC does on arrival follows.</summary>
    public static void WalkToNpc(int npcId)
    {
        Assert.Equal("ok", Do("click TownWindow.OnClickBigMap"));
        SearchNpc(npcId);
    }

    /// <summary>The open city map's NPC search (the plain NPCs, then the functional ones), the NPC's row: the master walks
    /// there.</summary>
    public static void SearchNpc(int npcId)
    {
        Assert.True(Until(() => Open<CityMapWindow>() != null), "city map");
        string row = null;
        foreach (string search in new[] { "OnClickNpcSearch", "OnClickFuncNpcSearch" })
        {
            Assert.Equal("ok", Do("click CityMapWindow." + search));
            Assert.True(Until(() => Open<CityMapPopMenuWindow>() != null), "npc search");
            row = Row<CityMapNpcSelectItemUI>(Open<CityMapPopMenuWindow>(), d => ((NpcInfo)((SimpleSelectInfo)d).param).configID == npcId);
            if (row != null) break;
            Assert.Equal("ok", Do("click CityMapPopMenuWindow.OnClickClose"));
        }
        Assert.True(row != null, "npc " + npcId + " on the city map");
        Assert.Equal("ok", Do("click CityMapPopMenuWindow/" + row + ".OnClickSelect"));
    }

    /// <summary>A field of the object, public or not (what the window shows but keeps to itself).</summary>
    public static T Get<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(o);
    }

    /// <summary>Walks to the NPC, whose function window opens on arrival.</summary>
    public static NpcFunWindow ToNpc(int npcId)
    {
        WalkToNpc(npcId);
        Assert.True(Until(() => Open<NpcFunWindow>() != null && Get<NpcInfo>(Open<NpcFunWindow>(), "mNpcInfo").configID == npcId), "at npc " + npcId);
        return Open<NpcFunWindow>();
    }

    /// <summary>Walks to the NPC and presses its function of that type in its function window.</summary>
    public static void ChooseNpcFun(NpcInfo npc, NpcFunType type)
    {
        string row = Row<NpcFunUI>(ToNpc(npc.configID), d => ((NpcFunInfo)d).funType == type);
        Assert.True(row != null, "npc " + npc.configID + " offers " + type);
        Assert.Equal("ok", Do("click NpcFunWindow/" + row + ".OnClickFun"));
    }

    /// <summary>The path (from the window) of the list row of type T whose data fits, or null; a row further down the
    /// list is brought into view with the mouse wheel, as the user scrolls to it.</summary>
    public static string Row<T>(MyWindow wnd, Func<object, bool> fits) where T : BetterScrollObject
    {
        for (int step = 0; ; step++)
        {
            T cell = wnd.GetComponentsInChildren<T>().FirstOrDefault(c => c.Data != null && fits(c.Data));
            if (cell != null) return PathIn(wnd, cell.transform);
            BetterScrollView list = wnd.GetComponentsInChildren<BetterScrollView>().FirstOrDefault(v => v.GetComponentsInChildren<T>().Length > 0);
            if (list == null || step == 20) return null;
            Assert.Equal("ok", Do("scroll " + wnd.GetType().Name + "/" + PathIn(wnd, list.transform) + " -1"));
            Frames(2);
        }
    }

    /// <summary>The path (from the window) of a child; a name shared by siblings gets its index, "name[n]".</summary>
    public static string PathIn(MyWindow _wnd, Component _c)
    {
        string path = null;
        for (Transform t = _c.transform; t != _wnd.transform; t = t.parent)
        {
            int n = 0, same = 0;
            foreach (Transform s in t.parent)
                if (s.name == t.name) { if (s == t) n = same; same++; }
            string seg = same > 1 ? t.name + "[" + n + "]" : t.name;
            path = path == null ? seg : seg + "/" + path;
        }
        return path;
    }

    public static TaskInfo TaskOfType(int type)
    {
        return TaskManager.Instance.GetTaskList().Find(t => t.taskType == type);
    }

    /// <summary>Presses OK on the confirm window once it opens.</summary>
    public static void Confirm()
    {
        Assert.True(Until(() => Open<ComfirmWindow>() != null), "confirm window");
        Assert.Equal("ok", Do("click ComfirmWindow.OnClickOk"));
    }

    /// <summary>Closes that window and the currency bar and notice beside it, and waits till none of them (nor a confirm)
    /// is open.</summary>
    public static void Leave<T>() where T : MyWindow
    {
        if (Open<T>() != null) UIManager.Instance.CloseWindow<T>();
        if (Open<EasyBuyWindow>() != null) UIManager.Instance.CloseWindow<EasyBuyWindow>();
        // The notice toasts close when their tween ends, which the engine stand-in does not play: closed here.
        if (Open<NoticeWindow>() != null) UIManager.Instance.CloseWindow<NoticeWindow>();
        Assert.True(Until(() => Open<T>() == null && Open<ComfirmWindow>() == null && Open<NoticeWindow>() == null),
            "still open: " + string.Join(",", new MyWindow[] { Open<T>(), Open<ComfirmWindow>(), Open<NoticeWindow>() }.Where(w => w != null).Select(w => w.GetType().Name)));
    }

    /// <summary>A team of two: the player invites the mate from the mate's player menu (a chat line's head), and the
    /// mate joins.</summary>
    internal static MultiTeamInfo TeamWith(OtherPlayer mate)
    {
        Soc.PlayerMenu(mate);
        Assert.Equal("ok", Do("click FriendsOperateWindow.OnClickTeam"));
        Soc.Close<ChatWindow>();
        string[] invite = mate.Expect("sTeamInvite");
        mate.net.SendMsgToServer(new TeamInviteJoinReq { playerid = MyTeamInfo.Instance.id, tasktype = int.Parse(invite[3]), levelstr = invite[4], state = 1 });
        return MyTeam(2);
    }

    public static MultiTeamInfo MyTeam(int members)
    {
        MultiTeamInfo team = null;
        // The place in the team comes after the team's list (sUserAttr _teampos): who leads walks by itself.
        Assert.True(Until(() => (team = MultiTeamManager.Instance.GetMyMultiTeamInfo()) != null && team.teamlist.Count == members
            && MyTeamInfo.Instance.teamPos > 0), members + " in my team");
        return team;
    }

    /// <summary>The player's guild "Iron Wolves", created from the chat window's create-guild button when there is none.</summary>
    public static GuildInfo MyGuild()
    {
        if (MyTeamInfo.Instance.guildId != 0)
            return GuildManager.Instance.GetMyGuild();
        Assert.Equal("ok", Do("click ChatSmallWindow.OnClickChat"));
        Assert.True(Until(() => Open<ChatWindow>() != null), "chat window");
        Assert.Equal("ok", Do("click ChatWindow.OnCreateGuild"));
        Assert.True(Until(() => Open<GuildCreateWindow>() != null && Open<ChatWindow>() == null), "guild create window");
        Assert.Equal("ok", Do("type GuildCreateWindow.mInputName Iron Wolves"));
        Assert.Equal("ok", Do("click GuildCreateWindow.OnClickCreate"));
        Assert.True(Until(() => GuildManager.Instance.GetMyGuild() != null && GuildManager.Instance.GetMyGuild().purpose != string.Empty), "guild");
        Assert.Null(Open<GuildCreateWindow>());
        Assert.True(Until(() => TownNoticeManager.Instance.AnnounceListIsEmpty() && Open<AnnouncementWindow>() == null), "its announcement scrolls away");   // the sText came before the purpose
        return GuildManager.Instance.GetMyGuild();
    }
}
