// Stand-in for UnityEngine.MonoBehaviour and its lifecycle (Awake, OnEnable, Start, OnDisable, OnDestroy, messages by reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, startQueued, enabledState;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) { Debug.Log(message); }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Lifecycle.FindMessage(GetType(), methodName, value);
            object r = m == null ? null : Lifecycle.Invoke(this, m, value);
            var routine = r as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Scheduler.Start(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray()) if (c.routine == routine) Scheduler.Stop(c);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) Scheduler.Stop(routine); }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) Scheduler.Stop(c);
        }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) Scheduler.Stop(c); }

        // ---- Invoke ----
        public void Invoke(string methodName, float time) { Scheduler.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Scheduler.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Scheduler.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Scheduler.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return Scheduler.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Scheduler.IsInvoking(this, methodName); }
    }

    // The object model's bookkeeping: which scripts exist, their lifecycle calls, pending Start and Destroy.
    internal static class Lifecycle
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // all instance methods of that name (own and inherited, private too), most derived first
        internal static MethodInfo[] Methods(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_methods.TryGetValue(type, out byName)) s_methods[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] r;
            if (byName.TryGetValue(name, out r)) return r;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            return byName[name] = list.ToArray();
        }

        // the method a message with that argument calls: one parameter taking the value, else none
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            MethodInfo noArg = null, oneArg = null;
            foreach (var m in Methods(type, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) { if (noArg == null) noArg = m; }
                else if (oneArg == null && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(value)))
                    oneArg = m;
            }
            if (value != null) return oneArg ?? noArg;
            return noArg ?? oneArg;
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object value)
        {
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
            catch (Exception e) { Debug.LogException(e, mb); }
            return null;
        }

        // a lifecycle message without argument; Start may be a coroutine
        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = null;
            foreach (var x in Methods(mb.GetType(), name)) if (x.GetParameters().Length == 0) { m = x; break; }
            if (m == null) return;
            var r = Invoke(mb, m, null) as IEnumerator;
            // Any lifecycle message that returns an IEnumerator is started as a coroutine here,
            // Awake and Update included; Unity runs Start that way but will not run Awake or
            // Update as coroutines.
            if (r != null && !mb.destroyed) Scheduler.Start(mb, r, name);
        }

        internal static void Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMessage(mb.GetType(), name, arg);
            if (m != null) Invoke(mb, m, arg);
        }

        internal static bool HasMethod(MonoBehaviour mb, string name) { return Methods(mb.GetType(), name).Length > 0; }

        internal static bool SendMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMessage(mb.GetType(), name, value);
            if (m == null) return false;
            var r = Invoke(mb, m, value) as IEnumerator;
            if (r != null && !mb.destroyed) Scheduler.Start(mb, r, name);
            return true;
        }

        // ---- activation ----

        internal static void Activate(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (mb.destroyed || go == null || !go.activeInHierarchy || go.InAsset) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed || !go.activeInHierarchy) return;
            }
            if (mb.enabledRaw && !mb.enabledState)
            {
                mb.enabledState = true;
                Call(mb, "OnEnable");
                if (!mb.started && !mb.startQueued && !mb.destroyed) { mb.startQueued = true; pendingStart.Add(mb); }
            }
        }

        internal static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
        {
            if (mb.enabledState)
            {
                mb.enabledState = false;
                Call(mb, "OnDisable");
            }
            if (stopCoroutines) mb.StopAllCoroutines();
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabledRaw) Activate(mb); else Deactivate(mb, false);
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy || go.InAsset) return;
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null) Activate(mb);
                if (!go.activeInHierarchy) return;
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfRaw) ActivateTree(child.gameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null) Deactivate(mb, true);
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfRaw) DeactivateTree(child.gameObject);
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_time + Math.Max(0f, delay)));
        }

        internal static void ProcessDestroyQueue()
        {
            for (int guard = 0; guard < 100 && destroyQueue.Count > 0; guard++)
            {
                var due = destroyQueue.FindAll(e => e.Value <= Time.s_time + 1e-6);
                if (due.Count == 0) break;
                destroyQueue.RemoveAll(e => e.Value <= Time.s_time + 1e-6);
                foreach (var e in due) if (Object.Alive(e.Key)) e.Key.DestroyNow();
            }
        }

        static void Subtree(GameObject go, List<GameObject> r)
        {
            r.Add(go);
            foreach (var c in go.transform.children) Subtree(c.gameObject, r);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy && !go.InAsset) DeactivateTree(go);
            var all = new List<GameObject>();
            Subtree(go, all);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && mb.awoken && !mb.destroyed) { mb.awoken = false; Call(mb, "OnDestroy"); }
                }
            foreach (var g in all)
            {
                foreach (var c in g.components) Forget(c);
                g.destroyed = true;
                g.Unregister();
            }
            Transform t = go.transform;
            if (t.parentT != null) t.parentT.children.Remove(t);
            t.parentT = null;
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                Deactivate(mb, true);
                if (mb.awoken) { mb.awoken = false; Call(mb, "OnDestroy"); }
            }
            Forget(c);
            if (c.gameObject != null) c.gameObject.components.Remove(c);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            mb.enabledState = false;
            mb.StopAllCoroutines();
            Scheduler.CancelInvoke(mb, null);
            behaviours.Remove(mb);
            if (mb.startQueued) { pendingStart.Remove(mb); mb.startQueued = false; }
        }

        // ---- frame phases ----

        internal static void RunStarts()
        {
            var list = pendingStart.ToArray();
            pendingStart.Clear();
            foreach (var mb in list)
            {
                mb.startQueued = false;
                if (mb.destroyed || mb.started || !mb.enabledState) continue;
                mb.started = true;
                Call(mb, "Start");
            }
        }

        internal static void CallAll(string name)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.enabledState && !mb.destroyed && HasMethod(mb, name)) Call(mb, name);
        }

        internal static void Reset()
        {
            foreach (var go in GameObject.live.ToArray())
                if (!go.destroyed && go.transform.parentT == null) go.DestroyNow();
            behaviours.RemoveAll(mb => mb.destroyed);   // scripts on assets stay
            foreach (var mb in pendingStart) mb.startQueued = false;
            pendingStart.Clear();
            destroyQueue.Clear();
            GameObject.live.Clear();
        }
    }
}
