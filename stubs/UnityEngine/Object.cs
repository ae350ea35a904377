// Stand-in for UnityEngine.Object: Unity's null rules, names, ids, Instantiate, Destroy, DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public class Object
    {
        static int s_nextId;
        /// <summary>
        /// Ids count up from one, so every object gets a positive id; in Unity, objects created
        /// while the game runs get negative instance ids.
        /// </summary>
        int m_id = System.Threading.Interlocked.Increment(ref s_nextId);
        string m_name = "";
        internal bool destroyed;

        public HideFlags hideFlags { get; set; }

        // GameObject and Component keep their name on the GameObject
        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value; }

        public int GetInstanceID() { return m_id; }
        public override int GetHashCode() { return m_id; }
        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            if (!la || !lb) return !la && !lb;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        // ---- Instantiate ----

        public static Object Instantiate(Object original) { return Clone(original, null, false, null); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, instantiateInWorldSpace, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, new Pose(position, rotation)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, true, new Pose(position, rotation)); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        class Pose { public Vector3 p; public Quaternion r; public Pose(Vector3 p, Quaternion r) { this.p = p; this.r = r; } }

        static Object Clone(Object original, Transform parent, bool worldSpace, Pose pose)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            var comp = original as Component;
            if (go == null && comp == null)
            {
                // A shallow memberwise copy, so arrays, lists and other reference fields are
                // shared between original and clone; Unity's Instantiate copies the serialized
                // data instead, so the clone gets its own arrays and lists.
                var copy = (Object)CloneMemberwise(original);
                copy.m_id = System.Threading.Interlocked.Increment(ref s_nextId);
                copy.destroyed = false;
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            if (comp != null) go = comp.gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(go, map);
            root.name = go.name + "(Clone)";
            Transform t = root.transform;
            if (parent != null) t.SetParentSilently(parent, worldSpace);
            if (pose != null) { t.position = pose.p; t.rotation = pose.r; }
            foreach (var kv in map) if (kv.Key is Component) CopyFields((Component)kv.Key, (Component)kv.Value, map);
            Lifecycle.ActivateTree(root);
            return comp != null ? map[comp] : root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, false);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.hideFlags = src.hideFlags;
            dst.isPlaceholder = src.isPlaceholder;
            dst.activeSelfRaw = src.activeSelf;
            map[src] = dst;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            dt.CopyLocal(st);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)NewInstance(c.GetType());
                nc.gameObject = dst;
                dst.components.Add(nc);
                if (nc is MonoBehaviour) Lifecycle.behaviours.Add((MonoBehaviour)nc);
                map[c] = nc;
            }
            foreach (Transform child in st.children.ToArray())
            {
                if (child.destroyed) continue;
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.AttachTo(dt);
            }
            dst.Register();
            return dst;
        }

        internal static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException)
            {
                // no parameterless constructor: the nearest base class that has one sets up the engine's own state
                object o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                for (Type b = t.BaseType; b != null; b = b.BaseType)
                {
                    ConstructorInfo c = b.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (c != null) { c.Invoke(o, null); break; }
                }
                return o;
            }
        }

        static object CloneMemberwise(object o)
        {
            var mi = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return mi.Invoke(o, null);
        }

        // Engine stand-ins (assemblies UnityEngine and Plugins) copy all their fields, as Unity copies native state;
        // game scripts copy what Unity serializes: public or [SerializeField] fields, not [NonSerialized].
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            var b = src as Behaviour;
            if (b != null) ((Behaviour)dst).enabledRaw = b.enabledRaw;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                bool all = IsEngineAssembly(t.Assembly);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!all && !IsSerialized(f)) continue;
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object v;
                    if (TryCopyValue(f.GetValue(src), f.FieldType, map, 0, out v)) f.SetValue(dst, v);
                }
            }
        }

        static bool IsEngineAssembly(Assembly a)
        {
            string n = a.GetName().Name;
            return n == "UnityEngine" || n == "Plugins";
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        // false: the value is not copied (the clone keeps what its constructor set)
        static bool TryCopyValue(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            // A null stays null in the clone, also in a field whose type is a [Serializable]
            // class; Unity's serializer gives such a field a new instance instead.
            if (v == null) return true;
            var uo = v as Object;
            if (uo != null) { Object m; if (map.TryGetValue(uo, out m)) result = m; return true; }
            Type vt = v.GetType();
            if (vt.IsPrimitive || vt.IsEnum || v is string || vt.IsValueType) return true;
            if (depth > 7 || v is Delegate) return false;
            if (vt.IsArray)
            {
                var src = (Array)v;
                var arr = Array.CreateInstance(vt.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) { object e; if (TryCopyValue(src.GetValue(i), vt.GetElementType(), map, depth + 1, out e)) arr.SetValue(e, i); }
                result = arr;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)v) { object e; TryCopyValue(item, vt.GetGenericArguments()[0], map, depth + 1, out e); list.Add(e); }
                result = list;
                return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
            {
                object copy = NewInstance(vt);
                bool all = IsEngineAssembly(vt.Assembly);
                for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((!all && !IsSerialized(f)) || f.IsInitOnly) continue;
                        object e;
                        if (TryCopyValue(f.GetValue(v), f.FieldType, map, depth + 1, out e)) f.SetValue(copy, e);
                    }
                result = copy;
                return true;
            }
            return false;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            Lifecycle.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored and anything alive is destroyed; Unity refuses to
        /// destroy an asset unless this is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!Alive(obj)) return;
            obj.DestroyNow();
        }
        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (!Alive(go)) return;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        // ---- Find ----

        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = FindObjectsOfType(typeof(T));
            var r = new T[found.Length];
            for (int i = 0; i < found.Length; i++) r[i] = (T)found[i];
            return r;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            var r = new List<Object>();
            foreach (var go in GameObject.live.ToArray())
            {
                if (!Alive(go) || go.InAsset || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) r.Add(go);
                foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
            }
            return r.ToArray();
        }
    }
}
