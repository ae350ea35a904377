// Stands in for Unity's serializer: finds game types by simple name and fills serialized fields from plain JSON data files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialized
    {
        static readonly Dictionary<string, Type> found = new Dictionary<string, Type>();
        static readonly Dictionary<string, int> missedAt = new Dictionary<string, int>();
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        static bool IsFrameworkAssembly(Assembly a)
        {
            string n = a.GetName().Name ?? "";
            return n.StartsWith("System", StringComparison.Ordinal) || n.StartsWith("Microsoft", StringComparison.Ordinal)
                || n == "mscorlib" || n == "netstandard" || n.StartsWith("xunit", StringComparison.Ordinal);
        }

        /// <summary>A loaded, concrete, non-generic type with this simple name deriving from baseType (null when none).</summary>
        internal static Type FindType(string simpleName, Type baseType)
        {
            if (string.IsNullOrEmpty(simpleName)) return null;
            string key = baseType.FullName + ":" + simpleName;
            Type t;
            if (found.TryGetValue(key, out t)) return t;
            Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
            int missed;
            if (missedAt.TryGetValue(key, out missed) && missed == asms.Length) return null;
            foreach (Assembly a in asms)
            {
                if (IsFrameworkAssembly(a) || a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type c in types)
                {
                    if (c == null || c.Name != simpleName || c.IsAbstract || c.ContainsGenericParameters) continue;
                    if (!baseType.IsAssignableFrom(c)) continue;
                    if (t == null || t.Assembly == typeof(Serialized).Assembly) t = c; // prefer the game's own type
                }
            }
            if (t != null) found[key] = t; else missedAt[key] = asms.Length;
            return t;
        }

        /// <summary>A concrete type assignable to t: t itself, or its first concrete subclass by name.</summary>
        internal static Type Concrete(Type t)
        {
            if (!t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters) return t;
            string key = "concrete:" + t.AssemblyQualifiedName;
            Type r;
            if (found.TryGetValue(key, out r)) return r;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (IsFrameworkAssembly(a) || a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type c in types)
                    if (c != null && !c.IsAbstract && !c.ContainsGenericParameters && t.IsAssignableFrom(c)
                        && (r == null || string.CompareOrdinal(c.Name, r.Name) < 0)) r = c;
            }
            found[key] = r;
            return r;
        }

        /// <summary>The fields Unity would serialize: public (non-readonly, non-static, not [NonSerialized]) or [SerializeField],
        /// declared by the type and its bases below the engine's own object classes.</summary>
        internal static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> list;
            if (fieldCache.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !(t.Assembly == typeof(Serialized).Assembly && typeof(Object).IsAssignableFrom(t)); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // This skips every compiler-generated field. So an auto-property backing field
                    // marked [field: SerializeField], which Unity does serialize, is never filled
                    // here.
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) continue;
                    if (f.IsPublic || HasSerializeField(f)) list.Add(f);
                }
            fieldCache[type] = list;
            return list;
        }

        static bool HasSerializeField(FieldInfo f)
        {
            foreach (object a in f.GetCustomAttributes(true))
            {
                string n = a.GetType().Name;
                if (n == "SerializeField" || n == "SerializeFieldAttribute") return true;
            }
            return false;
        }

        /// <summary>Reads a JSON file (null when missing or unreadable).</summary>
        internal static JsonDocument ReadJson(string path)
        {
            if (path == null || !File.Exists(path)) return null;
            try
            {
                // Unity's own serializer reads YAML or binary asset files. This stub reads JSON
                // instead and tolerates comments and trailing commas in it.
                return JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (Exception e)
            {
                Console.WriteLine("[assets] bad JSON " + path + ": " + e.Message);
                return null;
            }
        }

        /// <summary>The class a data file names with a top-level "$type" key, if any.</summary>
        internal static string DeclaredType(JsonDocument doc)
        {
            JsonElement t;
            if (doc != null && doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("$type", out t) && t.ValueKind == JsonValueKind.String)
                return t.GetString();
            return null;
        }

        /// <summary>Sets obj's serialized fields from the JSON object's properties of the same name; others keep their values.</summary>
        internal static void Fill(object obj, JsonElement json)
        {
            if (obj == null || json.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                JsonElement v;
                object cur = f.GetValue(obj);
                if (!json.TryGetProperty(f.Name, out v))
                {
                    // as Unity deserializes: a serialized string, list or array is never null
                    if (cur == null && f.FieldType == typeof(string)) f.SetValue(obj, "");
                    else if (cur == null && f.FieldType.IsArray) f.SetValue(obj, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (cur == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(f.FieldType));
                    continue;
                }
                bool ok;
                object val = Convert(v, f.FieldType, cur, out ok);
                if (ok) f.SetValue(obj, val);
            }
        }

        static object Convert(JsonElement v, Type t, object cur, out bool ok)
        {
            ok = true;
            try
            {
                if (t == typeof(string))
                    return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? "" : v.GetRawText();
                if (t == typeof(bool))
                {
                    if (v.ValueKind == JsonValueKind.True) return true;
                    if (v.ValueKind == JsonValueKind.False) return false;
                    if (v.ValueKind == JsonValueKind.Number) return v.GetDouble() != 0;
                    string bs = v.ValueKind == JsonValueKind.String ? v.GetString().Trim() : "";
                    return bs == "1" || bs.Equals("true", StringComparison.OrdinalIgnoreCase);
                }
                if (t.IsEnum)
                {
                    if (v.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, v.GetInt64());
                    return Enum.Parse(t, v.GetString(), true);
                }
                if (t.IsPrimitive || t == typeof(decimal))
                {
                    if (t == typeof(char)) { string s = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText(); return s.Length > 0 ? s[0] : '\0'; }
                    string text = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
                    if (v.ValueKind == JsonValueKind.True) text = "1";
                    if (v.ValueKind == JsonValueKind.False || v.ValueKind == JsonValueKind.Null || text.Trim().Length == 0) text = "0";
                    if (t == typeof(float)) return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                    if (t == typeof(double)) return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                    if (t == typeof(decimal)) return decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                    decimal d = decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                    return System.Convert.ChangeType(decimal.Truncate(d), t, CultureInfo.InvariantCulture);
                }
                // Unity serializes references to UnityEngine.Object fields and restores them on
                // load. This stub reports failure instead, so such a field keeps whatever value it
                // already had.
                if (typeof(Object).IsAssignableFrom(t)) { ok = false; return null; } // asset references are not data
                if (t.IsArray)
                {
                    Type et = t.GetElementType();
                    if (v.ValueKind != JsonValueKind.Array) return Array.CreateInstance(et, 0);
                    Array arr = Array.CreateInstance(et, v.GetArrayLength());
                    int i = 0;
                    foreach (JsonElement e in v.EnumerateArray()) { bool eok; object x = Convert(e, et, null, out eok); if (eok) arr.SetValue(x, i); i++; }
                    return arr;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type et = t.GetGenericArguments()[0];
                    IList list = (IList)Activator.CreateInstance(t);
                    if (v.ValueKind == JsonValueKind.Array)
                        foreach (JsonElement e in v.EnumerateArray()) { bool eok; object x = Convert(e, et, null, out eok); list.Add(eok ? x : Default(et)); }
                    return list;
                }
                // There is no [Serializable] check, so any concrete class or struct is filled from
                // nested JSON. Unity serializes a custom class or struct field only when its type
                // carries [Serializable].
                if ((t.IsClass || (t.IsValueType && !t.IsPrimitive)) && !typeof(IDictionary).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                {
                    // A JSON null leaves a class field null when it was already null. Unity
                    // instead always gives a serialized [Serializable] class field a fresh
                    // instance.
                    if (v.ValueKind == JsonValueKind.Null) { ok = t.IsValueType == false && cur == null; return cur; }
                    object o = cur != null && t.IsClass ? cur : New(t);
                    Fill(o, v);
                    return o;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[assets] cannot read " + v.GetRawText() + " as " + t.Name + ": " + e.Message);
            }
            ok = false;
            return null;
        }

        static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

        internal static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }
    }
}
