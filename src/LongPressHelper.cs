using UnityEngine;

/// <summary>
/// Repeats a button's action while it is held. A tap calls the action once (NGUI's OnClick). When
/// the press is held for delay seconds the action is called at once and then every interval
/// seconds until release, with mbPress true during those repeats so the action can take bigger
/// steps; the click at the release then calls it once more with mbPress false (callers use that
/// call to finish, e.g. to send a batched request).
/// </summary>
public class LongPressHelper : MonoBehaviour
{
    /// <summary>
    /// True while a held button is repeating its action.
    /// </summary>
    public static bool mbPress;

    private UIEventListener.VoidDelegate mOnPress;
    private float mDelay;
    private float mInterval;
    private bool mPressed;
    private float mNextTime;

    /// <summary>
    /// Adds (or reuses) the helper on _go and sets the action and its timing.
    /// </summary>
    public static LongPressHelper Get(GameObject _go, UIEventListener.VoidDelegate _onPress, float _delay = 0.5f, float _interval = 0.1f)
    {
        LongPressHelper helper = _go.GetComponent<LongPressHelper>();
        if (helper == null)
        {
            helper = _go.AddComponent<LongPressHelper>();
        }
        helper.mOnPress = _onPress;
        helper.mDelay = _delay;
        helper.mInterval = _interval;
        return helper;
    }

    private void OnPress(bool _isPressed)
    {
        mPressed = _isPressed;
        if (_isPressed)
        {
            mNextTime = RealTime.time + mDelay;
        }
        else
        {
            mbPress = false;
        }
    }

    private void OnClick()
    {
        if (enabled && mOnPress != null)
        {
            mOnPress(gameObject);
        }
    }

    private void Update()
    {
        if (!mPressed || RealTime.time < mNextTime)
        {
            return;
        }
        mbPress = true;
        mNextTime = RealTime.time + mInterval;
        if (mOnPress != null)
        {
            mOnPress(gameObject);
        }
    }

    private void OnDisable()
    {
        // A button hidden while held gets no release.
        if (mPressed)
        {
            mPressed = false;
            mbPress = false;
        }
    }
}
