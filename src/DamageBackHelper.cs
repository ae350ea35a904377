using UnityEngine;

/// <summary>
/// The knock-back of a fighter that is hit: it slides back from where it stands, waits, and
/// (ping-pong) slides back again. Entering the wait tells the fighter (OnDamageBackEnterWait).
/// </summary>
public class DamageBackHelper
{
    private enum BackState
    {
        none,
        back,
        wait,
        forward,
    }

    private WinCtrl mCtrl;
    private BackState mState = BackState.none;
    private Vector3 mFrom;
    private Vector3 mTo;
    private float mMoveTime;
    private float mWaitTime;
    private bool mPingPong;
    private float mTime;

    public DamageBackHelper(WinCtrl _ctrl)
    {
        mCtrl = _ctrl;
    }

    /// <summary>
    /// Starts a knock-back of _distance over _time, a wait of _waitTime and, with _pingpong, the
    /// return over _time; gives the seconds it takes in all.
    /// </summary>
    public float OnDamageBack(float _distance, float _time, float _waitTime, bool _pingpong)
    {
        if (mCtrl == null || mCtrl.trans == null)
        {
            return 0.0f;
        }
        if (mState != BackState.none)
        {
            // A new hit during a knock-back starts from the place it began.
            mCtrl.trans.position = mFrom;
        }
        Transform parent = mCtrl.trans.parent;
        Vector3 back = parent != null ? parent.forward : mCtrl.trans.forward;
        mFrom = mCtrl.trans.position;
        mTo = mFrom - back * _distance;
        mMoveTime = Mathf.Max(0.0f, _time);
        mWaitTime = Mathf.Max(0.0f, _waitTime);
        mPingPong = _pingpong;
        mTime = 0.0f;
        mState = BackState.back;
        return mMoveTime + mWaitTime + (mPingPong ? mMoveTime : 0.0f);
    }

    public void OnStateUpdate()
    {
        if (mState == BackState.none)
        {
            return;
        }
        if (mCtrl == null || mCtrl.trans == null)
        {
            mState = BackState.none;
            return;
        }
        mTime += Time.deltaTime;
        switch (mState)
        {
            case BackState.back:
                mCtrl.trans.position = Vector3.Lerp(mFrom, mTo, mMoveTime > 0 ? mTime / mMoveTime : 1.0f);
                if (mTime >= mMoveTime)
                {
                    mTime = 0.0f;
                    mState = BackState.wait;
                    mCtrl.OnDamageBackEnterWait();
                }
                break;
            case BackState.wait:
                if (mTime >= mWaitTime)
                {
                    mTime = 0.0f;
                    mState = mPingPong ? BackState.forward : BackState.none;
                }
                break;
            case BackState.forward:
                mCtrl.trans.position = Vector3.Lerp(mTo, mFrom, mMoveTime > 0 ? mTime / mMoveTime : 1.0f);
                if (mTime >= mMoveTime)
                {
                    mState = BackState.none;
                }
                break;
        }
    }
}
