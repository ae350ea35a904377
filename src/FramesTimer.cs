using System;
using System.Collections;

/// <summary>
/// A wait to run in a coroutine: Start yields the given wait (a WaitForFrames, a WaitForSeconds or
/// anything else a coroutine can wait on), then calls the completion unless the timer was stopped
/// meanwhile. The optional start action runs before the wait.
/// </summary>
public class FramesTimer
{
    /// <summary>
    /// Waits a number of frames: one null yield per frame.
    /// </summary>
    public class WaitForFrames : IEnumerator
    {
        private int mLeftFrames;

        public WaitForFrames(int _frames)
        {
            mLeftFrames = _frames;
        }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            if (mLeftFrames <= 0)
            {
                return false;
            }
            --mLeftFrames;
            return true;
        }

        public void Reset()
        {
        }
    }

    private bool mStop = false;

    public bool isStop { get { return mStop; } }

    public void Stop()
    {
        mStop = true;
    }

    public static IEnumerator Start(FramesTimer _timer, Action _onStart, object _wait, Action _onComplete)
    {
        if (_onStart != null)
        {
            _onStart();
        }

        yield return _wait;

        if (_timer != null && _timer.isStop)
        {
            yield break;
        }
        if (_onComplete != null)
        {
            _onComplete();
        }
    }
}
