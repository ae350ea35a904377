/*
 * Picks the holiday gift entry that applies today by turning days into yyyyMMdd integers and
 * comparing them with each entry's Time and eveTime values. The server time and the last claim
 * time from MyTeamInfo both pass through SwitchTimeFormat, so all comparisons are on whole days. A
 * stored setting of day and flag decides whether the pre-holiday window counts as opened today.
 * Init must run before use, since it sets Instance and loads giftData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using DraviLix;

public class HolidayGiftManager : IGameData
{    
    public List<HolidayGiftInfo> giftData;
    public bool isBeforeHolidayOpenWindow = false;
    public Action actionRefreshBeforeHolidayFlag = null;

    public static HolidayGiftManager Instance;

    public void Init()
    {
        Instance = this;
        giftData = HolidayGiftInfo.NewHolidayGiftInfo();
    }

    public void Clear()
    {
    }

    public int SwitchTimeFormat(string time)
    {
        // Expects the invariant-culture layout of month/day/year followed by the time. It reorders
        // this to year, two-digit month and two-digit day, so later days give larger integers;
        // other layouts make the indexing or int.Parse fail.
        string[] tiemfram = time.Split(new Char[] { ' ' });
        string[] dateMMDDYYYY = tiemfram[0].Split(new Char[] { '/' });
        int intTime = int.Parse(dateMMDDYYYY[2] + int.Parse(dateMMDDYYYY[0]).ToString("00") + int.Parse(dateMMDDYYYY[1]).ToString("00"));
        return intTime;
    }

    

	public HolidayGiftInfo GetCurGiftData()
	{
        HolidayGiftInfo giftInfo = null;
        string time = GameTime.ServerDataTime.ToString(CultureInfo.InvariantCulture);
        int curTime = SwitchTimeFormat(time);
        // Takes, in list order, the first entry later than today, or today's entry only when the
        // last claim was on an earlier day. A today entry already claimed is skipped.
        foreach (HolidayGiftInfo data in giftData)
        {
            int configTime = int.Parse(data.Time);
            if (curTime < configTime)
            {                
                giftInfo = data;
                break;
            }
            else if (curTime == configTime)
            {
                if (GetTadayIsLastGetTime() == false)
                {
                    continue;
                }
                else
                {                    
                    giftInfo = data;
                    break;
                }
            }            
        }
        
        return giftInfo;
	}

    //返回true 满足今天可以领取
    public bool IsHoliday()
    {
        int today = GetHolidayNeedCurrentSeverTime();
        HolidayGiftInfo data = GetCurGiftData();
        if (data == null)
        {
            return false;
        }
        int holidayTime = int.Parse(data.Time);
        // True only when the chosen entry falls on today itself.
        return today - holidayTime == 0;
    }

    public bool IsHolidayEveDay()
    {
        int today = GetHolidayNeedCurrentSeverTime();
        HolidayGiftInfo data = GetCurGiftData();
        if (data != null && !string.IsNullOrEmpty(data.eveTime))
        {
            return int.Parse(data.eveTime) - today == 0;
        }
        return false;
    }

    public bool GetTadayIsLastGetTime()
    {
        int today = GetHolidayNeedCurrentSeverTime();
        int lastDayTime = GetLastHolidayGetGiftTime();
        return (today - lastDayTime) > 0;
    }

    public int GetHolidayNeedCurrentSeverTime()
    {
        string time = GameTime.ServerDataTime.ToString(CultureInfo.InvariantCulture);
        int today = Instance.SwitchTimeFormat(time);
        return today;
    }

    public int GetLastHolidayGetGiftTime()
    {
        long severDay = MyTeamInfo.Instance.holiday_gift_time;
        // holiday_gift_time is read as seconds since the Unix epoch, with no time zone conversion
        // applied.
        DateTime time = new DateTime(1970, 1, 1, 0, 0, 0);
        DateTime sevel = time.AddSeconds((double)severDay);
        int today = SwitchTimeFormat(sevel.ToString(CultureInfo.InvariantCulture));
        return today;
    }

    //打开节日面板
    public void SetBeforeHolidayOpenWindow()
    {
        string time = GameTime.ServerDataTime.ToString(CultureInfo.InvariantCulture);
        int todayTime = Instance.SwitchTimeFormat(time);
        // The setting is read as a day and a flag joined by '_'. A stored day earlier than today
        // clears the flag, the same day sets it from whether the flag is "1", and a later day
        // leaves isBeforeHolidayOpenWindow unchanged.
        string lastTime = GameSetting.BeforeHolidayOneDayFlag;
        if (string.IsNullOrEmpty(lastTime))
        {
            isBeforeHolidayOpenWindow = false;
        }
        else
        {
            string[] daysplits = lastTime.Split(new Char[] { '_' });
            if (todayTime - int.Parse(daysplits[0]) > 0)
            {
                isBeforeHolidayOpenWindow = false;
            }
            else if (todayTime - int.Parse(daysplits[0]) == 0)
            {
                isBeforeHolidayOpenWindow = daysplits[1] == "1";
            }
        }
    }    
}
