/*
 * Runs a crafting window with two pages: a make page that turns materials into equipment or items
 * through a live skill, and a collect page that lists gatherable materials and sends the player to
 * their source. OnInitWindow builds the page map, tab control, scroll callbacks and attribute
 * rows, and OnOpenWindow or a tab click then picks a skill type, a page and a skill before
 * refreshing. On the make page the skill list fills skillscroll, that skill's recipes fill
 * makescroll, and the chosen recipe in mBagObjectInfo drives the right panel: materials, costs,
 * equipment or item details, jewel slots and quality odds. A craft click sets mbComBin, OnUpdate
 * runs a two-second bar and then sends the combine request, and OnCombinSuccess resets the flags
 * and, for auto craft, starts the next round. mLiveSkillInfo, mBagObjectInfo and mCombinItemInfo
 * are shared by nearly every method, and list items read the first two through getter delegates.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DraviLix;

//制造制作
//采集制作
public class MakeLiveWindow : MyWindow
{

    //外部参数
    private LiveSkillType mSkillType;
    /// <summary>
    /// The skill being shown. It is passed in as a window parameter or chosen by a tab or list
    /// click, and it is set to null on close so the next open picks a default again.
    /// </summary>
    private LiveSkillInfo mLiveSkillInfo;
    /// <summary>
    /// The selected recipe target. When it is null, RefreshRightInfo falls back to the last entry
    /// of baginfolist.
    /// </summary>
    private BagObjectInfo mBagObjectInfo;
    public Transform pagetr;
    /// <summary>
    /// Maps each MakeLivePage value to the child of pagetr that has the same name. OnRefreshCurPage
    /// activates only the entry for mPage.
    /// </summary>
    Dictionary<MakeLivePage, Transform> mDicTranPage = new Dictionary<MakeLivePage, Transform>();
    /// <summary>
    /// The page being shown. It is collect for the caiji skill type and make for every other type.
    /// </summary>
    private MakeLivePage mPage;


    /// <summary>
    /// Shown only while the wuqi tab is selected; see RefreshLeft.
    /// </summary>
    public Transform unlockinfobtn;

    public Transform btn;
    /// <summary>
    /// Tab buttons wrapped by mCommonPageCtrl. Each button's UIEventListener.parameter must hold
    /// the LiveSkillType that OnClickBtn casts it to.
    /// </summary>
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
    private CommonPageCtrl<LiveSkillType> mCommonPageCtrl;//页签管理器



    /// <summary>
    /// Recipe list for the current skill. Its items are collected into makeitemList when the scroll
    /// finishes building them.
    /// </summary>
    public BetterScrollView makescroll;
    public BetterScrollView skillscroll;
    /// <summary>
    /// Rebuilt from scratch in each OnScrollInitFinish callback, so it matches the scroll's live
    /// items.
    /// </summary>
    private List<LiveSkillMakeItemUI> makeitemList = new List<LiveSkillMakeItemUI>();
    private List<LiveSkillUI> skillList = new List<LiveSkillUI>();
    /// <summary>
    /// Skills of the current type, reordered by RefreshFirstLeft so that usable skills come before
    /// unusable ones.
    /// </summary>
    private List<LiveSkillInfo> infolist = new List<LiveSkillInfo>();
    /// <summary>
    /// Recipes of the current skill. This list, not the next-level list, supplies the fallback
    /// recipe in RefreshRightInfo.
    /// </summary>
    private List<BagObjectInfo> baginfolist = new List<BagObjectInfo>();
    /// <summary>
    /// Recipes for the next level. When it is non-null, it is what makescroll displays.
    /// </summary>
    private List<BagObjectInfo> nextbaginfolist = new List<BagObjectInfo>();
    /// <summary>
    /// Combine data looked up from mBagObjectInfo. It supplies material lists, gold and stamina
    /// costs, and the id sent in the combine request.
    /// </summary>
    private CombinItemInfo mCombinItemInfo;
    private BagObjectInfo mClickBagObjectInfo;

    //技能信息
    public UILabel mLabTarName;
    public UISlider mSlLiveSkillExp;
    public UILabel mLabLiveSkillLv;
    public UILabel mLabLiveSkillExp;
    //制作数据
    public Transform mTrData;
    /// <summary>
    /// Grows lazily in RefreshRightData: one wrapper per material index, bound to the child
    /// "needitem/i" of mTrData.
    /// </summary>
    List<ItemCountUI> mListNeedMat = new List<ItemCountUI>();
    /// <summary>
    /// Jewel slots on the equipment recipe. OnUpdateComBin reads the jewel ids of entries 0 to 2,
    /// so there must be at least three slots.
    /// </summary>
    public List<MakeLiveNeedJewelUI> mListNeedJewel = new List<MakeLiveNeedJewelUI>();
    public Transform mTrneedpreasure;
    /// <summary>
    /// Materials of the current recipe, each carrying the required count.
    /// </summary>
    List<ItemInfo> mListNeedMatInfo = new List<ItemInfo>();
    public UILabel mLabItemCostGold;
    public UILabel mLabEquipCostGold;
    public UILabel mLabCostVp;
    //进阶按钮
    public Transform mTrJinjiBtn;
    //模糊框信息
    public Transform mTrMaking;
    public Transform mTrBar;
    public UILabel mLabBarValue;
    public UIProgressBar mBarProgress;
    public UILabel mLabBarinfo;
    public Transform mTrStopBtn;
    //制作按钮
    public Transform mTrMakeEquipBtn;
    public Transform mTrMakeItemBtn;
    public Transform mTrAutoItemBtn;
    public UILabel mLabMakeEquip;
    public UILabel mLabMakeItem;
    public UILabel mLabAutoItem;
    public UIEffect effect;
    private ParticleCtrl mParticleEffect;
    //制作成功显示
    public UISprite mSprMakingIcon;
    public UILabel mLabMakingLevel;
    public Transform trItem;
    public Transform right;
    //互斥按钮
    public Collider mColMakeItem;
    public Collider mColMake;


    //装备数据
    public Transform mTrEquip;

    public UILabel mLabequipName;
    public UILabel mLabEquipSub;
    public UILabel mLabEquipLevel;
    public UILabel mLabEquipCareer;
    public UILabel mLabEquipCareerValue;
    public UILabel mLabEquipDes;

    public Transform mTrAttrLabel;
    public Transform mTrJewel;
    private EquipInfo mEquipInfo;
    /// <summary>
    /// Non-zero max attributes, capped at six.
    /// </summary>
    int AttributeCount = 0;

    public Transform attributetr;
    public Transform jewelAttr;

    public Transform empty;

    /// <summary>
    /// One row per EquipInfo.baseValueNum, built from the children "node0", "node1" and so on under
    /// attributetr.
    /// </summary>
    private List<BaseAttributeRangeUI> mListEquipAttributeUI = new List<BaseAttributeRangeUI>();
    public List<MakeLiveJewelUI> mListJewelAttrbuteUI = new List<MakeLiveJewelUI>();
    /// <summary>
    /// Non-zero config ids of the jewels placed in the slots. Empty slots are left out, so this can
    /// be shorter than mListNeedJewel.
    /// </summary>
    private List<int> mJewelId = new List<int>();
    /// <summary>
    /// needLevel of each slot's jewel material, or 0 when there is none. It always has one entry
    /// per slot.
    /// </summary>
    private List<int> mJewelLevel = new List<int>();

    /// <summary>
    /// Quality key mapped to a weight by CombinManager.GetQualityRage. OnRefreshGemRange turns the
    /// weights into percentages.
    /// </summary>
    public Dictionary<int, int> mDciQuality = new Dictionary<int, int>();
    /// <summary>
    /// iconname, range and quality are filled in step from mDciQuality, so index i refers to the
    /// same quality in all three.
    /// </summary>
    private List<string> iconname = new List<string>();
    private List<string> range = new List<string>();
    private List<int> quality = new List<int>();
    /// <summary>
    /// Fixed pool of percentage rows. Rows beyond the number of qualities are hidden.
    /// </summary>
    public List<QualityRangeUI> rangeuilist = new List<QualityRangeUI>();



    //道具数据
    public Transform mTrItem;

    public UILabel mLabItemName;
    public UILabel mLabItemLevel;
    public UILabel mLabItemType;
    public UILabel mLabItemPrice;
    public UILabel mLabItemDes;
    private ItemInfo mItemInfo;
    /// <summary>
    /// How many times the recipe can be made from bag stock: the smallest entry of
    /// mMatCanMakeCountList.
    /// </summary>
    private int mCanMakeCount = 0;
    /// <summary>
    /// For each material, the bag count divided by the required count, using integer division.
    /// </summary>
    List<int> mMatCanMakeCountList = new List<int>();



    //变量部分
    private BagObjectInfo mBagAddInfo;
    /// <summary>
    /// Items added to the bag while the window is open. OnClickBack clears it.
    /// </summary>
    private List<BagObjectInfo> mBagInfoList = new List<BagObjectInfo>();//背包增加物品的队列
    /// <summary>
    /// True while a single craft is running. A second make click turns it off.
    /// </summary>
    private bool makestate = false;
    /// <summary>
    /// textbeforexp and textbeforelevel hold the skill state at the moment a craft or auto craft is
    /// clicked.
    /// </summary>
    private int textbeforexp = 0;
    private int textbeforelevel = 0;
    /// <summary>
    /// Auto craft is on. OnCombinSuccess starts the next round while this is set.
    /// </summary>
    bool mbAotoZhiZao = false;
    /// <summary>
    /// Set when OnCombin accepts a round and cleared once the request is sent. OnCombinSuccess only
    /// continues auto craft when this is clear.
    /// </summary>
    bool mbZhiZaoProgress = false;
    /// <summary>
    /// Auto craft was confirmed. This shows the stop button and keeps mbComBin set in OnCombin.
    /// </summary>
    private bool aotostate = false;
    /// <summary>
    /// Drives the progress bar: while true, OnUpdateComBin counts down and then sends the request.
    /// </summary>
    private bool mbComBin = false;
    /// <summary>
    /// Seconds left on the bar. It is reset to 2 after each request and on every stop.
    /// </summary>
    private float mLeftComBinTime = 2f;


    int noticibeforexp = 0;
    int noticibeforlevel = 0;
    /// <summary>
    /// Makes IsComBinOp set the making icon and particle only once per craft. It is cleared on
    /// success or when the overlay hides.
    /// </summary>
    bool showitem = false;

    //采集制作
    public List<MakeLivkCaijiUI> mMakeLivkCaijiUIList = new List<MakeLivkCaijiUI>();
    public BetterScrollView collectSkillScroll;
    public BetterScrollView collectItemScroll;
    /// <summary>
    /// Collect materials for the current level, followed by those of the next level.
    /// </summary>
    private List<ItemInfo> mIteminfoList = new List<ItemInfo>();
    private List<ItemInfo> nextlvinfoList = new List<ItemInfo>();
    private ItemInfo miteminfo;
    public UILabel text;
    /// <summary>
    /// The page map must exist before any refresh, because OnRefreshCurPage indexes it for every
    /// page. Each enum value must have a child of pagetr with the same name, otherwise Find stores
    /// null for that page.
    /// </summary>
    protected override void OnInitWindow()
    {
        mbCloseCamera = true;
        //page
        foreach (MakeLivePage page in Enum.GetValues(typeof(MakeLivePage)))
        {
            Transform _tran = pagetr.Find(page.ToString());
            mDicTranPage.Add(page, _tran);
        }
        //获取按钮
        InitBtn();
        //左侧列表
        InitLeft();
        //右边信息
        InitRight();
        InitEquipData();
        InitItemData();
        //初始化采集
        InitCollectLeft();
    }
    /// <summary>
    /// Shows only the current page's root, then rebuilds that page's lists: the collect skill and
    /// material lists, or both make lists.
    /// </summary>
    private void OnRefreshCurPage()
    {
        foreach (MakeLivePage page in Enum.GetValues(typeof(MakeLivePage)))
        {
            Utils.SetActive(mDicTranPage[page], page == mPage);
        }
        switch (mPage)
        {
            case MakeLivePage.collect:
                OnRefreshCollectLeft();
                break;
            case MakeLivePage.make:
                RefreshFirstLeft();
                RefreshSecondLeft();
                break;
        }

    }
    /// <summary>
    /// Parameter order is skill type, skill, recipe. OnSetWndParamList reads the same positions, so
    /// the two methods must change together.
    /// </summary>
    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mSkillType, mLiveSkillInfo, mBagObjectInfo };
    }
    protected override void OnSetWndParamList(List<object> _params)
    {
        // Unboxing requires a boxed LiveSkillType at index 0. A null there would throw, whereas
        // null is accepted at the other two indexes.
        this.mSkillType = (LiveSkillType)_params[0];
        this.mLiveSkillInfo = (LiveSkillInfo)_params[1];
        this.mBagObjectInfo = (BagObjectInfo)_params[2];
    }
    /// <summary>
    /// Opens EasyBuyWindow alongside this window in live mode, passing along this window's
    /// mbIndependent flag.
    /// </summary>
    protected override void OnOperateRelatedWindow()
    {
        //易购
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.live, mbIndependent });
    }
    /// <summary>
    /// Picks the state for a fresh open. A none type becomes wuqi, the page follows the type, and a
    /// skill passed in as a parameter is kept. Only when none was passed does it choose one: for
    /// wuqi or fangju, career 1 takes the first skill and other careers take the first skill that
    /// passes CanEquipOrUse.
    /// </summary>
    protected override void OnOpenWindow()
    {
        //播放背景音频
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);
        if (mSkillType == LiveSkillType.none)
        {
            mSkillType = LiveSkillType.wuqi;
        }
        mCommonPageCtrl.SetSelect(mSkillType);
        if (mSkillType == LiveSkillType.caiji)
        {
            mPage = MakeLivePage.collect;
        }
        else
        {
            mPage = MakeLivePage.make;
        }
        if (mLiveSkillInfo == null)
        {
            if (mSkillType == LiveSkillType.wuqi || mSkillType == LiveSkillType.fangju)
            {
                if (MyTeamInfo.Instance.masterPartner.careerID == 1)
                {
                    mLiveSkillInfo = LiveManager.Instance.GetMakeSkillList(mSkillType)[0];
                }
                else
                {
                    // List.Find returns null when no skill passes. RefreshSecondLeft then falls
                    // back to element 0 of the same list.
                    mLiveSkillInfo = LiveManager.Instance.GetMakeSkillList(mSkillType).Find((LiveSkillInfo a) =>
                    {
                        return a.CanEquipOrUse(a);
                    });
                }
            }
            else
            {
                mLiveSkillInfo = LiveManager.Instance.GetMakeSkillList(mSkillType)[0];
            }
        }
        // RefreshLeft sets the wuqi-only button. For the make page it also fills the skill list,
        // which OnRefreshCurPage then fills again.
        RefreshLeft();
        OnRefreshCurPage();

    }


    /// <summary>
    /// Clears the jewel chosen in every slot, so the next open starts with no jewels placed.
    /// </summary>
    protected override void OnCloseWindow()
    {
        for (int i = 0; i < mListNeedJewel.Count; i++)
        {
            mListNeedJewel[i].CancelTheJewel();
        }
    }

    /// <summary>
    /// Every handler added here has a matching removal in OnUnRegister. Keep the two lists in step,
    /// or handlers will keep firing into a closed window.
    /// </summary>
    protected override void OnRegisterEvent()
    {
        MainGame.Instance.actionConnectPkServerResult += OnConnectPkServerResult;
        LiveManager.Instance.actionLiveSkillAttributeUpdate += OnSkillAttributeUpdate;
        CombinManager.Instance.actionCombinSuccess += OnCombinSuccess;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        TownNoticeManager.Instance.actionBagItemAdd += OnBagItemAdd;
        BagManager.Instance.actionBagChange += OnBagChange;
    }

    /// <summary>
    /// Besides unsubscribing, calls ReverEffect on each quality row.
    /// </summary>
    protected override void OnUnRegister()
    {
        MainGame.Instance.actionConnectPkServerResult -= OnConnectPkServerResult;
        LiveManager.Instance.actionLiveSkillAttributeUpdate -= OnSkillAttributeUpdate;

        CombinManager.Instance.actionCombinSuccess -= OnCombinSuccess;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        TownNoticeManager.Instance.actionBagItemAdd -= OnBagItemAdd;
        BagManager.Instance.actionBagChange -= OnBagChange;
        foreach (QualityRangeUI range in rangeuilist)
        {
            range.ReverEffect();
        }
    }

    void OnConnectPkServerResult(NetworkType _result)
    {
        // A failed connection to the PK server closes the window. Closing clears the chosen skill and recipe.
        if (_result == NetworkType.ConnectFail)
        {
            OnClickCloseWindow();
        }
    }
    /// <summary>
    /// Runs each frame to advance the craft bar.
    /// </summary>
    protected override void OnUpdate()
    {
        OnUpdateComBin();
    }

    //初始化按钮
    void InitBtn()
    {
        // Tab clicks route to OnClickBtn with the clicked button's GameObject.
        mCommonPageCtrl = new CommonPageCtrl<LiveSkillType>(mListCommonPageBtn, OnClickBtn);
    }
    /// <summary>
    /// Unlike OnOpenWindow, a tab change always replaces the skill, using the same career rule, and
    /// clears the recipe so the right panel falls back to the last recipe of the new skill.
    /// </summary>
    void OnClickBtn(GameObject _go)
    {
        mBagObjectInfo = null;
        UIEventListener uiEL = _go.GetComponent<UIEventListener>();
        LiveSkillType _type = (LiveSkillType)uiEL.parameter;
        mSkillType = _type;
        mCommonPageCtrl.SetSelect(mSkillType);
        if (mSkillType == LiveSkillType.wuqi || mSkillType == LiveSkillType.fangju)
        {
            if (MyTeamInfo.Instance.masterPartner.careerID == 1)
            {
                mLiveSkillInfo = LiveManager.Instance.GetMakeSkillList(mSkillType)[0];
            }
            else
            {
                mLiveSkillInfo = LiveManager.Instance.GetMakeSkillList(mSkillType).Find((LiveSkillInfo a) =>
                {
                    return a.CanEquipOrUse(a);
                });
            }
        }
        else
        {
            mLiveSkillInfo = LiveManager.Instance.GetMakeSkillList(mSkillType)[0];
        }

        if (mSkillType == LiveSkillType.caiji)
        {
            mPage = MakeLivePage.collect;
        }
        else
        {
            mPage = MakeLivePage.make;
        }
        OnRefreshCurPage();

       
    }
    //左侧列表
    //先显示技能，再显示材料
    void InitLeft()
    {

        Transform tr = mDicTranPage[MakeLivePage.make];
        #region "circle"
        skillscroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            skillList.Clear();
            foreach (BetterScrollObject item in _list)
            {
                LiveSkillUI ui = item as LiveSkillUI;
                ui.actionGetSkillInfo = OnactionGetSkillInfo;
                ui.onGetLiveSkillInfo = delegate ()
                {
                    return mLiveSkillInfo;
                };
                skillList.Add(ui);
            }
        };
        makescroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            makeitemList.Clear();
            foreach (BetterScrollObject item in _list)
            {
                LiveSkillMakeItemUI ui = item as LiveSkillMakeItemUI;
                ui.actionGetBagObjectInfo = OnactionGetBagInfo;
                ui.onGetBagObjectInfo = delegate ()
                {
                    return mBagObjectInfo;
                };
                ui.onGetLiveSkillInfo = delegate ()
                {
                    return mLiveSkillInfo;
                };
                makeitemList.Add(ui);
            }
        };
        #endregion

    }
    //刷新左侧
    void RefreshLeft()
    {
        switch (mSkillType)
        {
            case LiveSkillType.wuqi:

                Utils.SetActive(unlockinfobtn, true);
                break;
            default:
                Utils.SetActive(unlockinfobtn, false);
                break;
        }
        if (mSkillType != LiveSkillType.caiji)
        {
            RefreshFirstLeft();
        }
    }
    //查看详细
    public void OnClickShowZhuShi()
    {
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, LanguageManager.Instance.GetLanguage(997) }, false);
    }


    //技能列表回调
    public void OnactionGetSkillInfo(LiveSkillInfo _info)
    {
        mBagObjectInfo = null;
        mLiveSkillInfo = _info;
        RefreshSecondLeft();
        for (int i = 0; i < skillList.Count; i++)
        {
            skillList[i].onGetLiveSkillInfo = delegate ()
            {
                return mLiveSkillInfo;
            };
            skillList[i].RefreshUI();
        }
    }
    /// <summary>
    /// Builds the skill list as a stable partition: usable skills first, then unusable ones, each
    /// group in the original order. For example, A (usable), B (not), C (usable) becomes A, C, B.
    /// It then refreshes the recipe list and the right panel.
    /// </summary>
    void RefreshFirstLeft()
    {
        List<LiveSkillInfo> canEquiplist = new List<LiveSkillInfo>();
        List<LiveSkillInfo> cannotEquiplist = new List<LiveSkillInfo>();

            //第一步分类，可以装备，不可装备
            infolist = LiveManager.Instance.GetMakeSkillList(mSkillType);
            for (int i = 0; i < infolist.Count; i++)
            {

                if (infolist[i].CanEquipOrUse(infolist[i]))
                {
                    canEquiplist.Add(infolist[i]);
                }
                else
                {
                    cannotEquiplist.Add(infolist[i]);
                }

            }
            infolist.Clear();
            for (int i = 0; i < canEquiplist.Count; i++)
            {
                infolist.Add(canEquiplist[i]);
            }
            for (int i = 0; i < cannotEquiplist.Count; i++)
            {
                infolist.Add(cannotEquiplist[i]);
            }

        skillscroll.ClearData();
        skillscroll.AddItemList<LiveSkillInfo>(infolist);
        skillscroll.ResetPosition();
        RefreshSecondLeft();
        RefreshRightInfo();

    }
    /// <summary>
    /// A null skill falls back to the first skill of the current type. The scroll shows next-level
    /// recipes when that list exists and current ones otherwise, while the fallback recipe always
    /// comes from baginfolist.
    /// </summary>
    void RefreshSecondLeft()
    {
        if (mLiveSkillInfo == null)
        {
            mLiveSkillInfo = LiveManager.Instance.GetMakeSkillList(mSkillType)[0];
        }
        //分割查询配置表
        baginfolist = mLiveSkillInfo.GetCombinItemList(mLiveSkillInfo);
        nextbaginfolist = mLiveSkillInfo.GetNextCombinItemList(mLiveSkillInfo);
        makescroll.ClearData();
        if (nextbaginfolist != null)
        {
            makescroll.AddItemList<BagObjectInfo>(nextbaginfolist);
        }
        else
        {
            makescroll.AddItemList<BagObjectInfo>(baginfolist);
        }
        makescroll.ResetPosition();
        RefreshRightInfo();
    }


    /// <summary>
    /// Called by a recipe item when clicked. Every jewel slot is rebound to the new combine data
    /// and emptied, so jewels from the previous recipe are not carried over. The jewel attribute
    /// panel is then rebuilt, and recipe items are redrawn to mark the new choice.
    /// </summary>
    public void OnactionGetBagInfo(BagObjectInfo _info)
    {
        mClickBagObjectInfo = _info;
           mBagObjectInfo = _info;

        mCombinItemInfo = CombinItemInfo.ItemFinCombinItem(mBagObjectInfo);
        for (int i = 0; i < mListNeedJewel.Count; i++)
        {
            mListNeedJewel[i].SetCombinItemInfo(mCombinItemInfo);
            mListNeedJewel[i].CancelTheJewel();
        }
        RefreshRightInfo();
        RefreshEquipJewelData();
        for (int i = 0; i < makeitemList.Count; i++)
        {
            makeitemList[i].onGetBagObjectInfo = delegate ()
            {
                return mBagObjectInfo;
            };
            makeitemList[i].RefreshUI();
        }
    }



    #region "right"
    /// <summary>
    /// Hides the making overlay, stop button and jinji button until they are needed.
    /// </summary>
    private void InitRight()
    {
        Utils.SetActive(mTrMaking, false);
        Utils.SetActive(mTrStopBtn, false);
        Utils.SetActive(mTrJinjiBtn, false);
    }
    //装备初始化
    void InitEquipData()
    {
        for (int i = 0; i < EquipInfo.baseValueNum; i++)
        {
            Transform tr = attributetr.Find("node" + i);
            mListEquipAttributeUI.Add(new BaseAttributeRangeUI(tr));
        }
    }
    //刷新装备的属性
    void RefreshEquipAttrData()
    {
        mEquipInfo = EquipInfo.NewEquipInfo(mBagObjectInfo.configID, 0, null);
        mLabequipName.text = mEquipInfo.name;
        mLabEquipSub.text = mEquipInfo.subTypeName;
        mLabEquipLevel.text = LanguageManager.Instance.GetLanguage(5823, mEquipInfo.showLevel);
        mLabEquipCareer.text = LanguageManager.Instance.GetLanguage(337);
        mLabEquipCareerValue.text = mEquipInfo.careerStr;
        mLabEquipDes.text = mEquipInfo.des;
        int nowmaxlevel = mLiveSkillInfo.GetItemCombinLevel(mBagObjectInfo);
        if (mLiveSkillInfo.level >= nowmaxlevel)
        {
            GameUtils.SetGreyBtn(mTrMakeEquipBtn, false, true);
            mLabMakeEquip.text = LanguageManager.Instance.GetLanguage(5002);
        }
        else
        {
            GameUtils.SetGreyBtn(mTrMakeEquipBtn, true, true);
            mLabMakeEquip.text = "Lv." + nowmaxlevel;
        }
        int normalCnt = 0;
        int upgradeCnt = 0;
        AttributeData minData = LoaderManager.Instance.GetConfigData<AttributeData>(mEquipInfo.minAttriValue);
        AttributeData maxData = LoaderManager.Instance.GetConfigData<AttributeData>(mEquipInfo.maxAttriValue);
        DraviLix.WinAttributeSet minAttributeSet = GameUtils.GetWinAttributeSet(minData);
        DraviLix.WinAttributeSet maxAttributeSet = GameUtils.GetWinAttributeSet(maxData);

        foreach (KeyValuePair<DraviLix.WinAttributeType, int> kvp in minAttributeSet)
        {
            if (kvp.Value == 0)
            {
                continue;
            }
            // Counting continues past the last row, but rows are only written while the index is
            // in range.
            if (normalCnt < mListEquipAttributeUI.Count)
            {
                mListEquipAttributeUI[normalCnt].Show(true);
                mListEquipAttributeUI[normalCnt].SetMinAttribute(kvp.Key, kvp.Value);
            }
            ++normalCnt;
        }
        foreach (KeyValuePair<DraviLix.WinAttributeType, int> kvp in maxAttributeSet)
        {
            if (kvp.Value == 0)
            {
                continue;
            }
            if (upgradeCnt < mListEquipAttributeUI.Count)
            {
                mListEquipAttributeUI[upgradeCnt].Show(true);
                mListEquipAttributeUI[upgradeCnt].SetMaxAttribute(kvp.Key, kvp.Value);
            }
            ++upgradeCnt;
        }
        AttributeCount = upgradeCnt >= 6 ? 6 : upgradeCnt;
        // With no non-zero maximum the attribute heading is hidden, and the rows are left as they
        // were.
        if (upgradeCnt == 0)
        {
            Utils.SetActive(mTrAttrLabel, false);
        }
        else
        {
            Utils.SetActive(mTrAttrLabel, true);
            for (int i = upgradeCnt; i < mListEquipAttributeUI.Count; ++i)
            {
                mListEquipAttributeUI[i].Show(false);
            }
        }
    }
    //遍历所有的槽位取各自的需求等级
    void RefreshEquipJewelData()
    {
        mJewelLevel.Clear();
        mJewelId.Clear();
        for (int i = 0; i < mListNeedJewel.Count; i++)
        {
            int jewelLevel = 0;
            int jewelid = mListNeedJewel[i].GetJewelConfigId();
            if (jewelid != 0)
            {
                mJewelId.Add(jewelid);
            }
            if (mListNeedJewel[i].mJewelMat != null)
            {
                jewelLevel = mListNeedJewel[i].mJewelMat.needLevel;
            }
            mJewelLevel.Add(jewelLevel);
        }
        LiveManager.Instance.GetMakeNeedJewelListId(mJewelId);

        if (mJewelId == null)
        {
            Utils.SetActive(mTrJewel, false);
            return;
        }
        else
        {
            Utils.SetActive(mTrJewel, true);
        }
        for (int i = 0; i < mListJewelAttrbuteUI.Count; i++)
        {
            mListJewelAttrbuteUI[i].Show(false);
        }
        for (int i = 0; i < mJewelId.Count; i++)
        {
            mListJewelAttrbuteUI[i].SetAttribute(mEquipInfo, mJewelId[i]);
            mListJewelAttrbuteUI[i].Show(true);
        }
        if (mJewelId.Count == 0)
        {
            Utils.SetActive(empty, true);
        }
        else
        {
            Utils.SetActive(empty, false);
        }
        if (mEquipInfo != null)
        {
            OnRefreshGemRange();
        }
    }
    /// <summary>
    /// Converts quality weights into whole percentages. Weights 1 and 3 give a sum of 4 and the
    /// strings "25" and "75". The "00" format pads single digits, for example 5 becomes "05", and
    /// TrimStart then removes the leading zero to give "5". The first range.Count rows are filled,
    /// every row is activated, and the surplus rows are switched off from the end. For example,
    /// five rows and three qualities leave rows 3 and 4 hidden.
    /// </summary>
    private void OnRefreshGemRange()
    {
        range.Clear();
        iconname.Clear();
        quality.Clear();
        int sum = 0;
        mDciQuality = CombinManager.Instance.GetQualityRage(mEquipInfo, mJewelLevel);
        foreach (KeyValuePair<int, int> kvp in mDciQuality)
        {
            sum += kvp.Value;
        }
        foreach (KeyValuePair<int, int> kvp in mDciQuality)
        {
            string str = (((float)kvp.Value) / ((float)sum) * 100).ToString("00");
            str = str.TrimStart(new Char[] { '0' });
            range.Add(str);
            quality.Add(kvp.Key);
            // Each quality key is also the config id of a PartnerRareData entry, which supplies
            // that row's icon.
            PartnerRareData _rareData = LoaderManager.Instance.GetConfigData<PartnerRareData>(kvp.Key);
            string _icon = _rareData.icon;
            iconname.Add(_icon);
        }
        for (int i = 0; i < range.Count; i++)
        {
            rangeuilist[i].RefreshData(range[i], iconname[i], quality[i]);
        }
        for (int i = 0; i < rangeuilist.Count; i++)
        {
            Utils.SetActive(rangeuilist[i].transform, true);
        }
        for (int j = 0; j < rangeuilist.Count - range.Count; j++)
        {
            Utils.SetActive(rangeuilist[rangeuilist.Count - 1 - j].transform, false);
        }
    }
    //道具初始化
    void InitItemData()
    {
        for (int i = 0; i < mListNeedJewel.Count; i++)
        {
            mListNeedJewel[i].RefreshSpecMat();
        }
    }
    //点击道具
    void OnClickItem(BagObjectInfo _info)
    {
        if (_info == null)
        {
            return;
        }
        ItemInfo _minfo = _info as ItemInfo;
        UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { _minfo, ItemTipsOpenType.onlyget, false, null }, false);
    }
    /// <summary>
    /// Uses the same level gate as the equipment panel: the make button is grey and shows the
    /// required level until the skill reaches it.
    /// </summary>
    void RefreshItemData()
    {
        mItemInfo = ItemInfo.NewItemInfo(mBagObjectInfo.configID, 0);
        mLabItemName.text = mItemInfo.name;
        mLabItemLevel.text = "Lv." + mItemInfo.showLevel;
        mLabItemType.text = mItemInfo.showTypeName;
        mLabItemPrice.text = string.Empty + mItemInfo.price;
        mLabItemDes.text = mItemInfo.des;

        int nowmaxlevel = mLiveSkillInfo.GetItemCombinLevel(mBagObjectInfo);
        if (mLiveSkillInfo.level >= nowmaxlevel)
        {
            GameUtils.SetGreyBtn(mTrMakeItemBtn, false, true);
            mLabMakeItem.text = LanguageManager.Instance.GetLanguage(5002);
        }
        else
        {
            GameUtils.SetGreyBtn(mTrMakeItemBtn, true, true);
            mLabMakeItem.text = "LV." + nowmaxlevel;
        }
    }
    //刷新制造所需材料
    void RefreshRightData()
    {
        mMatCanMakeCountList.Clear();
        if (mBagObjectInfo.itemType == ItemType.equip)
        {
            Utils.SetActive(mTrneedpreasure, true);
        }
        else
        {
            Utils.SetActive(mTrneedpreasure, false);
        }
        mListNeedMatInfo = mCombinItemInfo.GetMatList();
        for (int i = 0; i < mListNeedMatInfo.Count; i++)
        {
            ItemCountUI ui = null;
            if (i < mListNeedMat.Count)
            {
                ui = mListNeedMat[i];
            }
            else
            {
                ui = new ItemCountUI(mTrData.Find("needitem/" + i));
                ui.actionClickItem = OnClickItem;
                mListNeedMat.Add(ui);
            }
            Utils.SetActive(ui.node, true);
            ui.SetBagObjectInfo(mListNeedMatInfo[i], mListNeedMatInfo[i].count, true);
            int curcount = BagManager.Instance.GetItemCountByConfigID(mListNeedMatInfo[i].configID, DraviLix.Place.BAG);
            // Integer division: seven in the bag with three needed allows two crafts.
            int canmakecount = curcount / mListNeedMatInfo[i].count;
            mMatCanMakeCountList.Add(canmakecount);
        }
        //修改最大制作数量
        mCanMakeCount = mMatCanMakeCountList[0];
        for (int i = 0; i < mMatCanMakeCountList.Count; i++)
        {
            if (mCanMakeCount > mMatCanMakeCountList[i])
            {
                mCanMakeCount = mMatCanMakeCountList[i];
            }
        }
        //将不显示的部分关闭
        for (int n = 0; n < 6 - mListNeedMatInfo.Count; n++)
        {
            Transform _tr = mTrData.Find("needitem/" + (5 - n).ToString());
            Utils.SetActive(_tr, false);
        }

        for (int i = 0; i < mListNeedJewel.Count; i++)
        {
            // Rebinding on every refresh makes placing or changing a jewel rebuild the jewel
            // attribute panel.
            mListNeedJewel[i].actionOnClickJewel = RefreshEquipJewelData;
            mListNeedJewel[i].actionRefreshJewelInfo = RefreshEquipJewelData;
        }

        // The N0 format writes the gold cost with the current culture's group separators and no
        // decimals.
        mLabItemCostGold.text = mCombinItemInfo.needGold.ToString("N0");
        mLabEquipCostGold.text = mCombinItemInfo.needGold.ToString("N0");
        // Shows the stamina needed against the team's current vp.
        mLabCostVp.text = mCombinItemInfo.needSp.ToString() + "/" + MyTeamInfo.Instance.vp;


        if (mBagObjectInfo == null)
        {
            return;
        }
        // Any item type other than equip or item leaves both panels as they were.
        if (mBagObjectInfo.itemType == ItemType.equip)
        {

            RefreshEquipAttrData();
            RefreshEquipJewelData();
            Utils.SetActive(mTrItem, false);
            Utils.SetActive(mTrEquip, true);

        }
        if (mBagObjectInfo.itemType == ItemType.item)
        {
            RefreshItemData();
            Utils.SetActive(mTrItem, true);
            Utils.SetActive(mTrEquip, false);
        }

    }
    /// <summary>
    /// Redraws the skill header. The bar is proficiency over maxProficiency, so 30 of 120 gives
    /// 0.25, and the jinji button is hidden once IsArriveLastMaxLevel holds. If no recipe is
    /// selected, the last recipe in baginfolist is used, which throws on an empty list. The jewel
    /// slots and recipe items are rebound to the result before RefreshRightData runs.
    /// </summary>
    void RefreshRightInfo()
    {

        // Both make labels are reset here. The equip or item refresh then overwrites one of them
        // with the required level when the skill is too low.
        mLabMakeItem.text = LanguageManager.Instance.GetLanguage(5002);
        mLabMakeEquip.text = LanguageManager.Instance.GetLanguage(5002);
        if (mLiveSkillInfo != null)
        {
            mLabTarName.text = mLiveSkillInfo.name;
            mSlLiveSkillExp.value = (float)mLiveSkillInfo.proficiency / (float)mLiveSkillInfo.maxProficiency;
            mLabLiveSkillLv.text = "Lv." + mLiveSkillInfo.level.ToString() + "/" + mLiveSkillInfo.GetMaxLevel().ToString();

            mLabLiveSkillExp.text = mLiveSkillInfo.proficiency + "/" + mLiveSkillInfo.maxProficiency;
            if (mLiveSkillInfo.IsArriveLastMaxLevel(mLiveSkillInfo))
            {
                Utils.SetActive(mTrJinjiBtn, false);
            }
            else
            {
                Utils.SetActive(mTrJinjiBtn, true);
            }


        }

        if (mBagObjectInfo == null)
        {
            mBagObjectInfo = baginfolist[baginfolist.Count - 1];
        }
        mCombinItemInfo = CombinItemInfo.ItemFinCombinItem(mBagObjectInfo);
        for (int i = 0; i < mListNeedJewel.Count; i++)
        {
            mListNeedJewel[i].SetCombinItemInfo(mCombinItemInfo);
        }
        for (int i = 0; i < makeitemList.Count; i++)
        {
            makeitemList[i].onGetBagObjectInfo = delegate ()
            {
                return mBagObjectInfo;
            };
            makeitemList[i].RefreshUI();
        }
        RefreshRightData();
    }
    /// <summary>
    /// Skill updates are routed by page. The caiji skill only redraws the collect header. For other
    /// skills, a level change rebuilds the recipes and skill items, a stage change shows notice 598
    /// and rebuilds everything, and a proficiency change redraws the right panel.
    /// </summary>
    void OnSkillAttributeUpdate(LiveSkillInfo _skillinfo, LiveSkillAttribute _attri)
    {
        switch (_attri)
        {
            case LiveSkillAttribute.level:
                if (_skillinfo.skillType == LiveSkillType.caiji)
                {
                    RefreshLiveSkillInfo();
                }
                else
                {
                    RefreshSecondLeft();
                    for (int i = 0; i < skillList.Count; i++)
                    {
                        skillList[i].RefreshUI();
                    }
                }
                break;
            case LiveSkillAttribute.stage:
              
                GameNotice.ShowNotice(598);
                if (_skillinfo.skillType == LiveSkillType.caiji)
                {
                    RefreshLiveSkillInfo();
                }
                else
                {
                    RefreshLeft();
                    RefreshRightInfo();
                    RefreshRightData();
                }
                break;
            case LiveSkillAttribute.proficiency:

                if (_skillinfo.skillType == LiveSkillType.caiji)
                {
                    RefreshLiveSkillInfo();
                }
                else
                {
                    RefreshRightInfo();
                    RefreshRightData();
                }
                break;
        }
    }



    /// <summary>
    /// vp or gold changes refresh the costs and materials only on the make page while the team is
    /// not in isCaiJi.
    /// </summary>
    protected virtual void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
            case TeamAttribute.vp:
                if (!MyTeamInfo.Instance.isCaiJi && mPage == MakeLivePage.make)
                {
                    RefreshRightData();
                }
               
                break;
            case TeamAttribute.gold:
                if (!MyTeamInfo.Instance.isCaiJi && mPage == MakeLivePage.make)
                {
                    RefreshRightData();
                }
                break;

        }
    }
    /// <summary>
    /// Bag changes recount materials and the makeable count on the make page, and are ignored on
    /// the collect page.
    /// </summary>
    void OnBagChange(DraviLix.ItemType _type, BagObjectInfo _info)
    {
        switch (mPage)
        {
            case MakeLivePage.make:
                RefreshRightData();
                break;
            case MakeLivePage.collect:
                break;
        }
    }
    /// <summary>
    /// Every added item is queued, and equipment additions also open an equipment tip.
    /// </summary>
    void OnBagItemAdd(BagItemAddData _addData)
    {
        mBagAddInfo = _addData.item;
        mBagInfoList.Add(mBagAddInfo);
        if (mBagAddInfo.itemType == ItemType.equip)
        {
            UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() { mBagAddInfo, EquipTipsOpenType.hasbg, null }, false);
        }
    }
    #endregion

    //制作和自动制作



    public void OnClickMake()
    {
        textbeforexp = mLiveSkillInfo.proficiency;
        //局部存储制造前的经验信息
        noticibeforexp = mLiveSkillInfo.proficiency;
        noticibeforlevel = mLiveSkillInfo.level;
        textbeforelevel = mLiveSkillInfo.level;
        if (mCombinItemInfo != null)
        {
            if (mCombinItemInfo.GetTargetItem(0).itemType == ItemType.equip)
            {
                int bagnowcount = BagManager.Instance.GetAllEquipCount();
                if (MyTeamInfo.Instance.equipBagCount <= bagnowcount)
                {
                    GameNotice.ShowNotice(2031);
                    return;
                }

            }
            else if ((BagManager.Instance.isFull()))
            {
                GameNotice.ShowNotice(1004);
                return;
            }
        }
        if (!GameUtils.hasEnoughMoney(ShopCostType.gold, mCombinItemInfo.needGold, true))
        {
            GameNotice.ShowNotice(4);
            return;
        }
        if (mCombinItemInfo.needSp > MyTeamInfo.Instance.vp)
        {
            GameNotice.ShowNotice(94);
            return;
        }
        if (!makestate)
        {

            if (LiveManager.Instance.IsMatEnough(mCombinItemInfo))
            {

                if (mJewelId.Count > 0)
                {
                    GameNotice.ShowNotice(284, delegate (object p)
                    {
                        mColMakeItem.enabled = false;
                        mColMake.enabled = false;
                        mbComBin = true;
                        makestate = true;
                        OnCombin();
                    });
                }
                else
                {
                    mColMakeItem.enabled = false;
                    mColMake.enabled = false;
                    mbComBin = true;
                    makestate = true;
                }

            }
            else
            {
                mColMakeItem.enabled = true;
                mColMake.enabled = true;
                mbComBin = false;
                makestate = false;
            }

        }
        else
        {
            mColMakeItem.enabled = true;
            mColMake.enabled = true;
            mbComBin = false;
            makestate = false;
            mLeftComBinTime = 2f;

        }
        // Always runs. OnCombin derives mbComBin from makestate and aotostate, so after a stop
        // click the bar stays off unless auto craft is running.
        OnCombin();
    }
    /// <summary>
    /// A first click with enough materials shows a confirmation with the recipe name and
    /// mCanMakeCount, and the callback only sets the flags. OnUpdateComBin picks up mbComBin on the
    /// next frame. A second click turns auto craft off, resets the timer and hides the overlay.
    /// Either way, every jewel slot is emptied, so auto rounds run without jewels.
    /// </summary>
    public void OnClickAoto()
    {
        textbeforexp = mLiveSkillInfo.proficiency;
        textbeforelevel = mLiveSkillInfo.level;
        if (mCombinItemInfo == null)
        {
            mbComBin = false;
            IsComBinOp();
            return;
        }
        if (!GameUtils.hasEnoughMoney(ShopCostType.gold, mCombinItemInfo.needGold, true))
        {
            GameNotice.ShowNotice(4);
            mbComBin = false;
            IsComBinOp();
            return;
        }
        // Auto craft compares stamina against vp, like a single craft.
        if (mCombinItemInfo.needSp > MyTeamInfo.Instance.vp)
        {
            GameNotice.ShowNotice(94);
            mbComBin = false;
            IsComBinOp();
            return;
        }
        if (!mbAotoZhiZao)
        {

            if (LiveManager.Instance.IsMatEnough(mCombinItemInfo))
            {
                GameNotice.ShowNotice(159, delegate (object p)
                {
                    aotostate = true;
                    mbComBin = true;
                    mbAotoZhiZao = true;

                }, null, null, new object[] { mBagObjectInfo.name, mCanMakeCount });

            }
            else
            {
                aotostate = false;
                mbComBin = false;
                mbAotoZhiZao = false;
            }


        }
        else
        {
            aotostate = false;
            mbComBin = false;
            mbAotoZhiZao = false;
            mLeftComBinTime = 2;
            Utils.SetActive(mTrMaking, false);
        }
        for (int i = 0; i < mListNeedJewel.Count; i++)
        {
            mListNeedJewel[i].CancelTheJewel();
        }
        OnCombin();
    }

    /// <summary>
    /// Shows the making overlay while mbComBin is set, with the bar and the recipe name, and the
    /// stop button only in auto mode. Otherwise it hides the overlay. The icon, level and particle
    /// are set only on the first call of a craft, guarded by showitem.
    /// </summary>
    void IsComBinOp()
    {
        if (mbComBin)
        {
            noticibeforexp = mLiveSkillInfo.proficiency;
            noticibeforlevel = mLiveSkillInfo.level;
            Utils.SetActive(mTrMaking, true);
            SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(113);
            Utils.SetActive(mTrBar, true);
            mLabBarinfo.text = LanguageManager.Instance.GetLanguage(372, mBagObjectInfo.name);

            if (aotostate == true)
            {
                Utils.SetActive(mTrStopBtn, true);
            }
            else
            {
                Utils.SetActive(mTrStopBtn, false);
            }
            if (showitem == false)
            {
                GameUtils.SetBagItemIcon(mSprMakingIcon, mBagObjectInfo);
                mLabMakingLevel.text = "Lv." + mBagObjectInfo.showLevel;
                ShowCareerupPartcle();
                showitem = true;
            }

        }
        else
        {

            showitem = false;
            Utils.SetActive(mTrMaking, false);
        }
    }

    /// <summary>
    /// Checks every material against the bag and stops with a notice on the first shortage. If all
    /// are present, it keeps the bar running only while a single or auto craft is active, marks a
    /// round in progress and updates the overlay.
    /// </summary>
    bool OnCombin()
    {

        CombinItemInfo _combineInfo = mCombinItemInfo;
        List<ItemInfo> matlist = _combineInfo.GetMatList();
        foreach (ItemInfo item in matlist)
        {

            int itemNum = BagManager.Instance.GetItemCountByConfigID(item.configID, DraviLix.Place.BAG);
            if (itemNum < item.count)
            {
                GameNotice.ShowNotice(1);
                Utils.SetActive(mTrMaking, false);
                mbComBin = false;
                IsComBinOp();
                return false;
            }
        }
        if (aotostate == true || makestate == true)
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
    /// <summary>
    /// Handler for the combine success event. It re-enables the buttons and hides the overlay. In
    /// auto mode it starts the next round, since progress is cleared when the request is sent. It
    /// empties the jewel slots, shows notice 402 when the skill sits at its level cap but
    /// IsArriveLastMaxLevel is false, and recounts materials.
    /// </summary>
    void OnCombinSuccess(int _flag)
    {
        showitem = false;
        mColMakeItem.enabled = true;
        mColMake.enabled = true;
        Utils.SetActive(mTrMaking, false);

        if (mbAotoZhiZao && !mbZhiZaoProgress)
        {
            OnCombin();
        }
        for (int i = 0; i < mListNeedJewel.Count; i++)
        {
            mListNeedJewel[i].CancelTheJewel();
        }
        if(mLiveSkillInfo.level == mLiveSkillInfo.GetMaxLevel() && !mLiveSkillInfo.IsArriveLastMaxLevel(mLiveSkillInfo))
        {
            GameNotice.ShowNotice(402);
        }
      RefreshRightData();
    }

    //子系统升级特效
    void ShowCareerupPartcle()
    {
        if (null == mParticleEffect)
        {
            mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(485, true);
        }
        Utils.SetLayer(mParticleEffect.gameObject, LayerManager.uiLayer);
        Utils.SetTransParent(mParticleEffect.gameObject, effect.transform);
        mParticleEffect.TurnOn = true;
        mParticleEffect.gameObject.SetActive(true);
        effect.UpdateUIEffect(null);
    }

    //制作时条
    void OnUpdateComBin()
    {

        if (mbComBin)
        {
            float timelong = 2f;
            mLeftComBinTime -= GameTime.fixDeltaTime;
            mBarProgress.value = 1f - mLeftComBinTime / timelong;
            mLabBarValue.text = ((float)System.Math.Round(mBarProgress.value, 2)) * 100 + "%";
            int time = (int)mLeftComBinTime;
            if (time < 0) time = 0;
            List<long> list = new List<long>();
            for (int i = 0; i < mListNeedJewel.Count; i++)
            {
                list.Add(mListNeedJewel[i].GetJewelId());
            }
            if (mLeftComBinTime <= 0f && LiveManager.Instance.IsMatEnough(mCombinItemInfo))
            {

                string p = list[0] + "," + list[1] + "," + list[2];
                MsgManager.Instance.SendItemCombinReq(mLiveSkillInfo.configId * 100 + mLiveSkillInfo.level, mCombinItemInfo.configID, p, 1);
                // All three flags and the timer are reset together, so OnCombinSuccess can see
                // that no round is in progress.
                mbComBin = false;
                makestate = false;
                mLeftComBinTime = 2f;
                mbZhiZaoProgress = false;
            }

        }
    }
    /// <summary>
    /// Drops the queued bag additions and hides the making overlay.
    /// </summary>
    public void OnClickBack()
    {
        mBagInfoList.Clear();
        Utils.SetActive(mTrMaking, false);
    }

    #region "collect"
    /// <summary>
    /// Wires the collect page's scrolls: a skill item click goes to OnRefreshCollection, and each
    /// material item reports clicks to OnClickChooseMat and reads the current skill through a
    /// getter.
    /// </summary>
    void InitCollectLeft()
    {
        Transform tr = mDicTranPage[MakeLivePage.collect];
        collectSkillScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject item in _list)
            {
                MakeLivkCaijiUI ui = item as MakeLivkCaijiUI;
                ui.actionGetSkillInfo = OnRefreshCollection;
                ui.onGetLiveSkillInfo = delegate ()
                {
                    return mLiveSkillInfo;
                };
                mMakeLivkCaijiUIList.Add(ui);
            }
        };
        collectItemScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject item in _list)
            {
                CollectLiveChooseUI ui = item as CollectLiveChooseUI;
                ui.actionOnClickChooseMat = OnClickChooseMat;
                ui.nowGetSkillInfo = delegate ()
                {
                    return mLiveSkillInfo;
                };
            }
        };
    }
    /// <summary>
    /// A locked material shows a notice and stops. Otherwise the item's configID is looked up as
    /// CollectionNPCData to find its level and NPC. On confirmation, the player is routed there
    /// with GoFinder when that level is not the current LevelInfo, or walks to the NPC with GoNpc
    /// when it is, and the window closes in both cases.
    /// </summary>
    void OnClickChooseMat(ItemInfo _info, bool isOpen)
    {
        if (!isOpen)
        {
            GameNotice.ShowNotice(438);
            return;
        }
        miteminfo = _info;
        CollectionNPCData npcdata = LoaderManager.Instance.GetConfigData<CollectionNPCData>(miteminfo.configID);
        int levelne = npcdata.levelid;
        LevelInfo _mLevelInfo = LevelInfo.NewLevelInfo(levelne);
        NpcInfo _mNpcInfo = NpcInfo.NewNPCInfo(npcdata.npcid);

        GameNotice.ShowNotice(184, delegate (object p)
        {

            if (_mLevelInfo != MainGame.Instance.GetCurLevelInfo())
            {
                LevelManager.Instance.GoFinder(_mNpcInfo.configID);
                UIManager.Instance.CloseWindow<MakeLiveWindow>();
            }
            else
            {
                MasterBehaviour.Instance.GoNpc(_mNpcInfo.configID);
                UIManager.Instance.CloseWindow<MakeLiveWindow>();
            }

        }, null, null, new object[] { _info.name });
    }
    /// <summary>
    /// Value names double as child names under pagetr, which OnInitWindow looks up with Find.
    /// </summary>
    private enum MakeLivePage
    {

        make,
        collect,
    }
    /// <summary>
    /// Lists every skill of the current type on the collect page, picks the first when none is
    /// selected, and shows its materials.
    /// </summary>
    void OnRefreshCollectLeft()
    {
        List<LiveSkillInfo> infolist;
        infolist = LiveManager.Instance.GetMakeSkillList(mSkillType);
        collectSkillScroll.ClearData();
        collectSkillScroll.AddItemList<LiveSkillInfo>(infolist);
        collectSkillScroll.ResetPosition();
        if (mLiveSkillInfo == null)
        {
            mLiveSkillInfo = infolist[0];
        }
        OnRefreshCollection(mLiveSkillInfo);
    }
    /// <summary>
    /// A null skill falls back to the first skill of the type, and a none type is taken from the
    /// skill. The material list shows current-level materials first and then appends the next-level
    /// ones.
    /// </summary>
    void OnRefreshCollection(LiveSkillInfo _info)
    {
        mLiveSkillInfo = _info;
        if (mLiveSkillInfo == null)
        {
            List<LiveSkillInfo> infolist = LiveManager.Instance.GetMakeSkillList(mSkillType);
            mLiveSkillInfo = infolist[0];
        }
        for (int i = 0; i < mMakeLivkCaijiUIList.Count; i++)
        {
            mMakeLivkCaijiUIList[i].RefreshUI();
        }
        mIteminfoList.Clear();
        nextlvinfoList.Clear();
        if (mSkillType == LiveSkillType.none)
        {
            mSkillType = mLiveSkillInfo.skillType;
        }
        mIteminfoList = LiveManager.Instance.GetCollectMatList(mLiveSkillInfo, mLiveSkillInfo.skillTypeConfig);
        nextlvinfoList = LiveManager.Instance.GetNextLvCollectMatList(mLiveSkillInfo, mLiveSkillInfo.skillTypeConfig);
        for (int i = 0; i < nextlvinfoList.Count; i++)
        {
            mIteminfoList.Add(nextlvinfoList[i]);
        }
        collectItemScroll.ClearData();
        collectItemScroll.AddItemList<ItemInfo>(mIteminfoList);
        collectItemScroll.ResetPosition();
        RefreshLiveSkillInfo();
    }
    /// <summary>
    /// Writes the collect header from the current skill: name, a language 3131 line containing the
    /// name, the proficiency bar as a ratio, the level against GetMaxLevel, and the jinji button
    /// hidden at IsArriveLastMaxLevel.
    /// </summary>
    void RefreshLiveSkillInfo()
    {
        if (mLiveSkillInfo != null)
        {

            List<LiveSkillInfo> infolist = LiveManager.Instance.GetMakeSkillList(mSkillType);
            if (mLiveSkillInfo == null)
            {
                mLiveSkillInfo = infolist[0];
            }
            mLabItemName.text = mLiveSkillInfo.name;
            text.text = LanguageManager.Instance.GetLanguage(3131,mLiveSkillInfo.name);
            mLabTarName.text = mLiveSkillInfo.name;
            mSlLiveSkillExp.value = (float)mLiveSkillInfo.proficiency / (float)mLiveSkillInfo.maxProficiency;
            mLabLiveSkillLv.text = "Lv." + mLiveSkillInfo.level.ToString() + "/" + mLiveSkillInfo.GetMaxLevel().ToString();

            mLabLiveSkillExp.text = mLiveSkillInfo.proficiency + "/" + mLiveSkillInfo.maxProficiency;
            if (mLiveSkillInfo.IsArriveLastMaxLevel(mLiveSkillInfo))
            {
                Utils.SetActive(mTrJinjiBtn, false);
            }
            else
            {
                Utils.SetActive(mTrJinjiBtn, true);
            }

            if (mLiveSkillInfo.IsArriveLastMaxLevel(mLiveSkillInfo))
            {
                Utils.SetActive(mTrJinjiBtn, false);
            }
            else
            {
                Utils.SetActive(mTrJinjiBtn, true);
            }
        }

    }
    /// <summary>
    /// Reads the career data keyed by the skill's state and builds the notice arguments. When
    /// needitem is set, the notice includes an item line of name, bag count and needed count. On
    /// confirmation, LiveSkillBreakUpReq is sent only if the level has reached GetMaxLevel and the
    /// gold is enough, and in the item branch the items must also be enough. Otherwise the first
    /// failing check shows its notice.
    /// </summary>
    public void OnClickJinji()
    {
        LiveCareerData _careerdata = LoaderManager.Instance.GetConfigData<LiveCareerData>(mLiveSkillInfo.state);
        ItemInfo _item = mLiveSkillInfo.GetNeedItem(_careerdata);
        string needcount = mLiveSkillInfo.GetNeedCount(_careerdata).ToString();
        string level = mLiveSkillInfo.level.ToString();
        string needcost = _careerdata.gold.ToString();

        string iteminfo = string.Empty;
        string maxlevel = mLiveSkillInfo.GetMaxLevel().ToString();
        string curcount = string.Empty;
        if (_item != null)
        {
            curcount = BagManager.Instance.GetItemCountByConfigID(_item.configID, Place.BAG).ToString();
            iteminfo = _item.name + "：" + curcount + "/" + needcount;
        }
        if (_careerdata.needitem != string.Empty)
        {
            GameNotice.ShowNotice(200, delegate (object p)
            {
                if (mLiveSkillInfo.level >= mLiveSkillInfo.GetMaxLevel() && GameUtils.hasEnoughMoney(ShopCostType.gold, _careerdata.gold) &&
                  mLiveSkillInfo.IsHasEnoughLiveCareerItem(_careerdata))
                {
                    LiveSkillBreakUpReq req = new LiveSkillBreakUpReq();
                    req.liveskillid = mLiveSkillInfo.configId;
                    NetworkManager.Instance.SendMsgToServer<LiveSkillBreakUpReq>(req);
                }
                else
                {
                    if (mLiveSkillInfo.level < mLiveSkillInfo.GetMaxLevel())
                    {
                        GameNotice.ShowNotice(542);

                    }
                    else if (!GameUtils.hasEnoughMoney(ShopCostType.gold, _careerdata.gold))
                    {
                        GameNotice.ShowNotice(541);
                    }
                    else if (!mLiveSkillInfo.IsHasEnoughLiveCareerItem(_careerdata))
                    {
                        GameNotice.ShowNotice(540);
                    }
                }
            }, null, null, new object[] { level, needcost, iteminfo, maxlevel });
        }
        else
        {
            GameNotice.ShowNotice(242, delegate (object p)
            {
                if(mLiveSkillInfo.level >= mLiveSkillInfo.GetMaxLevel()&&GameUtils.hasEnoughMoney(ShopCostType.gold, _careerdata.gold,false))
                {
                    LiveSkillBreakUpReq req = new LiveSkillBreakUpReq();
                    req.liveskillid = mLiveSkillInfo.configId;
                    NetworkManager.Instance.SendMsgToServer<LiveSkillBreakUpReq>(req);
                }
                else
                {
                    if (mLiveSkillInfo.level < mLiveSkillInfo.GetMaxLevel())
                    {
                        GameNotice.ShowNotice(542);

                    }
                    else if (!GameUtils.hasEnoughMoney(ShopCostType.gold, _careerdata.gold))
                    {
                        GameNotice.ShowNotice(541);
                    }
                    else if (!mLiveSkillInfo.IsHasEnoughLiveCareerItem(_careerdata))
                    {
                        GameNotice.ShowNotice(540);
                    }
                }

            }, null, null, new object[] { level, needcost, maxlevel });
        }

    }
    #endregion

    /// <summary>
    /// Clears the skill and recipe so the next open chooses defaults, plays music 104 and closes
    /// the window.
    /// </summary>
    public void OnClickCloseWindow()
    {
        mLiveSkillInfo = null;
        mBagObjectInfo = null;
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
        UIManager.Instance.CloseWindow<MakeLiveWindow>();
    }

}
