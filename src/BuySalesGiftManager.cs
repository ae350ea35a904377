/*
 * Keeps the current limited-time sales gift: the server's switch ack and a gift info parsed from a
 * delimited string. Purchase state comes from the bit mask recharge_buy_sales_bit, which counts
 * only while recharge_buy_sales_typ equals the switch's startId. Purchases go through
 * BuyGoldManager.SalesGiftBuy. IsOpenBuySalesGift must store the switch before
 * UpdateBuySalesGiftInfo or IsBuyThisGift run, because both read it without a null check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;

public class BuySalesGiftManager :IGameData
{
    public static BuySalesGiftManager Instance;
    public Action actionBuySalesGiftOpen;
    public Action<BuySalesGiftInfo> actionUpdateWindowUI;
    public Action actionNotifyMasterFunUIIcon;
    BuySalesGiftSwitchAck buySalesGiftSwitch;
    BuySalesGiftInfo buySalesGiftInfo;

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    { }

    public void UpdateBuySalesGiftInfo(string info)
    {
        // "0" means no gift, and the earlier gift info is kept.
        if (info == "0")
        {
            return;
        }

        // The fields come in a fixed order and indexes 0 to 9 are read, so fewer than ten fields
        // throws despite the Length check.
        string[] data = info.Split(WinUtils.defineColumnSplitChar, StringSplitOptions.RemoveEmptyEntries);

        BuySalesGiftData buySalesData = new BuySalesGiftData();
        if (data.Length > 0)
        {
            buySalesData.id = int.Parse(data[0]);
            buySalesData.beginTime = data[1];
            buySalesData.lastTime = int.Parse(data[2]);
            buySalesData.buyItemAwardID = data[3];
            buySalesData.buyItemPrice = data[4];
            buySalesData.sendGold = data[5];
            buySalesData.picture_uibg = data[6];
            buySalesData.iosProductID = data[7];
            buySalesData.androidProductID = data[8];
            buySalesData.titleLid = int.Parse(data[9]);
        }

        buySalesGiftInfo = BuySalesGiftInfo.NewBuySalesGiftInfo(buySalesData);

        // The window opens only for the gift the switch names, and only while it is still on sale.
        if (buySalesData.id == buySalesGiftSwitch.startId && BuySalesTimeOpen())
        {
            UIManager.Instance.OpenWindow<BuySalesGiftWindow>();
        }
    }

    public void IsOpenBuySalesGift(BuySalesGiftSwitchAck msg)
    {
        buySalesGiftSwitch = msg;
        if(actionNotifyMasterFunUIIcon != null)
            actionNotifyMasterFunUIIcon();
    }

    public bool BuySalesGiftHasOpen()
    {
        if (buySalesGiftSwitch== null)
            return false;
        // Requires openType 1, the unlocked function, and IsBuyDone.
        return (buySalesGiftSwitch.openType == 1 && FuncManager.Instance.HasOpen(GuideFunType.buysalesgift)&&IsBuyDone());
    }

    //购买开启时间
    public bool BuySalesTimeOpen()
    {
        // Open while LastTime is still later than the current game time.
        bool isOpen = buySalesGiftInfo.LastTime - GameTime.CurrentTime > 0;
        return isOpen;
    }

    //是否购买 
    public bool IsBuyThisGift(int buy_sales_index)
    {
        // When the gift type differs from the switch, every index reads as not bought.
        if (buySalesGiftSwitch.startId != MyTeamInfo.Instance.recharge_buy_sales_typ)
            return false;

        bool isBuy = Utils.HasBitFlag(MyTeamInfo.Instance.recharge_buy_sales_bit, buy_sales_index);
        return isBuy;
        //0大红包特惠不购买，1特惠一购买，2特惠二购买，4特惠三购买，7以上购买4个
    }

    public bool HasAllBuyBtn()
    {
        if(IsAllBuy())
            return false;
        //判断单笔购买是否为0
        for (int i = 1; i < buySalesGiftInfo.BuyItemAwardList.Count - 1; i++)
        {
            // Checks indexes 1 to Count-2; a Count of 5 checks 1, 2 and 3.
            if (IsBuyThisGift(i))
                return false;
        }
        return true;
    }

    public bool IsBuyDone()
    {
        if (IsAllBuy())
            return false;

        List<bool> statusList = new List<bool>();

        // Checks indexes 1 to 3; it returns true if any is unbought, but false once the full
        // bundle (bit 4) is bought.
        for (int i = 0; i < 3; i++)
        {
            statusList.Add(IsBuyThisGift(i+1));
        }
        
        if (statusList.Contains(false))
            return true;
        return false;
    }

    public bool HasBuyNoticeForOnceBuy()
    {
        //判断单笔购买是否为0
        for (int i = 1; i < buySalesGiftInfo.BuyItemAwardList.Count - 1; i++)
        {
            if (IsBuyThisGift(i))
                return false;
        }
        return true;
    }

    //是否全部购买
    public bool IsAllBuy()
    {
        // Bit 4 marks the full bundle.
        return IsBuyThisGift(4); 
    }

    //临时解决返回报界面问题
    public BuySalesGiftInfo GetCurBuySalesGiftInfo()
    {
        return buySalesGiftInfo;
    }

    public void SendBuySalesGift(int type, int index, string orderId)
    {
        // The time check comes first. If nothing single has been bought yet, notice 711 asks for
        // confirmation; confirming pays with orderId as the product id, and cancelling does
        // nothing.
        if (!BuySalesTimeOpen())
        {
            GameNotice.ShowNotice(710);
            return;
        }

        if (index <= buySalesGiftInfo.BuyItemAwardList.Count - 1 && HasBuyNoticeForOnceBuy())
        {
            GameNotice.ShowNotice(711, (a) =>
            {
                BuyGoldManager.Instance.SalesGiftBuy(orderId);
            }, (a) => { }, null);
        }
        else
        {
            BuyGoldManager.Instance.SalesGiftBuy(orderId);
        }
    }

    public string GetBuySalesGiftProductPrice(BuySalesGiftItemInfo data)
    {
        string productId = data.androidProductID;
        string productPrice = PlatformAPI.Instance.GetProductPrice(productId);
        if (!string.IsNullOrEmpty(productPrice))
            return productPrice;
        // Falls back to "$" plus the configured price text.
        return "$" + data.price;

    }
}

/// <summary>
/// One purchasable entry of a sales gift, holding its award and per-platform product ids.
/// </summary>
public class BuySalesGiftItemInfo
{
    public int id;
    public int index;
    public int sendGold;

    public string price;
    public AwardInfo awardInfo;
    public string iosProductID;
    public string androidProductID;

    public BuySalesGiftItemInfo(int _sendGold, int _index, string _price, AwardInfo _info,string _iosProductID,string _androidProductID)
    {
        index = _index;
        sendGold = _sendGold;
        price = _price;
        awardInfo = _info;
        iosProductID = _iosProductID;
        androidProductID = _androidProductID;
    }
}
