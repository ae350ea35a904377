// Stands in for NGUI's EventDelegate: a callback (or target + method name) kept in lists and executed in order.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;

    public bool oneShot = false;

    [System.NonSerialized] Callback mCachedCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target
    {
        get { return mTarget; }
        set { mTarget = value; mCachedCallback = null; }
    }

    public string methodName
    {
        get { return mMethodName; }
        set { mMethodName = value; mCachedCallback = null; }
    }

    public bool isValid
    {
        get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
    }

    public bool isEnabled
    {
        get
        {
            if (mCachedCallback != null) return true;
            return mTarget != null && mTarget.enabled;
        }
    }

    void Set(Callback call)
    {
        mCachedCallback = call;
        if (call == null) { mTarget = null; mMethodName = null; return; }
        mTarget = call.Target as MonoBehaviour;
        mMethodName = call.Method.Name;
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
        mCachedCallback = null;
    }

    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            // Only an instance method with no arguments is found, on the target's type or a base
            // type, and it is looked up again on every call. NGUI's EventDelegate also calls
            // methods that take parameters and caches what it finds.
            MethodInfo mi = null;
            for (System.Type t = mTarget.GetType(); t != null && mi == null; t = t.BaseType)
                mi = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
            if (mi != null)
            {
                mi.Invoke(mTarget, null);
                return true;
            }
        }
        return false;
    }

    public void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mCachedCallback = null;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return !isValid;
        Callback callback = obj as Callback;
        if (callback != null)
        {
            if (callback.Equals(mCachedCallback)) return true;
            MonoBehaviour mb = callback.Target as MonoBehaviour;
            return mb != null && mTarget == mb && string.Equals(mMethodName, callback.Method.Name);
        }
        EventDelegate del = obj as EventDelegate;
        if (del != null)
        {
            if (mCachedCallback != null || del.mCachedCallback != null) return Equals(mCachedCallback, del.mCachedCallback);
            return mTarget == del.mTarget && string.Equals(mMethodName, del.mMethodName);
        }
        return false;
    }

    public override int GetHashCode() { return 0; }

    public override string ToString()
    {
        if (mTarget != null) return mTarget.GetType().Name + "/" + mMethodName;
        return mMethodName ?? "[delegate]";
    }

    /// Runs every delegate of the list in order; one-shot delegates are removed after running.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                // An exception from a delegate is not caught here, so it leaves the loop and the
                // delegates after it do not run. NGUI's version catches the exception, logs it and
                // goes on with the rest of the list.
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.isValid) return true;
        }
        return false;
    }

    /// Replaces the list's content with the one callback.
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    /// Adds the callback unless the list already holds it.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(callback)) return del;
        }
        EventDelegate ed = new EventDelegate(callback);
        ed.oneShot = oneShot;
        list.Add(ed);
        return ed;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null) return;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(ev)) return;
        }
        EventDelegate copy = new EventDelegate();
        copy.mTarget = ev.mTarget;
        copy.mMethodName = ev.mMethodName;
        copy.mCachedCallback = ev.mCachedCallback;
        copy.oneShot = oneShot;
        list.Add(copy);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(ev))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
