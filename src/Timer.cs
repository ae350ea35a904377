/*
 * Two callback timers, one counting rendered frames and one counting real seconds. Creating one
 * registers it with TimerManager, whose Tick drives it. Once mode fires once and then unregisters
 * itself; Pre mode fires each time the interval passes, measured from the last firing. For
 * example, Start(3, Pre, cb) at frame 100 fires at frames 103, 106 and so on.
 */
using System;
using UnityEngine;
using DraviLix;

public enum TimeMode
{
    Once,
    Pre
}

public class FrameCount : ITimer
{
    Action onComplete;
    int frameCount;
    TimeMode timeMode;
    int curFrame;

    private FrameCount()
    {
    }

    public bool stop { set; get; }


    /// <summary>
    /// Start should follow in the same frame: if Tick runs before Start, the zero frame count and
    /// the default Once mode make the timer fire a null callback and remove itself.
    /// </summary>
    public static FrameCount CreateFrameCount()
    {
        FrameCount timer = new FrameCount();
        TimerManager.AddTimer(timer);
        return timer;
    }

    public void Dispose()
    {
        TimerManager.RemoveTimer(this);
    }

    public void Start(int _frame, TimeMode _timeMode, Action _onComplete)
    {
        this.frameCount = _frame;
        this.onComplete = _onComplete;
        this.timeMode = _timeMode;
        curFrame = Time.frameCount;
    }

    public void Start(int _frame, Action _onComplete)
    {
        Start(_frame, TimeMode.Once, _onComplete);
    }

    /// <summary>
    /// Both modes compare the elapsed count with frameCount, which is inclusive, so Start(0, cb)
    /// fires on the first tick.
    /// </summary>
    public void Tick()
    {
        if (timeMode == TimeMode.Once)
        {
            if (Time.frameCount - curFrame >= frameCount)
            {
                if (onComplete != null)
                {
                    onComplete();
                }
                TimerManager.RemoveTimer(this);
            }
        }
        else
        {
            if (Time.frameCount - curFrame >= frameCount)
            {
                curFrame = Time.frameCount;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }
    }
}

public class Timer : ITimer
{
    Action onComplete;
    float time;
    TimeMode timeMode;
    float curTime;


    private Timer()
    {
    }

    public bool stop { set; get; }


    /// <summary>
    /// Same registration rule as FrameCount.CreateFrameCount: call Start before the next
    /// TimerManager.Tick.
    /// </summary>
    public static Timer CreateTimer()
    {
        Timer timer = new Timer();
        TimerManager.AddTimer(timer);
        return timer;
    }

    public void Dispose()
    {
        TimerManager.RemoveTimer(this);
    }

    public void Start(float _time, TimeMode _timeMode, Action _onComplete)
    {
        this.time = _time;
        this.timeMode = _timeMode;
        this.onComplete = _onComplete;
        // 不受游戏暂停影响
        this.curTime = Time.realtimeSinceStartup;
    }

    public void Start(float _time, Action _onComplete)
    {
        Start(_time, TimeMode.Once, _onComplete);
    }

    /// <summary>
    /// In Pre mode the base resets to the moment of firing, not by a fixed step, so with 0.5 and
    /// late ticks the gaps are 0.5 seconds or more.
    /// </summary>
    public void Tick()
    {
        if (timeMode == TimeMode.Once)
        {
            // 不受游戏暂停影响
            if (Time.realtimeSinceStartup - curTime >= time)
            {
                if (onComplete != null)
                {
                    onComplete();
                }
                TimerManager.RemoveTimer(this);
            }
        }
        else
        {
            // 不受游戏暂停影响
            if (Time.realtimeSinceStartup - curTime >= time)
            {
                curTime = Time.realtimeSinceStartup;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }
    }
}
