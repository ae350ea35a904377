/*
 * Describes one shop entry from a ShopItemData row, together with a bag object built for display
 * with a count of 1. Cost, buy limits and sell flags are read from the row. The remaining purchase
 * count combines the row's limit with the public hasBuyCount field.
 */
using UnityEngine;

/// <summary>
/// 商店道具信息
/// </summary>
public class ShopItemInfo
{
    ShopItemData mShopItemData;
    BagObjectInfo mBagObjectInfo;
    public int hasBuyCount;
    private ShopItemInfo() {}
    public ShopItemInfo(ShopItemData _data)
    {
        mShopItemData = _data;
        // If no bag object can be made, the error is logged and item stays null.
        mBagObjectInfo = BagManager.Instance.NewBagObjectInfo((DraviLix.ItemType)_data.itemType, _data.itemId);
        if (mBagObjectInfo != null)
        {
            mBagObjectInfo.count = 1;
        }
        else
        {
            Debuger.LogError("Can not Find the shopitem id = "+_data.id+" itemtype = "+_data.itemType+" itemid = "+ _data.itemId);
        }
    }

    public static ShopItemInfo NewShopItemInfo(int _id)
    {
        ShopItemData _datainfo = LoaderManager.Instance.GetConfigData<ShopItemData>(_id);
        if (_datainfo != null)
        {
            return new ShopItemInfo(_datainfo);
        }
        Debuger.LogError("can not find the ShopItemInfo id = " + _id);
        return null;
    }

    public int configID { get { return mShopItemData.id; } }

    public DraviLix.ItemType itemType
    {
        get { return (DraviLix.ItemType)mShopItemData.itemType; }
    }

    public bool canSell
    {
        // Only a sellTime of exactly zero counts as sellable.
        get { return mShopItemData.sellTime == 0; }
    }

    public bool itemCanSell
    {
        get
        {
            // Only entries of item type are checked. They are refused when the ItemData type is
            // not 1 and rare is 0; every other case returns true, including a missing ItemData
            // row.
            if (itemType == DraviLix.ItemType.item)
            {
                ItemData _iData = LoaderManager.Instance.GetConfigData<ItemData>(item.configID);
                if (_iData != null)
                {
                    if (_iData.type != 1 && _iData.rare == 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// 物品信息
    /// </summary>
    public BagObjectInfo item { get { return mBagObjectInfo; } }

    public DraviLix.ShopCostType costType
    {
        get { return (DraviLix.ShopCostType)mShopItemData.costType; }
    }

    public string costTypeStr
    {
        get {
            // Cost names are stored one row after the enum value, so cost type 0 reads
            // ShopCostData row 1; a missing row shows "??".
            ShopCostData _costData = LoaderManager.Instance.GetConfigData<ShopCostData>((int)costType + 1);
            if (_costData != null)
            {
                return LanguageManager.Instance.GetLanguage( _costData.nameLid);
            }
            return "??";
        }
    }

    public int costValue { get { return mShopItemData.costValue; } }

    public DraviLix.ShopBuyLimitType buyLimitType
    {
        get { return (DraviLix.ShopBuyLimitType)mShopItemData.buyLimitType; }
    }

    /// <summary>
    /// 购买数量显示文字
    /// </summary>
    public string buyLimitStr 
    {
        get
        {
            // Day and week limits show the remaining count through language entries 229 and 230;
            // any other limit type gives an empty string.
            switch (buyLimitType)
            {
                case DraviLix.ShopBuyLimitType.day:
                    return LanguageManager.Instance.GetLanguage(229, leftCount);
                case DraviLix.ShopBuyLimitType.week:
                    return LanguageManager.Instance.GetLanguage(230, leftCount);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// leftCount subtracts hasBuyCount from this and clamps at 0, so a limit of 5 with 7 bought
    /// shows 0.
    /// </summary>
    public int buyLimitCount { get { return mShopItemData.buyLimitCount; } }

    /// <summary>
    /// 剩余可购买量
    /// </summary>
    public int leftCount { get { return Mathf.Max(0, buyLimitCount - hasBuyCount); } }
}
