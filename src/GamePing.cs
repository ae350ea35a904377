using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Measures the round trip to the game server. StartPingSampling marks when a request of a kind
/// was sent; EndPingSampling, called when its answer arrives, records the time it took. A sample
/// that gets no answer within timeout seconds is dropped by OnUpdate.
/// </summary>
public class GamePing
{
    public const float timeout = 10f;
    private const int maxSampleCount = 10;

    private static Dictionary<PingSampling, float> mDicStartTime = new Dictionary<PingSampling, float>();
    private static List<float> mListSample = new List<float>();

    /// <summary>
    /// Average round trip of the last samples in milliseconds, or -1 with no sample yet.
    /// </summary>
    public static int ping
    {
        get
        {
            if (mListSample.Count == 0)
                return -1;
            float sum = 0f;
            for (int i = 0; i < mListSample.Count; i++)
                sum += mListSample[i];
            return (int)(sum / mListSample.Count * 1000f);
        }
    }

    /// <summary>
    /// A new start of a kind still waiting keeps the earlier start time.
    /// </summary>
    public static void StartPingSampling(PingSampling _type)
    {
        if (!mDicStartTime.ContainsKey(_type))
        {
            mDicStartTime[_type] = Time.realtimeSinceStartup;
        }
    }

    public static void EndPingSampling(PingSampling _type)
    {
        float start;
        if (mDicStartTime.TryGetValue(_type, out start))
        {
            mDicStartTime.Remove(_type);
            mListSample.Add(Time.realtimeSinceStartup - start);
            if (mListSample.Count > maxSampleCount)
                mListSample.RemoveAt(0);
        }
    }

    public static void ClearPingSampling()
    {
        mDicStartTime.Clear();
        mListSample.Clear();
    }

    public static void OnUpdate()
    {
        if (mDicStartTime.Count == 0)
            return;
        float now = Time.realtimeSinceStartup;
        List<PingSampling> lost = null;
        foreach (KeyValuePair<PingSampling, float> pair in mDicStartTime)
        {
            if (now - pair.Value > timeout)
            {
                if (lost == null)
                    lost = new List<PingSampling>();
                lost.Add(pair.Key);
            }
        }
        if (lost != null)
        {
            for (int i = 0; i < lost.Count; i++)
                mDicStartTime.Remove(lost[i]);
        }
    }
}
