// Stands in for missing art: blank placeholder prefabs and scene objects whose lookups (Find, GetComponent) hand back blanks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholder
    {
        const int MaxDepth = 4;
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>An asset placeholder prefab named name; it carries the game MonoBehaviour of that name, if there is one
        /// (or the one Assets/PrefabWiring.json names for it).</summary>
        internal static GameObject Prefab(string name)
        {
            name = name ?? "";
            GameObject go;
            if (prefabs.TryGetValue(name, out go) && go != null) return go;
            go = new GameObject(name, false);
            go.isAsset = true;
            go.isPlaceholder = true;
            Type t = Serialized.FindType(name, typeof(MonoBehaviour));
            string carried;
            if (t == null && Wiring().TryGetValue(name, out carried)) t = Serialized.FindType(carried, typeof(MonoBehaviour));
            if (t != null) AddBlank(go, t, 0);
            prefabs[name] = go;
            return go;
        }

        /// <summary>A blank live placeholder standing for scene content ("a/b" gives root a with child b). A path under an
        /// object the program built itself gives null: those lookups stay exact.</summary>
        internal static GameObject SceneObject(string name)
        {
            string path = (name ?? "").Trim('/');
            int slash = path.IndexOf('/');
            string rootName = slash < 0 ? path : path.Substring(0, slash);
            GameObject root = null;
            foreach (GameObject g in GameObject.live.ToArray())
                if (g != null && g.name == rootName && g.transform.parent == null && g.activeInHierarchy && (root == null || g.isPlaceholder)) root = g;
            if (root != null && !root.isPlaceholder) return slash < 0 ? root : null;
            if (root == null)
            {
                root = new GameObject(rootName);
                root.isPlaceholder = true;
            }
            return slash < 0 ? root : Child(root.transform, path.Substring(slash + 1)).gameObject;
        }

        /// <summary>The child at path under parent, making blank placeholder children for the segments that don't exist.</summary>
        internal static Transform Child(Transform parent, string path, bool wired = true)
        {
            Transform t = parent;
            foreach (string seg in (path ?? "").Split('/'))
            {
                if (seg.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children) if (c != null && c.name == seg) { next = c; break; }
                if (next == null)
                {
                    string absent;
                    if (Wiring().TryGetValue(PrefabPath(t) + "/" + seg, out absent) && absent == "-") return null;   // the prefab has no such child
                    var go = new GameObject(seg, false);
                    go.isPlaceholder = true;
                    go.layer = t.gameObject.layer;
                    go.transform.AttachTo(t);
                    go.RefreshLive();
                    next = go.transform;
                    string carried;   // the component a real prefab's child holds there (Assets/PrefabWiring.json)
                    if (wired && Wiring().TryGetValue(PathOf(next), out carried) && !carried.StartsWith("="))
                        AddBlank(go, Serialized.FindType(carried, typeof(MonoBehaviour)), 0);
                }
                t = next;
            }
            return t;
        }

        /// <summary>Adds a blank component of type (or a concrete subclass) to go, its serialized reference fields filled with blank children.</summary>
        internal static Component AddBlank(GameObject go, Type type) { return AddBlank(go, type, 0); }

        static Component AddBlank(GameObject go, Type type, int depth)
        {
            if (go == null || type == null) return null;
            type = Serialized.Concrete(type);
            if (type == null) return null;
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            Component c = go.FindComponent(type);
            if (c != null) return c;
            // Unity sets serialized fields before Awake: build the component as on an asset, then wake it
            bool wasAsset = go.isAsset, live = !go.InAsset;
            if (live) go.isAsset = true;
            c = go.AddComponent(type);
            if (c != null && depth < MaxDepth) FillRefs(c, depth);
            if (live)
            {
                go.isAsset = wasAsset;
                Lifecycle.ActivateTree(go);   // Awake/OnEnable for the new component and the blanks under it
            }
            return c;
        }

        /// <summary>The game's own serialized fields of Component/GameObject types (and arrays/lists of them) get blank
        /// children named after the field, each carrying the field's type (one element for arrays and lists); a font
        /// field gets a blank font; a number or enum field (a plug-in's too) holds the value the wiring gives for it.</summary>
        static void FillRefs(Component c, int depth)
        {
            foreach (FieldInfo f in Serialized.Fields(c.GetType()))
            {
                string asm = f.DeclaringType.Assembly.GetName().Name, set;
                if ((f.FieldType.IsPrimitive || f.FieldType.IsEnum) && Wiring().TryGetValue(PathOf(c.transform) + "/" + f.Name, out set))   // e.g. a slider's steps, a row's attribute
                    f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, set) : Convert.ChangeType(set, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                if (asm == "UnityEngine" || asm == "Plugins") continue;   // engine and plug-in stand-ins set up their own state
                Type ft = f.FieldType;
                object cur = f.GetValue(c);
                if (ft == typeof(Font))
                {
                    if (!(cur is Object) || (Object)cur == null) f.SetValue(c, new Font { name = f.Name });   // missing art: a blank font
                }
                else if (IsRef(ft))
                {
                    if (!(cur is Object) || (Object)cur == null) f.SetValue(c, Blank(c, f.Name, ft, depth));
                }
                else if (ft.IsArray && IsRef(ft.GetElementType()))
                {
                    if (cur == null || ((Array)cur).Length == 0)
                    {
                        int n = Count(c, f.Name);
                        Array a = Array.CreateInstance(ft.GetElementType(), n);
                        for (int i = 0; i < n; i++) a.SetValue(Blank(c, ElementName(c, f.Name, i), ft.GetElementType(), depth), i);
                        f.SetValue(c, a);
                    }
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsRef(ft.GetGenericArguments()[0]))
                {
                    var list = cur as IList;
                    if (list == null) { list = (IList)Activator.CreateInstance(ft); f.SetValue(c, list); }
                    if (list.Count == 0)
                        for (int i = 0, n = Count(c, f.Name); i < n; i++) list.Add(Blank(c, ElementName(c, f.Name, i), ft.GetGenericArguments()[0], depth));
                }
            }
        }

        /// <summary>How many elements a list or array field of a placeholder holds: one, or the number
        /// Assets/PrefabWiring.json gives for "Prefab/child/field" (a number, or the elements' names "a|b|c").</summary>
        static int Count(Component owner, string fieldName)
        {
            string v;
            int n;
            if (!Wiring().TryGetValue(PathOf(owner.transform) + "/" + fieldName, out v)) return 1;
            return int.TryParse(v, out n) && n > 0 ? n : v.Split('|').Length;
        }

        /// <summary>The i-th element's child: named in the wiring ("a|b|c"), else the field's name and its index.</summary>
        static string ElementName(Component owner, string fieldName, int i)
        {
            string v;
            if (Wiring().TryGetValue(PathOf(owner.transform) + "/" + fieldName, out v) && v.Contains("|")) return v.Split('|')[i];
            return i == 0 ? fieldName : fieldName + i;
        }

        static Dictionary<string, string> wiring;

        /// <summary>Assets/PrefabWiring.json: "Prefab/child/field" -> the game component that blank child carries
        /// (what a real prefab would hold there, e.g. the item class of a scroll view's item prefab), or "=otherField" when
        /// the field holds the same object as another field, or "-" when the prefab has no child at that path (a lookup of
        /// it gives null), or for a list field its size or its elements' names ("a|b|c"), for another field the names of
        /// the children it holds ("a|b|c"), for an enum or number field its value (a slider's steps); a bare "Prefab" key
        /// names the component of a prefab that is not named after its script.</summary>
        static Dictionary<string, string> Wiring()
        {
            if (wiring != null) return wiring;
            string path = Application.dataPath + "/PrefabWiring.json";
            wiring = System.IO.File.Exists(path)
                ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(path))
                : new Dictionary<string, string>();
            return wiring;
        }

        static string PathOf(Transform t)
        {
            string path = t.name;
            for (Transform p = t.parent; p != null; p = p.parent) path = p.name.Replace("(Clone)", "") + "/" + path;
            return path;
        }

        /// <summary>The path of t within its prefab: up to the nearest instance ("(Clone)") or root, without "(Clone)".</summary>
        static string PrefabPath(Transform t)
        {
            string path = t.name.Replace("(Clone)", "");
            for (Transform p = t; !p.name.EndsWith("(Clone)") && p.parent != null; p = p.parent) path = p.parent.name.Replace("(Clone)", "") + "/" + path;
            return path;
        }

        static bool IsRef(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

        static object Blank(Component owner, string fieldName, Type t, int depth)
        {
            string carried;
            // "=otherField": the field holds the object of that other field (e.g. a label's own transform)
            if (Wiring().TryGetValue(PathOf(owner.transform) + "/" + fieldName, out carried) && carried.StartsWith("="))
                fieldName = carried.Substring(1);
            Transform child = Child(owner.transform, fieldName, false);
            if (Wiring().TryGetValue(PathOf(child), out carried))
                AddBlank(child.gameObject, Serialized.FindType(carried, typeof(MonoBehaviour)), depth + 1);
            if (carried != null && carried.Contains("|")) foreach (string name in carried.Split('|')) Child(child, name);   // the rows a real prefab holds under it
            if (t == typeof(GameObject)) return child.gameObject;
            return AddBlank(child.gameObject, t, depth + 1);
        }
    }
}
