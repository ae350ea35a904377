using System;
using UnityEngine;

/// <summary>
/// The screen transition shown when the view jumps (a teleport, a reconnect, a resync): the
/// camera of the running stage darkens and clears again over the given time, and the callback
/// runs when it is over. StartTransition asks whoever listens on actionTransitionEffect (the town
/// or combat stage) to play it on its camera through SetTransition; with no listener or no
/// camera the callback runs at once. coverRate is how dark the screen is now (0 clear, 1 covered).
/// </summary>
public class TransitionEffect : MonoBehaviour
{
    public const float DefaultTime = 1f;

    public static Action<float, Action> actionTransitionEffect;

    private float mTime;
    private float mElapsed;
    private Action mOnComplete;
    private bool mRunning;

    public float coverRate
    {
        get
        {
            if (!mRunning || mTime <= 0f)
            {
                return 0f;
            }
            // Darkens over the first half and clears over the second.
            float t = Mathf.Clamp01(mElapsed / mTime);
            return 1f - Mathf.Abs(t * 2f - 1f);
        }
    }

    public bool isRunning { get { return mRunning; } }

    public static void StartTransition()
    {
        StartTransition(DefaultTime, null);
    }

    public static void StartTransition(float _time, Action _onComplete)
    {
        if (actionTransitionEffect != null)
        {
            actionTransitionEffect(_time, _onComplete);
        }
        else if (_onComplete != null)
        {
            _onComplete();
        }
    }

    public static void SetTransition(Camera _camera, float _time, Action _onComplete)
    {
        if (_camera == null)
        {
            if (_onComplete != null)
            {
                _onComplete();
            }
            return;
        }
        TransitionEffect effect = Utils.GetOrAddComponent<TransitionEffect>(_camera.gameObject);
        effect.Play(_time, _onComplete);
    }

    private void Play(float _time, Action _onComplete)
    {
        // A transition already running is cut short; its callback still runs so no move waiting
        // on it is lost.
        if (mRunning)
        {
            Finish();
        }
        mTime = Mathf.Max(0f, _time);
        mElapsed = 0f;
        mOnComplete = _onComplete;
        mRunning = true;
        enabled = true;
        if (mTime <= 0f)
        {
            Finish();
        }
    }

    void Update()
    {
        if (!mRunning)
        {
            return;
        }
        mElapsed += Time.deltaTime;
        if (mElapsed >= mTime)
        {
            Finish();
        }
    }

    void OnDestroy()
    {
        if (mRunning)
        {
            Finish();
        }
    }

    private void Finish()
    {
        mRunning = false;
        Action cb = mOnComplete;
        mOnComplete = null;
        if (cb != null)
        {
            cb();
        }
    }
}
