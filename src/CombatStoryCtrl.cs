using System;
using System.Collections.Generic;
using DraviLix;

/// <summary>
/// The lines spoken in a battle: the level's battle stories are said one after another before
/// the first turn, by the enemy side's first fighter, each for its time. Attacks have no lines
/// of their own, so an attack goes on at once. The callbacks always run, so play never waits
/// for a story that is not there.
/// </summary>
public class CombatStoryCtrl
{
    private Queue<CombatStoryData> mQuStartStory = new Queue<CombatStoryData>();
    private Action mStartCallBack;
    private float mStoryEndTime;
    private bool mPlaying;

    public void InitCombatStory(LevelInfo _level)
    {
        mQuStartStory.Clear();
        mStartCallBack = null;
        mPlaying = false;
        if (_level != null)
        {
            foreach (CombatStoryData data in _level.GetCombatStoryList())
            {
                if (data != null)
                {
                    mQuStartStory.Enqueue(data);
                }
            }
        }
    }

    /// <summary>
    /// Plays the start stories, then calls _callback (at once when there are none).
    /// </summary>
    public void ShowStartStoryList(Action _callback)
    {
        mStartCallBack = _callback;
        mPlaying = true;
        mStoryEndTime = GameTime.time;
        OnUpdate();
    }

    /// <summary>
    /// The lines of _ctrl's attack, then _callback.
    /// </summary>
    public void ShowAttackStory(WinCtrl _ctrl, Action _callback)
    {
        if (_callback != null)
        {
            _callback();
        }
    }

    public void OnUpdate()
    {
        if (!mPlaying || GameTime.time < mStoryEndTime)
        {
            return;
        }
        while (mQuStartStory.Count > 0)
        {
            CombatStoryData data = mQuStartStory.Dequeue();
            WinCtrl speaker = GetSpeaker();
            if (speaker != null)
            {
                CombatStage.Instance.ShowStory(speaker, data);
                mStoryEndTime = GameTime.time + data.time;
                return;
            }
        }
        mPlaying = false;
        Action callback = mStartCallBack;
        mStartCallBack = null;
        if (callback != null)
        {
            callback();
        }
    }

    private WinCtrl GetSpeaker()
    {
        List<WinCtrl> list = CombatStage.Instance.FindWinCtrlList((a) => a.camp == WinCombatCamp.Enemy && !a.isDie);
        list.Sort((a, b) => a.combatPos.CompareTo(b.combatPos));
        return list.Count > 0 ? list[0] : null;
    }
}
