using UnityEngine;
using DraviLix;

/// <summary>
/// State of one timed (guild) activity the server announces: how often it was done, whether it
/// runs now and when it ends (server seconds).
/// </summary>
public class TimeNoticeInfo
{
    public TimeNoticeActivityType activityType;
    public int count;
    public bool inTime;
    public long endTime;

    protected TimeNoticeInfo(TimeNoticeActivityType _type)
    {
        activityType = _type;
    }

    public static TimeNoticeInfo NewTimeNoticeInfo(TimeNoticeActivityType _type)
    {
        return new TimeNoticeInfo(_type);
    }

    /// <summary>
    /// Seconds until the activity ends.
    /// </summary>
    public int leftTime
    {
        get { return Mathf.Max(0, (int)(endTime - GameTime.CurrentTime)); }
    }
}
