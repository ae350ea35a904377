/*
 * Wraps a SingleRechargeEventData row for a recharge offer and exposes its display text, price,
 * store product ids and reward rows. The award properties split one AwardData row into two views:
 * AwardItem drops items with config id 1, while DiamondItem keeps only those and clears partners.
 * Each read calls AwardInfo.NewAwardInfo again.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleRechargeEventInfo
{
    SingleRechargeEventData data;

	public SingleRechargeEventInfo(SingleRechargeEventData _data)
	{
		data = _data;
	}

    /// <summary>
    /// Wraps every config row in list order; it returns null, not an empty list, when the loader
    /// gives no list.
    /// </summary>
    public static List<SingleRechargeEventInfo> GetSingleRechargeEventInfo()
    {
        List<SingleRechargeEventInfo> list = new List<SingleRechargeEventInfo>();
        List<SingleRechargeEventData> datas = LoaderManager.Instance.GetAllConfigData<SingleRechargeEventData>();
        if(datas != null)
         {
            for(int i= 0; i < datas.Count; i++)
            {
                list.Add(new SingleRechargeEventInfo(datas[i]));
            }

            return list;
         }
        return null;
    }
    public int Id
    {
        get { return data.id; }
    }

    public bool isMonthCard
    {
        get { return data.mooncard > 0; }
    }
    public string cardbg
    {
        get { return data.cardbg; }
    }
    public int mooncarddes
    {
        get { return data.mooncarddes; }
    }
    public int mooncarddes_buy
    {
        get { return data.mooncarddes_buy; }
    }
    public int sortOrder
    {
        get { return data.sortOrder; }
    }

	public string Name
	{
        get { return LanguageManager.Instance.GetLanguage(data.name); }
	}

	public int EventType 
    { 
       get{return data.eventType ;}
    }

    public float Price
    {
        // The price is stored as text and parsed on each read; float.Parse follows the current
        // culture and throws on text it cannot read.
        get { return float.Parse(data.price); } 
    }
    /// <summary>
    /// 充值获得的奖励
    /// </summary>
    public AwardInfo AwardItem
    {
        get 
        {
            //根据itemORmoney 得到奖励货币
            AwardData _data = LoaderManager.Instance.GetConfigData<AwardData>(data.getItem);
            if (_data != null)
            {
                AwardInfo info = AwardInfo.NewAwardInfo(_data);
                // Config id 1 is the part split off into DiamondItem, so the two properties
                // together cover the row's items.
                info.awardItemList.RemoveAll(a => a.configID == 1);
                return info;
            }
            return null;
        }
    }
    /// <summary>
    /// 充值获得的钻石
    /// </summary>
    public AwardInfo DiamondItem
    {
        get
        {
            //根据itemORmoney 得到奖励货币
            AwardData _data = LoaderManager.Instance.GetConfigData<AwardData>(data.getItem);
            if (_data != null)
            {
                AwardInfo info = AwardInfo.NewAwardInfo(_data);
                info.awardItemList.RemoveAll(a => a.configID != 1);
                info.awardParterList.Clear();
                return info;
            }
            return null;
        }
    }
    /// <summary>
    /// 充值月卡每日奖励
    /// </summary>
    public AwardInfo MonthCardDayAward
    {
        get
        {
            // A dailyAward of zero or less, or a missing row, gives null.
            if (data.dailyAward > 0)
            {
                AwardData _data = LoaderManager.Instance.GetConfigData<AwardData>(data.dailyAward);
                if (_data != null)
                {
                    AwardInfo info = AwardInfo.NewAwardInfo(_data);
                    return info;
                }
            }
            return null;
        }
    }

    public string DiscountRate
    {
        // The stored value is divided by 10 before the percent sign is added, so 85 shows as
        // "8.5%".
        get { return (data.discountRate / 10.0f) + "%"; }    
    }
	public int RechargeTimes 
    {
        get { return data.rechargeTimes; } 
    }

	public int ResetTime 
    {
        get { return data.resetTime; }  
    }

    public int Priority
    {
        get { return data.priority; }
    }

    public string IosProduct
    {
        get { return data.iosProduct; }
    }

    public string AndroidProduct
    {
        get { return data.androidProduct; }
    }
}
