using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the world-space UI pieces shown over characters and the scene (health bars, names, story
/// bubbles, flags...). Each UIeffectType is a UI prefab named after the type. A new or reused piece
/// is announced through actionAddUI so the current stage can put it under its UI-effect root.
/// </summary>
public class UIEffectPool : ObjectPool<GameObject>
{
    public static UIEffectPool Instance { get { return ResourcesManager.Instance.uiEffectPool; } }

    /// <summary>
    /// Raised with every piece handed out, before the caller places it.
    /// </summary>
    public Action<UIeffectType, GameObject> actionAddUI;

    private class TimedEffect
    {
        public UIeffectType type;
        public GameObject go;
        public float endTime;
    }

    /// <summary>
    /// Pieces shown for a limited time; OnUpdate returns them when their time is up.
    /// </summary>
    private List<TimedEffect> mListTimed = new List<TimedEffect>();

    protected override void OnInit()
    {
        limitNum = 40;
    }

    public GameObject GetEffect(UIeffectType _type)
    {
        GameObject go = GetObject(_type.ToString());
        if (go == null)
        {
            Debug.LogError("can not find the ui effect = " + _type);
            return null;
        }
        go.SetActive(true);
        if (actionAddUI != null)
        {
            actionAddUI(_type, go);
        }
        return go;
    }

    /// <summary>
    /// Shows a piece at a world position. With a positive _time it goes back to the pool by itself
    /// after that many seconds; otherwise the caller returns it with RevertEffect.
    /// </summary>
    public GameObject ShowEffect(UIeffectType _type, Vector3 _position, float _time)
    {
        GameObject go = GetEffect(_type);
        if (go == null)
        {
            return null;
        }
        go.transform.position = _position;
        if (_time > 0f)
        {
            TimedEffect timed = new TimedEffect();
            timed.type = _type;
            timed.go = go;
            timed.endTime = Time.time + _time;
            mListTimed.Add(timed);
        }
        return go;
    }

    public void RevertEffect(UIeffectType _type, GameObject _go)
    {
        if (_go == null)
        {
            return;
        }
        mListTimed.RemoveAll(a => a.go == _go);
        RevertObject(_type.ToString(), _go, true);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (mListTimed.Count == 0)
        {
            return;
        }
        float now = Time.time;
        List<TimedEffect> due = mListTimed.FindAll(a => a.endTime <= now);
        for (int i = 0; i < due.Count; i++)
        {
            mListTimed.Remove(due[i]);
            if (due[i].go != null)
            {
                RevertObject(due[i].type.ToString(), due[i].go, true);
            }
        }
    }

    protected override GameObject OnCreateObject(string _path)
    {
        return LoaderManager.Instance.GetUIPrefab(_path, true);
    }

    protected override void OnResumeObject(GameObject _object)
    {
        _object.transform.localScale = Vector3.one;
        _object.transform.localRotation = Quaternion.identity;
    }

    protected override void OnRevertObject(GameObject _object)
    {
        _object.SetActive(false);
        _object.transform.parent = cacheRoot;
    }

    protected override void OnDestoryObject(GameObject _object)
    {
        if (_object != null)
        {
            UnityEngine.Object.Destroy(_object);
        }
    }
}
