// Stands in for UnityEngine.PlayerPrefs: typed key/value settings kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedFrom;

        static PlayerPrefs() { EngineLoop.resetting += () => loadedFrom = null; }

        /// <summary>
        /// Unity keeps PlayerPrefs in a platform store, such as the registry on Windows or a plist
        /// on macOS, not in a file under persistentDataPath.
        /// </summary>
        static string FilePath { get { return Application.persistentDataPath + "/PlayerPrefs.txt"; } }

        /// <summary>The store of the current persistentDataPath (reloaded when that path changes).</summary>
        static Dictionary<string, object> Store
        {
            get
            {
                string path = FilePath;
                if (path != loadedFrom)
                {
                    values.Clear();
                    loadedFrom = path;
                    if (File.Exists(path))
                        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length != 3) continue;
                            string key = Unescape(p[1]), v = Unescape(p[2]);
                            if (p[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                            else if (p[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                            else values[key] = v;
                        }
                }
                return values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static void Set(string key, object value)
        {
            Store[key ?? ""] = value;
            // Each set rewrites the whole file at once; Unity keeps changes in memory and writes
            // them only on Save or when the application quits.
            Save();
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return key != null && Store.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        public static bool HasKey(string key) { return key != null && Store.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (key != null && Store.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Store.Clear();
            Save();
        }

        /// <summary>Writes the store to its file (every change is saved at once as well).</summary>
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Store)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }
    }
}
