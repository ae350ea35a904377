using System;

/// <summary>
/// Folds many triggers into one call: FireAction only schedules mianAction for the next timer
/// tick, and further fires before that tick are dropped, so several events in one frame lead to a
/// single rebuild. param is free for the caller (e.g. a "full reset wanted" flag) and is left as
/// the handler leaves it.
/// </summary>
public class FrameAction
{
    public Action<FrameAction> mianAction;
    public object param;

    private bool mHasFire = false;

    public bool hasFire { get { return mHasFire; } }

    public void FireAction()
    {
        if (mHasFire)
        {
            return;
        }
        mHasFire = true;
        FrameCount.CreateFrameCount().Start(0, () =>
        {
            // Cleared before the call, so a handler that fires again schedules a new round.
            mHasFire = false;
            if (mianAction != null)
            {
                mianAction(this);
            }
        });
    }
}
