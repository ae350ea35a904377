// Stands in for UnityEngine.Resources: assets under Assets/Resources/<path>(.json|.txt|.bytes); missing ones load as blank stand-ins.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string Root { get { return Application.dataPath + "/Resources/"; } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>&lt;path&gt;.json naming a ScriptableObject class (its "$type", else the last path segment) gives that object
        /// filled from the file; a .txt/.bytes/other .json gives a TextAsset; nothing there gives a blank stand-in named
        /// after the last segment (a placeholder prefab, or a blank texture, clip, material… of the requested kind).</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            string key = path + "|" + type.FullName;
            Object o;
            if (loaded.TryGetValue(key, out o) && o != null) return o;
            string name = Path.GetFileName(path);
            bool any = File.Exists(Root + path + ".json") || File.Exists(Root + path + ".txt") || File.Exists(Root + path + ".bytes");
            o = any ? AssetStore.FromFiles(Root + path, name, type) : AssetStore.Blank(name, type, AssetStore.FolderOf(path));
            loaded[key] = o;
            return o;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        /// <summary>The data files in the folder Assets/Resources/&lt;path&gt;/, as assets of the given type.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var r = new List<Object>();
            string dir = Root + (path ?? "").Replace('\\', '/').Trim('/');
            if (!Directory.Exists(dir)) return r.ToArray();
            var names = new SortedSet<string>(StringComparer.Ordinal);
            foreach (string f in Directory.GetFiles(dir))
            {
                string ext = Path.GetExtension(f);
                if (ext == ".json" || ext == ".txt" || ext == ".bytes") names.Add(Path.GetFileNameWithoutExtension(f));
            }
            foreach (string n in names)
            {
                Object o = Load((path ?? "").Trim('/') + "/" + n, systemTypeInstance);
                if (o != null) r.Add(o);
            }
            return r.ToArray();
        }

        /// <summary>Nothing is freed: loaded assets stay cached, as assets still referenced do in Unity.</summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
