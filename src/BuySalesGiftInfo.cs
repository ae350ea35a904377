using System;
using System.Collections.Generic;

/// <summary>
/// The limited-time sale the server announced (BuySalesGiftData): its awards, prices and store
/// products, one per ',' separated entry in the same order, and the end of the sale (beginTime in
/// server seconds plus lastTime seconds).
/// </summary>
public class BuySalesGiftInfo
{
    public List<AwardInfo> BuyItemAwardList = new List<AwardInfo>();
    public string[] BuyItemPriceList = new string[0];
    public string[] BuyItemAndoidProductList = new string[0];
    public long LastTime;

    private static readonly char[] sSplit = new char[] { ',' };

    public static BuySalesGiftInfo NewBuySalesGiftInfo(BuySalesGiftData _data)
    {
        BuySalesGiftInfo info = new BuySalesGiftInfo();
        if (!string.IsNullOrEmpty(_data.buyItemAwardID))
        {
            foreach (string each in _data.buyItemAwardID.Split(sSplit, StringSplitOptions.RemoveEmptyEntries))
            {
                info.BuyItemAwardList.Add(AwardInfo.NewAwardInfo(int.Parse(each)));
            }
        }
        if (!string.IsNullOrEmpty(_data.buyItemPrice))
            info.BuyItemPriceList = _data.buyItemPrice.Split(sSplit, StringSplitOptions.RemoveEmptyEntries);
        if (!string.IsNullOrEmpty(_data.androidProductID))
            info.BuyItemAndoidProductList = _data.androidProductID.Split(sSplit, StringSplitOptions.RemoveEmptyEntries);
        long begin;
        long.TryParse(_data.beginTime, out begin);
        info.LastTime = begin + _data.lastTime;
        return info;
    }
}
