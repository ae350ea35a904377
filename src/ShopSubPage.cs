/*
 * Represents a second-level shop tab from a ShopSubPageData row and collects its items through
 * ShopManager. Item ids are this page's id times 100 plus the item position, so sub page 300 with
 * 4 items asks for 30000 to 30003.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 商店二级页面
/// </summary>
public class ShopSubPage
{
    ShopSubPageData mShopSubPageData;

    List<ShopItemInfo> mListItem = new List<ShopItemInfo>();
    public ShopSubPage(ShopSubPageData _data)
    {
        mShopSubPageData = _data;
        /// 遍历 包中的item  并初始化
        for (int i = 0; i < _data.itemCount; i++)
        {
           ShopItemInfo _item =  ShopManager.Instance.GetShopItemInfo(_data.id * 100 + i);
           // Items that come back null are skipped, so itemList can hold fewer than itemCount
           // entries.
           if (_item != null) {
               mListItem.Add(_item);
           }
        }
    }

    /// <summary>
    /// 由配置表生成
    /// </summary>
    public static ShopSubPage NewShopSubPage(int _subpageid)
    {
        ShopSubPageData _subPageData = LoaderManager.Instance.GetConfigData<ShopSubPageData>(_subpageid);
        if (_subPageData != null)
        {
            return new ShopSubPage(_subPageData);
        }
        Debuger.LogError("can not find the ShopSubPageData ID = " + _subpageid);
        return null;
    }

    /// <summary>
    /// 配置表读取出的道具列表
    /// </summary>
    public List<ShopItemInfo> itemList { get { return mListItem; } }

    public string pageName { get { return LanguageManager.Instance.GetLanguage(mShopSubPageData.nameLid); } }
}
