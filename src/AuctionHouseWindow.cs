/*
 * Hosts three tabs: mall, store and recharge. Each is a page prefab, loaded under the "page" child
 * the first time it is shown and kept afterwards. The parameter list picks the tab and that tab's
 * start view, and the same fields are written back so the window can reopen where it was. ShowPage
 * loads, selects and activates a page and pushes the stored start values into it. LeavePage
 * unregisters the page being left, and it runs on every tab switch and on unregister. Tabs tied to
 * a guide function stay hidden until FuncManager reports that function open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// The auction house: market (AuctionMallPage), gem store (AuctionStorePage) and recharge
/// (AuctionRechargePage) tabs, each a page prefab loaded under "page" the first time it is shown.
/// Parameters start with the AuctionHousePage:
///   mall:     { mall, MallWndPage page, int mallPageId, int subType, long mallId }
///   store:    { store, int shopItemId, int count }
///   recharge: { recharge, BuyPage page }
/// (everything after the page is optional).
/// </summary>
public class AuctionHouseWindow : MyWindow
{
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();

    /// <summary>
    /// Drives the tab buttons; OnClickChangePage is its click callback.
    /// </summary>
    private CommonPageCtrl<AuctionHousePage> mCommonPageCtrl;
    private AuctionHousePage mPage = AuctionHousePage.mall;
    private Transform mTrPage;
    /// <summary>
    /// Loaded page roots by tab. A key here means the prefab already exists, so LoadPage never
    /// creates it twice.
    /// </summary>
    private Dictionary<AuctionHousePage, Transform> mDicPageTr = new Dictionary<AuctionHousePage, Transform>();
    /// <summary>
    /// Only store and recharge have a guide function. Mall has none, so it always counts as open.
    /// </summary>
    private Dictionary<AuctionHousePage, GuideFunType> mDicGuideFun = new Dictionary<AuctionHousePage, GuideFunType>();

    private AuctionMallPage mMallPage;
    private AuctionStorePage mStorePage;
    private AuctionRechargePage mRechargePage;

    // mall
    private MallWndPage mMallWndPage = MallWndPage.buy;
    /// <summary>
    /// Mall start values. Only ShowPage reads them, for the mall tab, and they are reset when a tab
    /// is picked by hand.
    /// </summary>
    private int mMallPageId = 0;
    private int mMallSubType = 0;
    private long mMallId = 0;
    // store
    private int mStoreItemId = 0;
    /// <summary>
    /// The store start count defaults to 1, not 0, here, in OnSetWndParamList and on every reset.
    /// </summary>
    private int mStoreCount = 1;
    // recharge
    private BuyPage mBuyPage = BuyPage.buy;

    protected override void OnInitWindow()
    {
        mbCloseCamera = true;
        mTrPage = transform.Find("page");
        mCommonPageCtrl = new CommonPageCtrl<AuctionHousePage>(mListCommonPageBtn, OnClickChangePage);

        mDicGuideFun.Add(AuctionHousePage.store, GuideFunType.auctionhouse_store);
        mDicGuideFun.Add(AuctionHousePage.recharge, GuideFunType.auctionhouse_recharge);
    }

    protected override List<object> OnGetWndParamList()
    {
        // Writes only the current tab's fields, in the same order OnSetWndParamList reads them
        // back.
        switch (mPage)
        {
            case AuctionHousePage.store:
                return new List<object>() { mPage, mStoreItemId, mStoreCount };
            case AuctionHousePage.recharge:
                return new List<object>() { mPage, mBuyPage };
            default:
                return new List<object>() { mPage, mMallWndPage, mMallPageId, mMallSubType, mMallId };
        }
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mPage = (AuctionHousePage)_params[0];
        switch (mPage)
        {
            case AuctionHousePage.mall:
                // Missing trailing entries fall back to defaults. Convert.ToInt32 and
                // Convert.ToInt64 accept any boxed numeric type; for example, a boxed int for the
                // mall id converts, where a direct (long) unbox would throw.
                mMallWndPage = _params.Count > 1 ? (MallWndPage)_params[1] : MallWndPage.buy;
                mMallPageId = _params.Count > 2 ? Convert.ToInt32(_params[2]) : 0;
                mMallSubType = _params.Count > 3 ? Convert.ToInt32(_params[3]) : 0;
                mMallId = _params.Count > 4 ? Convert.ToInt64(_params[4]) : 0;
                break;
            case AuctionHousePage.store:
                mStoreItemId = _params.Count > 1 ? Convert.ToInt32(_params[1]) : 0;
                mStoreCount = _params.Count > 2 ? Convert.ToInt32(_params[2]) : 1;
                break;
            case AuctionHousePage.recharge:
                mBuyPage = _params.Count > 1 ? (BuyPage)_params[1] : BuyPage.buy;
                break;
        }
    }

    protected override void OnOperateRelatedWindow()
    {
        // Opens EasyBuyWindow as a related window, passing the normal op type and this window's
        // mbIndependent.
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object> { EasyBuyOpType.normal, mbIndependent });
    }

    protected override void OnOpenWindow()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);
        // Tab button visibility is refreshed on every open, not only when actionFunOpen fires.
        OnFunOpen();
        ShowPage(mPage);
    }

    protected override void OnCloseWindow()
    {
        // A page that was never loaded is still null here and is skipped.
        if (mMallPage != null)
        {
            mMallPage.OnCloseMall();
        }
        if (mRechargePage != null)
        {
            mRechargePage.CloseRechargeWindow();
        }
    }

    protected override void OnRegisterEvent()
    {
        FuncManager.Instance.actionFunOpen += OnFunOpen;
    }

    protected override void OnUnRegister()
    {
        FuncManager.Instance.actionFunOpen -= OnFunOpen;
        // Also unregisters the current page, so its handlers are removed along with the window's
        // own.
        LeavePage(mPage);
    }

    protected override void OnUpdate()
    {
    }

    private bool IsPageOpen(AuctionHousePage _page)
    {
        GuideFunType fun;
        // A tab counts as open when it has no guide function or when FuncManager reports that
        // function open.
        return !mDicGuideFun.TryGetValue(_page, out fun) || FuncManager.Instance.HasOpen(fun);
    }

    private void OnFunOpen()
    {
        foreach (var node in mCommonPageCtrl.mListBtn)
        {
            Utils.SetActive(node.pageBtn.transform, IsPageOpen(node.page));
        }
    }

    private void OnClickChangePage(GameObject _go)
    {
        AuctionHousePage page = (AuctionHousePage)UIEventListener.Get(_go).parameter;
        // Clicking the current tab or a locked tab does nothing, so the page is not left and shown
        // again.
        if (page == mPage || !IsPageOpen(page))
        {
            return;
        }
        // Runs before mPage changes, so the old page is the one that gets unregistered.
        LeavePage(mPage);
        mPage = page;
        // A tab opened by hand starts from its first view.
        mMallWndPage = MallWndPage.buy;
        mMallPageId = 0;
        mMallSubType = 0;
        mMallId = 0;
        mStoreItemId = 0;
        mStoreCount = 1;
        mBuyPage = BuyPage.buy;
        ShowPage(mPage);
    }

    private void ShowPage(AuctionHousePage _page)
    {
        LoadPage(_page);
        mCommonPageCtrl.SetSelect(_page);
        // Only the chosen tab's root is active. Tabs that were never loaded are not in the
        // dictionary, so they need no hiding.
        foreach (var item in mDicPageTr)
        {
            Utils.SetActive(item.Value, item.Key == _page);
        }

        switch (_page)
        {
            case AuctionHousePage.mall:
                mMallPage.SetDepth(depth);
                // Pushes the stored start view in before the refresh, so the refresh shows that
                // view.
                mMallPage.ResetMallOpenParam(mMallWndPage, mMallPageId, mMallSubType, mMallId);
                mMallPage.OnRefreshMall();
                break;
            case AuctionHousePage.store:
                mStorePage.SetDepth(depth + 1);
                mStorePage.ResetStoreOpenParam(mStoreItemId, mStoreCount);
                mStorePage.OnRefreshStore();
                break;
            case AuctionHousePage.recharge:
                mRechargePage.SetDepth(depth + 1);
                mRechargePage.ChangePage(mBuyPage);
                break;
        }
    }

    private void LeavePage(AuctionHousePage _page)
    {
        switch (_page)
        {
            case AuctionHousePage.mall:
                if (mMallPage != null) mMallPage.OnMallUnRegister();
                break;
            case AuctionHousePage.store:
                if (mStorePage != null) mStorePage.OnStoreUnRegister();
                break;
            case AuctionHousePage.recharge:
                if (mRechargePage != null) mRechargePage.OnUnRechargeRegister();
                break;
        }
    }

    private void LoadPage(AuctionHousePage _page)
    {
        if (mDicPageTr.ContainsKey(_page))
        {
            return;
        }
        // Any tab that is neither mall nor store maps to the recharge prefab.
        string prefab = _page == AuctionHousePage.mall ? "AuctionMallPage" : (_page == AuctionHousePage.store ? "AuctionStorePage" : "AuctionRechargePage");
        GameObject pageObj = LoaderManager.Instance.GetUIPrefab(prefab);
        Utils.SetTransParent(pageObj, mTrPage);
        // Stored right away, so any later LoadPage for this tab returns early.
        mDicPageTr.Add(_page, pageObj.transform);
        switch (_page)
        {
            case AuctionHousePage.mall:
                mMallPage = pageObj.GetComponent<AuctionMallPage>();
                break;
            case AuctionHousePage.store:
                mStorePage = pageObj.GetComponent<AuctionStorePage>();
                break;
            case AuctionHousePage.recharge:
                mRechargePage = pageObj.GetComponent<AuctionRechargePage>();
                break;
        }
        // Re-sorts panels after a new page is parented under the window.
        ReSortPanel();
    }

    public void OnClickClose()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
        UIManager.Instance.CloseWindow<AuctionHouseWindow>();
    }
}
