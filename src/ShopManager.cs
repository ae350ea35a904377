/*
 * Caches shop and shop item records by id, creating each from config the first time it is
 * requested. Tracks how many times each item has been bought. UpdateBuyCount changes a count and
 * raises actionShopItemUpdate only when the value actually differs.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShopManager : IGameData
{
    public static ShopManager Instance;
    Dictionary<int, ShopInfo> mDicShopInfo = new Dictionary<int, ShopInfo>();
    Dictionary<int, ShopItemInfo> mDicShopItem = new Dictionary<int, ShopItemInfo>();
    public System.Action<ShopItemInfo> actionShopItemUpdate;
    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        
    }

    /// <summary>
    /// Resets only items already cached by earlier requests.
    /// </summary>
    public void ResetShopItemBuyCount()
    {
        foreach (ShopItemInfo item in mDicShopItem.Values)
        {
            item.hasBuyCount = 0;
        }
    }


    /// <summary>
    /// A null result from NewShopItemInfo is not cached, so the next call tries the config again.
    /// </summary>
    public ShopItemInfo GetShopItemInfo(int _shopitemid)
    {
        ShopItemInfo item;
        if (!mDicShopItem.TryGetValue(_shopitemid, out item))
        {
            item = ShopItemInfo.NewShopItemInfo(_shopitemid);
            if (item != null)
            {
                mDicShopItem.Add(_shopitemid, item);
            }
        }
        return item;
    }

    public ShopInfo GetShopInfo(int _shopid)
    {
        ShopInfo shopInfo;
        if (!mDicShopInfo.TryGetValue(_shopid, out shopInfo))
        {
            shopInfo = ShopInfo.NewShopInfo(_shopid);
            if (shopInfo != null)
            {
                mDicShopInfo.Add(_shopid, shopInfo);
            }
        }
        return shopInfo;
    }

    public void UpdateBuyCount(int _configid, int _count)
    {
        ShopItemInfo info =  GetShopItemInfo(_configid);
        // Example: a count of 2 reported again as 2 raises nothing; 3 stores it and notifies
        // listeners with the item.
        if(info != null && info.hasBuyCount != _count)
        {
            info.hasBuyCount = _count;
            if (actionShopItemUpdate != null)
            {
                actionShopItemUpdate(info);
            }
        }
    }
}
