/*
 * Drives an auction mall window with buy, show and sell tabs. Awake maps every MallWndPage value
 * to its tab button highlight and page root, found by name, and attaches callbacks to the scroll
 * views. Callers set the open state with ResetMallOpenParam and then call OnRefreshMall, which
 * subscribes afresh to MallManager, FuncManager and MyTeamInfo events and refreshes the buy side
 * or the sell side. The buy and show side toggles between a sub page list and an item listing;
 * listings are requested from MallManager and drawn only when a reply for the same page and index
 * arrives. OnMallUnRegister and OnCloseMall drop the event handlers, reset the rows and release
 * the preview render camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class AuctionMallPage : MonoBehaviour
{
    /// <summary>
    /// Two modes of the buy page's left area: pageInfo lists the sub pages of the selected main
    /// page, and showMallItem shows the item listing with sorting, sub type selection and paging.
    /// </summary>
    private enum BuyState
    {
        pageInfo,
        showMallItem
    }

    /// <summary>
    /// Active tab. It is set by ResetMallOpenParam and tab clicks, and also by a listing reply that
    /// answers a pending mall id search.
    /// </summary>
    MallWndPage mMallWndPage = MallWndPage.buy;
    /// <summary>
    /// Filled in Awake with one entry per enum value, and indexed for every value in
    /// OnRefreshPageUI, so each value needs its own button and page objects.
    /// </summary>
    Dictionary<MallWndPage, UISprite> mDicSelectSpr = new Dictionary<MallWndPage, UISprite>();
    Dictionary<MallWndPage, Transform> mDicPage = new Dictionary<MallWndPage, Transform>();

    MallPageInfo mHopePageinfo = null;
    public Transform mTrSell;
    public UIGrid mGrSell;
    public UILabel mLabSellNum;
    public BetterScrollView mScrollSell;
    public UIPanel mScrollPanelSell;
    /// <summary>
    /// Rows built by the sell scroll view. They are collected again on each scroll init, refreshed
    /// in place on modify events and reverted on unregister.
    /// </summary>
    List<MallSellPlaceItemUI> mListMallSellPlaceItemUI = new List<MallSellPlaceItemUI>();

    /// <summary>
    /// Selected main category. When it is null, OnRefreshBuy picks the first entry of the category
    /// list.
    /// </summary>
    MallMainPageInfo mMainBuyPageInfo = null;
    /// <summary>
    /// Selected sub page. When it is null, QueryMallInfo sends page id 0 and sub type 0.
    /// </summary>
    MallPageInfo mMallPageInfo = null;
    int mMallSubType = 0;
    /// <summary>
    /// Zero-based page index. The page label shows it plus one.
    /// </summary>
    int mPageIndex = 0;
    /// <summary>
    /// Mall id being searched for. While it is positive, QueryMallInfo sends its negation in place
    /// of the page index, and the next listing reply takes over that reply's page index and clears
    /// this value.
    /// </summary>
    long mCurSearchMaillId = 0;
    MallPriceSortType mMallPriceSortType = MallPriceSortType.up;
    /// <summary>
    /// Set to true whenever the query criteria change, and passed to QueryMallPageInfo.
    /// </summary>
    bool mbReSearch = false;
    BuyState mBuyState = BuyState.pageInfo;
    public BetterScrollView mScrollMainPage;
    public UIPanel mScrollPanelMainPage;

    public Transform mTrPageInfo;
    public BetterScrollView mScrollPageInfo;
    public UIPanel mScrollPanelPageInfo;

    public Transform mTrShowMallItem;
    public Transform mTrHaveItem;
    public Transform mTrSelect;
    public UISprite mSprSortFlag;
    public BetterScrollView mScrollMallItem;
    public UIPanel mScrollPanelMallItem;
    public Transform mTrNoItem;
    public UILabel mLabFinalSelectPageName;
    public UILabel mLabPageNum;
    public UIInput mInputSearch;

    public Transform mTrSort;

    List<MallMainPageUI> mListMallMainPageUI = new List<MallMainPageUI>();
    List<MallItemUI> mListMallItemUI = new List<MallItemUI>();
    /// <summary>
    /// Tells whether the main category scroll holds the current list. It is cleared on switching to
    /// buy or show, because the show tab filters the categories differently.
    /// </summary>
    bool mHasRefreshMainPage = false;

    UISprite mSprCurTips = null;
    /// <summary>
    /// Item whose buy tips were last asked for. OnBuyItemTipsUpdate opens tips only when the reply
    /// carries this same object.
    /// </summary>
    MallItemInfo mMallItemInfoCurTips;

    //right
    public Transform mTrModel;
    /// <summary>
    /// One camera serves both preview textures. It is created lazily by RefreshModel or
    /// RefreshModel1 and released in OnCloseMall.
    /// </summary>
    RenderCamera mRenderCamera;
    public UITexture mTexPreviews;
    public UITexture mTexPreviews1;

    /// <summary>
    /// Each enum value must have children "btn/&lt;name&gt;" (with a "select" child) and
    /// "page/&lt;name&gt;"; otherwise Find returns null and the next call on it throws.
    /// </summary>
    void Awake()
    {
        Transform trTop = transform;

        foreach (MallWndPage mallpage in Enum.GetValues(typeof(MallWndPage)))
        {
            Transform trbtn = trTop.Find("btn/" + mallpage.ToString());
            Transform trpage = trTop.Find("page/" + mallpage.ToString());

            mDicSelectSpr.Add(mallpage, trbtn.Find("select").GetComponent<UISprite>());
            mDicPage.Add(mallpage, trpage);

            UIEventListener _uilistener = UIEventListener.Get(trbtn.gameObject);
            // Every button shares OnClickChangePage, which reads this parameter back to learn
            // which tab was clicked.
            _uilistener.parameter = mallpage;
            _uilistener.onClick = OnClickChangePage;
        }

        // These calls come after the loop because both read mDicPage.
        OnInitSell();
        OnInitBuy();
    }

    // Update is called once per frame
    void Update()
    {
        OnUpdateMallPage();
    }

    //////////////////////////////////////////////////////////////////////////////
    void OnFunOpen()
    {
        // Shows the sell tab button only once the auction house sell function is open, then lays
        // out the button grid again.
        Utils.SetActive(mTrSell, FuncManager.Instance.HasOpen(GuideFunType.auctionhouse_sell));
        mGrSell.Reposition();
    }

    /// <summary>
    /// Only stores state for the next OnRefreshMall and draws nothing itself. The same id is used
    /// to find both the main page and its sub page. A found sub page opens straight into the item
    /// listing; otherwise the sub page list is shown. A positive _maillid starts a search for that
    /// listing.
    /// </summary>
    public void ResetMallOpenParam(MallWndPage _page, int _mallPageID, int _subPageType, long _maillid = 0)
    {
        OnFunOpen();
        mMallWndPage = _page;
        mMainBuyPageInfo = MallManager.Instance.FindMallMainPageData(_mallPageID);
        if (mMainBuyPageInfo != null)
        {
            mMallPageInfo = mMainBuyPageInfo.FindMallPageInfo(_mallPageID);
        }
        mPageIndex = 0;
        mCurSearchMaillId = _maillid;
        mbReSearch = true;
        mMallSubType = _subPageType;
        if (mMallPageInfo == null)
        {
            mBuyState = AuctionMallPage.BuyState.pageInfo;
        }
        else
        {
            mBuyState = AuctionMallPage.BuyState.showMallItem;
        }
    }

    /// <summary>
    /// Paired with OnMallUnRegister. OnRefreshMall unregisters first, so repeated refreshes do not
    /// stack duplicate handlers; in C#, removing a handler that was never added does nothing.
    /// </summary>
    void OnMallRegisterEvent()
    {
        FuncManager.Instance.actionFunOpen += OnFunOpen;
        MallManager.Instance.actionMallSaleRefresh += OnMallSaleRefresh;
        MallManager.Instance.actionMallSaleUpdate += OnMallSaleUpdate;
        MallManager.Instance.actionMallItemInfoListUpdate += OnMallItemInfoListUpdate;
        MallManager.Instance.actionMallBuyResult += OnMallBuyResult;
        MallManager.Instance.actionBuyItemTipsUpdate += OnBuyItemTipsUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamStringAttributeChange += OnTeamStringAttributeChange;
        MallManager.Instance.actionSellItemTipsUpdate += OnSellItemTipsUpdate;
    }

    /// <summary>
    /// Besides removing every handler, this resets each listing row and each sell row.
    /// </summary>
    public void OnMallUnRegister()
    {
        FuncManager.Instance.actionFunOpen -= OnFunOpen;
        MallManager.Instance.actionMallSaleRefresh -= OnMallSaleRefresh;
        MallManager.Instance.actionMallSaleUpdate -= OnMallSaleUpdate;
        MallManager.Instance.actionMallItemInfoListUpdate -= OnMallItemInfoListUpdate;
        MallManager.Instance.actionMallBuyResult -= OnMallBuyResult;
        MallManager.Instance.actionBuyItemTipsUpdate -= OnBuyItemTipsUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamStringAttributeChange -= OnTeamStringAttributeChange;

        MallManager.Instance.actionSellItemTipsUpdate -= OnSellItemTipsUpdate;

        foreach (MallItemUI itemui in mListMallItemUI)
        {
            itemui.Revert();
        }

        foreach (MallSellPlaceItemUI itemui in mListMallSellPlaceItemUI)
        {
            itemui.Revert();
        }
    }

    /// <summary>
    /// Turns on the highlight and page of the active tab and turns off the others. The one
    /// exception is the show tab: the buy page stays visible under it, because show reuses the buy
    /// page's content. For example, on show the show and buy pages are on, the sell page is off,
    /// and only the show highlight is lit.
    /// </summary>
    void OnRefreshPageUI()
    {
        foreach (MallWndPage mallpage in Enum.GetValues(typeof(MallWndPage)))
        {
            if (mallpage == mMallWndPage)
            {
                Utils.SetActive(mDicSelectSpr[mallpage], true);
                Utils.SetActive(mDicPage[mallpage], true);
            }
            else
            {
                Utils.SetActive(mDicSelectSpr[mallpage], false);
                Utils.SetActive(mDicPage[mallpage], mMallWndPage == MallWndPage.show && mallpage == MallWndPage.buy);
            }
        }
    }

    /// <summary>
    /// Puts all four scroll panels one depth above the given base.
    /// </summary>
    public void SetDepth(int _depth)
    {
        mScrollPanelSell.depth = _depth + 1;
        mScrollPanelMainPage.depth = _depth + 1;
        mScrollPanelMallItem.depth = _depth + 1;
        mScrollPanelPageInfo.depth = _depth + 1;
    }

    /// <summary>
    /// Event handlers are set up again here, so this is the entry point after ResetMallOpenParam or
    /// after a tab change. Buy and show share the buy refresh; sell has its own.
    /// </summary>
    public void OnRefreshMall()
    {
        OnMallUnRegister();
        OnMallRegisterEvent();
        OnRefreshPageUI();
        switch (mMallWndPage)
        {
            case MallWndPage.buy:
            case MallWndPage.show:
                OnRefreshBuy();
                break;
            case MallWndPage.sell:
                OnRefreshSell();
                break;
        }
    }

    public void OnCloseMall()
    {
        // Restores the search box placeholder text from language entry 352.
        mInputSearch.defaultText = LanguageManager.Instance.GetLanguage(352);
        if (mRenderCamera != null)
        {
            // The textures are detached before the camera is released, and the field is then
            // nulled, so RefreshModel and RefreshModel1 build fresh ones next time.
            mTexPreviews.mainTexture = null;
            mTexPreviews1.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }

    void OnClickChangePage(GameObject _go)
    {
        UIEventListener _uilistener = _go.GetComponent<UIEventListener>();
        MallWndPage mallpage = (MallWndPage)_uilistener.parameter;
        // A click on the current tab does nothing. A real change marks the query for re-search and
        // runs a full refresh.
        if (mMallWndPage != mallpage)
        {
            if (mallpage == MallWndPage.show || mallpage == MallWndPage.buy)
            {
                mHasRefreshMainPage = false;
            }

            mMallWndPage = mallpage;
            mbReSearch = true;
            OnRefreshMall();
        }
    }
    //////////////////////////////////////////////////////////////////////////////
    void OnMallSaleRefresh()
    {
        // Sale events matter only on the sell tab.
        if (mMallWndPage == MallWndPage.sell)
        {
            OnRefreshMySellInfo();
        }
    }

    void OnMallSaleUpdate(MallSellInfo _info, MallManager.MallSaleOpType _op)
    {
        if (mMallWndPage == MallWndPage.sell)
        {
            // A modify event redraws the existing rows in place; any other operation rebuilds the
            // whole list.
            if (_op == MallManager.MallSaleOpType.modify)
            {
                OnUpdateCurMySellInfo();
            }
            else
            {
                OnRefreshMySellInfo();
            }
        }
    }

    void OnMallItemInfoListUpdate(int _pageid, int _index, MallWndPage _page, List<MallItemInfo> _list)
    {
        // Listing replies are ignored while the sell tab is active.
        if (mMallWndPage == MallWndPage.show || mMallWndPage == MallWndPage.buy)
        {
            OnMallSellItemInfoUpdate(_pageid, _index, _page, _list);
        }
    }

    void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
    }

    void OnTeamStringAttributeChange(TeamAttribute _attri, string _old, string _new)
    {
        // A change to the mall_forever attribute redraws the visible listing rows.
        if (_attri == TeamAttribute.mall_forever)
        {
            OnRefrshCurMallItemUI();
        }
    }

    void OnUpdateMallPage()
    {
    }

    /// <summary>
    /// Makes sure the sell preview texture exists and asks the server for this player's own sales.
    /// The list is not filled here; OnRefreshMySellInfo does that when actionMallSaleRefresh fires
    /// on the sell tab.
    /// </summary>
    void OnRefreshSell()
    {
        RefreshModel1();
        MallSelfReq req = new MallSelfReq();
        NetworkManager.Instance.SendMsgToServer<MallSelfReq>(req);
    }

    void OnRefreshMySellInfo()
    {
        // Shows the current sell count against the sell cap from GameParamData, using language
        // entry 347.
        mLabSellNum.text = LanguageManager.Instance.GetLanguage(347, MallManager.Instance.GetSellCount().ToString(), GameParamData.Instance.mallSellCount.ToString());
        mScrollSell.ClearData();
        mScrollSell.AddItemList(MallManager.Instance.mallSellInfoList);
        mScrollSell.ResetPosition();
    }

    void OnUpdateCurMySellInfo()
    {
        foreach (MallSellPlaceItemUI itemui in mListMallSellPlaceItemUI)
        {
            itemui.RefreshUI();
        }
    }

    void OnInitSell()
    {
        Transform trTop = mDicPage[MallWndPage.sell];
        // Runs each time the scroll view builds its rows, and binds the click handlers to every
        // row.
        mScrollSell.OnScrollInitFinish = (list) =>
        {
            mListMallSellPlaceItemUI.Clear();
            foreach (BetterScrollObject obj in list)
            {
                MallSellPlaceItemUI itemui = (MallSellPlaceItemUI)obj;
                itemui.actionClickSellMallItem = OnClickSellItem;
                itemui.actionClickSellIcon = OnClickSellIcon;
                mListMallSellPlaceItemUI.Add(itemui);
            }
        };
    }

    void OnClickSellIcon(MallSellInfo _info)
    {
        if (_info.sellItemInfo != null)
        {
            // Plain items open their tips at once from local data. Other types query the server
            // with mallSell, and the reply comes back through actionSellItemTipsUpdate.
            if (_info.sellItemInfo.itemType == ItemType.item)
            {
                OnSellItemTipsUpdate(TipsQueryType.mallBuyIcon, _info);
            }
            else
            {
                MsgManager.Instance.SendTipsQuery(TipsQueryType.mallSell, _info.mallid, _info.sellItemInfo.itemType, _info.sellItemInfo.id);
            }
        }
    }

    /// <summary>
    /// A slot is in one of three states: isGet sends a claim request; isEmpty opens the sell
    /// window; anything else asks for confirmation and then retrieves the listing.
    /// </summary>
    void OnClickSellItem(MallSellInfo _info)
    {
        if (_info == null) return;

        if (_info.isGet)
        {
            MsgManager.Instance.SendMallGetReq(_info.mallid);
        }
        else if (_info.isEmpty)
        {
            int itotal = 0;
            // Opens the sell window on the first MallSellPage category that has something to sell.
            // The break means itotal ends at 0 or 1.
            foreach (MallSellWindow.MallSellPage mallsellpage in System.Enum.GetValues(typeof(MallSellWindow.MallSellPage)))
            {
                if (MallManager.Instance.haveCanSellItem(mallsellpage, false))
                {
                    UIManager.Instance.OpenWindowByParamList<MallSellWindow>(new List<object>() { MallSellOpenType.sell, mallsellpage, null, false });
                    itotal++;
                    break;
                }
            }
            if (itotal == 0)
            {
                // No category has a sellable item, so notice 506 is shown.
                GameNotice.ShowNotice(506);
            }
        }
        else if (_info != null)
        {
            //retrieve
            string itemname = string.Empty;
            // Partner names are colored by quality; other names are shown as they are.
            if (_info.sellItemInfo.itemType == ItemType.partner)
            {
                itemname = GameUtils.GetColorFormatStringByQuality(_info.sellItemInfo.name, _info.sellItemInfo.quality);
            }
            else
            {
                itemname = _info.sellItemInfo.name;
            }
            if (_info.leftTime > 0)
            {
                // leftTime is divided by 3600 to give the hour count in the message; for example,
                // 7200 shows as 2.
                string timestr = (_info.leftTime / 60 / 60).ToString() + LanguageManager.Instance.GetLanguage(339);
                GameNotice.ShowNotice(641, (a) =>
                {
                    // Both prompts send the same get request when confirmed; they differ only in
                    // the message and its arguments.
                    MsgManager.Instance.SendMallGetReq(_info.mallid);
                }, null, null, itemname, timestr);
            }
            else
            {
                GameNotice.ShowNotice(642, (a) =>
                {
                    MsgManager.Instance.SendMallGetReq(_info.mallid);
                }, null, null, itemname);
            }
        }
    }

    public void OnClickHistory()
    {
        UIManager.Instance.OpenWindow<MallHistoryWindow>(false);
    }

    public void OnClickOpenPetStall()
    {
        UIManager.Instance.OpenWindowByParamList<PartnerWindow>(new List<object>() { null, PartnerWindow.PartnerPage.data });
    }

    public void OnClickGoPetStallPlace()
    {
        StallPartnerInfo stallpartnerinfo = MallManager.Instance.myStallPartnerInfo;
        // Path-finds to the stall's level and position only while the stall is set up. A level id
        // that cannot be found is logged instead.
        if (stallpartnerinfo.petStallState == PetStallState.stall)
        {
            LevelInfo levelinfo = LevelManager.Instance.GetLevelInfo(stallpartnerinfo.levelID);
            if (levelinfo != null)
            {
                LevelManager.Instance.GoFinder(levelinfo, stallpartnerinfo.position, null, null);
            }
            else
            {
                Debuger.LogError("Can not find the level id = " + stallpartnerinfo.levelID);
            }
        }
    }

    public void OnClickSetUpPetStall()
    {
        // Opens the stall window only if the team still has the stall partner.
        PartnerInfo partnerinfo = MyTeamInfo.Instance.GetPartnerInfo(MallManager.Instance.myStallPartnerInfo.stallPartnerID);
        if (partnerinfo != null)
        {
            UIManager.Instance.OpenWindowByParam<PetStallWindow>(partnerinfo);
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    void OnInitBuy()
    {
        Transform trTop = mDicPage[MallWndPage.buy];
        // actionIsSelect compares by reference against mMainBuyPageInfo, so a row's highlight
        // follows the current selection without the list being rebuilt.
        mScrollMainPage.OnScrollInitFinish = (list) =>
        {
            mListMallMainPageUI.Clear();
            foreach (BetterScrollObject obj in list)
            {
                MallMainPageUI ui = (MallMainPageUI)obj;
                if (ui != null)
                {
                    ui.actionClickMallMainPage = OnClickMallMainPage;
                    ui.actionIsSelect = (a) =>
                    {
                        return a == this.mMainBuyPageInfo;
                    };
                    mListMallMainPageUI.Add(ui);
                }
            }
        };

        mScrollPageInfo.OnScrollInitFinish = (list) =>
        {
            MallSubPageItemUI ui;
            foreach (BetterScrollObject obj in list)
            {
                // Rows that are not a MallSubPageItemUI give null here, and the next line then
                // throws.
                ui = obj as MallSubPageItemUI;
                ui.actionClickMallPageInfo = OnClickMallPageInfo;
            }
        };

        mScrollMallItem.OnScrollInitFinish = (list) =>
        {
            mListMallItemUI.Clear();
            foreach (BetterScrollObject obj in list)
            {
                if (obj != null)
                {
                    MallItemUI ui = (MallItemUI)obj;
                    ui.actionClickBuyMallItem = OnClickBuyMallItem;
                    ui.actionClickViewMallItem = OnClickViewMallItem;
                    ui.actionClickIcon = OnClickMallItemTips;
                    mListMallItemUI.Add(ui);
                }
            }
        };

        // Starting page label until the first listing reply arrives.
        mLabPageNum.text = "1/1";

        mInputSearch.defaultText = LanguageManager.Instance.GetLanguage(352);

        mbReSearch = true;
    }

    void OnRefreshBuy(bool _resetPosition = true)
    {
        List<MallMainPageInfo> pageinfolist;
        // The show tab keeps only main page 0 and the categories with show time; buy uses the full
        // list.
        if (mMallWndPage == MallWndPage.show)
        {
            pageinfolist = MallManager.Instance.mainPageInfoList.FindAll((a) =>
            {
                return a.mainPageID == 0 || a.hasShowTime;
            });
        }
        else
        {
            pageinfolist = MallManager.Instance.mainPageInfoList;
        }
        if (mMainBuyPageInfo == null)
        {
            // The list must not be empty here, or indexing [0] throws.
            mMainBuyPageInfo = pageinfolist[0];
        }
        // The category list is rebuilt and scrolled to the selection only once per tab entry;
        // after that, only the row highlights are refreshed.
        if (!mHasRefreshMainPage)
        {
            mScrollMainPage.ClearData();
            mScrollMainPage.AddItemList(pageinfolist);
            mScrollMainPage.MoveTo(mMainBuyPageInfo);
            mHasRefreshMainPage = true;
        }
        else
        {
            foreach (MallMainPageUI mallmainpageui in mListMallMainPageUI)
            {
                mallmainpageui.RefreshSelect();
            }
        }

        // Main page 0 has no sub pages, so it always goes straight to the listing with no sub page
        // selected.
        if (mMainBuyPageInfo.mainPageID == 0)
        {
            mBuyState = AuctionMallPage.BuyState.showMallItem;
            mMallPageInfo = null;
        }

        OnRefreshCurMallPageInfo(_resetPosition);
    }

    //左边+右边的刷新
    void OnRefreshCurMallPageInfo(bool _resetPosition = true)
    {
        //left
        if (mBuyState == BuyState.pageInfo)
        {
            Utils.SetActive(mTrPageInfo, true);
            Utils.SetActive(mTrShowMallItem, false);
            // With _resetPosition false, the sub page list is left as it is, which happens when
            // the user clicks the already selected category.
            if (_resetPosition)
            {
                mScrollPageInfo.ClearData();
                mScrollPageInfo.AddItemList(mMainBuyPageInfo.mallPageInfoList(mMallWndPage));
                mScrollPageInfo.ResetPosition();
            }
        }
        else
        {
            //right
            Utils.SetActive(mTrPageInfo, false);
            Utils.SetActive(mTrShowMallItem, true);

            // The arrow shows the current price sort direction.
            mSprSortFlag.spriteName = mMallPriceSortType == MallPriceSortType.up ? "arrow_up" : "arrow_down";

            // The sub type selector appears only for sub pages that have sub types.
            if (mMallPageInfo == null || !mMallPageInfo.hasSubType)
            {
                Utils.SetActive(mTrSelect, false);
            }
            else
            {
                Utils.SetActive(mTrSelect, true);
            }

            if (mMallPageInfo != null)
            {
                // Sorting is offered only when the sub page has no page cap (maxPage 0).
                Utils.SetActive(mTrSort, mMallPageInfo.maxPage == 0);
            }

            // The listing is emptied before the new query so that old rows do not stay on screen
            // while the reply is pending.
            mScrollMallItem.ClearData();
            mScrollMallItem.AddItemList<MallItemInfo>(null);
            mScrollMallItem.ResetPosition();
            QueryMallInfo();
        }
    }

    void QueryMallInfo()
    {
        // Hides the no-item marker until the reply decides whether it is needed.
        Utils.SetActive(mTrNoItem, false);
        if (mMallPageInfo == null)
        {
            MallManager.Instance.QueryMallPageInfo(0, 0, mPageIndex, mMallPriceSortType, mbReSearch, mMallWndPage == MallWndPage.show);
        }
        else
        {
            // A pending search replaces the page index with the negated mall id; for example, a
            // search for id 345 sends -345.
            MallManager.Instance.QueryMallPageInfo(mMallPageInfo.mallPageID, mMallSubType, mCurSearchMaillId > 0 ? -mCurSearchMaillId : mPageIndex, mMallPriceSortType, mbReSearch, mMallWndPage == MallWndPage.show);
        }
    }

    //选择子页面类型
    public void OnClickSelectSubType()
    {
        if (mMallPageInfo != null)
        {
            // Runs when a sub type is picked in the selection window. It queries again with the
            // new filter and updates the selected name label.
            Action<MallSubPageInfo> _act = (a) =>
            {
                mMallSubType = a.subPageType;
                mbReSearch = true;
                OnRefreshCurMallPageInfo();
                mLabFinalSelectPageName.text = mMallPageInfo.GetSubTypeName(mMallSubType);
            };

            UIManager.Instance.OpenWindowByParamList<MallPageSelectWindow>(new List<object>() { mMallPageInfo, _act });
        }
    }

    //价格排序
    public void OnClickSort()
    {
        // Flips the sort direction and queries again. The page index is kept.
        if (mMallPriceSortType == MallPriceSortType.up)
        {
            mMallPriceSortType = MallPriceSortType.down;
        }
        else
        {
            mMallPriceSortType = MallPriceSortType.up;
        }
        OnRefreshCurMallPageInfo();
    }
    void OnRefrshCurMallItemUI()
    {
        foreach (MallItemUI itemui in mListMallItemUI)
        {
            itemui.RefreshUI();
        }
    }

    /// <summary>
    /// Opens the purchase window for the listing.
    /// </summary>
    void OnClickBuyMallItem(MallItemInfo _info)
    {
        if (_info != null)
        {
            UIManager.Instance.OpenWindowByParam<MallBuyWindow>(_info);
        }
    }

    void OnClickViewMallItem(MallItemInfo _info)
    {
        if (_info != null)
        {
            // Sends a mall forever request for this listing.
            MsgManager.Instance.SendMallForeverReq(_info.mallid);
        }
    }

    void OnClickMallItemTips(UISprite _spr, MallItemInfo _info)
    {
        if (_info.sellItemInfo != null)
        {
            // Remembers the clicked listing so that a later tips reply can be matched to it.
            mSprCurTips = _spr;
            mMallItemInfoCurTips = _info;
            if (_info.sellItemInfo.itemType == ItemType.item)
            {
                OnBuyItemTipsUpdate(TipsQueryType.mallBuyIcon, _info);
            }
            else
            {
                MsgManager.Instance.SendTipsQuery(TipsQueryType.mallBuyIcon, _info.mallid, _info.sellItemInfo.itemType, _info.sellItemInfo.id);
            }
        }
    }

    void OnBuyItemTipsUpdate(TipsQueryType _type, MallItemInfo _info)
    {
        // Replies for an older click or for another query type are ignored. The tips window is
        // picked by the item type and the cast that goes with it.
        if (mMallItemInfoCurTips == _info && _type == TipsQueryType.mallBuyIcon)
        {
            if (_info.sellItemInfo.itemType == ItemType.equip)
            {
                EquipInfo _info1 = (EquipInfo)_info.sellItemInfo;
                UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() { _info1, EquipTipsOpenType.nobtn, null }, false);
            }
            else if (_info.sellItemInfo.itemType == ItemType.item)
            {
                ItemInfo _info1 = (ItemInfo)_info.sellItemInfo;
                UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { _info1, ItemTipsOpenType.notbag, false }, false);
            }
            else if (_info.sellItemInfo.itemType == ItemType.partner)
            {
                PartnerInfo _info1 = ((BagPartnerInfo)_info.sellItemInfo).partnerInfo;
                UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { _info1 }, false);
            }
        }
    }

    void OnSellItemTipsUpdate(TipsQueryType _type, MallSellInfo _info)
    {
        // Unlike the buy tips, there is no check against a current item here, and _type is not
        // read.
        if (_info != null)
        {
            if (_info.sellItemInfo.itemType == ItemType.equip)
            {
                EquipInfo _info1 = (EquipInfo)_info.sellItemInfo;
                UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() { _info1, EquipTipsOpenType.nobtn, null }, false);
            }
            else if (_info.sellItemInfo.itemType == ItemType.item)
            {
                ItemInfo _info1 = (ItemInfo)_info.sellItemInfo;
                UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { _info1, ItemTipsOpenType.notbag, false }, false);
            }
            else if (_info.sellItemInfo.itemType == ItemType.partner)
            {
                PartnerInfo _info1 = ((BagPartnerInfo)_info.sellItemInfo).partnerInfo;
                UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { _info1 }, false);
            }
        }
    }

    void OnMallBuyResult(MallBuyType _buytype)
    {
        // After a purchase, the current page is queried again, but only on the buy tab.
        if (mMallWndPage == MallWndPage.buy)
        {
            QueryMallInfo();
        }
    }

    //翻页
    public void OnClickTurnPageFront()
    {
        // Stops at the first page.
        if (mPageIndex - 1 >= 0)
        {
            mPageIndex--;
            OnRefreshCurMallPageInfo();
        }
    }
    public void OnClickTurnPageBack()
    {
        // sumPage comes from the manager's latest reply. A sub page with maxPage also caps paging;
        // for example, with sumPage 5, maxPage 3 and index 2, the next index 3 reaches the cap, so
        // notice 10006 is shown.
        if (mPageIndex + 1 < MallManager.Instance.sumPage)
        {
            if (mMallPageInfo != null && mMallPageInfo.maxPage > 0 && (mPageIndex + 1) >= mMallPageInfo.maxPage)
            {
                GameNotice.ShowNotice(10006);
                return;
            }
            mPageIndex++;
            OnRefreshCurMallPageInfo();
        }
    }

    //查找
    public void OnClickSearch()
    {
        // An empty search box does nothing. The result window calls _act with the entry the user
        // chose.
        if (string.IsNullOrEmpty(mInputSearch.value))
        {
            return;
        }
        Action<MallSearchInfo> _act = (a) =>
        {
            // Jumps to the chosen category and sub type on the first page of its listing.
            mMainBuyPageInfo = MallManager.Instance.FindMallMainPageData(a.mallPageID);
            if (mMainBuyPageInfo != null)
            {
                mMallPageInfo = mMainBuyPageInfo.FindMallPageInfo(a.mallPageID);
            }
            mMallSubType = a.mallSubPageType;
            mBuyState = AuctionMallPage.BuyState.showMallItem;
            mPageIndex = 0;
            mbReSearch = true;
            OnRefreshBuy();
        };
        UIManager.Instance.OpenWindowByParamList<MallSearchResultWindow>(new List<object>() { mInputSearch.value, _act });
    }

    //收到查询的物品
    void OnMallSellItemInfoUpdate(int _pageid, int _pageIndex, MallWndPage _page, List<MallItemInfo> _list)
    {
        // A pending mall id search takes over the reply's page index and tab, so the view lands on
        // the page that holds the listing.
        if (mCurSearchMaillId > 0)
        {
            mPageIndex = _pageIndex;
            if (_page != mMallWndPage)
            {
                mMallWndPage = _page;
                OnRefreshPageUI();
            }
            mCurSearchMaillId = 0;
        }
        // Only a reply for the current sub page (or page 0 when no sub page is selected) and the
        // current index is drawn, which drops stale replies. For example, with no sub page
        // selected and mPageIndex 2, a reply (0, 2) is drawn and a reply (0, 1) is ignored.
        if (((mMallPageInfo == null && _pageid == 0)
        || (mMallPageInfo != null && mMallPageInfo.mallPageID == _pageid))
        && mPageIndex == _pageIndex)
        {
            // An empty page shows the no-item marker and the NPC preview model.
            if (_list.Count == 0)
            {
                Utils.SetActive(mTrHaveItem, false);
                Utils.SetActive(mTrNoItem, true);
                RefreshModel();
            }
            else
            {
                Utils.SetActive(mTrHaveItem, true);
                Utils.SetActive(mTrNoItem, false);
                mScrollMallItem.ClearData();
                mScrollMallItem.AddItemList(_list);
                mScrollMallItem.ResetPosition();
            }
            mLabPageNum.text = (mPageIndex + 1).ToString() + "/" + MallManager.Instance.sumPage;
        }
    }

    //////////////////////////////////
    void OnClickMallMainPage(MallMainPageInfo _nowpage)
    {
        // Acts when a different category is clicked, or when the same category is clicked from the
        // listing to return to its sub page list. In the second case breset is false, so the sub
        // page list is not rebuilt.
        if (_nowpage != mMainBuyPageInfo || mBuyState == BuyState.showMallItem)
        {
            bool breset = _nowpage != mMainBuyPageInfo;
            mBuyState = BuyState.pageInfo;
            mLabPageNum.text = "1/1";
            mMainBuyPageInfo = _nowpage;
            mMallPageInfo = null;
            //默认更新
            OnRefreshBuy(breset);
        }
    }

    void OnClickMallPageInfo(MallPageInfo _mallPageinfo)
    {
        // Picking a new sub page resets the sub type and page, and switches to the listing.
        if (mMallPageInfo != _mallPageinfo)
        {
            mMallPageInfo = _mallPageinfo;
            mMallSubType = 0;
            mPageIndex = 0;
            mLabFinalSelectPageName.text = mMallPageInfo.GetSubTypeName(mMallSubType);
            mbReSearch = true;
            mBuyState = BuyState.showMallItem;
            OnRefreshCurMallPageInfo();
        }
    }

    void RefreshModel()
    {
        // The texture is built once and then kept until OnCloseMall clears it. It shows the NPC
        // set by showModelID, rendered on the preview layer at 768 by 768.
        if (mTexPreviews.mainTexture != null) return;
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }

        NpcInfo _npcInfo = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID, 0);
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, _npcInfo,
                RenderTextureType.npc);
    }

    void RefreshModel1()
    {
        // Same as RefreshModel, but for the sell tab's preview texture; both share mRenderCamera.
        if (mTexPreviews1.mainTexture != null) return;
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }

        NpcInfo _npcInfo = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID, 0);
        mTexPreviews1.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, _npcInfo,
                RenderTextureType.npc);
    }
}
