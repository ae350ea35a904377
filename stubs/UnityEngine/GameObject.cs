// Stand-in for UnityEngine.GameObject: components, hierarchy activation, tags, lookups, SendMessage by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public sealed class GameObject : Object
    {
        /// <summary>Every live (non-asset, not destroyed) GameObject, in creation order.</summary>
        internal static List<GameObject> live = new List<GameObject>();

        internal bool isPlaceholder;
        internal bool keepOnLoad;
        bool m_isAsset, m_listed;
        /// <summary>A prefab/asset object: not in the scene, no lifecycle calls, not found by lookups.</summary>
        internal bool isAsset { get { return m_isAsset; } set { m_isAsset = value; RefreshLive(); } }

        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfRaw = true;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            if (components != null) foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name ?? "";
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
            if (register) Register();
        }

        internal void Register() { if (!m_listed && !destroyed) { m_listed = true; live.Add(this); } }
        internal void Unregister() { if (m_listed) { m_listed = false; live.Remove(this); } }

        // keeps `live` right for this object and its children after isAsset or parent changes
        internal void RefreshLive()
        {
            if (destroyed || InAsset) Unregister(); else Register();
            foreach (var c in transform.children) c.gameObject.RefreshLive();
        }

        /// <summary>This object or one of its parents is an asset.</summary>
        internal bool InAsset
        {
            get { for (Transform t = transform; t != null; t = t.parentT) if (t.gameObject.m_isAsset) return true; return false; }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is stored and null becomes "Untagged", whereas Unity throws a UnityException
        /// for a tag not defined in the Tag Manager.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
        /// <summary>
        /// Any int is kept, whereas Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// This is a plain string compare, so an undefined tag just gives false, where Unity also
        /// logs an error.
        /// </summary>
        public bool CompareTag(string tag) { return m_tag == tag; }

        public bool activeSelf { get { return activeSelfRaw; } }
        public bool activeInHierarchy
        {
            get { for (Transform t = transform; t != null; t = t.parentT) if (!t.gameObject.activeSelfRaw) return false; return true; }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            // On a destroyed object this returns quietly, where Unity throws
            // MissingReferenceException.
            if (activeSelfRaw == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfRaw = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) Lifecycle.ActivateTree(this); else Lifecycle.DeactivateTree(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className)
        {
            Type t = FindComponentType(className);
            if (t == null) { Debug.LogError("AddComponent: script '" + className + "' not found"); return null; }
            return AddComponent(t);
        }
        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent: '" + (type == null ? "null" : type.Name) + "' is not a concrete Component type");
                return null;
            }
            // A destroyed object yields null here, where Unity throws MissingReferenceException.
            if (destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && FindComponent(req) == null && !req.IsAbstract) AddComponent(req);
            var c = (Component)NewInstance(type);
            c.gameObject = this;
            components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null) { Lifecycle.behaviours.Add(mb); Lifecycle.Activate(mb); }
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        static bool IsConcreteComponent(Type t)
        {
            return t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters;
        }

        public T GetComponent<T>()
        {
            object c = GetComponent(typeof(T));
            return c is T ? (T)c : default(T);
        }
        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            // Unity's GetComponent never adds a component, but here a placeholder object gets a
            // missing concrete type filled through Placeholder.AddBlank instead of null.
            if (c == null && isPlaceholder && IsConcreteComponent(type)) c = Placeholder.AddBlank(this, type);
            return c;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            if (isPlaceholder)
            {
                Type t = FindComponentType(type);
                if (IsConcreteComponent(t)) return Placeholder.AddBlank(this, t);
            }
            return null;
        }

        public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
        public Component[] GetComponents(Type type)
        {
            var r = new List<Component>();
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
            return r.ToArray();
        }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            object c = GetComponentInChildren(typeof(T), includeInactive);
            return c is T ? (T)c : default(T);
        }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var r = new List<Component>();
            Collect(this, type, includeInactive, r, true);
            return r.Count > 0 ? r[0] : null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var r = new List<Component>();
            Collect(this, type, includeInactive, r, false);
            return r.ToArray();
        }

        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> r, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components)
                if (!c.destroyed && type.IsInstanceOfType(c)) { r.Add(c); if (firstOnly) return; }
            foreach (var child in go.transform.children)
            {
                Collect(child.gameObject, type, includeInactive, r, firstOnly);
                if (firstOnly && r.Count > 0) return;
            }
        }

        public T GetComponentInParent<T>()
        {
            object c = GetComponentInParent(typeof(T));
            return c is T ? (T)c : default(T);
        }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.FindComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var r = new List<Component>();
            for (Transform t = transform; t != null; t = t.parentT)
                if (includeInactive || t.gameObject.activeInHierarchy) r.AddRange(t.gameObject.GetComponents(typeof(T)));
            return Cast<T>(r.ToArray());
        }

        static T[] Cast<T>(Component[] a)
        {
            var r = new T[a.Length];
            for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i];
            return r;
        }

        static readonly Dictionary<string, Type> s_typeByName = new Dictionary<string, Type>();

        /// <summary>A Component type found by simple (or full) name in any loaded assembly.</summary>
        internal static Type FindComponentType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Type found;
            lock (s_typeByName) if (s_typeByName.TryGetValue(name, out found)) return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                {
                    if (t == null || !typeof(Component).IsAssignableFrom(t) || (t.Name != name && t.FullName != name)) continue;
                    if (found == null || (found.IsAbstract && !t.IsAbstract)) found = t;
                }
            }
            if (found != null) lock (s_typeByName) s_typeByName[name] = found;
            return found;
        }

        // ---- messages ----

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(this, methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            bool got = Deliver(go, methodName, parameter);
            foreach (var child in go.transform.children.ToArray()) got |= Broadcast(child.gameObject, methodName, parameter);
            return got;
        }

        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            for (Transform t = transform; t != null; t = t.parentT) got |= Deliver(t.gameObject, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        // calls the method on every script of an active object; true if one had it
        static bool Deliver(GameObject go, string methodName, object value)
        {
            if (go.destroyed || !go.activeInHierarchy) return false;
            bool got = false;
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed) got |= Lifecycle.SendMessage(mb, methodName, value);
            }
            return got;
        }

        // ---- static lookups ----

        public static GameObject Find(string name)
        {
            GameObject go = FindExact(name);
            // When FindExact finds no active object, Placeholder.SceneObject is asked instead of
            // returning null as Unity does.
            return go ?? Placeholder.SceneObject(name);
        }

        internal static GameObject FindExact(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') >= 0)
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (var go in live.ToArray())
                {
                    if (go.destroyed || !ReferenceEquals(go.transform.parentT, null) || go.name != rootName || !go.activeInHierarchy) continue;
                    if (slash < 0) return go;
                    Transform t = go.transform.FindExact(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var go in live.ToArray())
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // No tag is checked, whereas Unity throws UnityException for a tag not defined in the
            // Tag Manager.
            foreach (var go in live.ToArray()) if (!go.destroyed && go.m_tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var r = new List<GameObject>();
            foreach (var go in live.ToArray()) if (!go.destroyed && go.m_tag == tag && go.activeInHierarchy) r.Add(go);
            return r.ToArray();
        }

        internal override void DestroyNow() { Lifecycle.DestroyGameObject(this); }
    }
}
