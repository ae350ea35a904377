/*
 * Builds a shop from its ShopData row and creates its main pages, which in turn create their sub
 * pages and item lists. Main page ids are the shop id times 10 plus the page position, so shop 3
 * with two pages asks for pages 30 and 31.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 商店信息
/// </summary>
public class ShopInfo
{
    ShopData mShopData;

    List<ShopMainPage> mListShopMainPage = new List<ShopMainPage>();

    public ShopInfo(ShopData _data)
    {
        mShopData = _data;
        //遍历 主标签数量 创建页面
        for (int i = 0; i < mShopData.pageCount; i++)
        {
            ShopMainPage _page = ShopMainPage.NewShopMainPage(_data.id * 10 + i);
            // Missing pages are logged by NewShopMainPage and skipped, so mainPageCount can be
            // lower than the configured pageCount.
            if (_page != null)
            {
                mListShopMainPage.Add(_page);
            }
        }
    }

    ///生成
    public static ShopInfo NewShopInfo(int _shopid)
    {
        ShopData _shopData = LoaderManager.Instance.GetConfigData<ShopData>(_shopid);
        if (_shopData != null)
        {
            return new ShopInfo(_shopData);
        }
        Debuger.LogError("can not find the Shop ID = " + _shopid);
        return null;
    }

    public string shopName
    {
        get { return LanguageManager.Instance.GetLanguage(mShopData.nameLid); }
    }

    /// <summary>
    /// 主菜单页
    /// </summary>
    public List<ShopMainPage> mainPageList { get { return mListShopMainPage; } }
    /// <summary>
    /// 主菜单数量
    /// </summary>
    public int mainPageCount { get { return mListShopMainPage.Count; } }

    //NPCid
    public int npcid { get { return mShopData.npcid; } }
}
