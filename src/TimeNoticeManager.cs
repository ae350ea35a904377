/*
 * Tracks timed activity notices, with one TimeNoticeInfo per activity type, created on first
 * lookup and kept in a list until closed or cleared. UpdateTimeNoticeActivity overwrites the
 * count, in-time flag and end time. For the two guild activity types it also bumps the matching
 * task type's sort value in TaskManager and can set GameSetting.GuildActivityIsLook to 1. Each
 * update or close raises actionTimeNoticeActivityUpdate with the entry concerned.
 */
using System;
using System.Collections.Generic;
using DraviLix;
using UnityEngine;

public class TimeNoticeManager : IGameData
{
    public static TimeNoticeManager Instance;

    private List<TimeNoticeInfo> mListTimeNoticeInfo = new List<TimeNoticeInfo>();

    public Action<TimeNoticeInfo> actionTimeNoticeActivityUpdate;

    public TimeNoticeManager()
    {

    }

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        mListTimeNoticeInfo.Clear();
    }

    public TimeNoticeInfo FindTimeNoticeInfo( TimeNoticeActivityType _type)
    {
        TimeNoticeInfo info = mListTimeNoticeInfo.Find(delegate(TimeNoticeInfo a)
        {
            return a.activityType == _type;
        });
        if (info == null)
        {
            info = TimeNoticeInfo.NewTimeNoticeInfo(_type);
            mListTimeNoticeInfo.Add(info);
        }
        return info;
    }

    /// <summary>
    /// A _state above 0 means in time. For the bonfire, the look flag is set only while _count is
    /// below actData.count: with a limit of 3, a count of 2 sets it and a count of 3 leaves it as
    /// it was. The robber activity always sets it.
    /// </summary>
    public void UpdateTimeNoticeActivity(TimeNoticeActivityType _type, int _count, int _state, long _endtime)
    {
        TimeNoticeInfo info = FindTimeNoticeInfo(_type);
        if (info != null)
        {
            info.count = _count;
            info.inTime = _state > 0;
            info.endTime = _endtime;

            if(info.inTime)
            {
                ActivityData actData = LoaderManager.Instance.GetConfigData<ActivityData>(19);
                switch(_type)
                {
                    case DraviLix.TimeNoticeActivityType.guildfire:  // 帮会篝火
                        TaskManager.Instance.UpdateActivityTaskTypeSortValue(LivenessActivityType.activity_guild_bonfire);
                        if(_count < actData.count)
                        {
                            GameSetting.GuildActivityIsLook = 1;
                        }
                        break;
                    case DraviLix.TimeNoticeActivityType.guildrobber:    // 帮会山贼
                        TaskManager.Instance.UpdateActivityTaskTypeSortValue(LivenessActivityType.activity_guild_robber);
                        GameSetting.GuildActivityIsLook = 1;
                        break;
                }
            }
        }

        if (actionTimeNoticeActivityUpdate != null)
        {
            actionTimeNoticeActivityUpdate(info);
        }
    }

    /// <summary>
    /// The break right after Remove ends the foreach before its enumerator moves over the changed
    /// list; if no entry has the type, no event is raised.
    /// </summary>
    public void CLoseTimeNoticeActivity(TimeNoticeActivityType _type)
    {
        foreach (TimeNoticeInfo info in mListTimeNoticeInfo)
        {
            if (info.activityType == _type)
            {
                mListTimeNoticeInfo.Remove(info);
                if (actionTimeNoticeActivityUpdate != null)
                {
                    actionTimeNoticeActivityUpdate(info);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Casts the id to the enum and goes through FindTimeNoticeInfo, so an unknown id creates and
    /// stores a new entry.
    /// </summary>
    public TimeNoticeInfo GetGuildActiveTimeNotice(int _id)
    {
        return FindTimeNoticeInfo( (TimeNoticeActivityType)_id);
    }
}
