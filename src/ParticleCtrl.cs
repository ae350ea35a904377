using System;
using UnityEngine;
using System.Globalization;

/// <summary>
/// Sits on the root of every particle effect prefab. It plays the effect while TurnOn is set and,
/// when a non-looping effect has run for its duration, reports the end through actionDestroy
/// (the pool uses it to take the effect back) and destroys itself if marked destroy. Animation
/// events on the effect are passed on to whoever shows it (shake, time scale, black screen).
/// </summary>
public class ParticleCtrl : MonoBehaviour
{
    /// <summary>
    /// Seconds the effect plays.
    /// </summary>
    public float duration = 1f;

    /// <summary>
    /// A looping effect plays until it is turned off or returned.
    /// </summary>
    public bool loop = false;

    /// <summary>
    /// Destroy the effect's object when it ends instead of keeping it.
    /// </summary>
    public bool destroy = false;

    public Action<ParticleCtrl> actionDestroy;

    public Action<Transform, Vector3, float> actionShakeCamera;

    public Action<Transform, float, float> actionTimeScale;

    public Action<Transform, float> actionBlackScreen;

    public Action<Collider> actionTriggerEnter;

    private Transform mTrans;
    private bool mTurnOn = false;
    private bool mInitComplete = true;
    private bool mFinished = false;
    private float mPlayTime = 0f;

    public Transform cacheTrans
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    /// <summary>
    /// Starts (from the beginning) or stops the effect and shows or hides its renderers.
    /// </summary>
    public bool TurnOn
    {
        get { return mTurnOn; }
        set
        {
            mTurnOn = value;
            if (mTurnOn)
            {
                mPlayTime = 0f;
                mFinished = false;
            }
            RefreshRender();
        }
    }

    /// <summary>
    /// An effect whose materials are still being built stays hidden until it is complete.
    /// </summary>
    public void SetInitComplete(bool _complete)
    {
        mInitComplete = _complete;
        RefreshRender();
    }

    /// <summary>
    /// Readies an effect taken back out of its pool.
    /// </summary>
    public void ResumeParticle()
    {
        mPlayTime = 0f;
        mFinished = false;
    }

    /// <summary>
    /// Ends the effect now, as if it had played to the end.
    /// </summary>
    public void DestroyParticle()
    {
        Finish();
    }

    void Update()
    {
        if (!mTurnOn || mFinished || loop)
        {
            return;
        }
        mPlayTime += Time.deltaTime;
        if (mPlayTime >= duration)
        {
            Finish();
        }
    }

    private void Finish()
    {
        if (mFinished)
        {
            return;
        }
        mFinished = true;
        mTurnOn = false;
        if (actionDestroy != null)
        {
            actionDestroy(this);
        }
        if (destroy && this != null)
        {
            Destroy(gameObject);
        }
    }

    private void RefreshRender()
    {
        Renderer[] renders = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renders.Length; i++)
        {
            renders[i].enabled = mTurnOn && mInitComplete;
        }
    }

    void OnTriggerEnter(Collider _other)
    {
        if (actionTriggerEnter != null)
        {
            actionTriggerEnter(_other);
        }
    }

    // Animation event: "x,y,z,time".
    public void OnShakeCamera(string _str)
    {
        if (string.IsNullOrEmpty(_str))
        {
            return;
        }
        string[] arr = _str.Split(',');
        if (arr.Length >= 4 && actionShakeCamera != null)
        {
            actionShakeCamera(cacheTrans, new Vector3(float.Parse(arr[0], CultureInfo.InvariantCulture), float.Parse(arr[1], CultureInfo.InvariantCulture), float.Parse(arr[2], CultureInfo.InvariantCulture)), float.Parse(arr[3], CultureInfo.InvariantCulture));
        }
    }

    // Animation event: "scale,time".
    public void OnTimeScale(string _str)
    {
        if (string.IsNullOrEmpty(_str))
        {
            return;
        }
        string[] arr = _str.Split(',');
        if (arr.Length >= 2 && actionTimeScale != null)
        {
            actionTimeScale(cacheTrans, float.Parse(arr[0], CultureInfo.InvariantCulture), float.Parse(arr[1], CultureInfo.InvariantCulture));
        }
    }

    // Animation event.
    public void OnBlackScreen(float _time)
    {
        if (actionBlackScreen != null)
        {
            actionBlackScreen(cacheTrans, _time);
        }
    }
}
