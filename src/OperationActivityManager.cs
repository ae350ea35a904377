/*
 * Static checks decide which operation activities are shown and which carry a reward flag.
 * ShowJiangliPoint combines the two over every OperateActivity value. The instance loads all
 * NewSignData configs in Init and uses them to derive the sign data id. It also counts the time
 * gifts available to the player. GetSignDataId reads the loaded list, so Init must run before it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DraviLix;
public class OperationActivityManager : IGameData {
	
	public static OperationActivityManager Instance;

    /// <summary>
    /// Replaced in Init with the full config list. GetSignDataId reads its last element, so an
    /// empty list throws there.
    /// </summary>
    List<NewSignData> mListNewSignData = new List<NewSignData>();
	
	public OperationActivityManager()
	{
		
	}

    public static int maxTimeGift = 8;
	public void Init()
	{
		Instance = this;

        mListNewSignData = LoaderManager.Instance.GetAllConfigData<NewSignData>();
		
		
	}
	
	public void Clear()
	{
		
	}

    //　显示蓝的 积分
    public static bool ShowJiangliPoint()
    {
        // Returns true at the first activity that is shown and flagged. An activity that is hidden
        // is skipped even when it has a flag.
        foreach (OperateActivity activity in Enum.GetValues(typeof(OperateActivity)))
        {
            if (!CanShowOperateActivity(activity))
            {
                continue;
            }
           
            if (HasFlag(activity)) 
            {
                return true;
            }
        }
        return false;
    }

    public static bool CanShowOperateActivity(OperateActivity _activity)
    {
        // Values without a case are shown. allcost is never shown, and sign hides only when
        // signCount is exactly 7.
        switch (_activity)
        {
            case OperateActivity.sign:
                return MyTeamInfo.Instance.signCount != 7;
            case OperateActivity.levelgift:
                int giftAward = MyTeamInfo.Instance.GetTeamAttribute(TeamAttribute.level_gift_award);
                List<LevelGiftData> listGift = LoaderManager.Instance.GetAllConfigData<LevelGiftData>();
                // The shift amount is Count + 1, because + binds tighter than <<. With 3 gifts
                // that is (1 << 4) - 2 = 14, binary 1110, which has bits 1 to 3 set. The level
                // gift hides once the attribute equals that mask, which matches bit-per-id
                // claiming when gift ids run from 1 to Count.
                return giftAward != ((1 << listGift.Count + 1) - 2);

            case OperateActivity.firstcost:
                return !BuyGoldManager.Instance.IsOnceBuyGetOver();
            case OperateActivity.holidaygift:
                
                return  HolidayGiftManager.Instance.IsHolidayEveDay() || HolidayGiftManager.Instance.IsHoliday();
            case OperateActivity.allcost:
                return false;
            case OperateActivity.monthcost:
                // Shown while monthly buying is open and the recharge count is still under the
                // configured monthBuyTimes.
                return BuyGoldManager.MonthBuyIsOpen && MyTeamInfo.Instance.recharge_month_times < GameParamData.Instance.monthBuyTimes;
            default:
                return true;
        }
    }

    public static bool HasFlag(OperateActivity _activity)
    {
        // sign and holidaygift are flagged only after their function has opened. Otherwise they
        // break out to the final false. monthcost is never flagged.
        switch (_activity)
        {
            case OperateActivity.sign:
                if (FuncManager.Instance.HasOpen(GuideFunType.activity_sgin))
                {
                    return !MyTeamInfo.Instance.hasSigned;
                }
                break;
            case OperateActivity.levelgift:
                int giftAward = MyTeamInfo.Instance.GetTeamAttribute(TeamAttribute.level_gift_award);
                List<LevelGiftData> listGift = LoaderManager.Instance.GetAllConfigData<LevelGiftData>();
                foreach (LevelGiftData data in listGift)
                {
                    // Each gift owns bit data.id of the attribute. At level 20, a gift with id 2
                    // and needLevel 10 is flagged while bit value 4 is clear, for example when
                    // giftAward is 2.
                    if (data.needLevel <= MyTeamInfo.Instance.level && (giftAward & (1 << data.id)) == 0)
                    {
                        return true;
                    }
                }  
                return false;
            case OperateActivity.holidaygift:
                if (FuncManager.Instance.HasOpen(GuideFunType.activity_holidayGift))
                {
                    
                    // On the holiday eve the flag stays up until isBeforeHolidayOpenWindow becomes
                    // true. On other days GetTadayIsLastGetTime decides.
                    bool hl = HolidayGiftManager.Instance.IsHolidayEveDay();
                    if (!hl)
                    {
                        return  HolidayGiftManager.Instance.GetTadayIsLastGetTime();
                    }
                    return  !HolidayGiftManager.Instance.isBeforeHolidayOpenWindow;
                }
                break;
            case OperateActivity.firstcost:
                
                return BuyGoldManager.Instance.GetHasPoint(BuyPage.oneBuy);
            case OperateActivity.monthcost:
                return false;
            case OperateActivity.gametarget:
                return GameTargetManager.Instance.HasAwardToGet();
            default:
                break;
        }

        return false;
    }

    public SignData GetSignData(int _month,int _day)
    {
        // The config key is month * 100 + day, so month 3 day 14 reads key 314.
        return LoaderManager.Instance.GetConfigData<SignData>(_month * 100 + _day);
    }

    public int GetTimeGiftNum()
    {
        List<TimeGiftData> list = LoaderManager.Instance.GetAllConfigData<TimeGiftData>();
        // Month VIPs count every time gift. Other players count only gifts whose needCard is 0.
        if (VIPManager.Instance.isMonthVIP) {
            return list.Count;
        }
        else
        {
            int c = 0;
            foreach (TimeGiftData data in list)
            {
                if (data.needCard == 0)
                {
                    c ++;
                }
            }
            return c;
        }

    }

    public int GetSignDataId
    {
        get {
            // Moves up one sign data id per 7 total sign-ins, using integer division, and is
            // capped at the id of the last config entry. A count of 15 gives 15 / 7 + 1 = 3, and
            // if the last id is 2 the result is 2.
            int i = MyTeamInfo.Instance.allSignCount / 7 + 1;
            int length = mListNewSignData[mListNewSignData.Count - 1].id;
            int newSignDataid = Mathf.Min(i, length);

            return newSignDataid;

        }
    }
}
