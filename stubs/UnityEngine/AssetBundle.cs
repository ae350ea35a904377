// Stands in for UnityEngine.AssetBundle (Unity 4 API): X.unity3d's main asset is read from X.json beside it,
// its named assets from the folder X/ (X/<name>.json, .txt, .bytes); everything else is a blank stand-in.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly string basePath;   // local path of the bundle without ".unity3d"
        readonly string folders;    // folders of the bundle's path, for the kind of blank assets
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        Object mMain;
        bool mainMade, unloaded;

        internal AssetBundle(string basePath, string folders)
        {
            this.basePath = basePath;
            this.folders = folders ?? "";
            name = Path.GetFileName(basePath);
        }

        /// <summary>The game type named like the bundle filled from its json (or empty); else a blank stand-in.</summary>
        public Object mainAsset
        {
            get
            {
                if (unloaded) return null;
                if (!mainMade)
                {
                    mainMade = true;
                    mMain = AssetStore.DataAsset(basePath + ".json", name, name);
                    if (mMain == null && File.Exists(basePath + ".json")) mMain = AssetStore.FromFiles(basePath, name, typeof(Object));
                    if (mMain == null) mMain = AssetStore.Blank(name, null, folders);
                }
                return mMain;
            }
        }

        public Object Load(string name) { return Load(name, typeof(Object)); }

        public Object Load(string name, Type type)
        {
            if (unloaded || name == null) return null;
            if (type == null) type = typeof(Object);
            string key = name + "|" + type.FullName;
            Object o;
            if (loaded.TryGetValue(key, out o) && o != null) return o;
            o = AssetStore.FromFiles(basePath + "/" + name, name, type);
            if (o == null && name == this.name && type.IsInstanceOfType(mainAsset)) o = mainAsset;
            if (o == null) o = AssetStore.Blank(name, type, folders);
            loaded[key] = o;
            return o;
        }

        public T Load<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }

        public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(Load(name, type)); }

        public Object[] LoadAll() { return LoadAll(typeof(Object)); }

        /// <summary>The data main asset and every asset of the bundle's folder, of the given type.</summary>
        public Object[] LoadAll(Type type)
        {
            var r = new List<Object>();
            if (unloaded) return r.ToArray();
            if (File.Exists(basePath + ".json") && type.IsInstanceOfType(mainAsset)) r.Add(mainAsset);
            if (Directory.Exists(basePath))
            {
                var names = new SortedSet<string>(StringComparer.Ordinal);
                foreach (string f in Directory.GetFiles(basePath))
                {
                    string ext = Path.GetExtension(f);
                    if (ext == ".json" || ext == ".txt" || ext == ".bytes") names.Add(Path.GetFileNameWithoutExtension(f));
                }
                foreach (string n in names)
                {
                    Object o = AssetStore.FromFiles(basePath + "/" + n, n, type);
                    if (o != null) { loaded[n + "|" + type.FullName] = o; r.Add(o); }
                }
            }
            return r.ToArray();
        }

        /// <summary>Frees the bundle; with true, the assets loaded from it are destroyed as well.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in loaded.Values) if (o != null && !(o is GameObject)) Destroy(o);
                if (mMain != null && !(mMain is GameObject)) Destroy(mMain);
            }
            loaded.Clear();
            unloaded = true;
        }
    }
}
