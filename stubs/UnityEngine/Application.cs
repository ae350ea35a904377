// Stands in for UnityEngine.Application (Unity 4 API): data paths, frame rate, scene loading, URLs, quit.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string mDataPath;
        static string mPersistentDataPath;

        /// <summary>The Assets/ folder: env GAME_ASSETS, else the first folder above the program holding Assets/StreamingAssets.</summary>
        public static string dataPath
        {
            get
            {
                if (mDataPath == null) mDataPath = FindDataPath();
                return mDataPath;
            }
            set { mDataPath = value == null ? null : value.Replace('\\', '/').TrimEnd('/'); scenesInBuild.Clear(); }
        }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        /// <summary>Where saved data lives (PlayerPrefs, logs); the host and the tests set it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (mPersistentDataPath == null)
                    persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent");
                return mPersistentDataPath;
            }
            set
            {
                mPersistentDataPath = value == null ? null : value.Replace('\\', '/').TrimEnd('/');
                if (mPersistentDataPath != null) Directory.CreateDirectory(mPersistentDataPath);
            }
        }

        /// <summary>Frames per second asked for; the frame loop uses 30 when this is 0 or less.</summary>
        public static int targetFrameRate { get; set; } = -1;

        public static bool isPlaying { get { return true; } }

        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>Name of the last scene loaded with LoadLevelAsync.</summary>
        public static string loadedLevelName { get; private set; } = "";

        /// <summary>Stand-in addition: raised with the scene's name when LoadLevelAsync/LoadLevelAdditiveAsync starts, so the
        /// host can create content the scene file would hold (it exists when the operation is done).</summary>
        public static event Action<string> levelLoaded;

        /// <summary>Stand-in addition: set by Quit so the host can stop its frame loop.</summary>
        public static bool quitRequested;

        /// <summary>Stand-in addition: the last URL passed to OpenURL.</summary>
        public static string lastOpenedURL;

        static Application()
        {
            EngineLoop.resetting += () => { loadedLevelName = ""; quitRequested = false; lastOpenedURL = null; targetFrameRate = -1; };
        }

        static string FindDataPath()
        {
            string env = Environment.GetEnvironmentVariable("GAME_ASSETS");
            if (!string.IsNullOrEmpty(env)) return env.Replace('\\', '/').TrimEnd('/');
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string assets = Path.Combine(d.FullName, "Assets");
                    if (Directory.Exists(Path.Combine(assets, "StreamingAssets"))) return assets.Replace('\\', '/');
                }
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/');
        }

        static readonly Dictionary<string, bool> scenesInBuild = new Dictionary<string, bool>();

        /// <summary>A scene is in the build when a scene file &lt;name&gt;.unity exists under Assets/ (else it comes from a bundle).</summary>
        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            bool r;
            if (string.IsNullOrEmpty(levelName)) return false;
            if (!scenesInBuild.TryGetValue(levelName, out r))
            {
                r = Directory.Exists(dataPath) && Directory.GetFiles(dataPath, levelName + ".unity", SearchOption.AllDirectories).Length > 0;
                scenesInBuild[levelName] = r;
            }
            return r;
        }

        /// <summary>Unloads the current scene (every live root not kept by DontDestroyOnLoad, destroyed at the end of this
        /// frame) and makes levelName current; the new scene's content then comes as placeholders on demand.</summary>
        static void SwitchScene(string levelName)
        {
            foreach (GameObject go in new List<GameObject>(GameObject.live))
                if (go != null && go.transform.parent == null && !go.keepOnLoad) Object.Destroy(go);
            loadedLevelName = levelName;
            Debug.Log("[scene] loaded " + levelName);
        }

        /// <summary>Done on the next frame.</summary>
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            SwitchScene(levelName);
            RaiseLoaded(levelName);
            return new AsyncOperation();
        }

        /// <summary>Adds a scene's content to the current one: nothing is unloaded. Done on the next frame.</summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            Debug.Log("[scene] added " + levelName);
            RaiseLoaded(levelName);
            return new AsyncOperation();
        }

        static void RaiseLoaded(string levelName)
        {
            Action<string> h = levelLoaded;
            if (h != null) h(levelName);
            SceneLayout.Apply(levelName);
        }

        public static void CaptureScreenshot(string filename)
        {
            Debug.Log("[screen] screenshot " + filename + " (nothing rendered)");
        }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("[url] open " + url);
        }

        public static void Quit()
        {
            quitRequested = true;
            Debug.Log("[app] quit requested");
        }

        public static bool HasUserAuthorization(UserAuthorization mode) { return true; }

        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation(); }
    }
}
