/*
 * Represents one top-level shop tab from a ShopMainPageData row and builds its sub pages. Sub page
 * ids are this page's id times 10 plus their position, so page 30 with three sub pages asks for
 * 300, 301 and 302. Missing sub pages are skipped, so pageCount can be below the configured
 * subPageCount.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 商店主友页面
/// </summary>
public class ShopMainPage
{
    ShopMainPageData mShopMainPageData;

    List<ShopSubPage> mListPage = new List<ShopSubPage>();

    public ShopMainPage(ShopMainPageData _data) {
        mShopMainPageData = _data;
        //遍历 二级标签,并初始化
        for (int i = 0; i < _data.subPageCount; i++)
        {
            ShopSubPage _subPage = ShopSubPage.NewShopSubPage(_data.id * 10 + i);
            if (_subPage != null)
            {
                 mListPage.Add(_subPage);
            }
        }
    
    }

    /// <summary>
    /// 由配置表生成
    /// </summary>
    public static ShopMainPage NewShopMainPage(int _mainPageid)
    {
        // Returns null and logs when no row exists; ShopInfo skips such pages.
        ShopMainPageData _mainPageData = LoaderManager.Instance.GetConfigData<ShopMainPageData>(_mainPageid);
        if (_mainPageData != null)
        {
            return new ShopMainPage(_mainPageData);
        }
        Debuger.LogError("can not find the ShopMainPageData ID = " + _mainPageid);
        return null;
    }

    /// <summary>
    /// 二级菜单数量
    /// </summary>
    public int pageCount { get { return mListPage.Count; } }

    /// <summary>
    /// 依靠配置表刷新
    /// </summary>
    public string pageName { get { return LanguageManager.Instance.GetLanguage(mShopMainPageData.nameLid); } }

    /// <summary>
    /// 二级主从 的list
    /// </summary>
    public List<ShopSubPage> pageList { get { return mListPage; } }
}
