/*
 * Drives a tabbed recharge window with four pages (buy gold, add-buy rewards, single-purchase
 * rebate, monthly card), where each page's BuyPage value doubles as its index into nodeList and
 * buyPageList. Awake wires the tab clicks, runs Init for the current page, updates the red-point
 * arrows and syncs toggle and page visibility. ChangePage picks a page, falling back when that
 * page has nothing to offer, then runs Init, RefreshPage and OnRefreshRecharge in that order; the
 * scroll views' init-finish callbacks call OnRefreshRecharge again once their items exist. Events
 * from BuyGoldManager and MyTeamInfo trigger refreshes, and model previews are drawn through
 * RenderCameras that CloseRechargeWindow releases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;
using System.Linq;

public class AuctionRechargePage : MonoBehaviour
{
    #region 属性
    /// <summary>
    /// Active tab. Its int value indexes nodeList and buyPageList, so the BuyPage order must match
    /// the order of both lists.
    /// </summary>
    public BuyPage currentPage;
    public Transform pagetRe;
    //视图选项
    public List<UIToggle> nodeList = new List<UIToggle>();
    //页面
    public List<Transform> buyPageList = new List<Transform>();

    /// <summary>
    /// Red-point indicators for the add-buy and once-buy tabs, switched by SetPoint from
    /// BuyGoldManager.GetHasPoint.
    /// </summary>
    public Transform addBuyArrow;
    public Transform onceBuyArrow;
    /// <summary>
    /// Filled in Awake by splitting a comma-separated config string with empty entries dropped.
    /// Index 0 feeds the month page NPC and index 2 the once-buy NPC, so the string needs at least
    /// three non-empty ids for those pages to parse.
    /// </summary>
    public string[] bugGoldNpcId;

    /// <summary>
    /// Depth last passed to SetDepth.
    /// </summary>
    private int scrolldepth;

    /// <summary>
    /// Last render texture made by RefreshUIModle. It is assigned to whichever preview widget that
    /// call targets.
    /// </summary>
    private RenderTexture modelTex;

    private List<BuyGoldInfo> mListBuyGoldInfo;
    public BetterScrollView mBuyScrollView;
    public UIPanel mBuyScrollViewPanel;


    private List<GiftBuyInfo> mListAddBuyInfo;
    /// <summary>
    /// Created on the first add-buy preview and reused after that. It is rotated by drag and
    /// released and nulled in CloseRechargeWindow.
    /// </summary>
    private RenderCamera mMyRenderAddBuyCamera;
    public BetterScrollView mAddBuyScrollView;
    public UIPanel mAddBuyScrollViewPanel;
    /// <summary>
    /// Rebuilt from the scroll view's objects each time the add-buy scroll view finishes its init.
    /// </summary>
    private List<AddBuyItemUI> mListAddBuyItemUI = new List<AddBuyItemUI>();
    public UILabel modeTips;
    public UILabel modeName;
    public UISprite modeRare;
    private TeamInfo mAddBuyModeInfo;
    public UITexture mTexMyAddBuyPreview;

    private UILabel des;

    private RenderCamera mMyRenderCamera;
    private NpcInfo mNpcInfo;

    public UIPanel mOnceBuyScrollViewPanel;
    public List<UILabel> nameLabelList = new List<UILabel>();
    public Transform mOnceBuyItem;
    /// <summary>
    /// Local positions for newly created once-buy award widgets. Entry i must exist for every
    /// widget created at index i.
    /// </summary>
    public List<Vector3> itemPosition = new List<Vector3>();
    public UIScrollView equipTipsScroll;
    public EquipTips equipTips;
    public UISprite equipTipsBk;
    public UILabel onceDes;
    public Transform getOnceBtn;
    /// <summary>
    /// Pool of once-buy award widgets. It grows when a reward list is longer than the pool and is
    /// reused on later refreshes.
    /// </summary>
    public List<FinalItemUI> itemListUI = new List<FinalItemUI>();

    private List<GiftBuyInfo> mListOnceBuyInfo;
    public Transform desBtn;

    public UILabel monthDes;
    private List<MonthBuyInfo> mListMonthBuyInfo;
    private RenderCamera mMyRenderMonthBuyCamera;
    public BetterScrollView mMonthBuyScrollView;
    public UIPanel mMonthBuyScrollViewPanel;
    private List<MonthBuyItemUI> mListMonthBuyItemUI = new List<MonthBuyItemUI>();
    /// <summary>
    /// NPC built in MonthBuyInit from bugGoldNpcId[0] and rendered on the month page preview.
    /// </summary>
    private NpcInfo mNpcMonthBuyInfo;
    public UITexture mTexMyMonthBuyPreview;
    #endregion

    #region 初始化预加载
    void Awake()
    {
        // Parsed before Init, because Init may reach OnceBuyInit or MonthBuyInit, and both index
        // this array.
        bugGoldNpcId = GameParamData.Instance.buyGoldshowModelID.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
        Transform tt = transform;
        // Each tab routes its click to OnChangeViewNodeToggle, which parses the GameObject name,
        // so tab objects must be named exactly after BuyPage members.
        for (int i = 0; i < nodeList.Count; ++i)
        {
            UIEventListener.Get(nodeList[i].gameObject).onClick = OnChangeViewNodeToggle;
        }

        // Init installs the scroll view callbacks that later fill the page. SetPoint and
        // RefreshPage then set the arrows, the toggle states and which page object is active.
        Init();
        SetPoint();
        RefreshPage();

        // Only the add-buy preview gets drag rotation. OnDragModlePreview turns the add-buy camera
        // and does nothing until that camera exists.
        UIEventListener.Get(mTexMyAddBuyPreview.gameObject).onDrag = OnDragModlePreview;
    }

    private void SetPoint()
    {
        // Also subscribed to actionUpdateRechargePoint, so the arrows follow point changes while
        // the handlers are registered.
        Utils.SetActive(addBuyArrow, BuyGoldManager.Instance.GetHasPoint(BuyPage.addBuy));
        Utils.SetActive(onceBuyArrow, BuyGoldManager.Instance.GetHasPoint(BuyPage.oneBuy));
    }

    /// <summary>
    /// Gives the add-buy, buy and month scroll panels the same depth. Month items pick up this
    /// depth again in OnRefreshRechargeMonthBuy.
    /// </summary>
    public void SetDepth(int _depth)
    {
        scrolldepth = _depth;
        mAddBuyScrollViewPanel.depth = _depth;
        mBuyScrollViewPanel.depth = _depth;
        mMonthBuyScrollViewPanel.depth = _depth;
    }

    public void OnRefreshRecharge()
    {
        // Removing the handlers before adding them keeps each one subscribed once, however often
        // this runs. Removing a handler that was never added is a no-op for C# delegates.
        OnUnRechargeRegister();
        OnRechargeRegisterEvent();
        SetPoint();
        switch (currentPage)
        {
            case BuyPage.buy:
                OnRefreshRechargeBuy();
                break;
            case BuyPage.addBuy:
                OnRefreshRechargeAddBuy();
                break;
            case BuyPage.oneBuy:
                OnRefreshRechargeOneceBuy();
                break;
            case BuyPage.monthBuy:
                // The month preview is requested on every refresh, but RefreshUIModle returns
                // early while the preview already has a texture, so only the first call renders.
                RefreshUIModle(mNpcMonthBuyInfo, null, mTexMyMonthBuyPreview, currentPage);
                OnRefreshRechargeMonthBuy();
                break;
            default:
                break;
        }
    }

    void OnRechargeRegisterEvent()
    {
        BuyGoldManager.Instance.RechargeNotify += CallBack;
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamIntAttributeUpdate;
        BuyGoldManager.Instance.actionUpdateRechargePoint += SetPoint;
    }

    public void OnUnRechargeRegister()
    {
        BuyGoldManager.Instance.RechargeNotify -= CallBack;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamIntAttributeUpdate;
        BuyGoldManager.Instance.actionUpdateRechargePoint -= SetPoint;
    }

    /// <summary>
    /// Clears the preview textures before releasing their cameras. Clearing mainTexture also lets
    /// the month page's early-return check render again next time; nulling the fields makes
    /// RefreshUIModle create fresh cameras.
    /// </summary>
    public void CloseRechargeWindow()
    {
        mTexMyAddBuyPreview.mainTexture = null;
        mTexMyMonthBuyPreview.mainTexture = null;

        if (mMyRenderCamera != null)
        {
            RenderCameraManager.ReleaseRenderCamera(mMyRenderCamera);
        }
        if (mMyRenderAddBuyCamera != null)
        {
            RenderCameraManager.ReleaseRenderCamera(mMyRenderAddBuyCamera);
        }
        if (mMyRenderMonthBuyCamera != null)
        {
            RenderCameraManager.ReleaseRenderCamera(mMyRenderMonthBuyCamera);
        }
        mMyRenderCamera = null;
        mMyRenderAddBuyCamera = null;
        mMyRenderMonthBuyCamera = null;
    }
    #endregion

    #region 初始化界面
    //初始化
    public void Init()
    {
        // Runs the setup for the current page only. The once-buy page also sends the
        // first-recharge task request before its own setup.
        switch (currentPage)
        {
            case BuyPage.buy:
                BuyInit();
                break;
            case BuyPage.addBuy:
                AddBuyInit();
                break;
            case BuyPage.oneBuy:
                FirstRechargeTask();
                OnceBuyInit();
                break;
            case BuyPage.monthBuy:
                MonthBuyInit();
                break;
            default:
                break;
        }
    }

    private void FirstRechargeTask()
    {
        // Scans the task list for one fixed task id and sends one request at the first match. No
        // match sends nothing.
        List<TaskInfo> _list = TaskManager.Instance.GetTaskList();
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].taskID == 9136)
            {
                FirstReChanrgeTaskReq _msg = new FirstReChanrgeTaskReq();
                NetworkManager.Instance.SendMsgToServer(_msg);
                break;
            }
        }
    }


    public void OnChangeViewNodeToggle(GameObject go)
    {
        // Enum.Parse throws if the clicked object's name is not a BuyPage member.
        BuyPage index = (BuyPage)(int)Enum.Parse(typeof(BuyPage), go.name);
        ChangePage(index);
    }

    //设置不同的UI界面
    public void ChangePage(BuyPage _page)
    {
        // When the once-buy rewards are all taken, the once-buy tab and page are hidden and the
        // add-buy page is opened instead, with no further check.
        if (_page == BuyPage.oneBuy)
        {
            if (BuyGoldManager.Instance.IsOnceBuyGetOver())
            {
                nodeList[2].gameObject.SetActive(false);
                Utils.SetActive(buyPageList[2], false);
                currentPage = BuyPage.addBuy;
            }
            else
            {
                currentPage = _page;
            }
        }
        else if (_page == BuyPage.monthBuy)
        {
            // A result of -1 shows a notice and still opens the month page. A result of 0, or
            // MonthBuyIsOpen being false, shows a different notice, puts the toggles back on the
            // current page and returns without Init or refresh. Any other value opens the page.
            int _month = BuyGoldManager.Instance.IsCloseMonthBuy();
            if (_month == -1)
            {
                GameNotice.ShowNotice(625);
                currentPage = _page;
            }
            else
            {
                if (_month == 0 || !BuyGoldManager.MonthBuyIsOpen)
                {
                    GameNotice.ShowNotice(624);
                    SetToggleBtn();
                    return;
                }
                currentPage = _page;
            }
        }
        else if (_page == BuyPage.addBuy)
        {

            // A null or empty add-buy list hides that tab and page and falls back to the buy page.
            List<GiftBuyInfo> _list = BuyGoldManager.Instance.GetAddBuyInfo();
            if (_list == null || _list.Count == 0)
            {
                nodeList[1].gameObject.SetActive(false);
                Utils.SetActive(buyPageList[1], false);
                currentPage = BuyPage.buy;
            }
            else
            {
                currentPage = _page;
            }
        }
        else
        {
            currentPage = _page;
        }

        // Setup, then visibility, then content. OnRefreshRecharge also re-registers the event
        // handlers.
        Init();
        RefreshPage();
        OnRefreshRecharge();
    }

    //刷新页面(按钮状态)
    public void RefreshPage()
    {
        // For each index i, the toggle is on and page i is shown only when i equals
        // (int)currentPage; for example, currentPage cast to 0 leaves only index 0 on. Tab 2 is
        // hidden once the once-buy rewards are taken and tab 1 while the add-buy list is empty;
        // every other tab is shown.
        for (int i = 0; i < nodeList.Count; ++i)
        {
            bool _value = ((int)currentPage == i);
            nodeList[i].value = _value;
            if (i == 2 && BuyGoldManager.Instance.IsOnceBuyGetOver())
            {
                nodeList[i].gameObject.SetActive(false);
            }
            else if (i == 1 && BuyGoldManager.Instance.GetAddBuyInfo().Count <= 0)
            {
                nodeList[i].gameObject.SetActive(false);
            }
            else
            {
                nodeList[i].gameObject.SetActive(true);
            }

            Utils.SetActive(buyPageList[i], _value);
        }
    }

    /// <summary>
    /// 设置充值跳转时的Toogle
    /// </summary>
    public void SetToggleBtn()
    {
        // Same toggle logic as RefreshPage but it leaves the page objects alone. ChangePage uses
        // it to move a refused month-tab click back to the current page.
        for (int i = 0; i < nodeList.Count; ++i)
        {
            bool _value = ((int)currentPage == i);
            nodeList[i].value = _value;
            if (i == 2 && BuyGoldManager.Instance.IsOnceBuyGetOver())
            {
                nodeList[i].gameObject.SetActive(false);
            }
            else if (i == 1 && BuyGoldManager.Instance.GetAddBuyInfo().Count <= 0)
            {
                nodeList[i].gameObject.SetActive(false);
            }
            else
            {
                nodeList[i].gameObject.SetActive(true);
            }
        }
    }
    #endregion

    #region 事件回调函数

    /// <summary>
    /// The result is cast from object to int, so this throws if a caller passes anything else. A
    /// DiamondBuy result of 1 refreshes and shows the success notice; any other value shows the
    /// failure notice. MonthInfo acts only while the month page is open: a value of 0 or less moves
    /// to the buy page, anything higher reloads the month page through ChangePage's checks.
    /// </summary>
    void CallBack(BuyGoldManager.BackPage type, object result)
    {
        switch (type)
        {
            case BuyGoldManager.BackPage.DiamondBuy:
                if ((int)result == 1)
                {
                    OnRefreshRecharge();
                    GameNotice.ShowNotice(16023);
                }
                else
                {
                    GameNotice.ShowNotice(16025);
                }
                break;
            case BuyGoldManager.BackPage.MonthInfo:
                if (currentPage == BuyPage.monthBuy)
                {
                    if ((int)result <= 0)
                    {
                        ChangePage(BuyPage.buy);
                    }
                    else
                    {
                        ChangePage(BuyPage.monthBuy);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// History and buy-gold changes only recompute the red points. An award-bit change also shows a
    /// notice and reruns ChangePage on the current page, so fallbacks such as leaving a finished
    /// once-buy page are checked again. A recharge-bit change refreshes the page content.
    /// </summary>
    private void OnTeamLongAttributeUpdate(TeamAttribute _attri, long _old, long _new)
    {
        switch (_attri)
        {
            case TeamAttribute.recharge_history:
            case TeamAttribute.recharge_buy_gold:
                BuyGoldManager.Instance.UpdateRechargePoint();
                break;
            case TeamAttribute.recharge_award_bit:
                BuyGoldManager.Instance.UpdateRechargePoint();
                GameNotice.ShowNotice(16024);
                ChangePage(currentPage);
                break;
            case TeamAttribute.recharge_bit:
                BuyGoldManager.Instance.UpdateRechargePoint();
                OnRefreshRecharge();
                break;
        }
    }

    private void OnTeamIntAttributeUpdate(TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
            // A change in the monthly claim count shows a notice and refreshes, which updates the
            // remaining-times text on the month page.
            case TeamAttribute.recharge_month_times:
                GameNotice.ShowNotice(16024);
                OnRefreshRecharge();
                break;
        }
    }

    /// <summary>
    /// On add-buy, each call makes a new 512x512 partner texture and prefers the TeamInfo over the
    /// WinInfo when both are given. On month-buy, a 768x768 NPC texture is made only while the
    /// preview is empty. For other pages no texture is made and the current modelTex is assigned as
    /// it is.
    /// </summary>
    void RefreshUIModle(WinInfo _winInfo, TeamInfo _info, UITexture myPreview, BuyPage page)
    {
        switch (page)
        {
            case BuyPage.addBuy:
                if (mMyRenderAddBuyCamera == null)
                {
                    mMyRenderAddBuyCamera = RenderCameraManager.CreateRenderCamera();
                }
                if (_info != null)
                {
                    modelTex = mMyRenderAddBuyCamera.CreateTexture(512, 512, LayerManager.previewLayer, _info, RenderTextureType.partner, string.Empty, WrapMode.Loop, default(Vector3));
                }
                else
                {
                    modelTex = mMyRenderAddBuyCamera.CreateTexture(512, 512, LayerManager.previewLayer, _winInfo, RenderTextureType.partner, string.Empty, WrapMode.Loop, default(Vector3));
                }
                break;
            case BuyPage.monthBuy:
                if (myPreview.mainTexture != null)
                {
                    return;
                }
                if (mMyRenderMonthBuyCamera == null)
                {
                    mMyRenderMonthBuyCamera = RenderCameraManager.CreateRenderCamera();
                }
                modelTex = mMyRenderMonthBuyCamera.CreateTexture(768, 768, LayerManager.previewLayer, _winInfo, RenderTextureType.npc, string.Empty, WrapMode.Loop, default(Vector3));
                break;
        }
        myPreview.mainTexture = modelTex;
    }

    void OnDragModlePreview(GameObject _go, Vector2 _drag)
    {
        if (mMyRenderAddBuyCamera != null)
        {
            mMyRenderAddBuyCamera.Rotate(_drag);
        }
    }

    /// <summary>
    /// Null input is ignored. An equipment item gets unlockTime -1 on the passed object itself
    /// before its tips window opens with no buttons. Other items are rebuilt from configID: pet
    /// items resolve a partner from itemValue for the partner tips window, and everything else
    /// opens item tips with the clicked count.
    /// </summary>
    private void OnClickIcon(BagObjectInfo _info, int count)
    {
        if (_info != null)
        {
            if (_info.itemType == ItemType.equip)
            {
                EquipInfo _equip = (EquipInfo)_info;
                _equip.unlockTime = -1;
                UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<System.Object>() { _equip, EquipTipsOpenType.nobtn, null });
            }
            else
            {
                ItemInfo _item = ItemInfo.NewItemInfo(_info.configID, 0);
                if (_item.subType == ItemSubType.pet)
                {
                    PartnerInfo _partner = PartnerInfo.NewConfigPartnerInfo(_item.itemValue);
                    _partner.unlockTime = -1;
                    UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<System.Object>() { _partner, true });
                }
                else
                {
                    _item.count = count;
                    _item.unLockTime = -1;
                    UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<System.Object>() { _item, ItemTipsOpenType.notbag, false });
                }
            }
        }
    }

    #endregion

    #region 购买金币
    //初始化购买金币的商品列表s
    private void BuyInit()
    {
        // The buy list is filled only from the init-finish callback, after the scroll view has
        // built its objects.
        mBuyScrollView = buyPageList[0].GetComponent<BetterScrollView>();
        mBuyScrollView.OnScrollInitFinish = (_list) =>
        {
            OnRefreshRecharge();
        };
    }

    //显示购买金币的商品列表
    protected void OnRefreshRechargeBuy()
    {
        // The scroll view is cleared first so repeated refreshes do not stack duplicate entries.
        mBuyScrollView.ClearData();
        mListBuyGoldInfo = BuyGoldManager.Instance.GetBuyItemInfo();
        mBuyScrollView.AddItemList<BuyGoldInfo>(mListBuyGoldInfo);

    }
    #endregion

    #region 增值回馈

    //初始化增值回馈的礼包
    private void AddBuyInit()
    {
        // The description label and scroll view are found by the child names "Des" and
        // "scrollView" under page 1.
        Transform myTrans = buyPageList[1];
        des = myTrans.FindChild("Des").GetComponent<UILabel>();
        des.text = LanguageManager.Instance.GetLanguage(3815);
        mAddBuyScrollView = myTrans.FindChild("scrollView").GetComponent<BetterScrollView>();
        mAddBuyScrollView.OnScrollInitFinish = (_list) =>
        {
            mListAddBuyItemUI.Clear();
            foreach (BetterScrollObject _item in _list)
            {
                AddBuyItemUI _ui = _item as AddBuyItemUI;
                mListAddBuyItemUI.Add(_ui);
            }
            OnRefreshRecharge();
        };
    }
    //显示增值回馈的礼包
    protected void OnRefreshRechargeAddBuy()
    {
        mAddBuyScrollView.ClearData();
        mListAddBuyInfo = BuyGoldManager.Instance.GetAddBuyInfo();

        // Entries are keyed by Id, and Dictionary.Add throws if two entries share an Id. An entry
        // with NeedId > 0 stays hidden until recharge_buy_gold reaches the CostMoney of the entry
        // it points at. For example, if B needs A and A costs 600, B is hidden at 500 and shown at
        // 600.
        Dictionary<int, GiftBuyInfo> _buyInfoDic = new Dictionary<int, GiftBuyInfo>();
        List<GiftBuyInfo> _newBuyInfoList = new List<GiftBuyInfo>();
        for (int i = 0; i < mListAddBuyInfo.Count; i++)
        {
            _buyInfoDic.Add(mListAddBuyInfo[i].Id, mListAddBuyInfo[i]);
        }
        foreach (var item in _buyInfoDic.Values)
        {
            if (item.NeedId > 0)
            {
                GiftBuyInfo _giftBuyInfo = null;
                _buyInfoDic.TryGetValue(item.NeedId, out _giftBuyInfo);
                if (_giftBuyInfo.CostMoney > MyTeamInfo.Instance.recharge_buy_gold)
                {
                    continue;
                }
            }
            _newBuyInfoList.Add(item);
        }

        mAddBuyScrollView.AddItemList<GiftBuyInfo>(_newBuyInfoList);

        string _tips = string.Empty;
        string _rare = string.Empty;
        string _partnerName = string.Empty;
        long _recharge_award_bit = MyTeamInfo.Instance.recharge_award_bit;

        // Visible entries that carry a special award, used for the preview and for scrolling.
        List<GiftBuyInfo> _list = new List<GiftBuyInfo>();
        for (int i = 0; i < _newBuyInfoList.Count; i++)
        {
            if (_newBuyInfoList[i].hasSpecialAward)
            {
                _list.Add(_newBuyInfoList[i]);
            }
        }
        // The preview uses the first special entry whose award bit (by Id) is not yet set. A model
        // entry renders its configured model, and a mount entry renders the master partner on that
        // mount. A mount entry's tip is hidden once the bit for GetOnceMountID is set. An entry
        // with neither a model nor a mount previews the last special entry with no tip and does
        // not stop the loop, so a later entry can still replace it.
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].modeID > 0)
            {
                if (!Utils.HasBitFlag(_recharge_award_bit, _list[i].Id))
                {
                    ModelData _model = LoaderManager.Instance.GetConfigData<ModelData>(_list[i].modeID);
                    if (_model != null)
                    {
                        ModelInfo _info = ModelInfo.NewMobInfo(_model, 0);
                        RefreshUIModle(_info, null, mTexMyAddBuyPreview, currentPage);
                    }
                    GetSpecialInfo(_list[i], ref _rare, ref _partnerName);
                    _tips = _list[i].modeLanguage;
                    break;
                }
            }
            else if (_list[i].mountID > 0)
            {
                if (!Utils.HasBitFlag(_recharge_award_bit, _list[i].Id))
                {
                    MyTeamInfo _teamInfo = new MyTeamInfo();
                    // A fresh MyTeamInfo holds only the player's master partner plus the reward
                    // mount, so the preview shows the player riding it.
                    _teamInfo.masterPartner = MyTeamInfo.Instance.masterPartner;
                    _teamInfo.mountID = _list[i].mountID;
                    RefreshUIModle(null, _teamInfo, mTexMyAddBuyPreview, currentPage);
                    GetSpecialInfo(_list[i], ref _rare, ref _partnerName);
                    int _onceMountID = BuyGoldManager.Instance.GetOnceMountID();
                    if (Utils.HasBitFlag(_recharge_award_bit, _onceMountID))
                    {
                        _tips = string.Empty;
                    }
                    else
                    {
                        _tips = _list[i].modeLanguage;
                    }
                    break;
                }
            }
            else
            {

                GiftBuyInfo _info = _list[_list.Count - 1];
                _tips = string.Empty;
                GetSpecialInfo(_info, ref _rare, ref _partnerName);
                MyTeamInfo _teamInfo = new MyTeamInfo();
                _teamInfo.masterPartner = MyTeamInfo.Instance.masterPartner;
                _teamInfo.mountID = _info.mountID;
                RefreshUIModle(null, _teamInfo, mTexMyAddBuyPreview, currentPage);
            }
        }
        // An empty tip hides the tip label. The name and rarity sprite come from GetSpecialInfo,
        // or stay empty when no entry was chosen.
        modeTips.gameObject.SetActive(!string.IsNullOrEmpty(_tips));
        modeTips.text = _tips;
        modeName.text = _partnerName;
        modeRare.spriteName = _rare;

        // While the add-buy point is lit, the list scrolls to the first visible entry that is
        // affordable (CostMoney at most recharge_buy_gold) and not yet claimed. Otherwise it
        // scrolls to the first unclaimed special entry, or to the end when every special entry is
        // claimed. An empty special list leaves the scroll position unchanged.
        if (BuyGoldManager.Instance.GetHasPoint(BuyPage.addBuy))
        {
            foreach (GiftBuyInfo _info in _newBuyInfoList)
            {
                if (_info.CostMoney <= MyTeamInfo.Instance.recharge_buy_gold
                        && !Utils.HasBitFlag(_recharge_award_bit, _info.Id))
                {
                    mAddBuyScrollView.MoveTo(_info);
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < _list.Count; i++)
            {
                if (!Utils.HasBitFlag(_recharge_award_bit, _list[i].Id))
                {
                    mAddBuyScrollView.MoveTo(_list[i]);
                    break;
                }
                else if (i == _list.Count - 1)
                {
                    mAddBuyScrollView.ToEnd();
                }
            }
        }
    }

    /// <summary>
    /// A partner reward supplies the quality icon, a formatted name and a quality colour from the
    /// first partner. Otherwise the rarity sprite is hidden and the first mount-card item names the
    /// reward, through the MountData for _info.mountID when that config exists or the item's own
    /// name when it does not. With neither, the ref strings keep what the caller passed in.
    /// </summary>
    public void GetSpecialInfo(GiftBuyInfo _info, ref string _rare, ref string _partnerName)
    {
        List<PartnerInfo> _partnerList = _info.Award.awardParterList;
        if (_partnerList.Count > 0)
        {
            _rare = _partnerList[0].qualityIcon;
            _partnerName = LanguageManager.Instance.GetLanguage(604, _partnerList[0].name);
            modeName.color = GameUtils.GetQualityColor(_partnerList[0].quality);
        }
        else
        {
            Utils.SetActive(modeRare, false);
            List<BagObjectInfo> _itemList = _info.Award.awardItemList;
            foreach (BagObjectInfo _item in _itemList)
            {
                if ((_item as ItemInfo).subType == ItemSubType.mountscard)
                {
                    MountData _data = LoaderManager.Instance.GetConfigData<MountData>(_info.mountID);
                    if (_data != null)
                    {
                        _partnerName = LanguageManager.Instance.GetLanguage(606, LanguageManager.Instance.GetLanguage(_data.nameLid));
                    }
                    else
                    {
                        _partnerName = _item.name;
                    }
                    modeName.color = GameUtils.GetQualityColor(_item.quality);
                    break;
                }
            }
        }
    }
    #endregion

    #region 单笔返利

    //初始化单笔返利的礼包
    private void OnceBuyInit()
    {
        // The NPC comes from the third configured id.
        int _npcId = int.Parse(bugGoldNpcId[2]);
        mNpcInfo = NpcInfo.NewNPCInfo(_npcId, 0);
        onceDes.text = LanguageManager.Instance.GetLanguage(3816);
    }
    //显示单笔返利的礼包
    protected void OnRefreshRechargeOneceBuy()
    {
        mListOnceBuyInfo = BuyGoldManager.Instance.GetOnceBuyInfo();
        GiftBuyInfo _info = null;
        // _info ends as the last entry in the list, and that entry drives the button state below.
        // An empty list leaves it null and the button as it was.
        foreach (GiftBuyInfo _gitfInfo in mListOnceBuyInfo)
        {
            _info = _gitfInfo;
            if (_gitfInfo.Award != null)
            {
                // The award items are copied so the partner entries appended below do not change
                // the award's own list. Equipment is still switched to its shop quality in place.
                List<BagObjectInfo> _list = new List<BagObjectInfo>(_gitfInfo.Award.awardItemList);
                foreach (BagObjectInfo _one in _list)
                {
                    if (_one.itemType == ItemType.equip)
                    {
                        EquipInfo _equip = (EquipInfo)_one;
                        _equip.SetQuality(_equip.shopQuality);
                    }
                }
                for (int i = 0; i < _gitfInfo.Award.awardParterList.Count; i++)
                {
                    _list.Add(ItemInfo.NewItemInfo(_gitfInfo.Award.awardParterList[i].itemId, 0));
                }
                // Sorted by quality from high to low, then by configID from low to high. For
                // example, qualities 3 and 5 put the 5 first, and two quality-3 items with ids
                // 1002 and 1001 put 1001 first.
                _list.Sort((BagObjectInfo a, BagObjectInfo b) =>
                {
                    if (a != null && b != null)
                    {
                        if (a.quality == b.quality)
                        {
                            return a.configID.CompareTo(b.configID);
                        }
                        else
                        {
                            return b.quality.CompareTo(a.quality);
                        }
                    }
                    return 0;
                });

                // The top sorted item is shown in the equipment tip. Its attributeID becomes a
                // comma-separated list with one id per attribute, each being configID*10000 +
                // i*1000 + shopQuality*100. For example, configID 12, shopQuality 4 and two
                // attributes give "120400,121400".
                EquipInfo _abe = _list[0] as EquipInfo;
                _abe.attributeID = string.Empty;
                for (int i = 0; i < _abe.attributeCount; i++)
                {
                    if (i == _abe.attributeCount - 1)
                    {
                        _abe.attributeID += _abe.configID * 10000 + i * 1000 + _abe.shopQuality * 100;
                    }
                    else
                    {
                        _abe.attributeID += _abe.configID * 10000 + i * 1000 + _abe.shopQuality * 100 + ",";
                    }
                }
                equipTips.SetEquip(_abe, null);
                equipTipsScroll.ResetPosition();
                // The tip background is sized to the tip content plus a 50-pixel margin.
                equipTipsBk.height = (int)equipTips.height + 50;
                // When the pool is short, existing widgets are reused first and the rest are
                // created from the FinalItemUI prefab at itemPosition[i]. When the pool is long
                // enough, only the first _list.Count widgets are refilled and any extras keep
                // their old content. nameLabelList needs an entry for every item.
                if (itemListUI.Count < _list.Count)
                {
                    for (int i = 0; i < _list.Count; i++)
                    {
                        if (i < itemListUI.Count)
                        {
                            itemListUI[i].SetItem(_list[i], _list[i].count, false, false, false, false, false, false);
                            nameLabelList[i].text = _list[i].name;
                            continue;
                        }
                        GameObject _awardItemGo = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
                        Utils.SetTransParent(_awardItemGo, mOnceBuyItem);
                        _awardItemGo.name = "MonthBuyAwardItemUI" + i;
                        _awardItemGo.transform.localPosition = itemPosition[i];
                        FinalItemUI _awardItemUI = _awardItemGo.GetComponent<FinalItemUI>();
                        nameLabelList[i].text = _list[i].name;
                        _awardItemUI.actionClickItemCount = OnClickIcon;
                        _awardItemUI.SetItem(_list[i], _list[i].count);
                        itemListUI.Add(_awardItemUI);
                    }
                }
                else
                {
                    for (int i = 0; i < _list.Count; i++)
                    {
                        itemListUI[i].SetItem(_list[i], _list[i].count, false, false, false, false, false, false);
                        nameLabelList[i].text = _list[i].name;
                    }
                }
            }
        }
        if (_info == null)
        {
            return;
        }
        // A type-1 entry whose CostMoney exceeds recharge_history turns the button into a link to
        // the buy page. An unclaimed entry makes the button send the claim request. Once claimed,
        // the button is hidden and the description button is shown.
        if (_info.Type == 1 && _info.CostMoney > MyTeamInfo.Instance.recharge_history)
        {
            getOnceBtn.GetComponent<UILabel>().text = LanguageManager.Instance.GetLanguage(3818);
            UIEventListener.Get(getOnceBtn.gameObject).onClick = delegate(GameObject a)
            {
                ChangePage(BuyPage.buy);
            };
            Utils.SetActive(desBtn, false);
        }
        else if (!Utils.HasBitFlag(MyTeamInfo.Instance.recharge_award_bit, _info.Id))
        {
            getOnceBtn.GetComponent<UILabel>().text = LanguageManager.Instance.GetLanguage(3817);
            UIEventListener.Get(getOnceBtn.gameObject).onClick = delegate(GameObject a)
            {
                BuyGoldManager.Instance.SendGiftBuy(1);
            };
            Utils.SetActive(desBtn, false);
        }
        else
        {
            Utils.SetActive(getOnceBtn, false);
            Utils.SetActive(desBtn, true);
        }
    }
    #endregion

    #region 月卡返利
    /// <summary>
    /// The NPC comes from the first configured id. The init callback rebuilds the month item list
    /// and refreshes the page. When draw_month_times is set, the gift award config is listed as
    /// "name x count" pairs joined by commas, for example "Ax2,Bx1". A notice then shows that list,
    /// and its confirm callback sends the month gift claim. A missing award config skips the
    /// notice.
    /// </summary>
    private void MonthBuyInit()
    {
        int _npcId = int.Parse(bugGoldNpcId[0]);
        mNpcMonthBuyInfo = NpcInfo.NewNPCInfo(_npcId, 0);
        mMonthBuyScrollView.ClearData();
        mMonthBuyScrollView.OnScrollInitFinish = (_list) =>
        {
            mListMonthBuyItemUI.Clear();
            foreach (BetterScrollObject _item in _list)
            {
                MonthBuyItemUI _ui = _item as MonthBuyItemUI;
                mListMonthBuyItemUI.Add(_ui);
            }
            OnRefreshRecharge();
        };
        if (MyTeamInfo.Instance.draw_month_times == true)
        {
            AwardData config = LoaderManager.Instance.GetConfigData<AwardData>(GameParamData.Instance.monthBuyGift);
            if (config == null)
                return;
            AwardInfo awardInfo = AwardInfo.NewAwardInfo(config);
            string str = string.Empty;
            for (int i = 0; i < awardInfo.awardItemList.Count; i++)
            {
                if (i == awardInfo.awardItemList.Count - 1)
                {
                    str += awardInfo.awardItemList[i].name + "x" + awardInfo.awardItemList[i].count;
                }
                else
                {
                    str += awardInfo.awardItemList[i].name + "x" + awardInfo.awardItemList[i].count + ",";
                }
            }
            GameNotice.ShowNotice(6036, (o) =>
            {
                MonthGiftAwardReq msg = new MonthGiftAwardReq();
                NetworkManager.Instance.SendMsgToServer(msg);
            }, null, null, str);
        }
    }

    protected void OnRefreshRechargeMonthBuy()
    {
        mMonthBuyScrollView.ClearData();
        mListMonthBuyInfo = BuyGoldManager.Instance.GetMonthBuyInfo();
        // Remaining claims are the configured total minus the claims used, for example 5 - 2 shows
        // "3".
        monthDes.text = LanguageManager.Instance.GetLanguage(3820, (GameParamData.Instance.monthBuyTimes - MyTeamInfo.Instance.recharge_month_times).ToString());
        if (mListMonthBuyInfo != null)
        {
            mMonthBuyScrollView.AddItemList<MonthBuyInfo>(mListMonthBuyInfo);
        }
        // Each month item gets the panel depth so its contents layer with the scroll panel. The
        // list is the one from the latest init callback, so it is empty until that callback has
        // run.
        foreach(var item in mListMonthBuyItemUI)
        {
            item.SetScrollDepth(mMonthBuyScrollViewPanel.depth);
        }
    }
    #endregion
}
