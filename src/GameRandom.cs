using System;

/// <summary>
/// The game's random numbers. Range includes both bounds, so Range(0, list.Count - 1) picks any
/// element of a list.
/// </summary>
public class GameRandom
{
    private static Random mRandom = new Random();

    public static void ReSetRandom()
    {
        mRandom = new Random(Environment.TickCount);
    }

    /// <summary>
    /// A number from _min to _max, both included. Bounds given the wrong way round are swapped.
    /// </summary>
    public static int Range(int _min, int _max)
    {
        if (_max < _min)
        {
            int t = _min;
            _min = _max;
            _max = t;
        }
        return mRandom.Next(_min, _max + 1);
    }
}
