using UnityEngine;

/// <summary>
/// A component of which one instance lives for the whole game. The first use of Instance creates
/// it on a new object named after T that survives scene loads; OnInit runs once for it.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
    private static T mInstance;

    private bool mbInited;

    public static T Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<T>();
                mInstance.Init();
            }
            return mInstance;
        }
    }

    protected virtual void Awake()
    {
        if (mInstance == null)
        {
            mInstance = (T)this;
        }
        if (mInstance == this)
        {
            Init();
        }
    }

    private void Init()
    {
        if (mbInited)
            return;
        mbInited = true;
        OnInit();
    }

    protected virtual void OnInit()
    {
    }

    protected virtual void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }
}
