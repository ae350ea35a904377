/*
 * Drives a window that offers items, equipment, pet cards and partners for sale in the mall, or
 * shows ones already listed, depending on the open type given in its window parameters. Opening
 * the window refreshes the current page. The item-style pages build their list from bag data or
 * mall listings, pick a sellable entry, and derive a count and price; the partner page does the
 * same from team data. Count, price and rate controls all rewrite the shared fields mCurSellNum,
 * mCurSellPrice and mCurSumPirce, then recompute the trade fee shown. Selling checks the fee
 * against mall money, asks for confirmation and sends the request, leaving notice text in
 * noticeParam so the next add update from MallManager can report the result and close the window.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class MallSellWindow : MyWindow {
    public UILabel mLabPageName;
    /// <summary>
    /// Page-button controller. It calls OnClickChangePage with the clicked button, and RefreshUI
    /// tells it which page is selected.
    /// </summary>
    private CommonPageCtrl<MallSellPage> mCommonPageCtrl;
    /// <summary>
    /// Page root transforms keyed by page, filled in OnInitWindow from children named
    /// "page/&lt;enum name&gt;". Only the item and partner entries are ever toggled, because the
    /// item, equip and card pages share the item root.
    /// </summary>
    Dictionary<MallSellPage, Transform> mDicPageTr = new Dictionary<MallSellPage, Transform>();

    private MallSellOpenType mMallSellOpenType;
    private MallSellPage mMallSellPage;
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
    public UILabel mLabTradePoundage;
    public Transform mTrTips;
    public Transform mTrData;
    private BagObjectInfo mInitSelectObject;
    /// <summary>
    /// Four strings saved by the sell confirmation: public-show seconds, show-time text, sell-time
    /// text and tax text. OnMallSaleUpdate uses them only when exactly four are present, then
    /// clears them.
    /// </summary>
    private List<string> noticeParam;

    /// <summary>
    /// The int values are what OnClickChangePage casts from a page button's parameter and what
    /// OnSetWndParamList reads back.
    /// </summary>
    public enum MallSellPage : int {
        item = 0,
        equip = 1,
        card = 2,
        partner = 3,
    };

    /// <summary>
    /// Sell state shared by the item and partner pages: count, total (unit price × count) and unit
    /// price. A unit price of 0 blocks OnClickSell.
    /// </summary>
    int mCurSellNum = 0;
    int mCurSumPirce = 0;
    int mCurSellPrice = 0;
    public BetterScrollView mScrollItem;
    public BoxCollider mBoxColliderItemPrice;
    public UIInput mInputItemPrice;
    public Transform mTrItemSubPrice;
    public Transform mTrItemAddPrice;
    public BoxCollider mBoxColliderItemSellNum;
    public UIInput mInputItemSellNum;
    public UILabel mLabItemPriceInfo;

    public Transform mTrItemData;
    public Transform mTrItemEmpty;

    public Transform mTrEquipTipsBg;
    public Transform mTrItemTipsBg;

    public Transform mTrItemTips;
    public UIScrollView mScrollView;
    Transform mTrEquip;
    EquipTips mEquipTips;

    Transform mTrItem;
    ItemTips mItemTips;

    Transform mTrPetCard;
    PetCardTips mPetCardTips;

    private List<SimpleBagItemUI> mListSimpleBagItemUI = new List<SimpleBagItemUI>();
    public Transform mTrItemAddNum;
    public Transform mTrItemSubNum;
    BagObjectInfo mNowBagObjectInfo;
    /// <summary>
    /// Percent offset applied to initTradePrice, stepped by mallPerPriceRate and reset to 0 when a
    /// new item is clicked.
    /// </summary>
    private int mNowSellRate;

    public BetterScrollView mScrollPartner;
    public Transform mTrPartnerData;
    public Transform mTrPartnerEmpty;
    public UILabel mLabMinFlag;
    public Transform mTrPartnerTips;
    public UIInput mInputPartnerPrice;
    public UIScrollView mPartnerScrollView;

    Transform mTrPartner;
    PartnerTips mPartnerTips;

    private List<MallSellPartnerUI> mListPartnerHeadUI = new List<MallSellPartnerUI>();
    /// <summary>
    /// Partner selection, compared by reference in each partner cell's select predicate.
    /// </summary>
    PartnerInfo mNowPartnerInfo;



    protected override void OnInitWindow() {
        // Iterates every enum value, so each page needs a child under "page", even the ones that
        // are never toggled.
        foreach (MallSellPage page in System.Enum.GetValues(typeof(MallSellPage))) {
            mDicPageTr.Add(page, transform.Find("page/" + page.ToString()));
        }
        mCommonPageCtrl = new CommonPageCtrl<MallSellPage>(mListCommonPageBtn, OnClickChangePage);

        // Both inits load tip prefabs and wire scroll callbacks once; later refreshes only feed
        // data to them.
        OnInitItem();
        OnInitPartner();
    }

    protected override List<object> OnGetWndParamList() {
        // The order here must match the indexes read in OnSetWndParamList.
        return new List<object> { mMallSellOpenType, mMallSellPage, mInitSelectObject };
    }

    protected override void OnSetWndParamList(List<object> _params) {
        // The enums are read back through int, so the first two entries must unbox as int values.
        mMallSellOpenType = (MallSellOpenType)(int)_params[0];
        mMallSellPage = (MallSellPage)(int)_params[1];
        mInitSelectObject = (BagObjectInfo)(_params[2]);

    }

    protected override void OnOperateRelatedWindow() {

    }

    protected override void OnOpenWindow() {
        RefreshUI();
    }

    protected override void OnCloseWindow() {
        // Clearing the selections makes the refresh on the next open choose from current data
        // rather than keep an old entry.
        mNowBagObjectInfo = null;
        mNowPartnerInfo = null;
    }

    protected override void OnRegisterEvent() {
        // Team partner changes and mall sale updates both refresh the visible page. They are
        // unsubscribed in OnUnRegister.
        MyTeamInfo.Instance.actionPartnerListChange += OnPartnerListChange;
        MallManager.Instance.actionMallSaleUpdate += OnMallSaleUpdate;
    }

    protected override void OnUnRegister() {
        MyTeamInfo.Instance.actionPartnerListChange -= OnPartnerListChange;
        MallManager.Instance.actionMallSaleUpdate -= OnMallSaleUpdate;
        // Tip and cell objects are handed back with Revert when the window unregisters.
        if (mItemTips != null) {
            mItemTips.Revert();
        }

        foreach (var item in mListSimpleBagItemUI) {
            item.Revert();
        }
        foreach (var item in mListPartnerHeadUI) {
            item.Revert();
        }
    }

    protected override void OnUpdate() {
    }

    void RefreshUI() {
        // Partner has its own page root. Item, equip and card all use the item root, whose
        // contents OnRefreshItem filters by page.
        Utils.SetActive(mDicPageTr[MallSellPage.partner], mMallSellPage == MallSellPage.partner);
        Utils.SetActive(mDicPageTr[MallSellPage.item], mMallSellPage != MallSellPage.partner);

        mCommonPageCtrl.SetSelect(mMallSellPage);
        RefreshCurPage();

        // The title text comes from a language buffer indexed by the open type. An index past the
        // end of the buffer leaves the label unchanged.
        var labs = LanguageManager.Instance.GetLanguageBuf(348);
        if (labs != null && (int)mMallSellOpenType < labs.Length) {
            mLabPageName.text = labs[(int)mMallSellOpenType];
        }

    }

    void RefreshCurPage() {
        switch (mMallSellPage) {
            case MallSellPage.item:
                OnRefreshItem(MallSellPage.item);
                break;
            case MallSellPage.equip:
                OnRefreshItem(MallSellPage.equip);
                break;
            case MallSellPage.card:
                OnRefreshItem(MallSellPage.card);
                break;
            case MallSellPage.partner:
                OnRefreshPartner();
                break;
            default:
                break;
        }
    }

    public void OnClickClose() {
        UIManager.Instance.CloseWindow<MallSellWindow>();
    }

    /// <summary>
    /// The target page comes from the button's UIEventListener parameter. A page with nothing to
    /// show is refused, silently in sell mode and with a page-specific notice otherwise. In both
    /// cases the current page is left as it is.
    /// </summary>
    void OnClickChangePage(GameObject _go) {
        var ue = _go.GetComponent<UIEventListener>();
        var curPage = (MallSellPage)ue.parameter;
        if (mMallSellPage != curPage) {
            if (mMallSellOpenType == MallSellOpenType.sell) {
                if (!MallManager.Instance.haveCanSellItem(curPage)) {
                    return;
                }
            } else {
                if (!MallManager.Instance.haveReSellItem(curPage)) {
                    //如果该页签不存在可以上架的物品则显示不可选
                    switch (curPage) {
                        case MallSellPage.partner:
                            GameNotice.ShowNotice((int)NoticeType.t507);
                            break;
                        case MallSellPage.card:
                            GameNotice.ShowNotice((int)NoticeType.t611);
                            break;
                        case MallSellPage.equip:
                            GameNotice.ShowNotice((int)NoticeType.t610);
                            break;
                        case MallSellPage.item:
                            GameNotice.ShowNotice((int)NoticeType.t506);
                            break;
                        default:
                            break;
                    }
                    return;
                }
            }

            mMallSellPage = curPage;
            RefreshUI();
        }
    }
    #region 回调处理
    /// <summary>
    /// Refreshes the list of an item-style page after a bag change. The partner page ignores this.
    /// </summary>
    void OnRefreshBag(ItemType _type, BagObjectInfo _item) {
        if (mMallSellPage != MallSellPage.partner) {
            OnRefreshItem(mMallSellPage);
        }

    }
    void OnPartnerListChange(TeamInfo _team, bool isAdd) {
        if (mMallSellPage == MallSellPage.partner) {
            OnRefreshPartner();
        }
    }

    /// <summary>
    /// An add update right after a confirmed sale (four entries in noticeParam) shows a result
    /// notice and closes the window. The first entry is the public-show time in seconds. Above 0 it
    /// picks the notice that includes the show-time text; otherwise it picks the notice with only
    /// the sell time and tax. Any other update just refreshes the current page.
    /// </summary>
    void OnMallSaleUpdate(MallSellInfo _info, MallManager.MallSaleOpType _optype) {
        if (_optype == MallManager.MallSaleOpType.add && noticeParam != null && noticeParam.Count == 4) {
            int addnum = int.Parse(noticeParam[0]);
            if (addnum > 0) {
                GameNotice.ShowNotice(639, null, null, null, noticeParam[1], noticeParam[2], noticeParam[3]);
            } else {
                GameNotice.ShowNotice(640, null, null, null, noticeParam[2], noticeParam[3]);
            }

            // Clearing this before closing means later add updates only refresh the page.
            noticeParam.Clear();
            noticeParam = null;

            UIManager.Instance.CloseWindow<MallSellWindow>();
            return;
        }

        RefreshCurPage();
    }
    #endregion



    #region 通用注解
    /// <summary>
    /// 点击Tips
    /// </summary>
    public void OnClickTips() {
        // tradePoundageCoeff is a per-mille rate (RefreshTradePrice divides it by 1000), so
        // dividing by 10 shows it as a percent; for example, 50 shows as 5. The min and max fees
        // are divided by 10000 and the daily tax by 10, all with integer division.
        LanguageManager _lang = LanguageManager.Instance;
        int id = (int)NoticeType.t350;
        string content = _lang.GetLanguage(id,
            (GameParamData.Instance.tradePoundageCoeff / 10).ToString(),
            (GameParamData.Instance.minTradePoundage / 10000).ToString(),
            (GameParamData.Instance.maxTradePoundage / 10000).ToString(),
            (GameParamData.Instance.tradeEverydayTax / 10).ToString());
        // The tip window opens at a fixed offset from mTrTips.
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object> { mTrTips.localPosition + new Vector3(-300, 200, 0), content });
    }


    /// <summary>
    /// 刷新交易费
    /// </summary>
    protected void RefreshTradePrice() {
        //默认交易费
        int tradePoundage = (int)((long)mCurSumPirce * GameParamData.Instance.tradePoundageCoeff / 1000);
        //综合交易费
        tradePoundage = mCurSumPirce > 0 ? Mathf.Clamp(tradePoundage, GameParamData.Instance.minTradePoundage, GameParamData.Instance.maxTradePoundage) : 0;
        // The fee is mCurSumPirce × tradePoundageCoeff / 1000, computed in long so the product
        // cannot overflow int, then clamped to the min and max fee. For example, a total of 50,000
        // with a coefficient of 20 gives 1,000 before clamping. A total of 0 shows 0 instead of
        // the minimum. "N0" adds group separators.
        mLabTradePoundage.text = tradePoundage.ToString("N0");
    }
    #endregion

    public void OnClickSell() {
        // Only a nonzero unit price gets past this check.
        if (mCurSellPrice == 0) {
            GameNotice.ShowNotice((int)NoticeType.t15037);
            return;
        }

        //默认交易费
        int tradePoundage = (int)((long)mCurSumPirce * GameParamData.Instance.tradePoundageCoeff / 1000);
        //综合交易费
        tradePoundage = Mathf.Clamp(tradePoundage, GameParamData.Instance.minTradePoundage, GameParamData.Instance.maxTradePoundage);

        if (!GameUtils.hasEnoughMoney(ShopCostType.mallmoney, tradePoundage, true)) {
            return;
        }

        // Only the sell open type goes on to confirmation; other modes end after the money check.
        if (mMallSellOpenType == MallSellOpenType.sell) {
            MallPageData data;
            if (mMallSellPage == MallSellPage.partner) {
                // The sell and show durations come from the MallPageData config for the entry's
                // mall page. A missing config ends the sale without a notice.
                data = LoaderManager.Instance.GetConfigData<MallPageData>(mNowPartnerInfo.mallPage);
            } else {
                data = LoaderManager.Instance.GetConfigData<MallPageData>(mNowBagObjectInfo.mallPage);
            }
            if (data == null) {
                return;
            }

            string itemname;
            if (mMallSellPage == MallSellPage.partner) {
                itemname = LanguageManager.Instance.GetLanguage(100081, mCurSellNum, GameUtils.GetColorFormatStringByQuality(mNowPartnerInfo.name, mNowPartnerInfo.quality));
            } else {
                itemname = LanguageManager.Instance.GetLanguage(100081, mCurSellNum, mNowBagObjectInfo.name);
            }
            //day或者hour,出售所用的时间
            string selltimeStr = string.Empty;
            // Durations are in seconds. They are shown as whole days when the hour count divides
            // by 24, else as hours. For example, 172800 s is 48 h and shows as 2 days, while 43200
            // s is 12 h and shows as 12 hours. Anything under an hour gives 0 h, which takes the
            // day branch as 0 days.
            if (data.sellTime / 60 / 60 % 24 == 0) {
                selltimeStr = LanguageManager.Instance.GetLanguage(100082, (data.sellTime / 60 / 60 / 24), LanguageManager.Instance.GetLanguage(338));
            } else {
                selltimeStr = LanguageManager.Instance.GetLanguage(100082, (data.sellTime / 60 / 60), LanguageManager.Instance.GetLanguage(339));
            }

            //day或者hour,公示所用的时间
            string showtimeStr = string.Empty;
            if (data.showTime / 60 / 60 % 24 == 0) {
                showtimeStr = LanguageManager.Instance.GetLanguage(100082, (data.showTime / 60 / 60 / 24), LanguageManager.Instance.GetLanguage(338));
            } else {
                showtimeStr = LanguageManager.Instance.GetLanguage(100082, (data.showTime / 60 / 60), LanguageManager.Instance.GetLanguage(339));
            }

            // The daily tax is divided by 10 with integer division and kept as text for the result
            // notice.
            string tradeStr = (GameParamData.Instance.tradeEverydayTax / 10).ToString() + string.Empty;

            // The request is sent only when the player confirms the notice, which shows the name,
            // unit price, total and fee. The callback reads mMallSellPage and the selection at
            // confirm time, not at the moment Sell was clicked.
            GameNotice.ShowNotice(638, (a) => {
                switch (mMallSellPage) {
                    case MallSellPage.item:
                    case MallSellPage.equip:
                    case MallSellPage.card:
                        if (mNowBagObjectInfo != null) {
                            // The unit price is sent as total / count, which equals mCurSellPrice
                            // because the total is price × count. For example, 3 at 1,000 gives
                            // 3,000 / 3 = 1,000.
                            MsgManager.Instance.SendMallSaleReq(mNowBagObjectInfo.id, mNowBagObjectInfo.itemType, mCurSumPirce / mCurSellNum, mCurSellNum);
                        }
                        break;
                    case MallSellPage.partner:
                        if (mNowPartnerInfo != null) {
                            MsgManager.Instance.SendMallSaleReq(mNowPartnerInfo.id, ItemType.partner, mCurSumPirce / mCurSellNum, mCurSellNum);
                        }
                        break;
                    default:
                        break;
                }
                // Saved after sending so OnMallSaleUpdate can report the result when the add
                // update arrives.
                noticeParam = new List<string>();
                noticeParam.Add(data.showTime.ToString());
                noticeParam.Add(showtimeStr);
                noticeParam.Add(selltimeStr);
                noticeParam.Add(tradeStr);
            }, null, null, itemname, mCurSellPrice, mCurSumPirce, tradePoundage);
        }
    }

    #region 物品出售面板

    void OnInitItem() {
        // The scroll view calls this after building its cells. Each cell gets the click handler
        // and a predicate that marks it selected when its entry is the same object as
        // mNowBagObjectInfo.
        mScrollItem.OnScrollInitFinish = (_list) => {
            mListSimpleBagItemUI.Clear();
            foreach (var item in _list) {
                var ui = (SimpleBagItemUI)item;
                ui.actionClickItem = OnClickItem;
                ui.actionIsSelect = (a) => { return mNowBagObjectInfo == a; };
                mListSimpleBagItemUI.Add(ui);
            }
        };
        // Count and rate buttons are registered with LongPressHelper so holding them repeats the
        // handler. The count handlers read LongPressHelper.mbPress to take larger steps.
        LongPressHelper.Get(mTrItemAddNum.gameObject, OnClickAddNum, 0.1f, 0.1f);
        LongPressHelper.Get(mTrItemSubNum.gameObject, OnClickSubNum, 0.1f, 0.1f);
        //增加多次点击事件
        LongPressHelper.Get(mTrItemSubPrice.gameObject, OnClickSubRate, 0.1f, 0.1f);
        LongPressHelper.Get(mTrItemAddPrice.gameObject, OnClickAddRate, 0.1f, 0.1f);

        // Each tip prefab is loaded once, parented and hidden: equip under mScrollView, item and
        // pet card under mTrItemTips. OnRefreshItemTips later shows one of them.
        GameObject equiptip = LoaderManager.Instance.GetUIPrefab("EquipTips", true);
        equiptip.SetTransParent(mScrollView.transform);
        mEquipTips = equiptip.GetComponent<EquipTips>();
        mTrEquip = equiptip.transform;
        Utils.SetActive(mTrEquip, false);

        GameObject itemtip = LoaderManager.Instance.GetUIPrefab("ItemTips", true);
        itemtip.SetTransParent(mTrItemTips);
        mItemTips = itemtip.GetComponent<ItemTips>();
        mTrItem = itemtip.transform;
        Utils.SetActive(mTrItem, false);

        GameObject petcardtip = LoaderManager.Instance.GetUIPrefab("PetCardTips", true);
        petcardtip.SetTransParent(mTrItemTips);
        mPetCardTips = petcardtip.GetComponent<PetCardTips>();
        mTrPetCard = petcardtip.transform;
        Utils.SetActive(mTrPetCard, false);
    }

    void OnRefreshItem(MallSellPage _page) {
        List<BagObjectInfo> allItemList = null;
        // In sell mode the list is the bag's mall entries; otherwise it is the items of non-empty
        // mall listings. Either way the page filters by type: item excludes pet cards, card keeps
        // only pet cards, and equip keeps only equipment.
        if (mMallSellOpenType == MallSellOpenType.sell) {
            switch (mMallSellPage) {
                case MallSellPage.item:
                    allItemList = BagManager.Instance.GetMallInfoList().FindAll((a) => {
                        return a.itemType == ItemType.item && ((ItemInfo)a).subType != ItemSubType.petcard;
                    });
                    break;
                case MallSellPage.equip:
                    allItemList = BagManager.Instance.GetMallInfoList().FindAll((a) => {
                        return a.itemType == ItemType.equip;
                    });
                    break;
                case MallSellPage.card:
                    allItemList = BagManager.Instance.GetMallInfoList().FindAll((a) => {
                        return a.itemType == ItemType.item && ((ItemInfo)a).subType == ItemSubType.petcard;
                    });
                    break;
                default:
                    break;
            }

        } else {
            allItemList = new List<BagObjectInfo>();
            var mallsellinfos = MallManager.Instance.mallSellInfoList;
            foreach (var info in mallsellinfos) {
                if (info.isEmpty) {

                } else {
                    switch (mMallSellPage) {
                        case MallSellPage.item:
                            if (info.sellItemInfo.itemType == ItemType.item && ((ItemInfo)info.sellItemInfo).subType != ItemSubType.petcard) {
                                allItemList.Add(info.sellItemInfo);
                            }
                            break;
                        case MallSellPage.equip:
                            if (info.sellItemInfo.itemType == ItemType.equip) {
                                allItemList.Add(info.sellItemInfo);
                            }
                            break;
                        case MallSellPage.card:
                            if (info.sellItemInfo.itemType == ItemType.item && ((ItemInfo)info.sellItemInfo).subType == ItemSubType.petcard) {
                                allItemList.Add(info.sellItemInfo);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        // Sellable entries move ahead of locked ones. List.Sort is not stable, so order within
        // each group is not kept.
        allItemList.Sort((a, b) => {
            var aa = a.LockType == ItemLockType.canSell ? 0 : 1;
            var bb = b.LockType == ItemLockType.canSell ? 0 : 1;
            return aa.CompareTo(bb);
        });

        // A selection that is no longer in the bag, or no longer listed, is dropped.
        if (mNowBagObjectInfo != null) {
            if (mMallSellOpenType == MallSellOpenType.sell) {
                if (!BagManager.Instance.HasBagItem(mNowBagObjectInfo)) {
                    mNowBagObjectInfo = null;
                }
            } else {
                if (MallManager.Instance.FindMallSellInfoByItemInfo(mNowBagObjectInfo) == null) {
                    mNowBagObjectInfo = null;
                }
            }
        }

        // Whenever any sellable entry exists, the first one replaces the current selection, so
        // every refresh moves the choice to the head of the list.
        if (allItemList.Count > 0) {
            var itemList = allItemList.FindAll((a) => {
                return a.LockType == ItemLockType.canSell;
            });
            if (itemList.Count > 0) {
                mNowBagObjectInfo = itemList[0];
            }

            OnRefreshItemTips();
            // Sell mode starts at a count of 1; other modes take the whole stack of the listed
            // entry.
            mCurSellNum = mMallSellOpenType == MallSellOpenType.sell || mNowBagObjectInfo == null ? 1 : mNowBagObjectInfo.count;
            if (mNowBagObjectInfo != null && mNowBagObjectInfo.minMallPrice > 0) {
                // The default price is the minimum: minMallPrice scaled by qualityCoeff percent,
                // truncated, then multiplied by 100. For example, 1234 × 125 / 100 = 1542, and ×
                // 100 gives 154,200. OnRefreshItemSellPrice replaces this for entries that have an
                // initTradePrice.
                mCurSellPrice = mNowBagObjectInfo.minMallPrice * mNowBagObjectInfo.qualityCoeff / 100 * 100;
            } else {
                mCurSellPrice = 0;
            }

        }
        // With nothing selected, the data panel and tips are hidden and both input colliders are
        // disabled, so no count or price can be entered.
        if (mNowBagObjectInfo == null) {
            Utils.SetActive(mTrItemData, false);
            Utils.SetActive(mTrItemEmpty, true);
            Utils.SetActive(mTrItemTips, false);
            Utils.SetActive(mTrData, false);
            mBoxColliderItemPrice.enabled = false;
            mBoxColliderItemSellNum.enabled = false;
        } else {
            Utils.SetActive(mTrItemData, true);
            Utils.SetActive(mTrItemEmpty, false);
            Utils.SetActive(mTrData, true);

            OnRefreshItemSellState();
            OnRefreshItemSellPrice();
        }

        // The list is rebuilt after the selection is settled, so the cells' select predicates see
        // the new choice.
        mScrollItem.ClearData();
        mScrollItem.AddItemList(allItemList);
        mScrollItem.ResetPosition();
        OnRefreshSelectItem();
    }

    /// <summary>
    /// 刷新物品出售状态
    /// </summary>
    void OnRefreshItemSellState() {
        // Items without a fixed trade price get a price field that can be typed in. Items with one
        // have the field's collider disabled and the +/- rate buttons shown instead.
        if (mNowBagObjectInfo.initTradePrice == 0) {
            Utils.SetActive(mTrItemAddPrice, false);
            Utils.SetActive(mTrItemSubPrice, false);
            mBoxColliderItemPrice.enabled = true;
        } else {
            Utils.SetActive(mTrItemAddPrice, true);
            Utils.SetActive(mTrItemSubPrice, true);
            mBoxColliderItemPrice.enabled = false;
        }
    }

    /// <summary>
    /// Recomputes the total and the input texts from the current state. Freely priced entries keep
    /// mCurSellPrice and flag it when it equals the minimum. Rate-priced entries derive the price
    /// from initTradePrice and the rate.
    /// </summary>
    void OnRefreshItemSellPrice() {
        if (mNowBagObjectInfo == null) {
            mLabItemPriceInfo.text = string.Empty;
            mLabMinFlag.text = string.Empty;
        } else {
            if (mNowBagObjectInfo.initTradePrice == 0) {
                mLabItemPriceInfo.text = string.Empty;
                if (mNowBagObjectInfo.minMallPrice > 0) {
                    var minPrice = mNowBagObjectInfo.minMallPrice * mNowBagObjectInfo.qualityCoeff / 100 * 100;
                    if (mCurSellPrice == minPrice) {
                        mLabMinFlag.text = LanguageManager.Instance.GetLanguage((int)NoticeType.t100078);
                    } else {
                        mLabMinFlag.text = string.Empty;
                    }
                } else {
                    mLabMinFlag.text = string.Empty;
                }
                mCurSumPirce = mCurSellPrice * mCurSellNum;

                mInputItemSellNum.value = mCurSellNum.ToString("N0");
                mInputItemPrice.value = mCurSellPrice.ToString("N0");
            } else {
                // Rate label: 0 shows the base text, a positive rate shows with a plus sign in
                // red, and a negative rate shows in green.
                if (mNowSellRate == 0) {
                    mLabItemPriceInfo.text = LanguageManager.Instance.GetLanguage(100076);
                    mLabItemPriceInfo.color = GameUtils.simpleSelectSelectColor;
                } else if (mNowSellRate > 0) {
                    mLabItemPriceInfo.text = LanguageManager.Instance.GetLanguage(100077, "+" + mNowSellRate);
                    mLabItemPriceInfo.color = Color.red;
                } else {
                    mLabItemPriceInfo.text = LanguageManager.Instance.GetLanguage(100077, mNowSellRate.ToString());
                    mLabItemPriceInfo.color = Color.green;
                }
                mLabMinFlag.text = string.Empty;

                // For example, initTradePrice 2000 at +15 gives 2000 × 115 / 100 = 2300; at −15 it
                // gives 1700.
                mCurSellPrice = mNowBagObjectInfo.initTradePrice * (100 + mNowSellRate) / 100;
                mCurSumPirce = mCurSellPrice * mCurSellNum;

                mInputItemSellNum.value = mCurSellNum.ToString("N0");
                mInputItemPrice.value = mCurSellPrice.ToString("N0");
            }

            RefreshTradePrice();
        }
    }

    public void OnClickAddRate(GameObject _go) {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);
        // Each press raises the rate by mallPerPriceRate while it is still below mallMaxPriceRate.
        // The sound plays even when the rate cannot move.
        if (mNowSellRate < GameParamData.Instance.mallMaxPriceRate) {
            mNowSellRate += GameParamData.Instance.mallPerPriceRate;
        }
        OnRefreshItemSellPrice();
    }

    public void OnClickSubRate(GameObject _go) {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);
        // Mirror of OnClickAddRate, with −mallMaxPriceRate as the floor.
        if (mNowSellRate > -GameParamData.Instance.mallMaxPriceRate) {
            mNowSellRate -= GameParamData.Instance.mallPerPriceRate;
        }
        OnRefreshItemSellPrice();
    }

    void OnClickAddNum(GameObject _go) {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);
        if (mNowBagObjectInfo == null) {
            return;
        }
        // During a long press the step grows: +1 below 10, then +10, so 9 → 10 → 20 → 30. A plain
        // click always adds 1.
        if (LongPressHelper.mbPress) {
            if (mCurSellNum < 10) {
                mCurSellNum += 1;
            } else {
                mCurSellNum += 10;
            }
        } else {
            mCurSellNum += 1;
        }

        // Equipment always sells one at a time. Other entries are clamped between 1 and the bag
        // count for that id.
        if (mNowBagObjectInfo.itemType == ItemType.equip) {
            mCurSellNum = 1;
        } else {
            mCurSellNum = Mathf.Clamp(mCurSellNum, 1, BagManager.Instance.GetItemCountByID(mNowBagObjectInfo.id));
        }
        OnRefreshItemSellPrice();
    }

    void OnClickSubNum(GameObject _go) {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);
        // A long press steps down by 10 above 10 and by 1 from 10 down, so 30 → 20 → 10 → 9.
        if (LongPressHelper.mbPress) {
            if (mCurSellNum > 10) {
                mCurSellNum -= 10;
            } else {
                mCurSellNum -= 1;
            }
        } else {
            mCurSellNum -= 1;
        }

        if (mNowBagObjectInfo.itemType == ItemType.equip) {
            mCurSellNum = 1;
        } else {
            mCurSellNum = Mathf.Clamp(mCurSellNum, 1, BagManager.Instance.GetItemCountByID(mNowBagObjectInfo.id));
        }
        OnRefreshItemSellPrice();
    }

    public void OnItemNumChang() {
        if (!string.IsNullOrEmpty(mInputItemSellNum.value)) {
            // Commas from the "N0" format are removed first; any other non-digit counts as 0,
            // which is lifted to 1.
            int _num;
            int.TryParse(mInputItemSellNum.value.Replace(",", string.Empty), out _num);
            // Equipment stays at 1. Otherwise a count at or above the bag count becomes the bag
            // count; for example, "1,200" with 500 held gives 500.
            if (mNowBagObjectInfo.itemType == ItemType.equip) {
                mCurSellNum = 1;
            } else if (_num < BagManager.Instance.GetItemCountByID(mNowBagObjectInfo.id)) {
                mCurSellNum = Mathf.Max(_num, 1);
            } else {
                mCurSellNum = BagManager.Instance.GetItemCountByID(mNowBagObjectInfo.id);
            }
        } else {
            // An empty field resets the count to 1.
            mCurSellNum = 1;
        }
        OnRefreshItemSellPrice();
    }

    public void OnItemPriceChange() {
        var _price = mInputItemPrice.value;
        _price = _price.Replace(",", string.Empty);
        // Commas from the "N0" format are removed first. Any other non-digit, or no digit at all,
        // makes the price 0, which later blocks the sale.
        for (int i = 0; i < _price.Length; i++) {
            if (_price[i] < '0' || _price[i] > '9') {
                _price = "0";
                break;
            }
        }

        if (_price != "0" && _price != string.Empty) {
            // Input longer than 10 digits goes straight to tradeMaxPrice without parsing.
            if (_price.Length > 10) {
                mCurSellPrice = GameParamData.Instance.tradeMaxPrice;
            } else {
                var minMallPrice = mNowBagObjectInfo.minMallPrice * mNowBagObjectInfo.qualityCoeff / 100 * 100;

                // Parsing as long first handles 10-digit values past the int range. Anything above
                // tradeMaxPrice is capped, so int.Parse only sees values no larger than that cap.
                var curPrice = long.Parse(_price) > GameParamData.Instance.tradeMaxPrice ? GameParamData.Instance.tradeMaxPrice : int.Parse(_price);
                // A price under the minimum shows a notice and is raised to the minimum.
                if (curPrice < minMallPrice) {
                    GameNotice.ShowNotice((int)NoticeType.t605);
                }

                mCurSellPrice = Mathf.Max(curPrice, minMallPrice);


            }
        } else {
            mCurSellPrice = 0;
        }

        OnRefreshItemSellPrice();
    }

    /// <summary>
    /// Clicking a new entry resets the rate, count and price. Entries locked as timeSell are
    /// refused with a notice. Clicking the current entry does nothing.
    /// </summary>
    void OnClickItem(BagObjectInfo _baginfo) {
        if (mNowBagObjectInfo != _baginfo) {
            if (_baginfo.LockType == ItemLockType.timeSell) {
                GameNotice.ShowNotice(466);
                return;
            }
            mNowBagObjectInfo = _baginfo;
            mNowSellRate = 0;
            mCurSellNum = mMallSellOpenType == MallSellOpenType.sell ? 1 : mNowBagObjectInfo.count;
            // Rate-priced entries start at initTradePrice; others start at the minimum price, or
            // at 0 when no minimum is set.
            if (mNowBagObjectInfo.initTradePrice > 0) {
                mCurSellPrice = mNowBagObjectInfo.initTradePrice;
            } else {
                mCurSellPrice = mNowBagObjectInfo.minMallPrice > 0 ? mNowBagObjectInfo.minMallPrice * mNowBagObjectInfo.qualityCoeff / 100 * 100 : 0;
            }


            mCurSumPirce = mCurSellPrice * mCurSellNum;

            OnRefreshItemSellState();
            OnRefreshSelectItem();
            OnRefreshItemSellPrice();

            // Each cell re-runs its select predicate so only the new entry shows as selected.
            foreach (var item in mListSimpleBagItemUI) {
                item.RefreshSelect();
            }
        }
    }

    void OnRefreshSelectItem() {
        if (mNowBagObjectInfo == null) {
            return;
        }

        // In sell mode, and for items of the item type (which includes pet cards), tips come from
        // local data. Listed equipment instead sends a tips query for its mall listing.
        if (mMallSellOpenType == MallSellOpenType.sell || mNowBagObjectInfo.itemType == ItemType.item) {
            OnRefreshItemTips();
        } else {
            var sellinfo = MallManager.Instance.FindMallSellInfoByItemInfo(mNowBagObjectInfo);
            if (sellinfo != null) {
                MsgManager.Instance.SendTipsQuery(TipsQueryType.mallSell, sellinfo.mallid, sellinfo.sellItemInfo.itemType, sellinfo.sellItemInfo.id);
            }
        }
    }

    /// <summary>
    /// 刷新右侧Tips
    /// </summary>
    void OnRefreshItemTips() {
        if (mNowBagObjectInfo != null) {
            Utils.SetActive(mTrItemTips, true);
            Utils.SetActive(mTrEquipTipsBg, mNowBagObjectInfo.itemType == ItemType.equip);
            Utils.SetActive(mTrItemTipsBg, mNowBagObjectInfo.itemType == ItemType.item);
            // Equipment uses the equip tip, pet cards the pet card tip, and other items the item
            // tip; the other two are hidden.
            if (mNowBagObjectInfo.itemType == ItemType.equip) {
                Utils.SetActive(mTrItem, false);
                Utils.SetActive(mTrPetCard, false);
                Utils.SetActive(mTrEquip, true);

                var ei = (EquipInfo)mNowBagObjectInfo;
                mEquipTips.SetEquip(ei);
            } else if (mNowBagObjectInfo.itemType == ItemType.item) {
                Utils.SetActive(mTrEquip, false);
                var ii = (ItemInfo)mNowBagObjectInfo;
                Utils.SetActive(mTrItem, ii.subType != ItemSubType.petcard);
                Utils.SetActive(mTrPetCard, ii.subType == ItemSubType.petcard);

                if (ii.subType == ItemSubType.petcard) {
                    mPetCardTips.SetTips(ii);
                } else {
                    mItemTips.SetItem(ii);
                }
            }
            mScrollView.ResetPosition();
        } else {
            Utils.SetActive(mTrItemTips, false);
        }
    }
    #endregion

    #region 内丹出售面板

    void OnInitPartner() {
        // Partner cells also get the open type through a delegate, so they read its current value
        // each time.
        mScrollPartner.OnScrollInitFinish = (_list) => {
            mListPartnerHeadUI.Clear();
            foreach (var item in _list) {
                var ui = (MallSellPartnerUI)item;
                ui.actionClickPartner = OnClickPartner;
                ui.nowOpType = () => { return mMallSellOpenType; };
                ui.actionSelect = (a) => { return mNowPartnerInfo == a; };
                mListPartnerHeadUI.Add(ui);
            }
        };

        // The partner tip is parented under mPartnerScrollView and given that scroll view.
        GameObject trPartner = LoaderManager.Instance.GetUIPrefab("PartnerTips", true);
        trPartner.SetTransParent(mPartnerScrollView.transform);
        mPartnerTips = trPartner.GetComponent<PartnerTips>();
        mPartnerTips.SetScrollView(mPartnerScrollView);
        mTrPartner = trPartner.transform;
    }

    /// <summary>
    /// Partners that canMall sort first, then by ascending partnerID. For example, (canMall, 7)
    /// comes before (canMall, 9), which comes before (not, 3).
    /// </summary>
    int CommonSortCompare(PartnerInfo _a, PartnerInfo _b) {
        var statea = _a.canMall() ? 0 : 1;
        var stateb = _b.canMall() ? 0 : 1;
        if (statea != stateb) {
            return statea.CompareTo(stateb);
        } else {
            return _a.partnerID.CompareTo(_b.partnerID);
        }
    }

    void OnRefreshPartner() {
        var partnerList = new List<PartnerInfo>();
        if (mMallSellOpenType == MallSellOpenType.sell) {
            // Sell mode offers only partners that are not the master, are free of combat, are not
            // on a stall, are rare and pass isSellGrowth.
            var _allList = MyTeamInfo.Instance.GetPartnerList((a) => {
                return !a.isMasterPartner && a.partnerCombatState == PartnerCombatState.free && !a.isStallPartner 
                    && a.isRare && a.isSellGrowth;
            });
            _allList.Sort(CommonSortCompare);
            partnerList = _allList;
        } else {
            // Other modes list the partners held in non-empty mall listings of partner type.
            var mallsellinfos = MallManager.Instance.mallSellInfoList;
            foreach (var info in mallsellinfos) {
                if (info.isEmpty) {

                } else {
                    if (info.sellItemInfo.itemType == ItemType.partner) {
                        partnerList.Add(((BagPartnerInfo)info.sellItemInfo).partnerInfo);
                    }
                }
            }
        }

        // Unlike the item page, a selection that is still valid is kept. A new one is picked only
        // when none remains.
        if (mNowPartnerInfo != null) {
            if (mMallSellOpenType == MallSellOpenType.sell) {
                if (MyTeamInfo.Instance.GetPartnerInfo(mNowPartnerInfo.id) == null) {
                    mNowPartnerInfo = null;
                }
            } else {
                if (MallManager.Instance.FindMallSellInfoByID(ItemType.partner, mNowPartnerInfo.id) == null) {
                    mNowPartnerInfo = null;
                }
            }
        }

        if (mNowPartnerInfo == null && partnerList.Count > 0) {
            var _allCanList = partnerList.FindAll((a) => {
                return a.LockType() == ItemLockType.canSell;
            });
            if (_allCanList.Count > 0) {
                mNowPartnerInfo = _allCanList[0];
            }
        }

        if (mNowPartnerInfo == null) {
            Utils.SetActive(mTrPartnerData, false);
            Utils.SetActive(mTrPartnerEmpty, true);
            Utils.SetActive(mTrData, false);
            Utils.SetActive(mTrPartnerTips, false);
        } else {
            // Partners always sell one at a time. The price starts at initTradePrice when set,
            // else at the minimum, else at 0.
            mCurSellNum = 1;
            if (mNowPartnerInfo.initTradePrice > 0) {
                mCurSellPrice = mNowPartnerInfo.initTradePrice;
            } else {
                mCurSellPrice = mNowPartnerInfo.minMallPrice > 0 ? mNowPartnerInfo.minMallPrice * mNowPartnerInfo.qualityCoeff / 100 * 100 : 0;
            }

            mCurSumPirce = mCurSellPrice * mCurSellNum;

            Utils.SetActive(mTrPartnerData, true);
            Utils.SetActive(mTrPartnerEmpty, false);
            Utils.SetActive(mTrData, true);
            OnRefreshPartnerSellPrice();
        }

        mScrollPartner.ClearData();
        mScrollPartner.AddItemList(partnerList);
        mScrollPartner.ResetPosition();
        OnRefreshSelectPartner();
    }

    /// <summary>
    /// Empty or non-digit input becomes 0, which the minimum clamp then raises to the minimum
    /// price. Input longer than 10 characters goes to tradeMaxPrice.
    /// </summary>
    public void OnInptSumbit() {
        var _price = mInputPartnerPrice.value;
        _price = _price.Replace(",", string.Empty);
        if (_price == string.Empty) {
            _price = "0";
        }
        for (int i = 0; i < _price.Length; i++) {
            if (_price[i] < '0' || _price[i] > '9') {
                _price = "0";
                break;
            }
        }

        if (_price.Length > 10) {
            mCurSellPrice = GameParamData.Instance.tradeMaxPrice;
        } else {
            var minMallPrice = mNowPartnerInfo.minMallPrice * mNowPartnerInfo.qualityCoeff / 100 * 100;

            var curPrice = long.Parse(_price) > GameParamData.Instance.tradeMaxPrice ? GameParamData.Instance.tradeMaxPrice : int.Parse(_price);
            if (curPrice < minMallPrice) {
                GameNotice.ShowNotice((int)NoticeType.t605);
            }
            mCurSellPrice = Mathf.Max(curPrice, minMallPrice);
        }

        OnRefreshPartnerSellPrice();
    }

    void OnRefreshPartnerSellPrice() {
        // The total equals the unit price because the count is 1. The min flag shows when the
        // total matches the minimum, computed the same way as on the item page.
        mInputPartnerPrice.value = mCurSellPrice.ToString("N0");
        mCurSumPirce = mCurSellPrice;
        var minMallPrice = mNowPartnerInfo.minMallPrice * mNowPartnerInfo.qualityCoeff / 100 * 100;
        if (mCurSumPirce == minMallPrice) {
            mLabMinFlag.text = LanguageManager.Instance.GetLanguage((int)NoticeType.t100078);
        } else {
            mLabMinFlag.text = string.Empty;
        }

        RefreshTradePrice();
    }

    /// <summary>
    /// Follows the same reset rules as OnClickItem; timeSell partners are refused with their own
    /// notice.
    /// </summary>
    void OnClickPartner(PartnerInfo _info) {
        if (mNowPartnerInfo != _info) {
            if (_info.LockType() == ItemLockType.timeSell) {
                GameNotice.ShowNotice(467);
                return;
            }

            mNowPartnerInfo = _info;
            mCurSellNum = 1;
            if (_info.initTradePrice > 0) {
                mCurSellPrice = _info.initTradePrice;
            } else {
                mCurSellPrice = mNowPartnerInfo.minMallPrice > 0 ? mNowPartnerInfo.minMallPrice * mNowPartnerInfo.qualityCoeff / 100 * 100 : 0;
            }

            mCurSumPirce = mCurSellPrice * mCurSellNum;

            OnRefreshSelectPartner();
            OnRefreshPartnerSellPrice();

            foreach (var item in mListPartnerHeadUI) {
                item.RefreshSelect();
            }
        }
    }

    void OnRefreshSelectPartner() {
        if (mNowPartnerInfo == null) {
            return;
        }

        // Sell mode fills the tip locally; other modes send a tips query for the partner's
        // listing.
        if (mMallSellOpenType == MallSellOpenType.sell) {
            OnRefreshPartnerTips();
        } else {
            var sellinfo = MallManager.Instance.FindMallSellInfoByID(ItemType.partner, mNowPartnerInfo.id);
            if (sellinfo != null) {
                MsgManager.Instance.SendTipsQuery(TipsQueryType.mallSell, sellinfo.mallid, sellinfo.sellItemInfo.itemType, sellinfo.sellItemInfo.id);
            }
        }
    }

    /// <summary>
    /// 刷新右侧Tips
    /// </summary>
    void OnRefreshPartnerTips() {
        if (mNowPartnerInfo != null) {
            // Cells refresh their select state here too, because refresh paths reach this method
            // without going through OnClickPartner.
            foreach (var item in mListPartnerHeadUI) {
                item.RefreshSelect();
            }

            Utils.SetActive(mTrPartnerTips, true);
            // The item-page tip backgrounds are hidden because the partner tip uses its own scroll
            // view.
            Utils.SetActive(mTrEquipTipsBg, false);
            Utils.SetActive(mTrItemTipsBg, false);
            Utils.SetActive(mPartnerScrollView.transform, true);
            mPartnerTips.SetPartner(mNowPartnerInfo);
            mPartnerScrollView.ResetPosition();
        } else {
            Utils.SetActive(mTrPartnerTips, false);
        }
    }

    #endregion
}
