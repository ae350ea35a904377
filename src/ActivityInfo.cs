using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// One daily activity: its ActivityData row (id = LivenessActivityType) plus what the server
/// reports about it today: times done, bought extra times, weekly count, its last start and the
/// double-experience event data. Open times come from the row: startTime/endTime are "HH:mm"
/// (several ranges separated by ','), weekday lists the days it runs (1-7, 7 or 0 = Sunday;
/// empty or "0" = every day).
/// </summary>
public class ActivityInfo
{
    private ActivityData mData;

    public int passCount;
    public int weekPassCount;
    public int buyCount;
    /// <summary>
    /// Server time (seconds) of the activity's last start.
    /// </summary>
    public long lastStartTime;

    // Double experience event: start (server seconds), duration (seconds), multiplier and the
    // activity types it applies to ("0" = all).
    public int dExpStartTime;
    public int dExpLastTime;
    public float dExpExpTimes;
    public string dExpAct = "0";

    protected ActivityInfo(ActivityData _data)
    {
        mData = _data;
    }

    /// <summary>
    /// Null when the activity has no config row.
    /// </summary>
    public static ActivityInfo NewActivityInfo(int _type)
    {
        ActivityData data = LoaderManager.Instance.GetConfigData<ActivityData>(_type);
        if (data == null)
            return null;
        return new ActivityInfo(data);
    }

    public LivenessActivityType GetActivityType
    {
        get { return (LivenessActivityType)mData.id; }
    }

    public DayActivityType activityType
    {
        get { return (DayActivityType)mData.id; }
    }

    /// <summary>
    /// The row's open type, or over once today's time of a timed activity has passed.
    /// </summary>
    public ActivityOpType type
    {
        get
        {
            if (isEndTime)
                return ActivityOpType.over;
            return (ActivityOpType)mData.type;
        }
    }

    public string name
    {
        get { return LanguageManager.Instance.GetLanguage(mData.nameLid); }
    }

    /// <summary>
    /// Page of the activity list (1 daily, 2 activities, 3 challenges).
    /// </summary>
    public int daily
    {
        get { return mData.daily; }
    }

    public int needLevel
    {
        get { return mData.needLevel; }
    }

    public int taskType
    {
        get { return mData.taskType; }
    }

    public int order
    {
        get { return mData.order; }
    }

    public int faketype
    {
        get { return mData.faketype; }
    }

    public int endSub
    {
        get { return mData.endSub; }
    }

    public int obShow
    {
        get { return mData.obshow; }
    }

    public bool isRecommend
    {
        get { return mData.recommend > 0; }
    }

    public bool isGuildActivity
    {
        get { return mData.guildActivity > 0; }
    }

    public bool goTaskLogic
    {
        get { return mData.makeTask > 0; }
    }

    public string item
    {
        get { return mData.itemId; }
    }

    public string npcID
    {
        get { return mData.npcId; }
    }

    public string NpcFunId
    {
        get { return mData.npcfunId; }
    }

    public int ShowNoticesId
    {
        get { return mData.noticeId; }
    }

    public string weektimeDes
    {
        get { return mData.weektimeLid > 0 ? LanguageManager.Instance.GetLanguage(mData.weektimeLid) : string.Empty; }
    }

    /// <summary>
    /// Text of the open time; empty for activities without a time.
    /// </summary>
    public string openTime
    {
        get { return mData.timeLid > 0 ? LanguageManager.Instance.GetLanguage(mData.timeLid) : string.Empty; }
    }

    /// <summary>
    /// Duration of one run in seconds.
    /// </summary>
    public int lastTime
    {
        get { return mData.lastTime; }
    }

    /// <summary>
    /// Seconds left of the running run (0 when none).
    /// </summary>
    public int leftTime
    {
        get
        {
            if (lastStartTime <= 0)
                return 0;
            return Mathf.Max(0, (int)(lastStartTime + mData.lastTime - GameTime.CurrentTime));
        }
    }

    public int maxCount
    {
        get { return mData.count + buyCount; }
    }

    public int leftCount
    {
        get { return Mathf.Max(0, maxCount - passCount); }
    }

    public bool isPass()
    {
        return maxCount > 0 && passCount >= maxCount;
    }

    public bool isPassTower()
    {
        return isPass();
    }

    /// <summary>
    /// Liveness earned today by this activity, up to maxLiveness.
    /// </summary>
    public int liveness
    {
        get { return Mathf.Min(passCount * mData.liveness, mData.maxliveness); }
    }

    public int maxLiveness
    {
        get { return mData.maxliveness; }
    }

    public bool canShowSlider
    {
        get { return mData.maxliveness > 0; }
    }

    public bool canShowPassCount
    {
        get { return mData.showDes > 0; }
    }

    /// <summary>
    /// The share activity counts as shared once done today.
    /// </summary>
    public bool isShare
    {
        get { return passCount > 0; }
    }

    public bool IsServerPkActivity()
    {
        LivenessActivityType t = GetActivityType;
        return t == LivenessActivityType.pvp_cr || t == LivenessActivityType.activity_king || t == LivenessActivityType.colosseum;
    }

    /// <summary>
    /// Whether the activity is open now: reported open by the server, or inside its time today.
    /// </summary>
    public bool hasOpen
    {
        get { return ActivityManager.Instance.IsOpen(GetActivityType) || (isLimitTime && IsInTime()); }
    }

    public bool isLimitTime
    {
        get { return GetMinuteList(mData.startTime).Count > 0; }
    }

    public bool isToday
    {
        get
        {
            if (string.IsNullOrEmpty(mData.weekday) || mData.weekday == "0")
                return true;
            int today = (int)GameTime.ServerDataTime.DayOfWeek;
            List<int> days = Utils.GetIntListByComma(mData.weekday);
            foreach (int d in days)
            {
                if (d % 7 == today)
                    return true;
            }
            return false;
        }
    }

    public bool IsInTime()
    {
        if (!isToday)
            return false;
        List<int> starts = GetMinuteList(mData.startTime);
        List<int> ends = GetMinuteList(mData.endTime);
        int now = NowMinute();
        for (int i = 0; i < starts.Count; i++)
        {
            int end = i < ends.Count ? ends[i] : 24 * 60;
            if (now >= starts[i] && now < end)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True once the last time range of today has ended.
    /// </summary>
    public bool isEndTime
    {
        get
        {
            List<int> ends = GetMinuteList(mData.endTime);
            if (ends.Count == 0)
                return false;
            return NowMinute() >= ends[ends.Count - 1];
        }
    }

    /// <summary>
    /// An activity whose one-time run has ended for good.
    /// </summary>
    public bool isOverAct()
    {
        return mData.lastTime > 0 && lastStartTime > 0 && GameTime.CurrentTime >= lastStartTime + mData.lastTime && !isLimitTime;
    }

    public int cueTimeHour()
    {
        List<int> starts = GetMinuteList(mData.startTime);
        return starts.Count > 0 ? starts[0] / 60 : 0;
    }

    public int cueTimeMin()
    {
        List<int> starts = GetMinuteList(mData.startTime);
        return starts.Count > 0 ? starts[0] % 60 : 0;
    }

    /// <summary>
    /// Whether the double experience event runs now.
    /// </summary>
    public bool canShowDexpActivity()
    {
        return dExpStartTime > 0 && dExpLeftTime > 0;
    }

    public long dExpLeftTime
    {
        get
        {
            if (dExpStartTime <= 0)
                return 0;
            long now = GameTime.CurrentTime;
            if (now < dExpStartTime)
                return 0;
            return Math.Max(0L, dExpStartTime + (long)dExpLastTime - now);
        }
    }

    private static int NowMinute()
    {
        DateTime now = GameTime.ServerDataTime;
        return now.Hour * 60 + now.Minute;
    }

    private static List<int> GetMinuteList(string _times)
    {
        List<int> list = new List<int>();
        if (string.IsNullOrEmpty(_times) || _times == "0")
            return list;
        string[] items = _times.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
        foreach (string each in items)
        {
            string[] hm = each.Split(':');
            int hour;
            int minute = 0;
            if (hm.Length >= 2)
            {
                if (int.TryParse(hm[0], out hour) && int.TryParse(hm[1], out minute))
                    list.Add(hour * 60 + minute);
            }
            else if (int.TryParse(each, out hour))
            {
                // "HHmm" written without a separator.
                list.Add(hour / 100 * 60 + hour % 100);
            }
        }
        return list;
    }
}
