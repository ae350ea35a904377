/*
 * Runs a four-page combine window in which each page lists recipe groups from config data and the
 * recipes of the chosen group, and a right-hand panel shows the chosen recipe's target, first
 * material and gold cost. Choosing a group splits its comma-separated recipe ids into
 * CombinItemInfo objects, selects the first one into the shared mCombinItemInfo field, and redraws
 * the panel. The make and auto buttons set flags, then OnCombin checks gold, sp, bag space and
 * material counts. While mbComBin is set, the per-frame update runs a progress countdown and sends
 * the combine request when it ends. The success event clears the busy state and, in auto mode,
 * starts the next run. OnInitWindow must fill the page map before the Init methods, because they
 * look up their page roots in it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Overrides the MyWindow hooks for init, parameters, open, event registration and the per-frame
/// update; all other work starts from the button handlers or from the scroll-row callbacks wired in
/// the Init methods.
/// </summary>
public class RecicleWindow : MyWindow
{
    /// <summary>
    /// Members start at 1. OnInitWindow uses each name as a child path "page/&lt;name&gt;", so
    /// renaming a member means renaming the scene node too. Tab buttons carry these values in their
    /// listener parameter.
    /// </summary>
    public enum Reciclepage
    {
        mp = 1,
        pofa,
        partner,
        jinghua,
    }

    /// <summary>
    /// Built with the page buttons and OnClickChangePage; OnRefreshCurPage moves its selection to
    /// mReciclepage.
    /// </summary>
    CommonPageCtrl<Reciclepage> mCommonPageCtrl;

    /// <summary>
    /// Set from window parameter 0 or by a tab click. Its default value 0 matches no member, so
    /// OnRefreshCurPage shows no page until one of those sets it.
    /// </summary>
    Reciclepage mReciclepage;

    /// <summary>
    /// One root transform per page, filled once in OnInitWindow. Dictionary.Add would throw if a
    /// key were added twice.
    /// </summary>
    Dictionary<Reciclepage, Transform> mDicTranPage = new Dictionary<Reciclepage, Transform>();
    /// <summary>
    /// Filled in the inspector and handed to CommonPageCtrl as the tab buttons.
    /// </summary>
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();

    public Transform mTrData;//信息部分
    /// <summary>
    /// Disabled while a make is pending, so the make button cannot be pressed again. It is
    /// re-enabled on success, on stop, and on a gold or sp failure.
    /// </summary>
    public Collider mColMake;
    public UISprite mSprTarIcon;
    public UILabel mLabTarName;
    public UISprite mSprTarRare;
    public UISprite mSprItemIcon;
    public UILabel mLabItemName;
    public UILabel mLabItemNum;
    public UISprite mSprItemRare;
    public UILabel mLabNeedGold;
    public UILabel mLabNeedAllGold;
    /// <summary>
    /// Progress panel that IsComBinOp shows while mbComBin is set and hides otherwise.
    /// </summary>
    public Transform making;
    public UISprite makeicon;
    public UILabel makelevel;
    public UISprite makerare;
    /// <summary>
    /// Filled each frame by OnUpdateComBin from the remaining countdown.
    /// </summary>
    public UIProgressBar mBarProgress;
    public UIEffect effect;
    public UILabel mLabBarValue;
    /// <summary>
    /// Shown only while LiveManager.Instance.isBind is true.
    /// </summary>
    public Transform mTrTriggle;//按钮触发状态
    /// <summary>
    /// Holds 1 while LiveManager.Instance.isBind is true and 2 otherwise. It is sent as the last
    /// argument of SendItemCombinReq.
    /// </summary>
    int isintbind = 1;
    /// <summary>
    /// Selected group per page. OnSetWndParamList can preset these, and each page refresh falls
    /// back to the first config entry while its field is null.
    /// </summary>
    private PofaSoulExchangeData mPofaCombinData = null;//魂合成的类型对象
    private MpSoulExchangeData mMpCombinData; //宝石合成的类型对象
    private PartnerExchangeNewData mPartnerExchangeNewData = null; //伙伴合成的类型对象
    private JinghuaExchangeData mJinghuaExchangeData = null; //精华合成的类型对象
    /// <summary>
    /// One selected recipe shared by all four pages. Every recipe-list rebuild replaces it with the
    /// first recipe of the new list. OnRefreshRight, OnCombin and OnUpdateComBin all read it.
    /// </summary>
    private CombinItemInfo mCombinItemInfo = null;//合成的详细信息
    /// <summary>
    /// First material of the current recipe, set by OnRefreshRight and shown by
    /// OnClickShowNeedItemTips.
    /// </summary>
    BagObjectInfo needItem;//合成道具

    /// <summary>
    /// Toggled by OnClickMake; OnCombin keeps the countdown running only while this or aotostate is
    /// true.
    /// </summary>
    bool makestate = false;//当前是否在合成
    /// <summary>
    /// Auto mode flag; when it is set, OnCombinSuccess starts the next run.
    /// </summary>
    bool mbAotoZhiZao = false;//当前是否自动合成
    /// <summary>
    /// Set when OnCombin passes every check and cleared once the request is sent. OnCombinSuccess
    /// only chains an auto run while it is false.
    /// </summary>
    bool mbZhiZaoProgress = false; //是是否在制造进度

    /// <summary>
    /// Mirrors auto mode for OnCombin. Every failed check clears it.
    /// </summary>
    bool aotostate = false;
    /// <summary>
    /// While true, OnCombin may show the unbound-material notice. Confirming the notice flips it,
    /// and starting auto mode sets it back to true.
    /// </summary>
    bool shownotice = true;
    /// <summary>
    /// Drives the countdown in OnUpdateComBin and the visibility of the making panel.
    /// </summary>
    bool mbComBin = false;
    /// <summary>
    /// Countdown that starts at 2 and is reduced by GameTime.fixDeltaTime each frame. It is reset
    /// to 2 after a request is sent and on every stop or cancel.
    /// </summary>
    float mLeftComBinTime = 2f;
    /// <summary>
    /// Written only by the notice callbacks through combinreturn and returned by OnCombin from the
    /// notice branch.
    /// </summary>
    bool isreturn = false;
    /// <summary>
    /// Ensures the particle effect starts once per run. It is cleared on success, on stop and when
    /// IsComBinOp hides the panel.
    /// </summary>
    bool showitem = false;
    /// <summary>
    /// Fetched from the pool on first use and reused after that.
    /// </summary>
    ParticleCtrl mParticleEffect;
    #region 这里是魂合成的属性
    //魂类型滚动列表
    BetterScrollView soulTypeScroll = null;
    /// <summary>
    /// Rows are appended when the scroll finishes building them. OnClickPofaType refreshes each row
    /// so its highlight follows mPofaCombinData.
    /// </summary>
    List<PofaTypeUI> mPofaTypeUIList = new List<PofaTypeUI>();         //魂类型中的项
    //魂合成滚动列表
    BetterScrollView soulScroll = null;
    /// <summary>
    /// Recipe rows of the pofa page; OnClickSoulItem refreshes them so the highlight follows
    /// mCombinItemInfo.
    /// </summary>
    List<JewelMachingUI> mSoulMachingUIList = new List<JewelMachingUI>();          //魂类型的合成项
    /// <summary>
    /// Replaced on each OnRefreshSoulType with every PofaSoulExchangeData config entry.
    /// </summary>
    List<PofaSoulExchangeData> soulDataList = new List<PofaSoulExchangeData>();

    //设置需要合成道具的名称和目标道具名称
    public UILabel mLabNeedItemName;
    /// <summary>
    /// Written by OnRefreshRight with the target item name on every page, not only on pofa.
    /// </summary>
    public UILabel mLabTargetItemName;
    #endregion
    #region 这里是宝石合成的属性
    //宝石类型滚动列表
    BetterScrollView jewelTypeScroll = null;
    /// <summary>
    /// Gem group rows, appended on scroll init and refreshed by OnClickGemType.
    /// </summary>
    List<MpTypeUI> mMpTypeUIList = new List<MpTypeUI>();         //宝石类型中的项
    //宝石合成滚动列表
    BetterScrollView jewelScroll = null;
    /// <summary>
    /// Gem recipe rows, refreshed by OnClickGemItem.
    /// </summary>
    List<JewelMachingUI> mJewelMachingUIList = new List<JewelMachingUI>();          //宝石类型的合成项
    /// <summary>
    /// Replaced on each OnRefreshJewelType with all MpSoulExchangeData config entries.
    /// </summary>
    List<MpSoulExchangeData> jewelDataList = new List<MpSoulExchangeData>();
    #endregion
    #region 这里是伙伴合成的属性
    //伙伴类型滚动列表
    BetterScrollView PartnerTypeScroll = null;
    /// <summary>
    /// Partner group rows, appended on scroll init and refreshed by OnClickPartnerType.
    /// </summary>
    List<PartnerTypeUI> mPartnerTypeUIList = new List<PartnerTypeUI>();         //伙伴类型中的项
    //伙伴合成滚动列表
    BetterScrollView partnerScroll = null;
    /// <summary>
    /// Partner recipe rows, refreshed by OnClickpartnerItem.
    /// </summary>
    List<JewelMachingUI> mPartnerMachingUIList = new List<JewelMachingUI>();          //伙伴类型的合成项
    /// <summary>
    /// Replaced on each OnRefreshPartnerType with all PartnerExchangeNewData config entries.
    /// </summary>
    List<PartnerExchangeNewData> partnerDataList = new List<PartnerExchangeNewData>();
    #endregion

    #region 这里是精华合成的属性
    //精华类型滚动列表
    BetterScrollView jinghuaTypeScroll = null;
    /// <summary>
    /// Jinghua group rows, appended on scroll init and refreshed by OnClickJinghuaType.
    /// </summary>
    List<JinghuaTypeUI> mJinghuaTypeUIList = new List<JinghuaTypeUI>();         //精华类型中的项
    //精华合成滚动列表
    BetterScrollView jinghuaScroll = null;
    /// <summary>
    /// Jinghua recipe rows, refreshed by OnClickJinghuaItem.
    /// </summary>
    List<JewelMachingUI> mJinghuaMachingUIList = new List<JewelMachingUI>();          //精华类型的合成项
    /// <summary>
    /// Replaced on each OnRefreshJinghuaType with all JinghuaExchangeData config entries.
    /// </summary>
    List<JinghuaExchangeData> jinghuaDataList = new List<JinghuaExchangeData>();
    #endregion
    protected override void OnInitWindow()
    {
        // This flag is also passed to EasyBuyWindow in OnOperateRelatedWindow.
        mbIndependent = true;
        Transform tr = transform.Find("btn");

        // Each page root must exist at "page/<member name>"; InitPofaType and the other Init
        // methods index this map. A missing node would leave a null root, and the later Find call
        // on it would throw.
        foreach (Reciclepage recicletype in Enum.GetValues(typeof(Reciclepage)))
        {
            Transform tr2 = transform.Find("page/" + recicletype.ToString());
            mDicTranPage.Add(recicletype, tr2);

        }
        // Created before the Init calls; OnRefreshCurPage relies on it being present.
        mCommonPageCtrl = new CommonPageCtrl<Reciclepage>(mListCommonPageBtn, OnClickChangePage);
        InitRight();
        InitPofaType();
        InitPofa();
        InitMpType();
        InitMp();
        InitPartnerType();
        InitPartner();
        InitJinghuaType();
        InitJinghua();
    }

    protected override List<object> OnGetWndParamList()
    {
        // Only the page is returned; the selected group and recipe are not carried in this list.
        return new List<object> { mReciclepage };
    }

    /// <summary>
    /// Parameter 0 must be a Reciclepage. The optional parameter 1 is cast to the group type that
    /// belongs to that page, so a mismatched object throws InvalidCastException.
    /// </summary>
    protected override void OnSetWndParamList(List<object> _params)
    {
        mReciclepage = ((Reciclepage)_params[0]);
        if (_params.Count < 2)
            return;
        switch (mReciclepage)
        {
            case Reciclepage.mp:
                mMpCombinData = (MpSoulExchangeData)_params[1];
                break;
            case Reciclepage.pofa:
                mPofaCombinData = (PofaSoulExchangeData)_params[1];
                break;
            case Reciclepage.partner:
                mPartnerExchangeNewData = (PartnerExchangeNewData)_params[1];
                break;
            case Reciclepage.jinghua:
                mJinghuaExchangeData = (JinghuaExchangeData)_params[1];
                break;
        }
    }

    protected override void OnOperateRelatedWindow()
    {
        // Opens EasyBuyWindow alongside this one, passing the normal op type and mbIndependent.
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object> { EasyBuyOpType.normal, mbIndependent });
    }
    protected override void OnOpenWindow()
    {
        // Every open rebuilds the current page from config, so a group preset through the
        // parameters is applied here.
        OnRefreshCurPage();
    }


    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        // Paired with the removals in OnUnRegister; both handlers must stay in step so the manager
        // events do not keep calling a closed window.
        BagManager.Instance.actionBagChange += OnBagChange;
        CombinManager.Instance.actionCombinSuccess += OnCombinSuccess;
    }

    protected override void OnUnRegister()
    {
        BagManager.Instance.actionBagChange -= OnBagChange;
        CombinManager.Instance.actionCombinSuccess -= OnCombinSuccess;
    }

    void OnBagChange(ItemType nType, BagObjectInfo info)
    {

    }
    //这里可以下面写每帧更新
    protected override void OnUpdate()
    {
        // Advances the combine countdown; nothing happens unless mbComBin is set.
        OnUpdateComBin();
    }

    void OnClickChangePage(GameObject go)
    {
        // The tab's UIEventListener parameter holds the page enum. Clicking the current tab does
        // nothing.
        UIEventListener listener = go.GetComponent<UIEventListener>();
        Reciclepage tempPage = ((Reciclepage)listener.parameter);
        if (mReciclepage != tempPage)
        {
            mReciclepage = tempPage;
            OnRefreshCurPage();
        }
    }

    void OnRefreshCurPage()
    {
        // Shows only the root whose key equals mReciclepage. The group refresh must come before
        // the recipe refresh, because it fills a null group with the first config entry that the
        // recipe refresh then reads.
        mCommonPageCtrl.SetSelect(mReciclepage);
        foreach (var item in mDicTranPage)
        {
            Utils.SetActive(item.Value, item.Key == mReciclepage);
        }
        switch (mReciclepage)
        {
            case Reciclepage.pofa:
                OnRefreshSoulType();
                OnRefreshSoul();
                OnRefreshRight();
                break;
            case Reciclepage.mp:
                OnRefreshJewelType();
                OnRefreshJewel();
                OnRefreshRight();
                break;
            case Reciclepage.partner:
                OnRefreshPartnerType();
                OnRefreshPartner();
                OnRefreshRight();
                break;
            case Reciclepage.jinghua:
                OnRefreshJinghuaType();
                OnRefreshJinghua();
                OnRefreshRight();
                break;
        }
    }

    void InitRight()
    {
    }
    /// <summary>
    /// Flips the global bind flag, mirrors it into isintbind, and shows mTrTriggle only while
    /// binding is on.
    /// </summary>
    public void OnClickIsBind()
    {
        LiveManager.Instance.isBind = !LiveManager.Instance.isBind;
        if (LiveManager.Instance.isBind)
        {
            isintbind = 1;
        }
        else
        {
            isintbind = 2;
        }
        Utils.SetActive(mTrTriggle, LiveManager.Instance.isBind);
    }
    /// <summary>
    /// Returns without change while no recipe is selected. Only the first material from GetMatList
    /// is shown; for example, holding 3 with 5 needed gives "3/5". The gold labels use the N0
    /// format, so 12500 shows with group separators and no decimals (separator depends on culture).
    /// </summary>
    void OnRefreshRight()
    {
        if (mCombinItemInfo == null)
        {
            return;
        }
        BagObjectInfo itemInfo = mCombinItemInfo.GetTargetItem();

        mLabTargetItemName.text = itemInfo.name;

        mSprTarIcon.spriteName = itemInfo.icon;

        makeicon.spriteName = itemInfo.icon;
        makerare.spriteName = itemInfo.qualitySpriteName;
        makelevel.text = itemInfo.needLevel == 0 ? string.Empty : "Lv." + itemInfo.showLevel;

        mLabTarName.text =  itemInfo.name;
        mSprTarRare.spriteName = itemInfo.qualitySpriteName;
        // An empty material list would throw here, so every recipe is assumed to have at least one
        // material.
        needItem = mCombinItemInfo.GetMatList()[0];
        mLabNeedItemName.text = needItem.name;
        mSprItemIcon.spriteName = needItem.icon;
        mLabItemName.text = needItem.name;
        mSprItemRare.spriteName = needItem.qualitySpriteName;
        int itemCount = BagManager.Instance.GetItemCountByConfigID(needItem.configID);
        mLabItemNum.text = itemCount + "/" + needItem.count;

        mLabNeedGold.text = string.Empty + mCombinItemInfo.needGold.ToString("N0");
        mLabNeedAllGold.text = string.Empty + mCombinItemInfo.needGold.ToString("N0");

        long curGold = MyTeamInfo.Instance.gold;
        // Refreshes the bind toggle and isintbind from the global flag, so a change made in
        // another window shows up here.
        Utils.SetActive(mTrTriggle, LiveManager.Instance.isBind);
        if (LiveManager.Instance.isBind)
        {
            isintbind = 1;
        }
        else
        {
            isintbind = 2;
        }
    }


    /// <summary>
    /// Clears the busy state after the combine request succeeds. If auto mode is on and no run is
    /// in progress, the next one starts right away. The panel is then redrawn with the new bag
    /// counts.
    /// </summary>
    void OnCombinSuccess(int _flag)
    {
        showitem = false;
        mColMake.enabled = true;
        Utils.SetActive(making, false);
        if (mbAotoZhiZao && !mbZhiZaoProgress)
        {
            OnCombin();
        }
        OnRefreshRight();
    }

    public void OnClickShowNeedItemTips()
    {
        // Does nothing until OnRefreshRight has picked a material.
        if (needItem != null)
        {
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(
                new List<object> { needItem, ItemTipsOpenType.onlyget });
        }
    }

    //行为操作
    //----------------------------------
    //点击合成按钮
    public void OnClickMake()
    {

        // A full bag stops here with notice 1004 before any state changes.
        if (BagManager.Instance.isFull())
        {
            GameNotice.ShowNotice(1004);
            return;
        }

        // When idle, the button starts a make only if the materials are enough, locking the
        // collider until success or stop. A second press while making cancels the run and resets
        // the countdown. In both cases OnCombin re-checks everything and derives mbComBin from
        // aotostate and makestate.
        if (!makestate)
        {
            if (LiveManager.Instance.IsMatEnough(mCombinItemInfo))
            {
                mColMake.enabled = false;
                mbComBin = true;
                makestate = true;
            }
            else
            {
                mColMake.enabled = true;
                mbComBin = false;
                makestate = false;
            }
        }
        else
        {
            mColMake.enabled = true;
            mbComBin = false;
            makestate = false;
            mLeftComBinTime = 2f;
        }
        OnCombin();
    }
    //点击"自动"按钮
    public void OnClickAoto()
    {
        // Same full-bag guard as OnClickMake.
        if (BagManager.Instance.isFull())
        {
            GameNotice.ShowNotice(1004);
            return;
        }

        // Starting auto mode requires enough materials and sets shownotice again, so the unbound
        // notice can appear once per auto session. Pressing again turns auto off and resets the
        // countdown. OnCombin then applies the new flags.
        if (!mbAotoZhiZao)
        {
            if (LiveManager.Instance.IsMatEnough(mCombinItemInfo))
            {
                BagObjectInfo info = mCombinItemInfo.GetMatList()[0];
                int count = BagManager.Instance.GetItemCountByConfigID(info.configID);
                aotostate = true;
                mbAotoZhiZao = true;
            }
            else
            {
                aotostate = false;
                mbAotoZhiZao = false;
            }
            shownotice = true;
        }
        else
        {
            aotostate = false;
            mbAotoZhiZao = false;
            mLeftComBinTime = 2f;
        }
        OnCombin();
    }
    //判断是否制造
    void IsComBinOp()
    {
        // Shows the making panel and plays sound 114 while a run is active. Otherwise it hides the
        // panel and clears showitem so the next run shows the particle again.
        if (mbComBin)
        {
            Utils.SetActive(making, true);
            SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(114);
        }
        else
        {
            showitem = false;
            Utils.SetActive(making, false);
        }
    }
    bool OnCombin()
    {
        // Checks are made in this order: recipe present, gold, sp, bag space, then every material
        // count. Any failure clears mbComBin and aotostate and hides the panel; the gold and sp
        // failures also clear makestate and re-enable the button. Only a full pass sets
        // mbZhiZaoProgress.
        CombinItemInfo currentData = mCombinItemInfo;

        if (currentData == null)
        {
            mbComBin = false;
            aotostate = false;
            IsComBinOp();
            return false;
        }

        if (!GameUtils.hasEnoughMoney(ShopCostType.gold, currentData.needGold))
        {
            GameNotice.ShowNotice(4);
            mbComBin = false;
            aotostate = false;
            makestate = false;
            mColMake.enabled = true;
            IsComBinOp();
            return false;
        }

        if (currentData.needSp > MyTeamInfo.Instance.sp)
        {
            GameNotice.ShowNotice(94);
            mbComBin = false;
            aotostate = false;
            makestate = false;
            mColMake.enabled = true;
            IsComBinOp();
            return false;
        }

        // No notice is shown here; the button handlers show 1004 before reaching this point.
        if (BagManager.Instance.isFull())
        {
            mbComBin = false;
            aotostate = false;
            IsComBinOp();
            return false;
        }

        List<ItemInfo> itemInfoList = currentData.GetMatList();
        foreach (var item in itemInfoList)
        {
            int itemCount = BagManager.Instance.GetItemCountByConfigID(item.configID);
            if (itemCount < item.count)
            {
                GameNotice.ShowNotice(1);
                mbComBin = false;
                aotostate = false;
                IsComBinOp();
                return false;
            }
        }

        // Runs only with binding off and shownotice still true. For a material needing 5, an
        // unbound count of 3 triggers notice 606. A count of 0, or of 5 or more, does not.
        if (!LiveManager.Instance.isBind && shownotice)
        {
            foreach (var item in itemInfoList)
            {
                int itemCount = BagManager.Instance.GetNotBindItemCountByConfigID(item.configID);
                if (itemCount < item.count && itemCount != 0)
                {
                    GameNotice.ShowNotice(606, (o) =>
                    {
                        // Confirming sets mbComBin, flips shownotice so the notice is skipped
                        // later, and stores true in isreturn.
                        mbComBin = true;
                        shownotice = !shownotice;
                        combinreturn(true);
                        return;
                    }, (o) =>
                    {
                        // Declining stops auto mode and the countdown, and stores false in
                        // isreturn.
                        aotostate = false;
                        mbComBin = false;
                        combinreturn(false);
                        return;
                    });
                    IsComBinOp();
                    // Returns the value isreturn holds at this moment; only the callbacks above
                    // change it.
                    return isreturn;
                }
            }
        }
        // After a stop or cancel, both flags are false, so the checks pass but the countdown does
        // not run.
        if (aotostate || makestate)
        {
            mbComBin = true;
        }
        else
        {
            mbComBin = false;
        }
        mbZhiZaoProgress = true;
        IsComBinOp();
        return true;
    }
    //制造返回值
    void combinreturn(bool _bool)
    {
        isreturn = _bool;
    }
    /// <summary>
    /// The bar fills as 1 minus the remaining time over 2. With 1.0 left the value is 0.5 and the
    /// label shows "50%", from rounding to two decimals and multiplying by 100.
    /// </summary>
    void OnUpdateComBin()
    {
        if (mbComBin)
        {
            float maxTime = 2f;
            mLeftComBinTime -= GameTime.fixDeltaTime;
            mBarProgress.value = 1 - mLeftComBinTime / maxTime;
            mLabBarValue.text = (float)Math.Round(mBarProgress.value, 2) * 100 + "%";
            int leftTime = (int)mLeftComBinTime;
            if (leftTime < 0)
                leftTime = 0;

            // The request goes out only when the countdown has reached zero and LiveManager still
            // reports enough materials. It then clears the run flags and resets the timer to 2,
            // and OnCombinSuccess handles the rest.
            if (mLeftComBinTime <= 0 && LiveManager.Instance.IsMatEnough(mCombinItemInfo))
            {
                MsgManager.Instance.SendItemCombinReq(0, mCombinItemInfo.configID, "0", isintbind);
                mbComBin = false;
                makestate = false;
                mLeftComBinTime = 2f;
                mbZhiZaoProgress = false;
            }
            // Starts the particle on the first frame of a run and not again until showitem is
            // cleared.
            if (!showitem)
            {
                ShowCareerupPartcle();
                showitem = true;
            }

        }
    }
    //点击"稍后再做"
    public void OnClickStopOP()
    {
        // Clears auto state, manual state, or both. It then unlocks the button, hides the panel
        // and resets the countdown. With both flags now false, the final OnCombin leaves mbComBin
        // false.
        if (aotostate) //在自动
        {
            aotostate = false;
            mbComBin = false;
            mbAotoZhiZao = false;
            showitem = false;
        }
        if (makestate)
        {
            mbComBin = false;
            makestate = false;
            showitem = false;
        }
        mColMake.enabled = true;
        Utils.SetActive(making, false);

        mLeftComBinTime = 2f;
        OnCombin();
    }

    //关闭界面
    public void OnClickCloseWindow()
    {
        UIManager.Instance.CloseWindow<RecicleWindow>();
    }

    void ShowCareerupPartcle()
    {
        if (mParticleEffect == null)
        {
            // Pool entry 1013 is fetched once and kept, so later runs reuse the same object.
            mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1013, true); ;
        }

        // Moved to the UI layer and placed under the effect transform before it is turned on, so
        // it renders with the window.
        Utils.SetLayer(mParticleEffect.gameObject, LayerManager.uiLayer);
        Utils.SetTransParent(mParticleEffect.gameObject, effect.transform);
        mParticleEffect.TurnOn = true;
        mParticleEffect.gameObject.SetActive(true);
        effect.UpdateUIEffect();
    }
    public void OnClickShowTargetItemTips()
    {
        // Assumes a recipe is selected; a null mCombinItemInfo throws here.
        BagObjectInfo itemInfo = mCombinItemInfo.GetTargetItem();
        UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(
            new List<object> { itemInfo, ItemTipsOpenType.onlyget });
    }


    #region 魂的合成界面
    //初始化魂类型列表
    void InitPofaType()
    {
        Transform tr = mDicTranPage[Reciclepage.pofa];
        soulTypeScroll = tr.Find("typescroll").GetComponent<BetterScrollView>();
        // When the scroll has built its rows, each row gets the group click handler and a
        // predicate that compares the row's data by reference with mPofaCombinData. The highlight
        // therefore follows that field. Only this scroll also asks GuideManager to update, and
        // only if it exists.
        soulTypeScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject _item in _list)
            {
                PofaTypeUI itemUI = _item as PofaTypeUI;
                itemUI.actionOnClickPofaType = OnClickPofaType;
                itemUI.actionSelect = (PofaSoulExchangeData _info) => { return _info == mPofaCombinData; };
                mPofaTypeUIList.Add(itemUI);
            }
            if (GuideManager.Instance != null)
            {
                GuideManager.Instance.UpdateGuideLater();
            }

        };
    }
    //初始化魂合成列表
    void InitPofa()
    {
        Transform tr = mDicTranPage[Reciclepage.pofa];
        soulScroll = tr.Find("scroll").GetComponent<BetterScrollView>();
        // Recipe rows compare by reference with the shared mCombinItemInfo, so a selection made on
        // any page affects the highlight test on all pages.
        soulScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject _item in _list)
            {
                JewelMachingUI itemUI = _item as JewelMachingUI;
                itemUI.actionOnClickJewelItem = OnClickSoulItem;
                itemUI.actionSelect = (CombinItemInfo _info) => { return _info == mCombinItemInfo; };
                mSoulMachingUIList.Add(itemUI);
            }
        };
    }
    //设置魂类型列表
    void OnRefreshSoulType()
    {
        // An empty config list would throw when a null group falls back to entry 0.
        soulDataList = LoaderManager.Instance.GetAllConfigData<PofaSoulExchangeData>();
        if (mPofaCombinData == null)
        {
            mPofaCombinData = soulDataList[0];
        }
        soulTypeScroll.ClearData();
        soulTypeScroll.AddItemList<PofaSoulExchangeData>(soulDataList);
        soulTypeScroll.ResetPosition();
    }
    //设置魂列表
    void OnRefreshSoul()
    {
        // Splits the group's comma list into ids; for example, "101,102,103" gives three recipes,
        // with the first one selected. An empty list throws at recipeList[0].
        List<int> idList = Utils.GetIntListByComma(mPofaCombinData.combinitems);
        List<CombinItemInfo> recipeList = new List<CombinItemInfo>();
        for (int i = 0; i < idList.Count; ++i)
        {
            recipeList.Add(CombinItemInfo.NewCombinItemInfo(idList[i]));
        }
        mCombinItemInfo = recipeList[0];
        soulScroll.ClearData();
        soulScroll.AddItemList<CombinItemInfo>(recipeList);
        soulScroll.ResetPosition();
        OnRefreshRight();
    }
    //选择魂类型
    void OnClickPofaType(PofaSoulExchangeData _data)
    {
        // Stores the group, then refreshes every row so each highlight predicate runs again. It
        // drops the old recipe before rebuilding, and the rebuild selects the new list's first
        // recipe.
        mPofaCombinData = _data;
        for (int i = 0; i < mPofaTypeUIList.Count; ++i)
        {
            mPofaTypeUIList[i].RefreshUI();
        }
        mCombinItemInfo = null;
        OnRefreshSoul();
    }
    //点击魂的合成列表
    void OnClickSoulItem(CombinItemInfo _info)
    {
        // Refreshes each recipe row so only the clicked one is highlighted, then redraws the
        // panel.
        mCombinItemInfo = _info;
        for (int i = 0; i < mSoulMachingUIList.Count; ++i)
            mSoulMachingUIList[i].RefreshUI();
        OnRefreshRight();
    }
    #endregion

    #region 宝石的合成界面
    void InitMpType()
    {
        Transform tr = mDicTranPage[Reciclepage.mp];
        jewelTypeScroll = tr.Find("typescroll").GetComponent<BetterScrollView>();
        // Same wiring as the pofa group scroll, compared against mMpCombinData. It makes no guide
        // update call.
        jewelTypeScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject _item in _list)
            {
                MpTypeUI itemUI = _item as MpTypeUI;
                itemUI.actionOnClickMpType = OnClickGemType;
                itemUI.actionSelect = (MpSoulExchangeData _info) => { return _info == mMpCombinData; };
                mMpTypeUIList.Add(itemUI);
            }
        };
    }
    void InitMp()
    {
        Transform tr = mDicTranPage[Reciclepage.mp];
        jewelScroll = tr.Find("scroll").GetComponent<BetterScrollView>();
        // Gem recipe rows share the reference comparison with mCombinItemInfo.
        jewelScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject _item in _list)
            {
                JewelMachingUI itemUI = _item as JewelMachingUI;
                itemUI.actionOnClickJewelItem = OnClickGemItem;
                itemUI.actionSelect = (CombinItemInfo _info) => { return _info == mCombinItemInfo; };
                mJewelMachingUIList.Add(itemUI);
            }
        };
    }
    void OnRefreshJewelType()
    {
        // Falls back to the first gem group; an empty config list throws at index 0.
        jewelDataList = LoaderManager.Instance.GetAllConfigData<MpSoulExchangeData>();
        if (mMpCombinData == null)
        {
            mMpCombinData = jewelDataList[0];
        }
        jewelTypeScroll.ClearData();
        jewelTypeScroll.AddItemList<MpSoulExchangeData>(jewelDataList);
        jewelTypeScroll.ResetPosition();
    }
    void OnRefreshJewel()
    {
        // Builds gem recipes from the group's comma list and selects the first one.
        List<int> idList = Utils.GetIntListByComma(mMpCombinData.combinitems);
        List<CombinItemInfo> recipeList = new List<CombinItemInfo>();
        for (int i = 0; i < idList.Count; ++i)
        {
            recipeList.Add(CombinItemInfo.NewCombinItemInfo(idList[i]));
        }
        mCombinItemInfo = recipeList[0];
        jewelScroll.ClearData();
        jewelScroll.AddItemList<CombinItemInfo>(recipeList);
        jewelScroll.ResetPosition();
        OnRefreshRight();
    }
    /// <summary>
    /// Re-highlights the gem group rows, then rebuilds the recipes for the new group.
    /// </summary>
    void OnClickGemType(MpSoulExchangeData _data)
    {
        mMpCombinData = _data;
        for (int i = 0; i < mMpTypeUIList.Count; ++i)
        {
            mMpTypeUIList[i].RefreshUI();
        }
        mCombinItemInfo = null;
        OnRefreshJewel();
    }
    /// <summary>
    /// Selects the gem recipe and redraws the rows and the right panel.
    /// </summary>
    void OnClickGemItem(CombinItemInfo _info)
    {
        mCombinItemInfo = _info;
        for (int i = 0; i < mJewelMachingUIList.Count; ++i)
            mJewelMachingUIList[i].RefreshUI();
        OnRefreshRight();
    }


    #endregion
    #region 伙伴的合成界面
    void InitPartnerType()
    {
        Transform tr = mDicTranPage[Reciclepage.partner];
        PartnerTypeScroll = tr.Find("typescroll").GetComponent<BetterScrollView>();
        // Partner group rows compare against mPartnerExchangeNewData.
        PartnerTypeScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject _item in _list)
            {
                PartnerTypeUI itemUI = _item as PartnerTypeUI;
                itemUI.actionOnClickPartnerType = OnClickPartnerType;
                itemUI.actionSelect = (PartnerExchangeNewData _info) => { return _info == mPartnerExchangeNewData; };
                mPartnerTypeUIList.Add(itemUI);
            }
        };
    }
    void InitPartner()
    {
        Transform tr = mDicTranPage[Reciclepage.partner];
        partnerScroll = tr.Find("scroll").GetComponent<BetterScrollView>();
        // Partner recipe rows compare against the shared mCombinItemInfo.
        partnerScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject _item in _list)
            {
                JewelMachingUI itemUI = _item as JewelMachingUI;
                itemUI.actionOnClickJewelItem = OnClickpartnerItem;
                itemUI.actionSelect = (CombinItemInfo _info) => { return _info == mCombinItemInfo; };
                mPartnerMachingUIList.Add(itemUI);
            }
        };
    }
    void OnRefreshPartnerType()
    {
        // Falls back to the first partner group; an empty list throws.
        partnerDataList = LoaderManager.Instance.GetAllConfigData<PartnerExchangeNewData>();
        if (mPartnerExchangeNewData == null)
        {
            mPartnerExchangeNewData = partnerDataList[0];
        }
        PartnerTypeScroll.ClearData();
        PartnerTypeScroll.AddItemList<PartnerExchangeNewData>(partnerDataList);
        PartnerTypeScroll.ResetPosition();
    }
    void OnRefreshPartner()
    {
        // Builds partner recipes from the comma list and selects the first one.
        List<int> idList = Utils.GetIntListByComma(mPartnerExchangeNewData.combinitems);
        List<CombinItemInfo> recipeList = new List<CombinItemInfo>();
        for (int i = 0; i < idList.Count; ++i)
        {
            recipeList.Add(CombinItemInfo.NewCombinItemInfo(idList[i]));
        }
        mCombinItemInfo = recipeList[0];
        partnerScroll.ClearData();
        partnerScroll.AddItemList<CombinItemInfo>(recipeList);
        partnerScroll.ResetPosition();
        OnRefreshRight();
    }
    /// <summary>
    /// Re-highlights the partner group rows and rebuilds their recipes.
    /// </summary>
    void OnClickPartnerType(PartnerExchangeNewData _data)
    {
        mPartnerExchangeNewData = _data;
        for (int i = 0; i < mPartnerTypeUIList.Count; ++i)
        {
            mPartnerTypeUIList[i].RefreshUI();
        }
        mCombinItemInfo = null;
        OnRefreshPartner();
    }
    /// <summary>
    /// Selects the partner recipe and redraws the rows and the right panel.
    /// </summary>
    void OnClickpartnerItem(CombinItemInfo _info)
    {
        mCombinItemInfo = _info;
        for (int i = 0; i < mPartnerMachingUIList.Count; ++i)
            mPartnerMachingUIList[i].RefreshUI();
        OnRefreshRight();
    }
    #endregion

    #region 精华的合成界面
    void InitJinghuaType()
    {
        Transform tr = mDicTranPage[Reciclepage.jinghua];
        jinghuaTypeScroll = tr.Find("typescroll").GetComponent<BetterScrollView>();
        // Jinghua group rows compare against mJinghuaExchangeData.
        jinghuaTypeScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject _item in _list)
            {
                JinghuaTypeUI itemUI = _item as JinghuaTypeUI;
                itemUI.actionOnClickJinghuaType = OnClickJinghuaType;
                itemUI.actionSelect = (JinghuaExchangeData _info) => { return _info == mJinghuaExchangeData; };
                mJinghuaTypeUIList.Add(itemUI);
            }
        };
    }
    void InitJinghua()
    {
        Transform tr = mDicTranPage[Reciclepage.jinghua];
        jinghuaScroll = tr.Find("scroll").GetComponent<BetterScrollView>();
        // Jinghua recipe rows compare against the shared mCombinItemInfo.
        jinghuaScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject _item in _list)
            {
                JewelMachingUI itemUI = _item as JewelMachingUI;
                itemUI.actionOnClickJewelItem = OnClickJinghuaItem;
                itemUI.actionSelect = (CombinItemInfo _info) => { return _info == mCombinItemInfo; };
                mJinghuaMachingUIList.Add(itemUI);
            }
        };
    }
    void OnRefreshJinghuaType()
    {
        // Falls back to the first jinghua group; an empty list throws.
        jinghuaDataList = LoaderManager.Instance.GetAllConfigData<JinghuaExchangeData>();
        if (mJinghuaExchangeData == null)
        {
            mJinghuaExchangeData = jinghuaDataList[0];
        }
        jinghuaTypeScroll.ClearData();
        jinghuaTypeScroll.AddItemList<JinghuaExchangeData>(jinghuaDataList);
        jinghuaTypeScroll.ResetPosition();
    }
    void OnRefreshJinghua()
    {
        // Builds jinghua recipes from the comma list and selects the first one.
        List<int> idList = Utils.GetIntListByComma(mJinghuaExchangeData.combinitems);
        List<CombinItemInfo> recipeList = new List<CombinItemInfo>();
        for (int i = 0; i < idList.Count; ++i)
        {
            recipeList.Add(CombinItemInfo.NewCombinItemInfo(idList[i]));
        }
        mCombinItemInfo = recipeList[0];
        jinghuaScroll.ClearData();
        jinghuaScroll.AddItemList<CombinItemInfo>(recipeList);
        jinghuaScroll.ResetPosition();
        OnRefreshRight();
    }
    /// <summary>
    /// Re-highlights the jinghua group rows and rebuilds their recipes.
    /// </summary>
    void OnClickJinghuaType(JinghuaExchangeData _data)
    {
        mJinghuaExchangeData = _data;
        for (int i = 0; i < mJinghuaTypeUIList.Count; ++i)
        {
            mJinghuaTypeUIList[i].RefreshUI();
        }
        mCombinItemInfo = null;
        OnRefreshJinghua();
    }
    /// <summary>
    /// Selects the jinghua recipe and redraws the rows and the right panel.
    /// </summary>
    void OnClickJinghuaItem(CombinItemInfo _info)
    {
        mCombinItemInfo = _info;
        for (int i = 0; i < mJinghuaMachingUIList.Count; ++i)
            mJinghuaMachingUIList[i].RefreshUI();
        OnRefreshRight();
    }
    #endregion

}
