using System;
using UnityEngine;

/// <summary>
/// Game clocks. CurrentTime/CurrentMilliTime are the server's clock (Unix time in seconds and
/// milliseconds): SyncServerTime sets it from a server message and it then runs on with the real
/// time since; before the first sync the device clock is used. time is the game's frame clock.
/// </summary>
public class GameTime
{
    public const int hourSecond = 3600;
    public const int daySecond = 86400;

    private static readonly DateTime sUnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private static bool mbSynced;
    private static long mSyncServerMilliTime;
    private static float mSyncRealTime;

    /// <summary>
    /// Sets the server clock from a server message, in Unix seconds.
    /// </summary>
    public static void SyncServerTime(long _serverSeconds)
    {
        mbSynced = true;
        mSyncServerMilliTime = _serverSeconds * 1000L;
        mSyncRealTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Server time in Unix milliseconds.
    /// </summary>
    public static long CurrentMilliTime
    {
        get
        {
            if (!mbSynced)
            {
                return (long)(DateTime.UtcNow - sUnixEpoch).TotalMilliseconds;
            }
            return mSyncServerMilliTime + (long)((Time.realtimeSinceStartup - mSyncRealTime) * 1000f);
        }
    }

    /// <summary>
    /// Server time in Unix seconds.
    /// </summary>
    public static long CurrentTime
    {
        get { return CurrentMilliTime / 1000L; }
    }

    /// <summary>
    /// The server time as a local date and time.
    /// </summary>
    public static DateTime ServerDataTime
    {
        get { return GetCurDataTime(CurrentTime); }
    }

    /// <summary>
    /// A Unix time in seconds as a local date and time (0 gives the epoch).
    /// </summary>
    public static DateTime GetCurDataTime(long _seconds)
    {
        return sUnixEpoch.AddSeconds(_seconds).ToLocalTime();
    }

    /// <summary>
    /// Game time in seconds since start, scaled like the engine's frame clock.
    /// </summary>
    public static float time
    {
        get { return Time.time; }
    }

    /// <summary>
    /// A fixed step of one frame at the game's frame rate, so movement driven by it follows game
    /// frames rather than the real frame time.
    /// </summary>
    public static float fixDeltaTime
    {
        get { return 1f / MainGame.FrameRate; }
    }
}
