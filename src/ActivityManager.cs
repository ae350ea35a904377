/*
 * Keeps one cached ActivityInfo per activity type and fills it from server messages, which arrive
 * as strings split into "type and count" pairs. It also builds filtered and sorted activity lists
 * for the UI, tracks activity-open and award-claimed states as integer bitmasks, and holds
 * red-envelope data. It works out experience-recovery amounts from config tables and serves the
 * npc selection lists for two mob activities. Init must run first, because it sets Instance and
 * loads the config rows that later lookups read. SetExpBack must run before the
 * experience-recovery queries, since expBackDic stays null until then. Listeners are told about
 * changes through the public Action fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 日活动类
/// </summary>
public class ActivityManager : IGameData
{
    /// <summary>
    /// Set by Init to the manager being initialised; CanDoubleExp also reads it.
    /// </summary>
    public static ActivityManager Instance;                                                                 // 实例

    /// <summary>
    /// Raised by UpdateActivityOpenFlag, and only when the combined open mask actually changes.
    /// </summary>
    public Action actionLivenessActivityOpen;                                                               // 活动通知
    /// <summary>
    /// Raised by UpdateArenaAttribute for every attribute passed in, including ones it does not
    /// handle.
    /// </summary>
    public Action<ActivityInfo, DraviLix.DayActivityAttr> actionActivityInfoUpdate;                          // 活动信息变化
    /// <summary>
    /// Raised at the end of UpdateAttribute; the "0" reset paths return before reaching it, so a
    /// full reset raises nothing.
    /// </summary>
    public Action<DraviLix.TeamAttribute, UserAttrAck> actionActivityLivenessUpdate;                         // 活动奖励变化

    /// <summary>
    /// The bool is true when RedEnvData raises it and false when RefreshRedEnvDataWhenStartUp
    /// raises it.
    /// </summary>
    public Action<ServerRedEnvelopeData, bool> actionmRedEnvelopeDataChange;                                // 世界boss数据

    /// <summary>
    /// Raised only through GetWorldAward.
    /// </summary>
    public Action actionRedEnvelopeClick;                                                                   // 点击世界boss红包按钮

    public Action actionUpdateBackExpMasterFunUIPoint;                                                      // 经验找回红点

    /// <summary>
    /// Raised by UpdateFindExpBackInfo after a recovered day is removed.
    /// </summary>
    public Action actionExpBackUpdate;                                                                      // 经验找回红点

   /// <summary>
   /// Cast from msg.findType in UpdateFindExpBackInfo; seventyPercent and hundredPercent show a
   /// notice, all shows none.
   /// </summary>
   public enum FindType
   {
       all = 0,
       seventyPercent,
       hundredPercent,
   }

    public enum ExpBackMoneyType
    {
        gold = 0,
        money,
        mallMoney,
    }

    /// <summary>
    /// Channels are divided by 255f because Unity Color expects each component in the 0..1 range.
    /// </summary>
    public static Color WeekTodayColor = new Color(146/255f, 85/255f, 24/255f);                             // 今天颜色
    public static Color WeekNotTodayColor = new Color(95/255f, 77/255f, 25/255f);                           // 不是今天颜色
    public static string ActivitySingleColor = "Btn_1";                                                     // 活动小队单人文字框颜色
    public static string ActivityTeamColor = "List_bg_10";                                                  // 活动小队:组队文字框颜色
    public static string ActivityGuildColor = "List_bg_12";                                                 // 活动小队:公会文字框颜色
    public static string ActivityHolidayColor = "List_bg_11";                                               // 活动小队:节假日颜色          
    public static string ActivityNotLevelColor = "List_bg_13";                                              // 活动未开启                     

    /// <summary>
    /// Filled on demand by GetActivityInfo and emptied only by Clear; a null returned by
    /// NewActivityInfo is cached as well.
    /// </summary>
    private Dictionary<DraviLix.LivenessActivityType, ActivityInfo> mDicDayActivity = new Dictionary<DraviLix.LivenessActivityType, ActivityInfo>();  // 活动列表
    /// <summary>
    /// Bit n set means the activity type whose integer value is n is open; IsOpen reads it and
    /// UpdateActivityOpenFlag writes it.
    /// </summary>
    private int mActivityOpenFlag = 0;                                                                      // 活动开启标志
    /// <summary>
    /// Bitmask of claimed liveness awards, read by GetItem; it is replaced whole by AddActivity and
    /// by the liveness_award attribute.
    /// </summary>
    private int itemget;

    /// <summary>
    /// Loaded in Init and scanned by GetActivityRefreshTime.
    /// </summary>
    private List<HeroghostData> mListHeroghostData = new List<HeroghostData>();                             // 活动数据

    /// <summary>
    /// CanShowSubFlag checks awards 1 to awardCount; awards 1 to 4 are measured against daily
    /// liveness and 5 onward against weekly liveness.
    /// </summary>
    public static int awardCount = 6;                                                                       // 奖励数量

    public int _redEnvelopeTableID = 0;                                                                     // 红包命名

    /// <summary>
    /// Counts every day entry read by the last SetExpBack, including days skipped with "-1" and
    /// days that add no entry.
    /// </summary>
    public int expGetBackDays = 0;

    /// <summary>
    /// Keyed by the position of the day in the server string; it is null until SetExpBack runs.
    /// </summary>
    private Dictionary<int, FindExpBackInfo> expBackDic;

    private List<ActivityData> allActivityList;

    /// <summary>
    ///  初始化
    /// </summary>
    public void Init()
    {
        // Instance is assigned before the config loads so that lookups made during loading already
        // see it.
        Instance = this;
        mListHeroghostData = LoaderManager.Instance.GetAllConfigData<HeroghostData>();
        InitNpcSelect();
    }

    /// <summary>
    ///  清理
    /// </summary>
    public void Clear()
    {
        // Only the cached infos are dropped; GetActivityInfo rebuilds them on the next access. The
        // open mask, the award mask and the recovery data are left as they are.
        mDicDayActivity.Clear();
    }

    /// <summary>
    /// 获得所有日活动列表
    /// </summary>
    public List<ActivityInfo> GetActivityInfoList()
    {
        List<ActivityInfo> list = new List<ActivityInfo>();
        // Walking every enum value through GetActivityInfo also fills the cache for every type,
        // including any whose info is null.
        foreach (DraviLix.LivenessActivityType activityType in Enum.GetValues(typeof(DraviLix.LivenessActivityType)))
        {
            ActivityInfo info = GetActivityInfo(activityType);
            if (info != null)
                list.Add(info);
        }

        // Orders with CommonSortCompare: activities running in their time window first, then open
        // ones, then those with tries left, then by type value.
        list.Sort(CommonSortCompare);
        return list;
    }
    /// <summary>
    /// 获得活动界面日活动列表
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public List<ActivityInfo> GetShowActivityList(ActivityPage _type)
    {
        List<ActivityInfo> olist = GetActivityInfoList();
        List<ActivityInfo> list = new List<ActivityInfo>();
        foreach (ActivityInfo info in olist)
        {
            // The daily codes 1, 2 and 3 select the day, activity and challenge pages; any other
            // page skips this filter.
            if (_type == ActivityPage.day && info.daily != 1)
                continue;
            if (_type == ActivityPage.activity && info.daily != 2)
                continue;
            if (_type == ActivityPage.challenge && info.daily != 3)
                continue;
            // Guild activities are hidden while the player has no guild, that is, while guildId is
            // 0.
            if (MyTeamInfo.Instance.guildId == 0 && info.isGuildActivity)
                continue;
            // Double exp is the one activity that must also pass canShowDexpActivity, and it is
            // exempt from the "over" open-type rule just below.
            if (!info.isToday || (info.GetActivityType == DraviLix.LivenessActivityType.activity_double_exp && !info.canShowDexpActivity()))
                continue;

            // 开放日为：小于
            if (info.type == DraviLix.ActivityOpType.over && info.GetActivityType != DraviLix.LivenessActivityType.activity_double_exp)
                continue;

            // 过了关的活动不显示
            if ((info.GetActivityType == DraviLix.LivenessActivityType.activity_tower || info.GetActivityType == DraviLix.LivenessActivityType.activity_tower_hard) && info.isPassTower())
                continue;

            // 过期活动不显示
            if (info.isOverAct())
                continue;

            list.Add(info);
        }
        // Activities the player's level already reaches come first, because lbv.CompareTo(lav)
        // sorts in descending order. For example, if a has needLevel 10 and b has 50 at player
        // level 20, then lav is 1 and lbv is 0, so the result is -1 and a sorts first. Not-passed
        // activities then come before passed ones, and after that faketype, order and needLevel
        // are compared in ascending order.
        list.Sort((a, b) => {
            int lav = a.needLevel > MyTeamInfo.Instance.level ? 0 : 1;
            int lbv = b.needLevel > MyTeamInfo.Instance.level ? 0 : 1;
            if (lav != lbv)
                return lbv.CompareTo(lav);

            int pav = a.isPass() ? 0 : 1;
            int pbv = b.isPass() ? 0 : 1;
            if (pav != pbv)
                return pbv.CompareTo(pav);

            if (a.faketype != b.faketype)
                return a.faketype.CompareTo(b.faketype);

            if (a.order != b.order)
                return a.order.CompareTo(b.order);
            return a.needLevel.CompareTo(b.needLevel);
        });

        return list;
    }
    /// <summary>
    /// 获得开放类型日活动列表
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public List<ActivityInfo> GetActivityInfoListByType(DraviLix.ActivityOpType _type)
    {
        // Rebuilds the full sorted list on every call; FindAll keeps that order.
        List<ActivityInfo> list = GetActivityInfoList();
        List<ActivityInfo> olist = new List<ActivityInfo>();

        olist = list.FindAll(a => a.type == _type);

        return olist;
    }
    /// <summary>
    /// 获得周日活动列表
    /// </summary>
    /// <param name="_week"></param>
    /// <returns></returns>
    public List<ActivityInfo> GetActivityInfoListByWeek(int _week)
    {
        // The week number is the key of the weekly config row, and activeid holds a comma list of
        // activity type ids. Ids with no info are skipped.
        weeklyData info = LoaderManager.Instance.GetConfigData<weeklyData>(_week);
        List<int> ids = Utils.GetIntListByComma(info.activeid);
        List<ActivityInfo> list = new List<ActivityInfo>();
        for (int i = 0; i < ids.Count; ++i)
        {
            ActivityInfo activityInfo = GetActivityInfo((DraviLix.LivenessActivityType)ids[i]);
            if (activityInfo == null)
                continue;
            list.Add(activityInfo);
        }
        list.Sort(CommonSortCompare);
        return list;
    }
    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private int CommonSortCompare(ActivityInfo a, ActivityInfo b)
    {
        // The first key is 0 only when the activity is time-limited and currently inside its
        // window. If a is limited and in time while b is not, a sorts first no matter what the
        // later keys say.
        int atime = a.isLimitTime && a.IsInTime() ? 0 : 1;
        int btime = b.isLimitTime && b.IsInTime() ? 0 : 1;
        if (atime != btime)
            return atime.CompareTo(btime);
        int aopen = a.hasOpen ? 0 : 1;
        int bopen = b.hasOpen ? 0 : 1;
        if (aopen != bopen)
            return aopen.CompareTo(bopen);
        int acount = a.leftCount > 0 ? 0 : 1;
        int bcount = b.leftCount > 0 ? 0 : 1;
        if (acount != bcount)
            return acount.CompareTo(bcount);

        // The enum value is the final tiebreaker, so two activities never compare equal unless
        // they have the same type.
        return ((int)a.activityType).CompareTo((int)b.activityType);
    }
    /// <summary>
    /// 获得日活动信息
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public ActivityInfo GetActivityInfo(DraviLix.LivenessActivityType _type)
    {
        ActivityInfo info;
        // This lazy creation means the method never adds a duplicate key, but it does return
        // whatever NewActivityInfo produced, possibly null.
        if (!mDicDayActivity.TryGetValue(_type, out info))
        {
            info = ActivityInfo.NewActivityInfo((int)_type);
            mDicDayActivity.Add(_type, info);
        }

        return info;
    }
    /// <summary>
    /// 更新日活动属性
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_attr"></param>
    /// <param name="_value"></param>
    public void UpdateArenaAttribute(DraviLix.LivenessActivityType _type, DraviLix.DayActivityAttr _attr, int _value)
    {
        ActivityInfo info = GetActivityInfo(_type);
        if (info == null)
            return;
        switch (_attr)
        {
            // Task sort values are refreshed only when the pass count really changes, which avoids
            // extra refreshes on repeated identical updates.
            case DraviLix.DayActivityAttr.count:
                {
                    int oldPassCount = info.passCount;
                    info.passCount = _value;
                    if (oldPassCount != info.passCount)
                        TaskManager.Instance.UpdateTaskTypeSortValue(info.taskType);
                }
                break;
            case DraviLix.DayActivityAttr.buy:
                info.buyCount = _value;
                break;
        }
        if (actionActivityInfoUpdate != null)
            actionActivityInfoUpdate(info, _attr);
    }
    /// <summary>
    /// 更新玩家日活动数值
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="_attr"></param>
    public void UpdateAttribute(UserAttrAck msg, DraviLix.TeamAttribute _attr)
    {
        switch (_attr)
        {
            case DraviLix.TeamAttribute.liveness_info:
                {
                    string livenessinfo = msg.value;
                    // The value "0" means every count resets to zero; the none type is skipped and
                    // no event is raised.
                    if(livenessinfo.Equals("0"))
                    {
                        foreach (DraviLix.LivenessActivityType activityType in Enum.GetValues(typeof(DraviLix.LivenessActivityType)))
                        {
                            if (activityType == DraviLix.LivenessActivityType.none)
                                continue;

                            ActivityInfo info = GetActivityInfo(activityType);
                            if (info == null)
                                continue;
                            info.passCount = 0;
                        }
                        return;
                    }

                    // 默认使用这两种符合，不需要本地化
                    string[] datas = livenessinfo.Split(DraviLix.WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string data in datas)
                    {
                        string[] infos = data.Split(DraviLix.WinUtils.defineColonSplitChar, StringSplitOptions.RemoveEmptyEntries);
                        if (infos.Length >= 2)
                        {
                            // int.Parse throws on a non-numeric part, and an unknown type id is
                            // still cached as a new info.
                            ActivityInfo info = GetActivityInfo((DraviLix.LivenessActivityType)int.Parse(infos[0]));
                            int oldPassCount = info.passCount;
                            info.passCount = int.Parse(infos[1]);
                            if (oldPassCount != info.passCount)
                                TaskManager.Instance.UpdateTaskTypeSortValue(info.taskType);
                        }
                    }
                }
                break;
            // The weekly counts follow the same format as the daily ones but do not refresh task
            // sort values.
            case DraviLix.TeamAttribute.liveness_week_info:
                {
                    string livenessinfo = msg.value;
                    if (livenessinfo.Equals("0"))
                    {
                        foreach (DraviLix.LivenessActivityType activityType in Enum.GetValues(typeof(DraviLix.LivenessActivityType)))
                        {
                            if (activityType == DraviLix.LivenessActivityType.none)
                                continue;

                            ActivityInfo info = GetActivityInfo(activityType);
                            if (info == null)
                                continue;
                            info.weekPassCount = 0;
                        }
                        return;
                    }

                    // 默认使用这两种符合，不需要本地化
                    string[] datas = livenessinfo.Split(DraviLix.WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string data in datas)
                    {
                        string[] infos = data.Split(DraviLix.WinUtils.defineColonSplitChar, StringSplitOptions.RemoveEmptyEntries);
                        if (infos.Length >= 2)
                        {
                            ActivityInfo info = GetActivityInfo((DraviLix.LivenessActivityType)int.Parse(infos[0]));
                            info.weekPassCount = int.Parse(infos[1]);
                        }
                    }
                }
                break;
            case DraviLix.TeamAttribute.liveness_award:
                // The award attribute carries the whole claimed-award bitmask as a decimal
                // integer.
                itemget = int.Parse(msg.value);
                break;
        }

        if (actionActivityLivenessUpdate != null)
            actionActivityLivenessUpdate(_attr, msg);
    }
    /// <summary>
    /// 更新双倍经验活动信息
    /// </summary>
    /// <param name="_msg"></param>
    public void UpdateDexpActivityInfo(sDoubleActInfoAck _msg)
    {
        ActivityInfo info = GetActivityInfo(DraviLix.LivenessActivityType.activity_double_exp);
        // "0" turns the double-exp window off by zeroing its fields and emptying dExpAct.
        if(_msg.info.Equals("0"))
        {
            info.dExpStartTime = 0;
            info.dExpLastTime = 0;
            info.dExpExpTimes = 0;
            info.dExpAct = string.Empty;
            return;
        }
        // 默认使用这两种符合，不需要本地化
        string[] infos = _msg.info.Split(DraviLix.WinUtils.defineColumnSplitChar, StringSplitOptions.RemoveEmptyEntries);
        if(infos.Length >= 4)
        {
            info.dExpStartTime = int.Parse(infos[0]);
            info.dExpLastTime = int.Parse(infos[1]);
            // Invariant culture keeps decimal parsing independent of device locale; the stored
            // value is a tenth of the sent value, so "15" becomes 1.5.
            info.dExpExpTimes = float.Parse(infos[2], System.Globalization.CultureInfo.InvariantCulture) / 10.0f;
            info.dExpAct = infos[3];
        }
    }
    /// <summary>
    /// 增加日活动信息
    /// </summary>
    /// <param name="msg"></param>
    public void AddActivity(UserAck msg)
    {
        // Loads the login snapshot of daily and weekly counts. Types missing from the strings keep
        // their earlier counts, and no events or task refreshes happen.
        string livenessinfo = msg.livenessinfo;
        // 默认使用这两种符合，不需要本地化
        string[] datas = livenessinfo.Split(DraviLix.WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
        foreach (string data in datas)
        {
            string[] infos = data.Split(DraviLix.WinUtils.defineColonSplitChar, StringSplitOptions.RemoveEmptyEntries);
            if (infos.Length >= 2)
            {
                ActivityInfo info = GetActivityInfo((DraviLix.LivenessActivityType)int.Parse(infos[0]));
                info.passCount = int.Parse(infos[1]);
            }
        }

        string livenessweekinfo = msg.livenessweekinfo;
        // 默认使用这两种符合，不需要本地化
        string[] datasweek = livenessweekinfo.Split(DraviLix.WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
        foreach (string data in datasweek)
        {
            string[] infos = data.Split(DraviLix.WinUtils.defineColonSplitChar, StringSplitOptions.RemoveEmptyEntries);
            if (infos.Length >= 2)
            {
                ActivityInfo info = GetActivityInfo((DraviLix.LivenessActivityType)int.Parse(infos[0]));
                info.weekPassCount = int.Parse(infos[1]);
            }
        }

        itemget = msg.livenessaward;
    }
    /// <summary>
    /// 获取是否领取
    /// </summary>
    /// <returns></returns>
    public bool GetItem(int num)
    {
        // Tests bit num of the award mask: with itemget 6 (binary 110), GetItem(1) and GetItem(2)
        // are true and GetItem(0) is false.
        return (itemget & (1 << num)) > 0;
    }
    /// <summary>
    /// 获得剩余参与玩法次数
    /// </summary>
    public int GetActivityLeftCount
    {
        get
        {
            // Rebuilds the activity-page list on each read and adds leftCount only for activities
            // whose needLevel the player has reached.
            int count = 0;
            List<ActivityInfo> list = GetShowActivityList(ActivityPage.activity);//所有活动的次数
            foreach (ActivityInfo info in list)
            {
                if (MyTeamInfo.Instance.level < info.needLevel)
                    continue;
                count += info.leftCount;
            }
            return count;
        }
    }
    /// <summary>
    /// 日活动是否可以领取时显示红点
    /// </summary>
    /// <returns></returns>
    public bool CanShowMenuFlag()
    {
        // The menu dot shows if any page's sub-flag is true, checked in enum order with a stop at
        // the first hit.
        foreach (ActivityPage type in Enum.GetValues(typeof(ActivityPage)))
        {
            if (CanShowSubFlag(type))
                return true;
        }
        return false;
    }
    /// <summary>
    /// 日活动是否可以领取时显示红点子标签
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public bool CanShowSubFlag(ActivityPage _type)
    {
        switch (_type)
        {
            case ActivityPage.day:
                return false;
            // Returns true at the first unclaimed award whose activation threshold is met. A
            // missing config row for an unclaimed award ends the whole check with false.
            case ActivityPage.item:
                // 日常只看今日
                for (int i = 1; i <= awardCount; i++)
                {
                    if (!GetItem(i))
                    {
                        LivenessAwardData aData = LoaderManager.Instance.GetConfigData<LivenessAwardData>(i);
                        if (aData == null)
                            return false;
                        // Awards 1 to 4 use today's liveness and awards 5 and up use the week's
                        // total, for example award 5 with activation 300 lights once
                        // livenessWeekCount reaches 300.
                        if (i < 5)
                        {
                            if (MyTeamInfo.Instance.livenessCount >= aData.activation)
                                return true;
                        }
                        else
                        {
                            if (MyTeamInfo.Instance.livenessWeekCount >= aData.activation)
                                return true;
                        }
                    }
                }
                break;
            case ActivityPage.challenge:
                return GetActivityLeftCount > 0;
            default:
                return false;
        }
        return false;
    }
    /// <summary>
    /// 双倍经验活动是否可以参与
    /// </summary>
    /// <returns></returns>
    public bool CanDoubleExp(int _tasktype)
    {
        // Double exp needs the activity to be open and the level requirement met. dExpAct "0" then
        // means every task type qualifies; otherwise the comma list of activity types must include
        // one whose taskType matches.
        ActivityInfo info = GetActivityInfo(DraviLix.LivenessActivityType.activity_double_exp);
        if(info == null)
            return false;
        if (!info.hasOpen)
            return false;
        if (MyTeamInfo.Instance.level < info.needLevel)
            return false;
        if(!info.dExpAct.Equals("0"))
        {
            List<int> list = Utils.GetIntListByComma(info.dExpAct);
            foreach (int type in list)
            {
                ActivityInfo act = Instance.GetActivityInfo((DraviLix.LivenessActivityType)(type));
                if (act == null)
                    continue;
                if (act.taskType == _tasktype)
                    return true;
            }
        }
        else
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 获得日活动剩余次数
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public int GetDayActivityLeftCount(DraviLix.LivenessActivityType _type)
    {
        ActivityInfo info = GetActivityInfo(_type);
        return info != null ? info.leftCount : 0;
    }
    /// <summary>
    /// 获得日活动最大可参与次数
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public int GetDayActivityMaxCount(DraviLix.LivenessActivityType _type)
    {
        ActivityInfo info = GetActivityInfo(_type);
        return info != null ? info.maxCount : 0;
    }
    /// <summary>
    /// 获得日活动已购次数
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public int GetDayActivityBuyCount(DraviLix.LivenessActivityType _type)
    {
        ActivityInfo info = GetActivityInfo(_type);
        return info != null ? info.buyCount : 0;
    }

    /// <summary>
    ///  刷新日活动开启状态
    /// </summary>
    /// <param name="_val"></param>
    /// <param name="_open"></param>
    /// <param name="_time"></param>
    public void UpdateActivityOpenFlag(int _val, bool _open, string _time = "")
    {
        // Bits of _val are first set and then toggled off when closing. For example, a mask of
        // 0101 with _val 0100 and _open false gives 0101 after the OR and 0001 after the XOR.
        int flag = (mActivityOpenFlag | _val);
        if (!_open)
            flag ^= _val;

        // The optional time string holds "type:timestamp" pairs, such as "3:1000" setting
        // lastStartTime 1000 on type 3; these updates alone never raise the open event.
        if (!string.IsNullOrEmpty(_time) && _time != "0")
        {
            Dictionary<string, string> dic = Utils.GetStringDic(_time, ',', ':');
            foreach (var kv in dic)
            {
                int key = int.Parse(kv.Key);
                long value = long.Parse(kv.Value);
                ActivityInfo info = GetActivityInfo((DraviLix.LivenessActivityType)key);
                if (info != null)
                    info.lastStartTime = value;
            }
        }

        // Listeners are notified only when the mask really changes, so repeated identical pushes
        // stay silent.
        if (mActivityOpenFlag != flag)
        {
            mActivityOpenFlag = flag;
            if (actionLivenessActivityOpen != null)
                actionLivenessActivityOpen();
        }
    }
    /// <summary>
    /// 是否开启活动
    /// </summary>
    /// <param name="_latype"></param>
    /// <returns></returns>
    public bool IsOpen(DraviLix.LivenessActivityType _latype)
    {
        // The bit position is the integer value of the activity type, the same layout
        // UpdateActivityOpenFlag maintains.
        return (mActivityOpenFlag & (1 << (int)_latype)) > 0;
    }

    /// <summary>
    /// One instance is changed in place and handed to listeners every time, so holders of
    /// RedEnvelopeData always see the latest values.
    /// </summary>
    protected ServerRedEnvelopeData mRedEnvelopeData = new ServerRedEnvelopeData();                         // 世界boss红包值
    public ServerRedEnvelopeData RedEnvelopeData
    {
        get
        {
            return mRedEnvelopeData;
        }
    }
    /// <summary>
    /// A grab result overwrites the count and pack fields only; table_id and nextResetTs keep their
    /// startup values.
    /// </summary>
    public void RedEnvData(GrabRedEnvelopeAck msg)
    {
        mRedEnvelopeData.red_envelope_count = msg.red_envelope_count;
        mRedEnvelopeData.pack_Num = msg.pack_Num;
        mRedEnvelopeData.pack_Type = msg.pack_Type;
        mRedEnvelopeData.pack_Value = msg.pack_Value;

        if (actionmRedEnvelopeDataChange != null)
            actionmRedEnvelopeDataChange(mRedEnvelopeData, true);
    }
    // 更新红包数据
    public void RefreshRedEnvDataWhenStartUp(PacketStringAck msg)
    {
        // At startup the remaining-pack count from the server goes into pack_Num, and the table id
        // is mirrored into _redEnvelopeTableID.
        mRedEnvelopeData.pack_Num = msg.pack_left;
        mRedEnvelopeData.table_id = msg.table_id;
        mRedEnvelopeData.nextResetTs = msg.nextResetTs;

        _redEnvelopeTableID = mRedEnvelopeData.table_id;

        if (actionmRedEnvelopeDataChange != null)
            actionmRedEnvelopeDataChange(mRedEnvelopeData, false);
    }

    public int ArenaWorldRefreshCD { get; set; }                                                           // 排位赛世界排名刷新cd


    /// <summary>
    /// 获得活动刷新时间
    /// </summary>
    public string GetActivityRefreshTime(DraviLix.LivenessActivityType _type)
    {
        DateTime nowtime = GameTime.ServerDataTime;
        HeroghostData info = new HeroghostData();
        int hour = 0;
        // Uses the first row of this type whose startDay list begins with today's DayOfWeek number
        // (Sunday is 0); the second number is the start hour. If no row matches, the freshly
        // constructed HeroghostData is used with hour 0.
        foreach (HeroghostData val in mListHeroghostData)
        {
            if (val.type == (int)_type)
            {
                List<int> paramlists = Utils.GetIntListByComma(val.startDay);
                if (paramlists.Count >= 2 && paramlists[0] == (int)nowtime.DayOfWeek)
                {
                    info = val;
                    hour = paramlists[1];
                    break;
                }
            }
        }

        DateTime resettime = new DateTime(nowtime.Year, nowtime.Month, nowtime.Day, hour, 0, 0);
        // The check runs before the division below, so resetTime never divides by zero.
        if (info.resetTime == 0)
            return string.Empty;
        // Steps forward from the start hour in resetTime-second steps, at most lastTime/resetTime
        // times. For example, start 10:00, resetTime 3600 and lastTime 14400 give 4 steps; at
        // 11:30 the 11:00 step is past, so 12:00 is chosen and second becomes 1800.
        int topCount = info.lastTime / info.resetTime;
        double second = 0;
        for (int i = 0; i < topCount; ++i)
        {
            resettime = resettime.AddSeconds(info.resetTime);
            if (resettime.Subtract(nowtime).TotalSeconds > 0)
            {
                second = resettime.Subtract(nowtime).TotalSeconds;
                break;
            }
        }

        // Sixty seconds are added before formatting, so a window that is already over shows 60
        // seconds rather than zero.
        return LanguageManager.Instance.GetLanguage(4205, GameUtils.GetOverTimeToStr((int)second + 60));
    }

    /// <summary>
    /// 获得
    /// </summary>
    public void GetWorldAward()
    {
        if (actionRedEnvelopeClick != null)
            actionRedEnvelopeClick();
    }

    /// <summary>
    /// These are filled by InitNpcSelect from config ids 1001 to 1999 and 2001 to 2999, and each is
    /// sorted by showLevel.
    /// </summary>
    private List<npcSelectData> mListBaotuNpcSelectData = new List<npcSelectData>();
    private List<npcSelectData> mListJiangshiNpcSelectData = new List<npcSelectData>();

    #region 经验找回

    /// <summary>
    /// 设置找回经验数据
    /// </summary>
    /// <param name="msg"></param>
    public void SetExpBack(ActivityFindExpInfoAck msg)
    {
        // Each call replaces the recovery state entirely. A missing ActivityData table or the
        // value "0" leaves an empty dictionary.
        expGetBackDays = 0;
        expBackDic = new Dictionary<int, FindExpBackInfo>();
        allActivityList = new List<ActivityData>();
        allActivityList = LoaderManager.Instance.GetAllConfigData<ActivityData>();

        if (allActivityList == null)
            return;

        Dictionary<int, ActivityData> activityDataDic = new Dictionary<int, ActivityData>();
        activityDataDic.Clear();
        expBackDic.Clear();

        if (msg.exp_find_info == "0")
            return;

        int level = 0;
        string itemStr = string.Empty;
        // Each day entry holds an activity-progress list and the player's level for that day; the
        // loop index i becomes the dictionary key, so skipped days leave gaps in the keys.
        string[] info = msg.exp_find_info.Split(DraviLix.WinUtils.defineColumnSplitChar, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < info.Length; i++)//循环取出，每一天的关卡进度(天数，等级，关卡信息列表)
        {
            double exp = 0;
            double money = 0;
            double mallMoney = 0;
            expGetBackDays++;
            activityDataDic.Clear();
            //每循环一次，也就是经过了一天，就重新填充一次，防止循环次数太多，每次上限减少2次/天
            foreach (var item in allActivityList)
            {
                if (item.expGetBack >= 0)
                {
                    activityDataDic.Add(item.id, item);
                }
            }

            int day = i;
            string[] infos = info[i].Split(DraviLix.WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
            string itemListStr = infos[0];
            level = int.Parse(infos[1]);
            // The level row supplies the multipliers circleTaskExp, mallmoney and gold that scale
            // each activity's exp and cost values.
            LevelUpData levelData = LoaderManager.Instance.GetConfigData<LevelUpData>(level);


            // "-1" skips the day, but expGetBackDays has already been counted.
            if (itemListStr == "-1")
            {
                continue;// -1：当天不参与任何活动
            }
            else if (itemListStr == "0")//0: 参与扫荡可提升经验的活动
            {
                ActivityData activityData = null;
                foreach (var item in activityDataDic.Values)
                {
                    if(level < item.needLevel)
                        continue;

                    exp += levelData.circleTaskExp * item.exp;
                    mallMoney += levelData.mallmoney * item.costTwoValue;
                    money += levelData.gold * item.costOneValue;
                    activityData = item;
                }
                if (activityData != null)
                {
                    if (exp == 0 && money == 0 && mallMoney == 0)
                    {
                        return;// 如果整个界面都在扫荡时间外则说明没有活动可扫荡
                    }
                    expBackDic.Add(day, new FindExpBackInfo(level, exp, money, activityData.costOneType, mallMoney, activityData.costTwoType));
                }
            }
            else
            {
                // Each entry is an activity id with its completed count; activities not listed
                // here fall through to the full credit applied after this loop.
                string[] _itemStr = itemListStr.Split(DraviLix.WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                ActivityData lastActData = null;
                for (int j = 0; j < _itemStr.Length; j++)//扫荡活动数据后，剩下的，默认为全扫
                {
                    string[] _itemInfo = _itemStr[j].Split(DraviLix.WinUtils.defineColonSplitChar, StringSplitOptions.RemoveEmptyEntries);
                    if (activityDataDic.ContainsKey(int.Parse(_itemInfo[0])))
                    {
                        activityDataDic.TryGetValue(int.Parse(_itemInfo[0]), out lastActData);

                        // Every matched entry is removed so that the default loop below cannot
                        // credit it a second time.
                        if (level < lastActData.needLevel)
                        {
                            activityDataDic.Remove(int.Parse(_itemInfo[0]));
                        }
                        else if (_itemInfo[1] == "-1")
                        {
                            activityDataDic.Remove(int.Parse(_itemInfo[0]));// -1： 当前活动，当天不参与扫荡
                        }
                        else if (lastActData.getAll == 1 && int.Parse(_itemInfo[1]) <= lastActData.expGetBack)
                        {
                            exp += levelData.circleTaskExp * lastActData.exp;
                            mallMoney += levelData.mallmoney * lastActData.costTwoValue;
                            money += levelData.gold * lastActData.costOneValue;
                            activityDataDic.Remove(int.Parse(_itemInfo[0]));//有的活动，必须完成全部次数，才能扫荡。（例如循环任务）
                        }
                        else if (int.Parse(_itemInfo[1]) > lastActData.expGetBack || int.Parse(_itemInfo[1]) >= lastActData.count)
                        {
                            // 今天没有完成这个活动，或者今天完成次数已经超过了扫荡次数上限
                            activityDataDic.Remove(int.Parse(_itemInfo[0]));
                        }
                        else//剩下的全部是动态情况，指的是今天没有做活动次数上限4次，依然有2次是扫荡上限的。
                        {
                            // Partial credit scales by the unfinished share. With count 4, done 1,
                            // exp 100 and circleTaskExp 50, the result is 50 × 100 × 3/4 = 3750.
                            exp += levelData.circleTaskExp * lastActData.exp * (float)((float)(lastActData.count - int.Parse(_itemInfo[1])) / (float)lastActData.count);
                            mallMoney += levelData.mallmoney * lastActData.costTwoValue * (float)((float)(lastActData.count - int.Parse(_itemInfo[1])) / (float)lastActData.count);
                            money += levelData.gold * lastActData.costOneValue * (float)((float)(lastActData.count - int.Parse(_itemInfo[1])) / (float)lastActData.count);
                            activityDataDic.Remove(int.Parse(_itemInfo[0]));
                        }
                    }
                }
                // Listed activities have been removed, so this loop credits only activities absent
                // from the day's list, in full, if the level allows them.
                foreach (var item in activityDataDic.Values)//全走默认
                {
                    if(level < item.needLevel)
                        continue;
                    lastActData = item;
                    exp += levelData.circleTaskExp * lastActData.exp;
                    mallMoney += levelData.mallmoney * lastActData.costTwoValue;
                    money += levelData.gold * lastActData.costOneValue;
                }
                if (lastActData != null)
                {
                    // Unlike the "0" branch, this branch adds the day only when exp, money and
                    // mallMoney are all nonzero.
                    if (exp != 0 && money != 0 && mallMoney != 0)
                    {
                        expBackDic.Add(day, new FindExpBackInfo(level, exp, money, lastActData.costOneType, mallMoney, lastActData.costTwoType));
                    }
                }
                activityDataDic.Clear();
            }
        }
    }

    /// <summary>
    /// 获取找回经验数据列表
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, FindExpBackInfo> GetExpBackList()
    {
        // Returns the live dictionary rather than a copy, and null before SetExpBack has run.
        return expBackDic;
    }

    /// <summary>
    /// 找回经验图标是否闪烁
    /// </summary>
    /// <returns></returns>
    public bool HasIsClickBack()
    {
        if (expBackDic == null)
            return false;

        // The hint holds a date number and a player id separated by the underscore separator. It
        // suppresses the flash only for the same player on the same or an earlier stored date;
        // other players' hints are ignored.
        if (!string.IsNullOrEmpty(GameSetting.ExpBackFindHint))
        {
            string[] strlist = GameSetting.ExpBackFindHint.Split(DraviLix.WinUtils.defineUnderLineSplitChar, StringSplitOptions.RemoveEmptyEntries);
            if (long.Parse(strlist[1]) == MyTeamInfo.Instance.id)
            {

                // A positive difference means the hint was stored on an earlier day, so the icon
                // flashes again if days remain.
                int date = GameUtils.GetCurTimeYMDInt() - int.Parse(strlist[0]);
                if (date > 0)
                    return expBackDic.Count > 0;
                else
                    return false;
            }
        }
        return expBackDic.Count > 0;
    }

    /// <summary>
    /// 找回经验图标是否所有天数已全部被找回
    /// </summary>
    /// <returns></returns>
    public bool IsNoneFind()
    {
        // Depends on SetExpBack having run, because it reads expBackDic directly.
        return expBackDic.Count == 0;
    }

    /// <summary>
    /// 更新经验找回数据
    /// </summary>
    /// <param name="msg"></param>
    public void UpdateFindExpBackInfo(ActivityFindExpSuccAck msg)
    {
        // The update event is raised even when the day was not in the dictionary.
        if (expBackDic.ContainsKey(msg.dayIndex))
        {
            expBackDic.Remove(msg.dayIndex);
        }

        if (actionExpBackUpdate != null)
            actionExpBackUpdate();

        // Only the 70% and 100% modes show a notice with the experience gained; all shows none.
        switch ((FindType)msg.findType)
        {
            case FindType.all:
                break;
            case FindType.seventyPercent:
                GameNotice.ShowNotice(612, null, null, null, new object[] { string.Empty, "70%", msg.exp }); // 领取了xx%经验
                break;
            case FindType.hundredPercent:
                GameNotice.ShowNotice(612, null, null, null, new object[] { string.Empty, "100%", msg.exp });
                break;
        }
    }

    #endregion

    // 读取日活动的小怪npc
    private void InitNpcSelect()
    {
        // The pattern match skips filling when the config returns no list, leaving both lists
        // empty.
        if (LoaderManager.Instance.GetAllConfigData<npcSelectData>() is List<npcSelectData> list)
        {
            mListBaotuNpcSelectData = list.FindAll(a => a.id > 1000 && a.id < 2000);
            mListBaotuNpcSelectData.Sort((a, b) => a.showLevel.CompareTo(b.showLevel));
            mListJiangshiNpcSelectData = list.FindAll(a => a.id > 2000 && a.id < 3000);
            mListJiangshiNpcSelectData.Sort((a, b) => a.showLevel.CompareTo(b.showLevel));
        }
    }

    /// <summary>
    /// 判断最大最小npcid
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool isMinOrMax(int id, DraviLix.LivenessActivityType _type)
    {
        // mob_invade reads the 2001-2999 list and every other type reads the 1001-2999 list. After
        // the showLevel sort, index 0 and the last index hold the lowest and highest showLevel
        // entries.
        if (_type == DraviLix.LivenessActivityType.mob_invade)
        {
            if (mListJiangshiNpcSelectData.Count < 1)
                return false;
            return id == mListJiangshiNpcSelectData[0].id || id == mListJiangshiNpcSelectData[mListJiangshiNpcSelectData.Count - 1].id;
        }
        else
        {
            if (mListBaotuNpcSelectData.Count < 1)
                return false;
            return id == mListBaotuNpcSelectData[0].id || id == mListBaotuNpcSelectData[mListBaotuNpcSelectData.Count - 1].id;
        }
    }

    /// <summary>
    /// 获得当前所在页码
    /// </summary>
    public int GetNowNpcSelectPage(DraviLix.LivenessActivityType _type)
    {
        // Returns the page of the first entry, in showLevel order, whose recommended level range
        // includes the player's level. If nothing matches, or for types other than the two
        // handled, it returns page 1.
        if (_type == DraviLix.LivenessActivityType.mob_invade)
        {
            for (int i = 0; i < mListJiangshiNpcSelectData.Count; i++)
            {
                if (mListJiangshiNpcSelectData[i] == null)
                    continue;
                if (mListJiangshiNpcSelectData[i].recammendMaxLevel >= MyTeamInfo.Instance.level && mListJiangshiNpcSelectData[i].recammendMinLevel <= MyTeamInfo.Instance.level)
                {
                    return mListJiangshiNpcSelectData[i].page;
                }
            }
        }
        else
        {
            if (_type == DraviLix.LivenessActivityType.mob_treasure_boss)
            {
                for (int i = 0; i < mListBaotuNpcSelectData.Count; i++)
                {
                    if (mListBaotuNpcSelectData[i] == null)
                        continue;
                    if (mListBaotuNpcSelectData[i].recammendMaxLevel >= MyTeamInfo.Instance.level && mListBaotuNpcSelectData[i].recammendMinLevel <= MyTeamInfo.Instance.level)
                    {
                        return mListBaotuNpcSelectData[i].page;
                    }
                }
            }
        }


        return 1;
    }

    /// <summary>
    /// 获得npc列表
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_page"></param>
    /// <returns></returns>
    public List<npcSelectData> GetNpcSelectDataByPage(DraviLix.LivenessActivityType _type, int _page)
    {
        // Types other than mob_invade and mob_treasure_boss get an empty list; the source lists
        // are already sorted, so this sort keeps their order.
        List<npcSelectData> list = new List<npcSelectData>();
        if (_type == DraviLix.LivenessActivityType.mob_invade)
        {
            list = mListJiangshiNpcSelectData.FindAll(a => a.page == _page);
        }
        else if(_type == DraviLix.LivenessActivityType.mob_treasure_boss)
        {
            list = mListBaotuNpcSelectData.FindAll(a => a.page == _page);
        }

        list.Sort((a, b) => a.showLevel.CompareTo(b.showLevel));

        return list;
    }
}
