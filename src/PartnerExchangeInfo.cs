/*
 * Combines one partner exchange config entry with the server's per-entry state (partner id and
 * purchase count), and turns them into remaining-count and remaining-time text.
 * NewPartnerExchangeInfo logs and returns null for an unknown config id; UpdateExchangeInfo then
 * supplies the server values.
 */
using UnityEngine;
using ProtoBuf;
using System;

public class PartnerExchangeInfo
{
    PartnerExchangeData mPartnerExchangeData;
    
    int mPartnerID;
    public int buyCount;
    
    PartnerInfo mPartnerInfo;

    PartnerExchangeInfo(PartnerExchangeData _data)
    {
        mPartnerExchangeData = _data;
    }

    public static PartnerExchangeInfo NewPartnerExchangeInfo(int _configid)
    {
        PartnerExchangeData data = LoaderManager.Instance.GetConfigData<PartnerExchangeData>(_configid);
        if (null != data)
        {
            return new PartnerExchangeInfo(data);
        }
        Debuger.LogError("can not find the PartnerExchangeData configid = " + _configid);
        return null; 
    }
    
    public void UpdateExchangeInfo(ServerPetExchangeData _data)
    {
        mPartnerID = _data.partnerid;
        buyCount = _data.count;
    }

    public int configid
    {
        get
        {
            return mPartnerExchangeData.id;
        }
    }
    
    public bool hasTimeLimit
    {
        get
        {
            // A showtime of 6 or less counts as limited; leftTimeStr adds it as days from the
            // start of the week.
            return mPartnerExchangeData.showtime <= 6;
        }
    }

    public bool hasCountLimit
    {
        get
        {
            return mPartnerExchangeData.count > 0;
        }
    }

    public int needSoul
    {
        get
        {
            return mPartnerExchangeData.needSoul;
        }
    }
    
    public int leftCount
    {
        get
        {
            // With a configured count of 0 this is negative; leftCountStr shows language string
            // 5441 instead whenever hasCountLimit is false.
            return mPartnerExchangeData.count - buyCount;
        }
    }

    public string leftCountStr
    {
        get
        {
            if (hasCountLimit)
            {
                return leftCount.ToString();
            }
            return LanguageManager.Instance.GetLanguage(5441);
        }
    }
    
    public string leftTimeStr
    {
        get
        {
            if (hasTimeLimit)
            {
                // The deadline is today's server 00:00 moved back to Sunday, plus showtime days,
                // plus gaptime seconds: on a Wednesday with showtime 5 and gaptime 3600 it is
                // Friday 01:00. A deadline already passed shows as zero.
                System.DateTime stratTime = GameUtils.GetServerTodayTime("00:00");
                stratTime = stratTime.AddDays(-(int)stratTime.DayOfWeek);
                stratTime = stratTime.AddDays(mPartnerExchangeData.showtime);
                stratTime = stratTime.AddSeconds(mPartnerExchangeData.gaptime);
                System.DateTime time = GameTime.ServerDataTime;
                int timestamp = (int)Math.Max(0, (int)(stratTime - time).TotalSeconds);
                return GameUtils.GetTimeFormat(timestamp);
            }
            return LanguageManager.Instance.GetLanguage(5441);
        }
    }

    public PartnerInfo partnerInfo
    {
        get
        {
            // The first non-null lookup is kept, so a partner id changed later by
            // UpdateExchangeInfo does not replace it.
            if (null == mPartnerInfo)
            {
                mPartnerInfo = HandBookManager.Instance.GetPartnerInfo(this.mPartnerID);
            }
            return mPartnerInfo;
        }
    }
}
