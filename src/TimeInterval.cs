using System;

/// <summary>
/// One span of server time from a config string "id,start-end;start-end…"
/// (GameUtils.GetTimeIntervalList); id is -1 when the span carries none.
/// </summary>
public class TimeInterval
{
    public int id;
    public DateTime startTime;
    public DateTime endTime;

    public TimeInterval(int _id, DateTime _startTime, DateTime _endTime)
    {
        id = _id;
        startTime = _startTime;
        endTime = _endTime;
    }
}
