using System;
using System.Collections.Generic;

/// <summary>
/// One month card on sale (a MonthBuyGoldData row): its id, price and store product. The server's
/// month-card answer names the month the cards are sold for and the cards on sale.
/// </summary>
public class MonthBuyInfo
{
    private MonthBuyGoldData mData;

    protected MonthBuyInfo(MonthBuyGoldData _data)
    {
        mData = _data;
    }

    /// <summary>
    /// The cards of the answer ("id,id,..."; "0" for none). Also records the month of sale in
    /// BuyGoldManager.monthBuyInfoMonth.
    /// </summary>
    public static List<MonthBuyInfo> NewGiftBuyInfo(MonthBuyGoldInfoAck _msg)
    {
        BuyGoldManager.monthBuyInfoMonth = _msg.month;
        List<MonthBuyInfo> list = new List<MonthBuyInfo>();
        if (string.IsNullOrEmpty(_msg.info) || _msg.info == "0")
            return list;
        string[] ids = _msg.info.Split(new char[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string each in ids)
        {
            MonthBuyGoldData data = LoaderManager.Instance.GetConfigData<MonthBuyGoldData>(int.Parse(each));
            if (data != null)
                list.Add(new MonthBuyInfo(data));
        }
        return list;
    }

    public int Id
    {
        get { return mData.id; }
    }

    public string CostMoney
    {
        get { return mData.costMoney; }
    }

    public string AndroidProductID
    {
        get { return mData.androidProductID; }
    }
}
