// Stands in for Unity's asset database: data assets from plain files under Assets/, blank stand-ins for missing art.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AssetStore
    {
        /// <summary>A ScriptableObject read from a data file: the class is the file's "$type" or else defaultTypeName;
        /// null when no such class exists. A missing file gives the class's empty instance.</summary>
        internal static ScriptableObject DataAsset(string jsonPath, string defaultTypeName, string assetName)
        {
            using (JsonDocument doc = Serialized.ReadJson(jsonPath))
            {
                Type t = Serialized.FindType(Serialized.DeclaredType(doc) ?? defaultTypeName, typeof(ScriptableObject));
                if (t == null) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(t);
                so.name = assetName;
                if (doc != null) Serialized.Fill(so, doc.RootElement);
                return so;
            }
        }

        /// <summary>A file found under basePath + (.json|.txt|.bytes) as an asset of the wanted type, or null.</summary>
        internal static Object FromFiles(string basePath, string assetName, Type wanted)
        {
            string json = basePath + ".json";
            if (File.Exists(json))
            {
                Object so = DataAsset(json, assetName, assetName);
                if (so == null) so = new TextAsset(assetName, File.ReadAllBytes(json));
                return wanted.IsInstanceOfType(so) ? so : null;
            }
            foreach (string ext in new[] { ".txt", ".bytes" })
                if (File.Exists(basePath + ext))
                    return wanted.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(assetName, File.ReadAllBytes(basePath + ext)) : null;
            return null;
        }

        /// <summary>Stand-in for an asset Assets/ doesn't hold: a blank object of the wanted type named as asked. For an
        /// untyped request, a ScriptableObject class of that name, else the kind the folder names suggest, else a placeholder prefab.</summary>
        internal static Object Blank(string name, Type wanted, string folders)
        {
            if (wanted == null || wanted == typeof(Object) || wanted == typeof(ScriptableObject))
            {
                Type so = Serialized.FindType(name, typeof(ScriptableObject));
                if (so != null) wanted = so;
                else if (wanted == typeof(ScriptableObject)) return null;
                else wanted = KindOfFolder(folders) ?? typeof(GameObject);
            }
            if (wanted == typeof(GameObject)) return Placeholder.Prefab(name);
            if (typeof(Component).IsAssignableFrom(wanted))
                return Placeholder.Prefab(name).GetComponent(wanted) ?? Placeholder.AddBlank(Placeholder.Prefab(name), wanted);
            if (typeof(ScriptableObject).IsAssignableFrom(wanted))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(wanted);
                if (so != null) so.name = name;
                return so;
            }
            if (wanted == typeof(Texture)) wanted = typeof(Texture2D);
            if (wanted == typeof(TextAsset)) return new TextAsset(name, new byte[0]);
            if (wanted.IsAbstract || !typeof(Object).IsAssignableFrom(wanted)) return null;
            var o = (Object)Serialized.New(wanted);
            o.name = name;
            return o;
        }

        /// <summary>The asset kind a folder path suggests (Clip/, CameraAni/ → AnimationClip, Music/ → AudioClip, …), or null.</summary>
        internal static Type KindOfFolder(string folders)
        {
            if (string.IsNullOrEmpty(folders)) return null;
            foreach (string seg in folders.Replace('\\', '/').Split('/'))
            {
                string s = seg.ToLowerInvariant();
                if (s.Length == 0) continue;
                if (s.Contains("clip") || s.Contains("anim") || s.EndsWith("ani")) return typeof(AnimationClip);
                if (s.Contains("music") || s.Contains("sound") || s.Contains("audio") || s.Contains("bgm")) return typeof(AudioClip);
                if (s.Contains("texture")) return typeof(Texture2D);
                if (s.Contains("material")) return typeof(Material);
                if (s.Contains("font")) return typeof(Font);
                if (s.Contains("shader")) return typeof(Shader);
            }
            return null;
        }

        /// <summary>The folders of a path (everything before its last segment).</summary>
        internal static string FolderOf(string path)
        {
            int i = path.Replace('\\', '/').LastIndexOf('/');
            return i < 0 ? "" : path.Substring(0, i);
        }
    }
}
