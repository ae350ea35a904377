using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds every registered timer in one static list and ticks each one whose stop flag is false; a
/// stopped timer stays registered.
/// </summary>
public class TimerManager {
    private static List<ITimer> timerList = new List<ITimer>();
    public static void AddTimer(ITimer _timer) 
    {
        timerList.Add(_timer);
    }

    public static void RemoveTimer(ITimer _timer)
    {
        timerList.Remove(_timer);
        _timer = null;
    }

    public static void Tick()
    {
        for (int i = 0; i < timerList.Count; i++) {
            if (!timerList[i].stop)
            {
                timerList[i].Tick();
            }
        }
    }
}
