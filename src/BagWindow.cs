/*
 * Drives the bag window. It gets the items for the current main page and sub page from BagManager,
 * drops equipment, sorts them with CommonSortCompare, pads the list with empty slots and passes it
 * to a scroll view. That scroll view's BagUI cells call back into the window for clicks, highlight
 * state and the current mode. The cells work in two modes: in normal mode a click sets mSelectItem
 * and RefreshTips fills the detail panel and its buttons; in sell mode clicks toggle items in
 * mListSelectItem and the sell button totals the prices and confirms. Bag-change and
 * team-attribute events rebuild the view while it is registered. OnInitWindow must run first,
 * because it creates the page control, wires the cells and loads the tip prefabs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class BagWindow : MyWindow
{
    /// <summary>
    /// Main tabs. The integer value is passed to BagManager as the page filter and is added to a
    /// base id to pick the sub-page label array, so the order of members matters.
    /// </summary>
    public enum BagMainPage
    {
        all = 0,
        other, //杂物
        treasure, //宝物
        pet, //栏位
        combat, //实用
        makelive, //生产材料
        petcard, //宠物图鉴
    }

    /// <summary>
    /// Current tab, sub page and sort type. mSubPage and mSortPage index the label arrays read in
    /// RefreshBag, so they must stay within those arrays.
    /// </summary>
    BagMainPage mMainPage = 0;
    int mSubPage = 0; //默认是分到主页面下的所有子页面的
    int mSortPage = 0; //0-到+的排序类型
    public Transform mTrMainPageTr;
    public UILabel mLabBagNum;
    public UILabel mLabSubPage;
    public UILabel mLabSortPage;
    public BetterScrollView mScorllBag;
    public Transform mTrSubPage;
    public Transform mTrSortPage;
    public UISprite mSprSubPageSpr;
    public UISprite mSprSortPageSpr;
    public Transform mTrSelect; 

    //页面索引====================
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
    /// <summary>
    /// Built in OnInitWindow from mListCommonPageBtn; clicks on its buttons go to
    /// OnClickChangePage.
    /// </summary>
    CommonPageCtrl<BagMainPage> mCommonPage;

    //排序按钮======================
    public Transform mTrMakeSub;
    public Transform mTrTreasureSub;
    public Transform mTrPetCardSub;
    public UIGrid mGrSub;

    /// <summary>
    /// Item to scroll to and select after a refresh. It comes from the window params, is used once
    /// by RefreshBag and is then cleared.
    /// </summary>
    BagObjectInfo mInitBagObjectInfo;  // 初始化指定的背包的物品
    /// <summary>
    /// Cells currently created by the scroll view, rebuilt in OnScrollInitFinish; used to move the
    /// highlight, redraw cells and look cells up by config id.
    /// </summary>
    List<BagUI> mListBagItemUI = new List<BagUI>(); 
    
    //操作缓存
    int nowPageItemCount = 0;
    /// <summary>
    /// Detail selection in normal mode; mListSelectItem is the sale list in sell mode, and
    /// IsSelectItem chooses between them by mBagOp.
    /// </summary>
    BagObjectInfo mSelectItem = null; //选中的物品;
    List<BagObjectInfo> mListSelectItem = new List<BagObjectInfo>(); //选中的物品
    public enum BagOp
    {
        none = 0, //无操作出售
        sell, //出售
    }
    /// <summary>
    /// Changes what a cell click does. It is reset to none on close, on cancel and after a
    /// confirmed sale.
    /// </summary>
    BagOp mBagOp = BagOp.none;

    //出售
    public UILabel mLabSellInfo;
    public UISprite mSprSell;

    //物品TIPS
    public Transform mTrTips;
    public Transform mTrNoTips; //选中的物品为空
    public UILabel mLabNoTips;
    public Transform mTrItemTips;
    public Transform mScrollItem;
    public UISprite mSprItemBk;
    ItemTips mItemTips = null;
    PetCardTips mPetCardTips = null; //宠物图鉴
    public Transform mTrItemMallBtn;
    public Transform mTrItemCombinBtn;
    public Transform mTrItemUseBtn;
    public UISprite mSprUseBtn;
    public UILabel mLabUseBtn;
    public Transform mTrUseMoreBtn;
    public UISprite mSprUseMoreBtn;
    public UILabel mLabUseMoreBtn;

    /// <summary>
    /// Background height captured in OnInitTips; restored for normal item tips and used as the
    /// baseline when offsetting pet-card tips.
    /// </summary>
    float initTipsHeight = 0;
    public Transform mTrModel;
    /// <summary>
    /// Created lazily by RefreshModel and released in OnCloseWindow.
    /// </summary>
    RenderCamera mRenderCamera;
    public UITexture mTexPreviews;
    //==================

    protected override void OnInitWindow()
    {
        mbCloseCamera = true;
        mCommonPage = new CommonPageCtrl<BagMainPage>(mListCommonPageBtn, OnClickChangePage);
        string[] pagenames = LanguageManager.Instance.GetLanguageBuf(OtherPage.bagpage);
        // Bounded by both counts, so extra buttons keep their existing label and extra names are
        // ignored.
        for (int i = 0; i < mCommonPage.mListBtn.Count&& i < pagenames.Length; i++)
        {
            mCommonPage.mListBtn[i].pageBtn.nameLab.text = pagenames[i];
        }

        // The scroll view calls this after it creates its cells. The list is cleared first so that
        // cells from an earlier init are not kept alongside the new ones.
        this.mScorllBag.OnScrollInitFinish = (BetterList<BetterScrollObject> objects) =>
        {
            mListBagItemUI.Clear();
            foreach (var obj in objects)
            {
                var ui = obj as BagUI;
                ui.actionClickItem = OnClickBagItem;
                ui.actionIsSelect = IsSelectItem;
                // Reads mBagOp each time it is called, so cells follow mode changes without being
                // rewired.
                ui.nowBagop = () => { return mBagOp; };
                mListBagItemUI.Add(ui);
            }
        };
        
        OnInitBagOp();
        OnInitTips();
    }

    protected override List<object> OnGetWndParamList()
    {
        // Order must match OnSetWndParamList: main page, sub page, then the optional initial item.
        return new List<object>() { mMainPage, mSubPage, mInitBagObjectInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mMainPage = (BagMainPage) _params[0];
        mSubPage = (int) _params[1];
        // The third param is optional; clearing it when absent stops an earlier jump target from
        // being applied again.
        if ( _params.Count >2)
        {
            mInitBagObjectInfo = (BagObjectInfo) _params[2];
        }
        else
        {
            mInitBagObjectInfo = null;
        }
    }

    protected override void OnOperateRelatedWindow()
    {
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.normal, mbIndependent });
    }

    protected override void OnOpenWindow()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);
        OpenFun();
        // The sort type resets on every open, while the main and sub page come from the window
        // params.
        mSortPage = 0;
        RefreshPage();
    }

    /// <summary>
    /// Shows only the sub-page buttons whose functions are unlocked, then repositions the grid so
    /// the visible buttons close up. Also rerun when the team level changes.
    /// </summary>
    void OpenFun()
    {
        Utils.SetActive(this.mTrMakeSub, FuncManager.Instance.HasOpen(DraviLix.GuideFunType.bagmakesub));
        Utils.SetActive(this.mTrTreasureSub, FuncManager.Instance.HasOpen(DraviLix.GuideFunType.bagtreasure));
        Utils.SetActive(this.mTrPetCardSub, FuncManager.Instance.HasOpen(DraviLix.GuideFunType.bagpetcard));
        mGrSub.Reposition();
    }

    protected override void OnCloseWindow()
    {
        // Clearing the sell state means a reopened window starts in normal mode.
        this.mListSelectItem.Clear();
        mBagOp = BagOp.none;
        if (mRenderCamera != null)
        {
            // The texture is cleared before release so that RefreshModel sees null on the next
            // open and renders again.
            mTexPreviews.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }

    protected override void OnRegisterEvent()
    {
        // OnUnRegister removes these same handlers and also reverts the effects on cells and on
        // the item tips.
        BagManager.Instance.frameActionBagChange.mianAction += OnRefreshBag;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnAttrChange;
    }

    protected override void OnUnRegister()
    {
        BagManager.Instance.frameActionBagChange.mianAction -= OnRefreshBag;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnAttrChange;
        foreach (var ui in this.mListBagItemUI)
        {
            ui.ReverEffect();
            ui.RevertRareEffect();
        }
        if (mItemTips != null)
        {
            mItemTips.Revert();
        }
    }

    protected override void OnUpdate()
    {

    }
    void RefreshPage()
    {
        // Updates the sell button, then rebuilds the list, selecting the first slot and resetting
        // the scroll.
        OnRefreshOp();
        RefreshBag(true, true);
    }

    /// <summary>
    /// Comparison for List.Sort. Keys in order: the chosen sort key, ShowBagEffect items first,
    /// pageType ascending, subPageType ascending, quality descending, needLevel descending,
    /// configID descending, count descending. Example with the needlevel sort: levels 30 and 10
    /// give 10.CompareTo(30) = -1 for (30, 10), so the level 30 item comes first.
    /// </summary>
    int CommonSortCompare(BagObjectInfo _a, BagObjectInfo _b)
    {
        //手动排序
        if (mSortPage >= (int)DraviLix.BagSortType.other)
        {
            // Sort indices at or above BagSortType.other are turned into a page type by
            // subtracting 4, and matching items go first; e.g. mSortPage 6 moves items with
            // pageType 2 ahead of the rest.
            int sa = (_a.pageType == (mSortPage - 4)) ? 0 : 1;
            int sb = (_b.pageType == (mSortPage - 4)) ? 0 : 1;
            if (sa != sb)
            {
                return sa.CompareTo(sb);
            }
        }
        else
        {
            if (mSortPage == (int)DraviLix.BagSortType.needlevel)
            {
                if (_a.needLevel != _b.needLevel)
                {
                    return _b.needLevel.CompareTo(_a.needLevel);
                }
            }
            else if (mSortPage == (int)DraviLix.BagSortType.quality)
            {
                if (_a.quality != _b.quality)
                {
                    return _b.quality.CompareTo(_a.quality);
                }
            }
           
        }

 
        if (_a.itemType == ItemType.item && _b.itemType == ItemType.item)
        {
            // Only when both are plain items: effect-flagged items map to 0 and sort before those
            // that map to 1.
            int sa = ((ItemInfo)_a).ShowBagEffect ? 0 : 1;
            int sb = ((ItemInfo)_b).ShowBagEffect ? 0 : 1;
            if (sa != sb)
            {
                return sa.CompareTo(sb);
            }
        }    

        if (_a.pageType != _b.pageType)
        {
            return _a.pageType.CompareTo(_b.pageType);
        }

       
        if (_a.subPageType != _b.subPageType)
        {
            return _a.subPageType.CompareTo(_b.subPageType);
        }

        // Quality and needLevel are skipped here when they were already the primary key, because
        // equal values already fell through to this point.
        if (mSortPage != (int)DraviLix.BagSortType.quality)
        {
            if (_a.quality != _b.quality)
            {
                return _b.quality.CompareTo(_a.quality);
            }
        }

        if (mSortPage != (int)DraviLix.BagSortType.needlevel)
        {
            if (_a.needLevel != _b.needLevel)
            {
                return _b.needLevel.CompareTo(_a.needLevel);
            }
        }

        if (_a.configID != _b.configID)
        {
            return _b.configID.CompareTo(_a.configID);
        }

        // Last resort: larger stacks first; equal counts return 0.
        return _b.count.CompareTo(_a.count);
     }

    /// <summary>
    /// _selectFirst selects slot 0, _resetscroll returns the scroll to its start, and toend scrolls
    /// to the last slot (used after the capacity grows).
    /// </summary>
    void RefreshBag(bool _selectFirst = false, bool _resetscroll = false, bool toend = false)
    {
        mCommonPage.SetSelect(this.mMainPage);
        Utils.SetActive(mTrSubPage, (int)mMainPage > 0);
        Utils.SetActive(mTrSortPage, true);

        // The sub-page labels come from a language array chosen by offsetting a base id by the
        // main page value; mSubPage indexes into it.
        string[] subPages = LanguageManager.Instance.GetLanguageBuf(2801 + (int)this.mMainPage);
        this.mLabSubPage.text = subPages[mSubPage];
        string[] sortPages = LanguageManager.Instance.GetLanguageBuf(OtherPage.itemsort);
        this.mLabSortPage.text = sortPages[mSortPage];

        List<BagObjectInfo> mListObjInfo = new List<BagObjectInfo>();
        mListObjInfo.Clear();
        mListObjInfo = BagManager.Instance.GetBagObjectInfoList((int)mMainPage, mSubPage, Place.BAG).FindAll(a => a.itemType != ItemType.equip );
        mListObjInfo.Sort(CommonSortCompare);


        nowPageItemCount = mListObjInfo.Count;
        //增加空槽位
        int nowBagCount = MyTeamInfo.Instance.bagcount;

        // Pads with null slots up to capacity; e.g. 12 items with bagcount 20 gives 8 nulls. If 20
        // is below maxBagNum, one more null is added as the unlock slot, giving 21 entries.
        // Nothing is padded when the items already reach bagcount.
        for (int j = mListObjInfo.Count; j < nowBagCount; j++)
            mListObjInfo.Add(null);
        if (nowBagCount < GameParamData.Instance.maxBagNum)
        {
            mListObjInfo.Add(null); //最后增加一个可解锁的
        }

        if (_selectFirst)
        {
            // Slot 0 is null on an empty page, which clears the selection.
            SetSelectItem(mListObjInfo.Count > 0 ? mListObjInfo[0] : null);
        }
        if (_resetscroll) this.mScorllBag.ResetPosition();

        this.mScorllBag.ClearData();
        mScorllBag.AddItemList(mListObjInfo);
        if (toend)
        {
            this.mScorllBag.ToEnd();
        }
        // The count is the bag total across all pages, not the number of items on the current tab.
        this.mLabBagNum.text = BagManager.Instance.GetBagSumCount(Place.BAG) + "/" + MyTeamInfo.Instance.bagcount;


        if (mInitBagObjectInfo != null)
        {
            // Scrolls to the initial item, selects it and then runs the click handler, so in sell
            // mode it is also toggled into the sale list. It is cleared afterwards so later
            // refreshes do not jump back.
            this.mScorllBag.MoveTo(mInitBagObjectInfo);
            this.SetSelectItem(mInitBagObjectInfo);
            var ui = mListBagItemUI.Find(a => a.nowInfo == mInitBagObjectInfo);
            OnClickBagItem(ui, mInitBagObjectInfo);
            mInitBagObjectInfo = null;
        }

        RefreshTips();
    }

    /// <summary>
    /// Moves the highlight marker to the local position of the first cell showing the item and
    /// redraws every cell. If no cell matches, the marker stays at the zero position.
    /// </summary>
    void SetSelectItem(BagObjectInfo _item)
    {
        this.mSelectItem = _item;
        Vector3 pos = Vector3.zero;
        foreach (var ui in mListBagItemUI)
        {
            Utils.SetActive(this.mTrSelect, _item != null);
            if (pos == Vector3.zero && ui.nowInfo == this.mSelectItem)
            {
                pos =  ui.transform.localPosition;
            }
            ui.RefreshUI();
        }
        mTrSelect.localPosition = pos;
    }

    void OnClickChangePage(GameObject _go)
    {
        var listenr = UIEventListener.Get(_go);
        var page = (BagMainPage)listenr.parameter;
        // Only a real tab change resets the sub page and the sort type, rebuilds the list, selects
        // the first slot and resets the scroll.
        if (mMainPage != page)
        {
            this.mMainPage = page;
            mSubPage = 0;
            mSortPage = 0; //全部分页网络选择默认
            RefreshBag(true, true);
        }
    }

    public void OnClickChangeSubPage()
    {
        // BagPageSelectWindow invokes this with the chosen index. The arrow sprite is turned 180
        // degrees while the picker is open and set back after a choice.
        var action = new Action<int>(
            (page) =>
            {
                this.mSubPage = page;
                RefreshBag();
                mSprSubPageSpr.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            }
            );
        UIManager.Instance.OpenWindowByParamList<BagPageSelectWindow>(new List<object>()
        {
            mMainPage,mSubPage,action,BagPageSelectWindow.Page.subpage,Utils.GetOffPosition(mTrSubPage,this.transform)
        });
        mSprSubPageSpr.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
        RefreshTips();
    }

    public void OnClickChangeSortPage()
    {
        // Same flow as OnClickChangeSubPage, but the picker opens in sort mode and the chosen
        // index becomes mSortPage.
        var action = new Action<int>(
            (page) =>
            {
                this.mSortPage = page;
                RefreshBag();
                mSprSortPageSpr.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            }
            );
        UIManager.Instance.OpenWindowByParamList<BagPageSelectWindow>(new List<object>()
        {
            mMainPage,mSortPage,action,BagPageSelectWindow.Page.sortpage,Utils.GetOffPosition(mTrSortPage,this.transform)
        });
        mSprSortPageSpr.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
        RefreshTips();
    }

    //---点击Item
    void OnClickBagItem(BagUI _ui, BagObjectInfo _item)
    {
        if (_item == null) return;

        // In sell mode a click toggles membership in the sale list instead of moving the detail
        // selection. Items with neither a price nor a gold price can't be added.
        if (mBagOp == BagOp.sell )//操作类型
        {
            if (_item.price > 0 || _item is ItemInfo && ((ItemInfo)_item).priceGlod > 0)
            {
                if (this.mListSelectItem.Contains(_item))
                {
                    this.mListSelectItem.Remove(_item);
                }
                else
                {
                    this.mListSelectItem.Add(_item);
                }
                // Recolors the sell button and redraws all cells so that their highlights follow
                // the sale list.
                this.OnRefreshOp();
            }
            else
            {
                GameNotice.ShowNotice(NoticeID.equip_sell_no);  //不可回收
            }
        }
        else //默认tips选中
        {
            this.SetSelectItem(_item);
            RefreshTips();
        }
    }

    /// <summary>
    /// Cells call this when they draw: in sell mode it tests membership in the sale list, otherwise
    /// it tests against the single detail selection.
    /// </summary>
    bool IsSelectItem(BagObjectInfo _item)
    {
        if (mBagOp == BagOp.sell)
        {
            return this.mListSelectItem.Contains(_item);
        }
        return _item == this.mSelectItem;
    }

    void OnRefreshBag(FrameAction _faction)
    {
        // Drops the selection if the item has left the bag. The list is then rebuilt without
        // resetting the scroll, and the selection is reapplied so the marker moves to the item's
        // new cell.
        if (!BagManager.Instance.HasBagItem(this.mSelectItem))
        {
            this.mSelectItem = null;
        }
        RefreshBag();
        this.SetSelectItem(this.mSelectItem);
    }

    void OnAttrChange(DraviLix.TeamAttribute _attri, int _old, int _new)
    {
        // After a capacity change it shows a notice with the new and the max count, then scrolls
        // to the end so the added slots are visible. A level change rechecks which sub pages are
        // unlocked.
        if (_attri == TeamAttribute.bagcount)
        {
            GameNotice.ShowNotice(594, null, null, null, _new, BagManager.Instance.GetMaxBagCount);
            RefreshBag(false, false, true);
        }
        else if(_attri == TeamAttribute.level)
        {
            OpenFun();
        }
    }

    

    public void OnClickClose()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
        UIManager.Instance.CloseWindow<BagWindow>();
    }

    public void OnClickBk()
    {
        RefreshTips();
    }

    #region 物品操作
    public void CancelSell()
    {
        this.mListSelectItem.Clear();
        this.mBagOp = BagOp.none;
        this.OnRefreshOp();
    }

    /// <summary>
    /// Three-step button: the first press enters sell mode, a press with an empty list leaves it,
    /// and a press with items totals the prices and asks for confirmation. Every step is blocked by
    /// the two server PK checks.
    /// </summary>
    public void OnClickSell()
    {
        if (GameUtils.IsServerPk(DraviLix.ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(DraviLix.ServiceMapType.normal))
        {
            return;
        }
        if (mBagOp != BagOp.sell)
        {
            this.mBagOp = BagOp.sell;
            this.mListSelectItem.Clear();
            this.OnRefreshOp();
        }
        else if (this.mListSelectItem.Count == 0)
        {
            mBagOp = BagOp.none;
            this.OnRefreshOp();
        }
        else
        {
            int sellCount = 0;
            int sellCount_Gold = 0;
            // Items with a gold price add priceGlod × count to the gold total; all other entries
            // add price × count to the other total. E.g. gold price 5 with count 3 adds 15 gold,
            // and price 20 with count 2 adds 40.
            foreach (var objInfo  in this.mListSelectItem)
            {
                if (objInfo.itemType == DraviLix.ItemType.item)
                {
                    ItemInfo itemInfo = (ItemInfo)objInfo;
                    if (itemInfo.priceGlod > 0)
                    {//计算金币总价格
                        sellCount_Gold += itemInfo.priceGlod * objInfo.count;
                    }
                    else
                    {//计算钻石总价格
                        sellCount += objInfo.price * objInfo.count;
                    }
                }
                else
                {
                    //计算钻石总价格
                    sellCount += objInfo.price * objInfo.count;
                }

            }

            // The notice is chosen by which totals are non-zero; "N0" adds group separators and no
            // decimals. The request is sent and the sell state reset only inside the confirm
            // callback, so dismissing the notice keeps sell mode and the list.
            if(sellCount>0 && sellCount_Gold == 0)
            {//仅钻石
                GameNotice.ShowNotice(NoticeID.equip_sell_sure, (parm)=>
                {
                    MsgManager.Instance.SendItemSaleReq(this.mListSelectItem);
                    this.mListSelectItem.Clear();
                    this.mBagOp = BagOp.none;
                    this.OnRefreshOp();
                }, null, null, mListSelectItem.Count.ToString(), sellCount.ToString("N0"));
            }
            else if(sellCount_Gold >0 && sellCount == 0)
            {//仅金币
                GameNotice.ShowNotice(NoticeID.sell_sure_gold, (parm) =>
                {
                    MsgManager.Instance.SendItemSaleReq(this.mListSelectItem);
                    this.mListSelectItem.Clear();
                    this.mBagOp = BagOp.none;
                    this.OnRefreshOp();
                }, null, null, mListSelectItem.Count.ToString(), sellCount_Gold.ToString("N0"));
            }
            else
            {//两者皆有
                GameNotice.ShowNotice(NoticeID.sell_sure, (parm) =>
                {
                    MsgManager.Instance.SendItemSaleReq(this.mListSelectItem);
                    this.mListSelectItem.Clear();
                    this.mBagOp = BagOp.none;
                    this.OnRefreshOp();
                }, null, null, mListSelectItem.Count.ToString(), sellCount_Gold.ToString("N0"), sellCount.ToString("N0"));
            }

        }
        RefreshTips();

    }

    public void OnClickEquipUp()
    {
        RefreshTips();
    }

    /// <summary>
    /// 根据配置编号获取物品UI
    /// </summary>
    /// <param name="configId"></param>
    /// <returns></returns>
    public BagUI getBagItemUIByConfigId(int configId)
    {
        foreach (var ui in this.mListBagItemUI)
        {
            if (ui.nowInfo != null && ui.nowInfo.configID == configId)
            {
                return ui;
            }
        }

        return null;
    }
    

    #endregion

    #region 物品操作
    void OnInitBagOp()
    {

    }

    /// <summary>
    /// In sell mode the button is yellow with the confirm text when the list has items, and gray
    /// with the cancel text when it is empty; in normal mode it is green with the sell text. Every
    /// cell is redrawn after the button.
    /// </summary>
    void OnRefreshOp()
    {
        switch (mBagOp)
        {
            case BagOp.sell:
                GameUtils.SetBtnColor(mListSelectItem.Count > 0 ? BtnColor.yellow : BtnColor.gray, mSprSell, mLabSellInfo);
                mLabSellInfo.text = LanguageManager.Instance.GetLanguage(mListSelectItem.Count > 0 ? OtherText.confimsell : OtherText.cancelsell);
                break;
            case BagOp.none:
                GameUtils.SetBtnColor(BtnColor.green, mSprSell, mLabSellInfo);
                mLabSellInfo.text = LanguageManager.Instance.GetLanguage(OtherText.bagsell);
                break;
        }
        foreach (var ui in this.mListBagItemUI)
        {
            ui.RefreshUI();
        }

    }
    #endregion

    #region 物品TIPS
    /// <summary>
    /// Records the background height before any pet-card resize, loads both tip prefabs under
    /// mScrollItem, keeps their components and hides the detail panel until something is selected.
    /// </summary>
    void OnInitTips()
    {
        initTipsHeight = this.mSprItemBk.height;
        var prefabItemTips = LoaderManager.Instance.GetUIPrefab("ItemTips");
        Utils.SetTransParent(prefabItemTips, mScrollItem);
        mItemTips = prefabItemTips.GetComponent<ItemTips>();

        var prefabPetCardTips = LoaderManager.Instance.GetUIPrefab("PetCardTips");
        Utils.SetTransParent(prefabPetCardTips, mScrollItem);
        mPetCardTips = prefabPetCardTips.GetComponent<PetCardTips>();

        Utils.SetActive(this.mTrItemTips, false);
    }

    void RefreshTips()
    {
        // An equipment selection hides both the detail panel and the no-selection panel. The
        // preview model is rendered only when nothing is selected.
        Utils.SetActive(this.mTrItemTips, mSelectItem != null && mSelectItem.itemType != ItemType.equip);
        Utils.SetActive(this.mTrNoTips, mSelectItem == null);
        if(mSelectItem == null)
        {
            RefreshModel();
        }
        mLabNoTips.text = LanguageManager.Instance.GetLanguage(nowPageItemCount > 0 ? OtherText.rightbagselectitem : OtherText.emptysellitemtip);
        if (mSelectItem == null) return;
        if (mSelectItem.itemType == DraviLix.ItemType.item)
        {
            ItemInfo item = (ItemInfo)mSelectItem;
            
            Utils.SetActive(mItemTips.transform, item.subType != ItemSubType.petcard); //宠物卡片
            Utils.SetActive(mPetCardTips.transform, item.subType == ItemSubType.petcard);

            if (item.subType == ItemSubType.petcard)
            {
                mPetCardTips.SetTips(item);
                this.mSprItemBk.height = (int)mPetCardTips.Height;
                // The background grows to the pet-card height and the card is moved down by half
                // the extra height; e.g. a baseline of 400 and a card of 500 gives y = -50.
                Utils.SetLocalPositionY(mPetCardTips.transform, -(mPetCardTips.Height - this.initTipsHeight) / 2f);
            }
            else
            {
                mItemTips.SetItem(item);
                this.mSprItemBk.height = (int)this.initTipsHeight;
            }

            //宝箱批量操作
            Utils.SetActive(this.mTrUseMoreBtn, item.subType == ItemSubType.lottery);
            GameUtils.SetBtnColor(BtnColor.blue, mSprUseMoreBtn, mLabUseMoreBtn);

            // The use button is shown only when useBtn is set. Items with makeBtn or combinBtn get
            // a blue make or combine label, and all others get a green use label.
            Utils.SetActive(this.mTrItemUseBtn, !string.IsNullOrEmpty(item.useBtn)); //使用按钮
            if (item.makeBtn>0 || item.combinBtn>0)
            {
                GameUtils.SetBtnColor(BtnColor.blue, mSprUseBtn, mLabUseBtn);
                mLabUseBtn.text = LanguageManager.Instance.GetLanguage(item.makeBtn > 0 ? OtherText.make : OtherText.bagcombin);
            }
            else
            {
                GameUtils.SetBtnColor(BtnColor.green, mSprUseBtn, mLabUseBtn);
                mLabUseBtn.text = LanguageManager.Instance.GetLanguage(OtherText.bagdouse);
            }
           
            // The mall button is hidden only for notSell items; timeSell items still show it, and
            // OnClickMall answers them with a notice.
            Utils.SetActive(this.mTrItemMallBtn, item.LockType != ItemLockType.notSell);
            Utils.SetActive(this.mTrItemCombinBtn, false);
        }
    }

    public void OnClickMall()
    {
        if (GameUtils.IsServerPk(DraviLix.ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(DraviLix.ServiceMapType.normal))
        {
            return;
        }
        if (mSelectItem == null)
        {
            return;
        }
        // Time-limited items get a notice; all others open the auction house on its mall sell
        // page.
        if (mSelectItem.LockType == ItemLockType.timeSell)
            GameNotice.ShowNotice(NoticeID.summmary_not_mall);  //限时物品
        else
            UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>() { AuctionHousePage.mall, MallWndPage.sell });
    }

    public void OnClickItemUse()
    {
        if (GameUtils.IsServerPk(DraviLix.ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(DraviLix.ServiceMapType.normal))
        {
            return;
        }
        if (mSelectItem == null)
        {
            return;
        }
        ItemInfo item = (ItemInfo)mSelectItem;
        if (item.subType == ItemSubType.treasuremap || item.subType == ItemSubType.treasuremap_high || item.configID == GameParamData.Instance.grapItemID)       //如果是藏宝图或者藏宝图三件套，点击使用后关闭背包窗口
        {
            UIManager.Instance.CloseWindow<BagWindow>();
        }
        // The hang-up exp card opens the hang-up window instead of being used; all other items are
        // used once on the master partner.
        if(item.subType == DraviLix.ItemSubType.hangupexpcard)
        {
            HangUpManager.Instance.OpenHangupWnd();
        }
        else
            GameUtils.OnUseItem(item,1, MyTeamInfo.Instance.masterPartner );
    }

    public void OnClickUseMoreBtn()
    {
        if (GameUtils.IsServerPk(ServiceMapType.normal) || GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
        {
            return;
        }
        if (MainGame.Instance.isInCombat)
        {
            return;
        }
        var item = (ItemInfo)mSelectItem;
        // Batch use with a count of 10. RefreshTips shows this button only for lottery items, and
        // it is also blocked in combat.
        GameUtils.OnUseItem(item, 10, MyTeamInfo.Instance.masterPartner);
    }

    public void OnClickCombin()
    {
        if (GameUtils.IsServerPk(DraviLix.ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(DraviLix.ServiceMapType.normal))
        {
            return;
        }
    }

    #endregion

    /// <summary>
    /// Renders at most once per open, because a non-null texture returns early. The camera is
    /// created on first use, and the NPC from showModelID is drawn into a 768×768 texture on the
    /// preview layer.
    /// </summary>
    void RefreshModel()
    {
        if (mTexPreviews.mainTexture != null) return;
        if (mRenderCamera == null)
            mRenderCamera = RenderCameraManager.CreateRenderCamera();

        var pahtner = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID);
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, pahtner, RenderTextureType.npc);
    }
}
