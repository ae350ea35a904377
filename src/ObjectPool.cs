using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps created objects by path so they can be reused instead of being loaded again.
/// GetObject hands out an idle object of that path (OnResumeObject) or creates a new one
/// (OnCreateObject); RevertObject puts one back. Subclasses say how objects are made, reset,
/// parked and destroyed.
/// </summary>
public class ObjectPool<T> where T : class
{
    /// <summary>
    /// Seconds a path may stay unused before timerDestory frees its idle objects.
    /// </summary>
    protected const float idleDestroyTime = 60f;

    /// <summary>
    /// Most idle objects kept over all paths when UpdatePool trims the pool; 0 means no limit.
    /// </summary>
    protected int limitNum = 0;

    /// <summary>
    /// Most idle objects kept for one path; an object returned beyond it is destroyed. 0 means no
    /// limit.
    /// </summary>
    protected int nodeLimitNum = 0;

    /// <summary>
    /// Objects the pool has created that still exist (handed out or idle).
    /// </summary>
    protected int nowNum = 0;

    /// <summary>
    /// Free the idle objects of paths that have not been used for a while (OnUpdate).
    /// </summary>
    protected bool timerDestory = false;

    private Dictionary<string, PoolNode<T>> mDicNode = new Dictionary<string, PoolNode<T>>();
    private Transform mCacheRoot;

    public ObjectPool()
    {
        OnInit();
    }

    /// <summary>
    /// Parent of the parked objects: an inactive object kept across scenes, so parked objects are
    /// hidden.
    /// </summary>
    protected Transform cacheRoot
    {
        get
        {
            if (mCacheRoot == null)
            {
                GameObject go = new GameObject(GetType().Name);
                go.SetActive(false);
                UnityEngine.Object.DontDestroyOnLoad(go);
                mCacheRoot = go.transform;
            }
            return mCacheRoot;
        }
    }

    public bool HasPoolObject(string _path)
    {
        PoolNode<T> node;
        return _path != null && mDicNode.TryGetValue(_path, out node) && node.listObject.Count > 0;
    }

    /// <summary>
    /// An idle object of the path, or a new one. Null when it cannot be created.
    /// </summary>
    public T GetObject(string _path)
    {
        T obj = TakeIdle(_path);
        if (obj == null)
        {
            obj = OnCreateObject(_path);
            if (obj == null)
            {
                return null;
            }
            nowNum++;
        }
        OnResumeObject(obj);
        return obj;
    }

    /// <summary>
    /// Asynchronous form: _onComplete gets the object and its path, at once when one is idle,
    /// otherwise when creation finishes. If _isValid then says the object is no longer wanted,
    /// it goes straight back into the pool.
    /// </summary>
    public void GetObject(string _path, Action<T, string> _onComplete, Func<string, bool> _isValid = null)
    {
        T obj = TakeIdle(_path);
        if (obj != null)
        {
            OnResumeObject(obj);
            if (_onComplete != null)
            {
                _onComplete(obj, _path);
            }
            return;
        }

        OnCreateObject(_path, GetNode(_path), (T created) =>
        {
            if (created == null)
            {
                return;
            }
            nowNum++;
            if (_isValid != null && !_isValid(_path))
            {
                RevertObject(_path, created, true);
                return;
            }
            OnResumeObject(created);
            if (_onComplete != null)
            {
                _onComplete(created, _path);
            }
        });
    }

    /// <summary>
    /// Puts an object back under its path. With _revert the subclass parks it (OnRevertObject);
    /// without, it is taken as already parked.
    /// </summary>
    public void RevertObject(string _path, T _object, bool _revert)
    {
        if (_object == null || _path == null)
        {
            return;
        }
        PoolNode<T> node = GetNode(_path);
        if (node.listObject.Contains(_object))
        {
            return;
        }
        if (nodeLimitNum > 0 && node.listObject.Count >= nodeLimitNum)
        {
            DestroyObject(_object);
            return;
        }
        if (_revert)
        {
            OnRevertObject(_object);
        }
        node.listObject.Add(_object);
        node.lastUseTime = Time.time;
    }

    /// <summary>
    /// Creates one object of the path and parks it in the pool.
    /// </summary>
    public virtual void PreLoadObj(string _name, Action<string> _onComplete)
    {
        T obj = OnCreateObject(_name);
        if (obj != null)
        {
            nowNum++;
            RevertObject(_name, obj, true);
        }
        if (_onComplete != null)
        {
            _onComplete(_name);
        }
    }

    /// <summary>
    /// Destroys every idle object.
    /// </summary>
    public void ClearPool()
    {
        foreach (PoolNode<T> node in mDicNode.Values)
        {
            for (int i = 0; i < node.listObject.Count; i++)
            {
                DestroyObject(node.listObject[i]);
            }
        }
        mDicNode.Clear();
    }

    /// <summary>
    /// Trims the pool to limitNum idle objects, freeing the least recently used paths first.
    /// </summary>
    public void UpdatePool()
    {
        if (limitNum <= 0)
        {
            return;
        }
        int idle = 0;
        List<PoolNode<T>> nodes = new List<PoolNode<T>>(mDicNode.Values);
        foreach (PoolNode<T> node in nodes)
        {
            idle += node.listObject.Count;
        }
        nodes.Sort((a, b) => a.lastUseTime.CompareTo(b.lastUseTime));
        for (int i = 0; i < nodes.Count && idle > limitNum; i++)
        {
            idle -= nodes[i].listObject.Count;
            FreeNode(nodes[i]);
        }
    }

    /// <summary>
    /// Called on the frames ResourcesManager ticks; with timerDestory, frees paths idle for
    /// longer than idleDestroyTime.
    /// </summary>
    public virtual void OnUpdate()
    {
        if (!timerDestory)
        {
            return;
        }
        float now = Time.time;
        List<PoolNode<T>> expired = null;
        foreach (PoolNode<T> node in mDicNode.Values)
        {
            if (node.listObject.Count > 0 && now - node.lastUseTime > idleDestroyTime)
            {
                if (expired == null)
                {
                    expired = new List<PoolNode<T>>();
                }
                expired.Add(node);
            }
        }
        if (expired != null)
        {
            for (int i = 0; i < expired.Count; i++)
            {
                FreeNode(expired[i]);
            }
        }
    }

    private PoolNode<T> GetNode(string _path)
    {
        PoolNode<T> node;
        if (!mDicNode.TryGetValue(_path, out node))
        {
            node = new PoolNode<T>(_path);
            mDicNode.Add(_path, node);
        }
        return node;
    }

    private T TakeIdle(string _path)
    {
        PoolNode<T> node;
        if (_path == null || !mDicNode.TryGetValue(_path, out node))
        {
            return null;
        }
        node.lastUseTime = Time.time;
        while (node.listObject.Count > 0)
        {
            T obj = node.listObject[node.listObject.Count - 1];
            node.listObject.RemoveAt(node.listObject.Count - 1);
            // Engine objects destroyed elsewhere (e.g. with their scene) are skipped.
            UnityEngine.Object uobj = obj as UnityEngine.Object;
            if (obj != null && (!(obj is UnityEngine.Object) || uobj != null))
            {
                return obj;
            }
            nowNum--;
        }
        return null;
    }

    private void FreeNode(PoolNode<T> _node)
    {
        for (int i = 0; i < _node.listObject.Count; i++)
        {
            DestroyObject(_node.listObject[i]);
        }
        _node.listObject.Clear();
        mDicNode.Remove(_node.path);
    }

    private void DestroyObject(T _object)
    {
        nowNum--;
        OnDestoryObject(_object);
    }

    protected virtual void OnInit()
    {
    }

    /// <summary>
    /// Creates one object for the path synchronously; null when it cannot.
    /// </summary>
    protected virtual T OnCreateObject(string _path)
    {
        return null;
    }

    /// <summary>
    /// Creates one object for the path and passes it to _onComplete; by default synchronously.
    /// </summary>
    protected virtual void OnCreateObject(string _path, PoolNode<T> _poolNode, Action<T> _onComplete)
    {
        T obj = OnCreateObject(_path);
        if (_onComplete != null)
        {
            _onComplete(obj);
        }
    }

    /// <summary>
    /// Readies an object that is handed out.
    /// </summary>
    protected virtual void OnResumeObject(T _object)
    {
    }

    /// <summary>
    /// Parks an object that comes back.
    /// </summary>
    protected virtual void OnRevertObject(T _object)
    {
    }

    protected virtual void OnDestoryObject(T _object)
    {
    }
}
