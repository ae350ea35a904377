// Stand-in for the Unity player (the host program): creates the start scene's root object, runs frames at
// 35 a second through the engine stand-in, prints the game's log and turns typed lines into button presses.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Player
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameClient");
        Directory.CreateDirectory(Application.persistentDataPath);
        Boot();

        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Enqueue(l); lines.Enqueue("quit"); })
            { IsBackground = true }.Start();
        Stopwatch clock = Stopwatch.StartNew();
        long frame = 0;
        while (true)
        {
            string line;
            while (lines.TryDequeue(out line))
            {
                if (line.Trim() == "quit") return;
                try { Console.WriteLine(Commands.Run(line)); }
                catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
            }
            if (Commands.paused)
            {
                // in the background the application runs no frames; the pacing starts afresh on its return
                Thread.Sleep(1000 / MainGame.FrameRate);
                clock.Restart();
                frame = 0;
                continue;
            }
            EngineLoop.RunFrame();
            frame++;
            long wait = frame * 1000 / MainGame.FrameRate - clock.ElapsedMilliseconds;
            if (wait > 0) Thread.Sleep((int)wait);
        }
    }

    /// <summary>What the scenes hold, as far as the game's scripts need it: the start scene's root object with MainGame,
    /// PlatformAPI and AssetLoader; each game scene's main camera; and the additive scene "UIPrefab", whose object
    /// lists the UI prefabs: with no art, a blank prefab for each of the game's scripts (each carries the script named
    /// like it) and for each UI effect. Everything else in a scene comes as blank placeholders.</summary>
    public static GameObject Boot()
    {
        Application.levelLoaded += scene =>
        {
            if (scene != "UIPrefab")
            {
                // every game scene holds its main camera, which the stages drive (FollowCamera, camera animations)
                if (scene != "Empty")
                    new GameObject("Main Camera", typeof(Camera), typeof(Animator), typeof(FollowCamera)).tag = "MainCamera";
                return;
            }
            GameObject holder = new GameObject("UIPrefab");
            holder.SetActive(false);
            PreLoadObj list = holder.AddComponent<PreLoadObj>();
            foreach (Type t in typeof(MainGame).Assembly.GetTypes())
                if (t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract && !t.IsGenericType)
                {
                    try { list.loadObj.Add(Resources.Load<GameObject>("UIPrefab/" + t.Name)); }
                    catch (Exception) { }   // a script that only lives on scene objects (its fields need the running game)
                }
            foreach (string effect in Enum.GetNames(typeof(UIeffectType)))
                list.loadObj.Add(Resources.Load<GameObject>("UIPrefab/" + effect));
            list.loadObj.Add(Resources.Load<GameObject>("UIPrefab/UIEffectAtlas"));   // the UI atlas the combat stage preloads
            // prefabs that are not named after a script (Assets/PrefabWiring.json's keys without a path)
            string wiring = Path.Combine(Application.dataPath, "PrefabWiring.json");
            if (File.Exists(wiring))
                foreach (string name in System.Text.Json.JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, string>>(File.ReadAllText(wiring)).Keys)
                    if (name.IndexOf('/') < 0) list.loadObj.Add(Resources.Load<GameObject>("UIPrefab/" + name));
            holder.SetActive(true);
        };
        GameObject root = new GameObject("MainGame");
        root.AddComponent<MainGame>();
        root.AddComponent<PlatformAPI>();
        root.AddComponent<AssetLoader>();
        return root;
    }
}

/// <summary>What a user does with the open windows: click a button, type into an input, read the labels.</summary>
public static class Commands
{
    /// <summary>Whether the application is in the background (pause), where the host runs no frames till resume.</summary>
    public static bool paused;

    public static string Run(string line)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 1 && (parts[0] == "pause" || parts[0] == "resume"))
        {
            // the host's part: the phone sends the application to the background and brings it back
            paused = parts[0] == "pause";
            EngineLoop.ApplicationPause(paused);
            return "ok";
        }
        if (parts.Length < 2) return "usage: click W[/child/path].Method [args] | type W[/child/path].field text | scroll W/list steps | show W | press x y frames | pause | resume | quit";
        if (parts[0] == "press") return Press(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        string verb = parts[0], target = parts[1], rest = parts.Length > 2 ? parts[2] : "";
        string wndName = target.Split('.')[0].Split('/')[0];
        UIManager ui = UIManager.TryGetInstance();
        MyWindow wnd = ui == null ? null : ui.FindWindow(wndName);
        if (wnd == null || !wnd.hasOpen) return wndName + " is not open";
        switch (verb)
        {
            case "click": return Click(wnd, target.Substring(wndName.Length + 1), rest);
            case "scroll":
                // the mouse wheel over a list: its scroll view moves by that many wheel steps (negative: further down)
                Transform list = Child(wnd.transform, target.Substring(wndName.Length + 1));
                if (list == null) return "no " + target.Substring(wndName.Length + 1) + " in " + wnd.name;
                Component view = list.GetComponents<MonoBehaviour>().FirstOrDefault(c => Methods(c, "Scroll").Any());
                if (view == null) return "no scroll view on " + list.name;
                Methods(view, "Scroll").First().Invoke(view, new object[] { float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture) });
                return "ok";
            case "type":
                // "field" is the window's; "child/path.field" is an input of a component inside it (a page's, say)
                string member = target.Substring(wndName.Length + 1);
                object owner = wnd;
                int dot = member.LastIndexOf('.');
                if (dot >= 0)
                {
                    Transform child = Child(wnd.transform, member.Substring(0, dot));
                    if (child == null) return "no " + member.Substring(0, dot) + " in " + wnd.name;
                    member = member.Substring(dot + 1);
                    owner = child.GetComponents<MonoBehaviour>().FirstOrDefault(c => Field(c.GetType(), member, false) != null);
                    if (owner == null) return "no " + member + " on " + child.name;
                }
                object field = Field(owner.GetType(), member).GetValue(owner);
                // a slider's text is its value from 0 to 1, set as a drag of its thumb sets it (its onChange runs)
                if (field is UISlider) ((UISlider)field).value = float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture);
                else ((UIInput)field).value = rest;
                return "ok";
            case "show":
                return string.Join("\n", wnd.GetComponentsInChildren<UILabel>(true)
                    .Where(l => !string.IsNullOrEmpty(l.text)).Select(l => l.name + ": " + l.text));
        }
        return "unknown command " + verb;
    }

    /// <summary>A finger (the mouse button) held on the screen point x y (pixels from the bottom left) for that many frames.</summary>
    static string Press(string[] parts)
    {
        if (parts.Length < 3) return "usage: press x y [frames]";
        System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
        Input.PressMouse(new Vector3(float.Parse(parts[1], inv), float.Parse(parts[2], inv), 0f), parts.Length > 3 ? int.Parse(parts[3]) : 1);
        return "ok";
    }

    static FieldInfo Field(Type t, string name, bool required = true)
    {
        for (; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return f;
        }
        if (!required) return null;
        throw new ArgumentException("no field " + name);
    }

    /// <summary>The child at path, among the shown children that exist (a user can't press what is not on the screen); a
    /// segment "name[n]" is the n-th (from 0) of the children of that name, as when a list holds several clones of one prefab.</summary>
    static Transform Child(Transform parent, string path)
    {
        Transform t = parent;
        foreach (string seg in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int open = seg.LastIndexOf('['), n = 0;
            string name = seg;
            if (open >= 0 && seg.EndsWith("]"))
            {
                name = seg.Substring(0, open);
                n = int.Parse(seg.Substring(open + 1, seg.Length - open - 2));
            }
            Transform found = null;
            foreach (Transform c in t) if (c.name == name && n-- == 0) { found = c; break; }
            t = found;
            if (t == null || !t.gameObject.activeSelf) return null;
        }
        return t;
    }

    /// <summary>"Method" is the window's; "child/path.Method" is a button's inside it (an item of a list, say), found on
    /// whichever of that child's components has the method, else on the nearest parent's that has it (the handler the
    /// button is wired to). As NGUI's UICamera does, the pressed object (that child, else a child named in the
    /// arguments, else the window) is first told to UICamera.onClick, then the method runs.</summary>
    static string Click(MyWindow wnd, string method, string rest)
    {
        Component target = wnd;
        GameObject pressed = wnd.gameObject;
        int dot = method.LastIndexOf('.');
        if (dot >= 0)
        {
            Transform child = Child(wnd.transform, method.Substring(0, dot));
            if (child == null || Closed(child)) return "no " + method.Substring(0, dot) + " in " + wnd.name;
            method = method.Substring(dot + 1);
            pressed = child.gameObject;
            for (target = null; child != null && target == null; child = child.parent)
                target = child.GetComponents<MonoBehaviour>().FirstOrDefault(c => Methods(c, method).Any());
            if (target == null) return "no " + method + " on " + pressed.name;
        }
        string[] args = rest.Length == 0 ? new string[0] : rest.Split(' ');
        MethodInfo m = Methods(target, method).FirstOrDefault(x => x.GetParameters().Length == args.Length)
            ?? Methods(target, method).FirstOrDefault();
        if (m == null) return "no " + method + " on " + wnd.name;
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            values[i] = i < args.Length ? Arg(wnd, ps[i].ParameterType, args[i]) : null;
            if (values[i] == Missing) return "no " + args[i] + " in " + wnd.name;
        }
        if (dot < 0)
            pressed = values.Select(v => v is GameObject ? (GameObject)v : v is Component ? ((Component)v).gameObject : null)
                .FirstOrDefault(g => g != null) ?? pressed;
        if (UICamera.onClick != null) UICamera.onClick(pressed);
        m.Invoke(target, values);
        return "ok";
    }

    /// <summary>Whether the object's box collider is off (a greyed button, GameUtils.SetGreyBtn): NGUI's UICamera hits
    /// no such object, so a user can't press it any more than a hidden one; nor one whose UIButton is off (its press
    /// runs nothing).</summary>
    static bool Closed(Transform t)
    {
        return t.GetComponents<BoxCollider>().Any(c => !c.enabled) || t.GetComponents<UIButton>().Any(b => !b.isEnabled);
    }

    static System.Collections.Generic.IEnumerable<MethodInfo> Methods(Component c, string name)
    {
        return c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(x => x.Name == name);
    }

    static readonly object Missing = new object();

    /// <summary>A GameObject or widget argument names the child that was pressed (Missing when there is none); other
    /// arguments are plain values.</summary>
    static object Arg(MyWindow wnd, Type type, string text)
    {
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            Transform t = Child(wnd.transform, text) ?? wnd.GetComponentsInChildren<Transform>().FirstOrDefault(x => x.name == text);
            if (t == null || Closed(t)) return Missing;
            return type == typeof(GameObject) ? (object)t.gameObject : t.GetComponent(type);
        }
        if (type.IsEnum) return Enum.Parse(type, text, true);
        return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }
}
