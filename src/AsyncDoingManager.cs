using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs timed jobs from its owner's update (the combat stage, the combat window, the drop window):
/// each job waits its delay, then gets its start callback, an update callback every tick with the
/// seconds elapsed since the start (at most the duration, and exactly the duration on the last
/// tick) and its finish callback. Time is Time.deltaTime, so jobs pause with the game.
/// </summary>
public class AsyncDoingManager
{
    private class AsyncDoing
    {
        public Action<object> onStart;
        public Action<float> onUpdate;
        public Action<object> onFinish;
        public float duration;
        public float delay;
        public object param;
        public float time;
        public bool started;
    }

    private List<AsyncDoing> mListDoing = new List<AsyncDoing>();

    /// <summary>
    /// Adds a job; every callback may be null. With no delay it starts at once.
    /// </summary>
    public void AddAsyncDoing(Action<object> _onStart, Action<float> _onUpdate, Action<object> _onFinish, float _duration, float _delay = 0f, object _param = null)
    {
        AsyncDoing doing = new AsyncDoing();
        doing.onStart = _onStart;
        doing.onUpdate = _onUpdate;
        doing.onFinish = _onFinish;
        doing.duration = _duration;
        doing.delay = _delay;
        doing.param = _param;
        mListDoing.Add(doing);
        if (_delay <= 0f)
        {
            Start(doing);
        }
    }

    /// <summary>
    /// Advances every job by one tick; jobs added by a callback first run on the next tick.
    /// </summary>
    public void OnUpdate()
    {
        if (mListDoing.Count == 0)
        {
            return;
        }
        float delta = Time.deltaTime;
        List<AsyncDoing> list = new List<AsyncDoing>(mListDoing);
        foreach (AsyncDoing doing in list)
        {
            if (!mListDoing.Contains(doing))
            {
                continue;
            }
            if (!doing.started)
            {
                doing.delay -= delta;
                if (doing.delay > 0f)
                {
                    continue;
                }
                Start(doing);
                // The part of the tick past the delay already counts.
                doing.time = -doing.delay;
            }
            else
            {
                doing.time += delta;
            }

            if (doing.time >= doing.duration)
            {
                mListDoing.Remove(doing);
                if (doing.onUpdate != null)
                {
                    doing.onUpdate(doing.duration);
                }
                if (doing.onFinish != null)
                {
                    doing.onFinish(doing.param);
                }
            }
            else if (doing.onUpdate != null)
            {
                doing.onUpdate(doing.time);
            }
        }
    }

    /// <summary>
    /// Drops every job without calling its callbacks.
    /// </summary>
    public void Clear()
    {
        mListDoing.Clear();
    }

    private void Start(AsyncDoing _doing)
    {
        _doing.started = true;
        _doing.time = 0f;
        if (_doing.onStart != null)
        {
            _doing.onStart(_doing.param);
        }
    }
}
