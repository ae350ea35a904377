/*
 * Runs a crafting window with three tabs. Two of them, soul and jewel, are local pages that list
 * combine recipes by category; the map tab hides the shared detail panel and opens MixUpWindow
 * instead. Picking a category rebuilds its recipe list and selects the first recipe into
 * mCombinItemInfo, which OnRefreshRight draws and OnCombin checks. A craft is a two-second
 * progress bar advanced each update by OnUpdateComBin. When the bar ends and materials are still
 * enough, a combine request is sent. CombinManager's success event then unlocks the make button
 * and, in auto mode, starts the next cycle. The click handlers, the update loop and these
 * callbacks all share the flags makestate, mbAotoZhiZao, aotostate, mbComBin and mbZhiZaoProgress.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Math = System.Math;
public class MachingWindow : MyWindow
{
    /// <summary>
    /// The values double as tab-button parameters (read from listener.parameter) and as child names
    /// under "page/", so those children must be named jewel, soul and map.
    /// </summary>
    public enum Machingpage
    {
        jewel = 1,
        soul = 2,
        map = 3,
    }

    CommonPageCtrl<Machingpage> mCommonPageCtrl;
    Machingpage mMachingpage;
    /// <summary>
    /// The page root for each tab, filled once in OnInitWindow. The Init* methods find their scroll
    /// views beneath these roots.
    /// </summary>
    Dictionary<Machingpage, Transform> mDicTranPage = new Dictionary<Machingpage, Transform>();

    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
    //data

    public Transform mTrData;
    //解药右边
    public Collider mColMake;//制作
    public UISprite mSprTarIcon;//目标物icon
    public UILabel mLabTarName;//目标物名字
    public UISprite mSprTarRare;// 目标物品质

    public UISprite mSprItemIcon;//所需物品icon
    public UILabel mLabItemName;//所需物品名字
    public UILabel mLabItemNum;//所需物品数量
    public UISprite mSprItemRare;//所需物品品质

    public UILabel mLabNeedGold;//所需钻石数量（百万）
    public UILabel mLabNeedAllGold;

    public Transform making;
    //制作中
    public UISprite makeicon;
    public UILabel makelevel;
    public UISprite makerare;
    public UIProgressBar mBarProgress;
    public UIEffect effect;
    public UILabel mLabBarValue;

    /// <summary>
    /// Recomputed from LiveManager.isBind whenever the right panel refreshes or the bind toggle is
    /// clicked. It is sent as the last argument of SendItemCombinReq.
    /// </summary>
    private int isintbind = 1; //1:绑定 2:非绑定
    public Transform mTrTriggle;
    SoulCombinData mSoulCombinData;
    GemCombinData mGemCombinData;
    CombinItemInfo mCombinItemInfo;
    BagObjectInfo needItem;
    bool makestate = false; //确认第一次制作
    bool mbAotoZhiZao = false; //是否自动制作
    /// <summary>
    /// Set when OnCombin passes all its checks and cleared after the request is sent.
    /// OnCombinSuccess chains an auto craft only while this is false.
    /// </summary>
    bool mbZhiZaoProgress = false; //正在制作中
    bool aotostate = false; //确认第一次长按
    bool shownotice = false; //显示绑定提示

    bool mbComBin = false; //是否合成
    bool isreturn = false; //长按非绑定物品进行提示
    /// <summary>
    /// Seconds left in the current bar cycle. OnUpdateComBin counts it down from 2, and it is reset
    /// to 2 after a send, on cancel and on stop.
    /// </summary>
    float mLeftComBinTime = 2f;

    bool showitem = false; //显示溶解效果特效，显示一次
    private ParticleCtrl mParticleEffect;
    //解药左边
    BetterScrollView soulTypeScroll;
    List<SoulTypeUI> mSoulTypeUIList = new List<SoulTypeUI>();

    public UILabel mLabNeedItemName;
    public UILabel mLabTargetItemName;

    BetterScrollView soulScroll;

    List<JewelMachingUI> mSoulMachingUIList = new List<JewelMachingUI>();

    BetterScrollView jewelTypeScroll;
    List<JewelTypeUI> mJewelTypeUIList = new List<JewelTypeUI>();
    BetterScrollView jewelScroll;
    List<JewelMachingUI> mJewelMachingUIList = new List<JewelMachingUI>();

    private List<SoulCombinData> soulDataList = new List<SoulCombinData>();
    private List<GemCombinData> jewelDataList = new List<GemCombinData>();

    protected override void OnInitWindow()
    {
        Transform transBtn = transform.Find("btn");
        // The page map is filled before the Init* calls below, because they read it.
        foreach (Machingpage page in System.Enum.GetValues(typeof(Machingpage)))
        {
            Transform trans = transform.Find("page/" + page.ToString());
            mDicTranPage.Add(page, trans);
        }
        mCommonPageCtrl = new CommonPageCtrl<Machingpage>(mListCommonPageBtn, OnClickChangePage);

        InitRight();

        InitSoulType();
        InitSoul();
        InitJewelType();
        InitJewel();
    }

    protected override List<object> OnGetWndParamList()
    {
        // Saves the current tab and its selected category. On the map tab, the second entry is the
        // gem category.
        return new List<object> { mMachingpage, mMachingpage == Machingpage.soul ? (object)mSoulCombinData : mGemCombinData };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // Reads the saved entries back by position. On the map tab, both category fields keep
        // their current values.
        mMachingpage = (Machingpage)(int)_params[0];
        if (mMachingpage == Machingpage.jewel)
        {
            mGemCombinData = (GemCombinData)_params[1];
        }
        else if (mMachingpage == Machingpage.soul)
        {
            mSoulCombinData = (SoulCombinData)_params[1];
        }


    }

    protected override void OnOperateRelatedWindow()
    {
        // Opens EasyBuyWindow alongside this window, passing the normal op type and this window's
        // mbIndependent.
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>(){ EasyBuyOpType.normal, mbIndependent });
    }

    protected override void OnOpenWindow()
    {
        OnRefreshCurPage();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        BagManager.Instance.actionBagChange += OnBagChange;
        CombinManager.Instance.actionCombinSuccess += OnCombinSuccess;
    }

    protected override void OnUnRegister()
    {
        BagManager.Instance.actionBagChange -= OnBagChange;
        CombinManager.Instance.actionCombinSuccess -= OnCombinSuccess;
    }

    void OnBagChange(DraviLix.ItemType _type, BagObjectInfo _info)
    {
        // Bag changes recount materials on the right panel. This is skipped on the map tab, where
        // that panel is hidden.
        if (mMachingpage != Machingpage.map)
        {
            OnRefreshRight();
        }
    }

    protected override void OnUpdate()
    {
        OnUpdateComBin();
    }

    void OnClickChangePage(GameObject _go)
    {
        UIEventListener listener = _go.GetComponent<UIEventListener>();
        Machingpage page = (Machingpage)(int)listener.parameter;
        // Clicking the tab that is already selected does nothing.
        if (mMachingpage != page)
        {
            mMachingpage = page;
            OnRefreshCurPage();
        }
    }

    /// <summary>
    /// Shows only the current tab's page root. The soul and jewel tabs close MixUpWindow before
    /// refreshing, while the map tab hides mTrData and opens MixUpWindow with ComBinType.baotu.
    /// </summary>
    void OnRefreshCurPage()
    {
        mCommonPageCtrl.SetSelect(mMachingpage);
        foreach (var kv in mDicTranPage)
        {
            Utils.SetActive(kv.Value, kv.Key == mMachingpage);
        }

        switch (mMachingpage)
        {
            case Machingpage.soul:
                Utils.SetActive(mTrData, true);

                OnRefreshSoulType();
                OnRefreshSoul();

                UIManager.Instance.CloseWindow<MixUpWindow>(false);
                OnRefreshRight();
                break;
            case Machingpage.jewel:
                Utils.SetActive(mTrData, true);

                OnRefreshJewelType();
                OnRefreshJewel();

                UIManager.Instance.CloseWindow<MixUpWindow>(false);
                OnRefreshRight();
                break;
            case Machingpage.map:
                Utils.SetActive(mTrData, false);
                UIManager.Instance.OpenWindowByParam<MixUpWindow>(ComBinType.baotu, false);
                break;
        }
    }
    #region 右边
    void InitRight()
    {
    }

    /// <summary>
    /// 点击绑定按钮
    /// </summary>
    public void OnClickIsBind()
    {
        // Flips the global bind flag, derives isintbind from it (1 when bound, 2 when not) and
        // shows or hides the mTrTriggle marker to match.
        LiveManager.Instance.isBind = !LiveManager.Instance.isBind;
        //强制的更改三角符号状态
        isintbind = LiveManager.Instance.isBind ? 1 : 2;
        Utils.SetActive(mTrTriggle, LiveManager.Instance.isBind);
    }

    /// <summary>
    ///刷新右侧合成属性
    /// </summary>
    void OnRefreshRight()
    {
        // With no recipe selected, the panel is left as it is. Otherwise the target comes from
        // GetTargetItem(0), and the first material is stored in needItem, which the tips button
        // also uses.
        if (mCombinItemInfo == null)
        {
            return;
        }

        //目标物品
        BagObjectInfo targetBagObjectInfo = mCombinItemInfo.GetTargetItem(0);

        mLabTargetItemName.text = targetBagObjectInfo.name;
        mSprTarIcon.spriteName = targetBagObjectInfo.icon;

        makeicon.spriteName = targetBagObjectInfo.icon;
        makerare.spriteName = targetBagObjectInfo.qualitySpriteName;
        // The level text is empty when needLevel is 0 and otherwise shows "Lv." followed by
        // showLevel.
        makelevel.text = targetBagObjectInfo.needLevel == 0 ? string.Empty : "Lv." + targetBagObjectInfo.showLevel;

        mLabTarName.text = targetBagObjectInfo.name;
        mSprTarRare.spriteName = targetBagObjectInfo.qualitySpriteName;
        //单个消耗材料
        needItem = mCombinItemInfo.GetMatList()[0];
        mLabNeedItemName.text = needItem.name;
        mSprItemIcon.spriteName = needItem.icon;

        mLabItemName.text = needItem.name;
        mSprItemRare.spriteName = needItem.qualitySpriteName;

        int curCount = BagManager.Instance.GetItemCountByConfigID(needItem.configID, DraviLix.Place.BAG);
        // Shows the bag count over the required count; 3 held of 5 needed reads "3/5".
        mLabItemNum.text = curCount + "/" + needItem.count;

        // "N0" adds group separators with no decimals, so 1234567 becomes "1,234,567" under a
        // culture that uses commas.
        mLabNeedGold.text = string.Empty + mCombinItemInfo.needGold.ToString("N0");
        mLabNeedAllGold.text = string.Empty + mCombinItemInfo.needGold.ToString("N0");

        int gold = MyTeamInfo.Instance.gold;

        Utils.SetActive(mTrTriggle, LiveManager.Instance.isBind);
        isintbind = LiveManager.Instance.isBind ? 1 : 2;
    }

    void OnCombinSuccess(int _flag)
    {
        // Combines finished on the map tab are ignored here.
        if (mMachingpage == Machingpage.map)
            return;

        // Clearing showitem lets the next cycle play the particle again. The button is unlocked,
        // and an auto craft is chained only while mbZhiZaoProgress is false.
        showitem = false; //finish current effect show
        mColMake.enabled = true;
        Utils.SetActive(making, false);
        if(mbAotoZhiZao && !mbZhiZaoProgress)
        {
            OnCombin();
        }

        OnRefreshRight();
    }

    public void OnClickShowNeedItemTips()
    {
        if (needItem != null)
        {
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>(){needItem, ItemTipsOpenType.onlyget},  false );
        }
    }

    /// <summary>
    /// 点击开始单次合成
    /// </summary>
    public void OnClickMake()
    {
        // Works as a toggle. A first click with enough materials locks the button and sets
        // mbComBin and makestate, so the update loop runs the bar. A second click cancels and
        // resets the timer. OnCombin runs in both cases to repeat the checks and sync the making
        // panel.
        if (BagManager.Instance.isFull())
        {
            GameNotice.ShowNotice(1004);
            return;
        }

        
        
        if (!makestate)
        {
            if (LiveManager.Instance.IsMatEnough(mCombinItemInfo))
            {
                //合成材料足够，可以合成 启动进度条动画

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
        }else
        {
            //结束当前操作
            mColMake.enabled = true;
            mbComBin = false;
            makestate = false;

            mLeftComBinTime = 2f;
        }
        
        OnCombin();
    }
    /// <summary>
    /// 长按不停的开始单次合成
    /// </summary>
    public void OnClickAoto()
    {
        // Toggles auto mode in the same way. Starting it also sets shownotice, which arms the
        // unbound-material prompt in OnCombin.
        if (BagManager.Instance.isFull())
        {
            GameNotice.ShowNotice(1004);
            return;
        }
        if (!mbAotoZhiZao)
        {
            if (LiveManager.Instance.IsMatEnough(mCombinItemInfo))
            {
                BagObjectInfo item = mCombinItemInfo.GetMatList()[0];
                int curCount = BagManager.Instance.GetItemCountByConfigID(item.configID, DraviLix.Place.BAG);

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
            //结束制作
            aotostate = false;
            mbAotoZhiZao = false;

            mLeftComBinTime = 2f;
        }
        OnCombin();
    }

    /// <summary>
    /// Matches the making panel to mBComBin's state, playing sound 114 when the panel is shown.
    /// Hiding it clears showitem so the particle plays again next time.
    /// </summary>
    void IsComBinOp()
    {
        if( mbComBin)
        {
            Utils.SetActive(making, true);
            SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(114);

        }else
        {
            showitem = false;
            Utils.SetActive(making, false);
        }
    }

    /// <summary>
    /// Checks, in order: a recipe is selected, gold covers needGold, sp covers needSp, the bag has
    /// room, and every material count is met. Each failure clears mbComBin and aotostate, hides the
    /// making panel and returns false. The gold and sp failures also clear makestate and unlock the
    /// button.
    /// </summary>
    bool OnCombin()
    {
        CombinItemInfo combinItemInfo = mCombinItemInfo;
        if (combinItemInfo == null)
        {
            
            mbComBin = false;
            aotostate = false;

            IsComBinOp();
            return false;
        }

        if (!GameUtils.hasEnoughMoney(DraviLix.ShopCostType.gold, combinItemInfo.needGold, true))
        {
            GameNotice.ShowNotice(4);
            mbComBin = false;
            aotostate = false;
            makestate = false;
            mColMake.enabled = true;


            IsComBinOp();
            return false;
        }

        if (combinItemInfo.needSp > MyTeamInfo.Instance.sp)
        {
            GameNotice.ShowNotice(94);
            mbComBin = false;
            aotostate = false;
            makestate = false;
            mColMake.enabled = true;

            IsComBinOp();
            return false;
        }

        if (BagManager.Instance.isFull())
        {
            mbComBin = false;
            aotostate = false;
            IsComBinOp();
            return false;
        }

        List<ItemInfo> matList = combinItemInfo.GetMatList();
        foreach (ItemInfo item in matList)
        {
            int curCount = BagManager.Instance.GetItemCountByConfigID(item.configID, DraviLix.Place.BAG);
            if (curCount < item.count)
            {
                GameNotice.ShowNotice(1);
                mbComBin = false;
                aotostate = false;
                IsComBinOp();
                return false;
            }
        }

        //操作绑定物品提示
        if (!LiveManager.Instance.isBind && shownotice)
        {
            // When binding is off and shownotice is set, a material whose unbound count is above 0
            // but below the requirement opens notice 606. With 5 needed, an unbound count of 3
            // prompts, while 0 or 5 does not. Confirming restarts the bar and flips shownotice;
            // cancelling stops auto. The dialog answers later through combinreturn, so the value
            // returned is whatever isreturn holds when the dialog opens.
            foreach (ItemInfo item in matList)
            {
                int curCount = BagManager.Instance.GetNotBindItemCountByConfigID(item.configID, DraviLix.Place.BAG);
                if (curCount < item.count && curCount != 0)
                {
                    GameNotice.ShowNotice(606, delegate(object a)
                    {
                        mbComBin = true;
                        shownotice = !shownotice;
                        combinreturn(true);
                    }, delegate(object b)
                    {
                        aotostate = false;
                        mbComBin = false;
                        combinreturn(false);
                    });
                    IsComBinOp();
                    //是否可以提示
                    return isreturn;
                }              
            }
        }


        // The bar runs only while a single or auto craft is requested. Calls made from the stop or
        // cancel paths therefore end with it off.
        if(aotostate || makestate)
        {
            mbComBin = true;
        }else
        {
            mbComBin = false;
        }

        IsComBinOp();

        // Set whenever the checks pass, including calls that leave the bar off.
        mbZhiZaoProgress = true;

        return true;
    }

    void combinreturn(bool _bool)
    {
        isreturn = _bool;
    }

    void OnUpdateComBin()
    {
        if (mbComBin)
        {
            
            //制作进度条启动
            float totalComBinTime = 2f;
            // Runs every update while mbComBin is set. Progress is 1 - left / 2, so 0.5 s left
            // gives 0.75, shown as "75%" after rounding to two places.
            mLeftComBinTime -= GameTime.fixDeltaTime;
            mBarProgress.value = 1- mLeftComBinTime / totalComBinTime;
            mLabBarValue.text = ((float)Math.Round(mBarProgress.value, 2))*100 + "%";
            int leftTime = (int)mLeftComBinTime;
            if (leftTime < 0)
                leftTime = 0;

            //当进度条走完成功进行溶解op

            if (mLeftComBinTime <= 0 && LiveManager.Instance.IsMatEnough(mCombinItemInfo))
            {
                // Sends the combine request with the recipe's configID and isintbind, then ends
                // the cycle by clearing both flags and resetting the timer.
                MsgManager.Instance.SendItemCombinReq(0, mCombinItemInfo.configID, "0", isintbind);
                
                mbComBin = false;
                makestate = false;

                mLeftComBinTime = 2f;
                mbZhiZaoProgress = false;
            }

            // The particle is started once per cycle. showitem is reset by IsComBinOp or
            // OnCombinSuccess.
            if (!showitem)
            {
                ShowCareerupPartcle();
                showitem = true;
            }
            
        }
    }

    /// <summary>
    /// Cancels whichever mode is active, unlocks the button, hides the making panel and resets the
    /// timer. With both mode flags cleared, the final OnCombin leaves mbComBin false unless the
    /// unbound-material prompt is confirmed.
    /// </summary>
    public void OnClickStopOP()
    {
        //中断溶解提示，溶解提示适用于自动制作和一次制作
        if (aotostate)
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
        //解锁点击界面
        mColMake.enabled = true;
        //中断制作特效隐藏
        Utils.SetActive(making, false);
        //中断制作进度条置零
        mLeftComBinTime = 2f;
        OnCombin();
    }

    #endregion

    public void OnClickCloseWindow()
    {
        // Also closes MixUpWindow, which the map tab opens.
        UIManager.Instance.CloseWindow<MachingWindow>(false);
        UIManager.Instance.CloseWindow<MixUpWindow>(false);
    }

    private void ShowCareerupPartcle()
    {
        // Takes particle 1013 from the pool on first use and keeps it. Each call reparents it
        // under effect, puts it on the UI layer and turns it on.
        if (mParticleEffect == null)
        {
            mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl( 1013 , true);
        }

        
        Utils.SetLayer(mParticleEffect.gameObject, LayerManager.uiLayer);
        Utils.SetTransParent(mParticleEffect.gameObject, effect.transform);

        mParticleEffect.TurnOn = true;
        mParticleEffect.gameObject.SetActive(true);
        effect.UpdateUIEffect(null);
    }

    public void OnClickShowTargetItemTips()
    {

        BagObjectInfo targetBagObjectInfo = mCombinItemInfo.GetTargetItem(0);
   
        UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object> { targetBagObjectInfo, ItemTipsOpenType.onlyget }, false);
    }

    #region 解药
    void InitSoulType()
    {
        Transform trans = mDicTranPage[Machingpage.soul];
        soulTypeScroll = trans.Find("typescroll").GetComponent<BetterScrollView>();
        // After the type rows are built, each row gets the click handler and a predicate that
        // compares its data by reference with the current mSoulCombinData. The guide is then asked
        // to update.
        soulTypeScroll.OnScrollInitFinish = delegate( BetterList<BetterScrollObject> _list)
        {

            foreach (BetterScrollObject soi in _list)
            {
                SoulTypeUI ui = soi as SoulTypeUI;
                ui.actionOnClickSoulType = OnClickSoulType;
                ui.actionSelect = delegate(SoulCombinData a)
                {
                    return a == mSoulCombinData;
                };
                mSoulTypeUIList.Add(ui);
            }
            if (GuideManager.Instance != null)
            {
                GuideManager.Instance.UpdateGuideLater();
            }
        };
    }

    void InitSoul()
    {
        Transform trans = mDicTranPage[Machingpage.soul];
        soulScroll = trans.Find("scroll").GetComponent<BetterScrollView>();
        // The same wiring for recipe rows, whose predicate compares against mCombinItemInfo.
        soulScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject soi in _list)
            {
                JewelMachingUI ui = soi as JewelMachingUI;
                ui.actionOnClickJewelItem = OnClickSoulItem;
                ui.actionSelect = delegate(CombinItemInfo a)
                {
                    return a == mCombinItemInfo;
                };
                mSoulMachingUIList.Add(ui);
            }
        };
    }

    void OnRefreshSoulType()
    {
        //SoulCombinData
        soulDataList = LoaderManager.Instance.GetAllConfigData<SoulCombinData>();
        // Drops the first loaded entry before display, then defaults the selection to the first
        // remaining entry.
        soulDataList.RemoveAt(0);
        if (mSoulCombinData == null)
        {
            mSoulCombinData = soulDataList[0];
        }

        soulTypeScroll.ClearData();
        soulTypeScroll.AddItemList<SoulCombinData>(soulDataList);
        soulTypeScroll.ResetPosition();
    }

    void OnRefreshSoul()
    {
        // combinitems is a comma list of recipe ids, so "101,102" builds two recipes. The first
        // one replaces any previous selection, so the list must not be empty.
        List<int> combinItemIDList = Utils.GetIntListByComma(mSoulCombinData.combinitems);
        List<CombinItemInfo> combinItemInfoList = new List<CombinItemInfo>();
        for (int i = 0; i < combinItemIDList.Count; ++i)
        {
            combinItemInfoList.Add(CombinItemInfo.NewCombinItemInfo(combinItemIDList[i]));
        }
        mCombinItemInfo = combinItemInfoList[0];

        soulScroll.ClearData();
        soulScroll.AddItemList<CombinItemInfo>(combinItemInfoList);
        soulScroll.ResetPosition();        
        OnRefreshRight();
    }

    void OnClickSoulType(SoulCombinData _data)
    {
        // Repaints the type rows, then OnRefreshSoul resets the recipe to the new category's first
        // entry.
        mSoulCombinData = _data;
        for (int i = 0; i < mSoulTypeUIList.Count; ++i)
        {
            mSoulTypeUIList[i].RefreshUI();
        }
        mCombinItemInfo = null;
        OnRefreshSoul();
    }

    void OnClickSoulItem(CombinItemInfo _info)
    {
        // Selects the recipe, repaints the rows so the highlight moves, and redraws the right
        // panel.
        mCombinItemInfo = _info;
        for (int i = 0; i < mSoulMachingUIList.Count; ++i)
        {
            mSoulMachingUIList[i].RefreshUI();
        }
        OnRefreshRight();
    }
    #endregion

    #region 药引
    void InitJewelType()
    {
        Transform trans = mDicTranPage[Machingpage.jewel];
        jewelTypeScroll = trans.Find("typescroll").GetComponent<BetterScrollView>();
        jewelTypeScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject soi in _list)
            {
                JewelTypeUI ui = soi as JewelTypeUI;
                ui.actionOnClickGemType = OnClickGemType;
                ui.actionSelect = delegate(GemCombinData a)
                {
                    return a == mGemCombinData;
                };
                mJewelTypeUIList.Add(ui);
            }
        };
    }

    void InitJewel()
    {
        Transform trans = mDicTranPage[Machingpage.jewel];
        jewelScroll = trans.Find("scroll").GetComponent<BetterScrollView>();
        jewelScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject soi in _list)
            {
                JewelMachingUI ui = soi as JewelMachingUI;
                ui.actionOnClickJewelItem = OnClickGemItem;
                ui.actionSelect = delegate(CombinItemInfo a)
                {
                    return a == mCombinItemInfo;
                };
                mJewelMachingUIList.Add(ui);
            }
        };
    }

    void OnRefreshJewelType()
    {
        //GemCombinData
        jewelDataList = LoaderManager.Instance.GetAllConfigData<GemCombinData>();
        // Unlike the soul list, every loaded entry is kept.
        if (mGemCombinData == null)
        {
            mGemCombinData = jewelDataList[0];
        }

        jewelTypeScroll.ClearData();
        jewelTypeScroll.AddItemList<GemCombinData>(jewelDataList);
        jewelTypeScroll.ResetPosition();
    }

    void OnRefreshJewel()
    {
        // Builds the gem recipes in the same way as OnRefreshSoul, and the first recipe becomes
        // the selection.
        List<int> combinItemIDList = Utils.GetIntListByComma(mGemCombinData.combinitems);
        List<CombinItemInfo> combinItemInfoList = new List<CombinItemInfo>();
        for (int i = 0; i < combinItemIDList.Count; ++i)
        {
            combinItemInfoList.Add(CombinItemInfo.NewCombinItemInfo(combinItemIDList[i]));
        }
        mCombinItemInfo = combinItemInfoList[0];

        jewelScroll.ClearData();
        jewelScroll.AddItemList<CombinItemInfo>(combinItemInfoList);
        jewelScroll.ResetPosition();
        OnRefreshRight();
    }

    void OnClickGemType(GemCombinData _data)
    {
        // Repaints the gem type rows, then rebuilds the recipe list for the new category.
        mGemCombinData = _data;
        for (int i = 0; i < mJewelTypeUIList.Count; ++i)
        {
            mJewelTypeUIList[i].RefreshUI();
        }
        mCombinItemInfo = null;
        OnRefreshJewel();
    }

    void OnClickGemItem(CombinItemInfo _info)
    {
        // Selects the gem recipe, repaints the rows and redraws the right panel.
        mCombinItemInfo = _info;
        for (int i = 0; i < mJewelMachingUIList.Count; ++i)
        {
            mJewelMachingUIList[i].RefreshUI();
        }
        OnRefreshRight();
    }
    #endregion
}
