using System;
using System.Collections.Generic;

/// <summary>
/// Holds things to do once the player is standing in town: what is added while a scene is still
/// loading (or during a battle) waits here, and Go, called by the town stage when its entry has
/// finished, runs it all in the order it was added. Things added after Go wait for the next Go.
/// </summary>
public class GoEventCtrl
{
    private static GoEventCtrl mInstance;

    public static GoEventCtrl Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GoEventCtrl();
            }
            return mInstance;
        }
    }

    private List<Action> mListEvent = new List<Action>();

    public void AddEvent(Action _event)
    {
        if (_event != null)
        {
            mListEvent.Add(_event);
        }
    }

    public void Go()
    {
        // Taken out first, so an event that adds another leaves it for the next Go.
        List<Action> list = mListEvent;
        mListEvent = new List<Action>();
        for (int i = 0; i < list.Count; ++i)
        {
            list[i]();
        }
    }
}
