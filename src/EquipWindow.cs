/*
 * Runs a tabbed equipment window with a bag tab and three further tabs (Strengthen, Wash,
 * Quality), plus a one-click put-on action and a sell-selection mode. Tab clicks, bag clicks and
 * manager events all flow into RefreshUI, OnRefreshBagByEquip and RefreshCurPageUI. Together these
 * rebuild the worn-equipment slots, the padded bag scroll list and the active page. The selection
 * is held in two fields: mEquipInfo, which loaded pages read through closures, and mBagObjectInfo,
 * which drives highlighting. SetSelecBagObjectInfo keeps the two in step. Pages are created from
 * prefabs on first visit, and most refreshes return early until the current page exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// 装备窗口
/// </summary>
public class EquipWindow : MyWindow
{
    #region 窗口参数
    //目标装备
    private EquipInfo mEquipInfo = null;
    //装备背包分页
    private int mCurPage = 0;
    #endregion

    #region 枚举类
    /// <summary>
    /// Tab identifiers, starting at 1. Each value's name is also used as a prefab name suffix in
    /// LoadPage and as a child name under btntr in OnFunOpen, so renaming a value breaks those
    /// lookups.
    /// </summary>
    public enum EquipWndPage
    {
        Equip = 1,     //装备背包
        Strengthen,   //强化炼化页
        Wash,   //洗练页
        Quality,    //品质页
    }
    /// <summary>
    /// Bag interaction mode. While it is sell, clicks toggle items in mListSelectEquip instead of
    /// selecting or opening tips, and the sell button colour changes.
    /// </summary>
    public enum SellOp
    {
        none = 0,   //没有
        sell,   //出售
    }
    #endregion

    #region 静态控件
    /// <summary>
    /// Holder for the large selected-equipment display. Its visibility is set by RefreshShowEquip
    /// and then may be overridden by the per-page refresh methods.
    /// </summary>
    public Transform mTrShowEquip = null;  //装备图标展示
    public Transform mTrShowEquipBk = null;    //奖励装备的显示底框
    //Tips
    private EquipWindowTips mTips = null;
    /// <summary>
    /// Parent of the tab buttons, whose children are found by tab name so locked functions can be
    /// hidden.
    /// </summary>
    public Transform btntr;
    public UIGrid grid;
    #endregion

    #region 动态控件
    //窗口页签控制
    private CommonPageCtrl<EquipWndPage> mCommonPageCtrl = null;
    /// <summary>
    /// Tab buttons handed to CommonPageCtrl in OnInitWindow. Each button's
    /// UIEventListener.parameter carries its EquipWndPage value, which OnClickChangePage reads.
    /// </summary>
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
    #endregion

    #region 动态页面
    //动态页面容器
    private Dictionary<EquipWndPage, Transform> mDicPageTr = new Dictionary<EquipWndPage, Transform>();
    //各个页面
    private EwEquipPage mEwEquipPage = null;
    /// <summary>
    /// Page components are assigned in LoadPage when their prefab is first created. They stay null
    /// until then, so every use is null-checked.
    /// </summary>
    private EwStrengthenPage mEwStrengthenPage = null;
    private EwWashPage mEwWashPage = null;
    private EwQualityPage mEwQualityPage = null;
    #endregion

    #region 控件参数
    //当前窗口页签:默认为装备背包
    private EquipWndPage mEquipWndPage = EquipWndPage.Equip;
    //Tab页功能合集
    private Dictionary<EquipWndPage, GuideFunType> mDicGuideFun = new Dictionary<EquipWndPage, GuideFunType>();
    #endregion

    #region 右侧背包页面
    //排序params
    private int mSortPage = 4;
    #endregion

    #region 出售相关
    /// <summary>
    /// Number of equipment change events that OnEquipChange waits for after a put-on. It gets one
    /// for each slot that receives a new item, plus one more when that slot already held an item.
    /// </summary>
    private int putCount = 0;   //穿戴装备计数
    /// <summary>
    /// Set by OnClickPutOn when something was put on. It routes the following OnEquipChange calls
    /// into a combined summary instead of one notice per change.
    /// </summary>
    private bool isPutFlag = false; //一键穿戴状态
    /// <summary>
    /// Counts OnEquipChange calls since the put-on began, and is compared with putCount.
    /// </summary>
    private int msgCount = 0;       //消息计数
    /// <summary>
    /// Running sum of combat value changes while a put-on or an equipment-change batch is being
    /// totalled.
    /// </summary>
    private int combatValue = 0;      //临时战斗变量
    //出售
    private SellOp mSellOp = SellOp.none;
    public Transform mTrSellBtn = null;  //一键放入
    public UILabel mLabSell = null;  //一键放入文字
    public UISprite mSprSell = null;  //一键放入
    #endregion

    #region 背包装备出售页面
    //背包页控件
    public BetterScrollView mBagScroll = null;
    //查看其他页面
    public Transform mTrChoosePage = null;
    //选择的tog
    public UISprite mSprSelect = null;
    //当前背包名
    public UILabel mLabChooseName = null;
    //排序
    public UILabel mLabSortPage = null;
    //选择的排序精灵
    public UISprite mSprSortPageSpr = null;
    //排序标签
    public Transform sortPos = null;
    // 选择要出售的装备集合
    private List<BagObjectInfo> mListSelectEquip = new List<BagObjectInfo>();
    #endregion

    #region 右侧玩家选择的当前装备
    //当前队伍穿戴页面
    public Transform mTrScrollSelect = null;
    /// <summary>
    /// Grid whose children are named after EquipType values. OnInitBag, RefreshNowEquip and the
    /// selection fallbacks resolve each child name back to a slot type.
    /// </summary>
    public UIGrid mGridNowEquip = null;
    //当前选中的BagObjectInfo
    private BagObjectInfo mBagObjectInfo = null;
    //当前精灵列表
    public Dictionary<EquipType, PartnerEquipUI> mListNowEquipUI = new Dictionary<EquipType, PartnerEquipUI>();
    //当前精灵背包列表
    private List<EquipPutItemUI> mListEquipPutItemUI = new List<EquipPutItemUI>();
    //当前页面的列表
    private List<EquipInfo> allEquipList = new List<EquipInfo>();
    //排序按钮的位置
    private Vector3 sortbtnpos;

    
    #endregion

    #region Window基础接口
    /// <summary>
    /// 窗口初始化
    /// </summary>
    /// <returns></returns>
    protected override void OnInitWindow()
    {
        //关闭场景
        mbCloseCamera = true;
        //页签配置
        mCommonPageCtrl = new CommonPageCtrl<EquipWndPage>(mListCommonPageBtn, OnClickChangePage);
        //背包挺初始化
        OnInitBag();
        //装备出售
        InitSell();

        // Only these three tabs depend on unlocked functions. The Equip tab is not listed, so
        // OnFunOpen never hides it.
        mDicGuideFun.Add(EquipWndPage.Strengthen, GuideFunType.equip_streng);
        mDicGuideFun.Add(EquipWndPage.Wash, GuideFunType.equip_wash);
        mDicGuideFun.Add(EquipWndPage.Quality, GuideFunType.equip_careerup);
    }

    /// <summary>
    /// 获取窗口参数列表
    /// </summary>
    /// <returns></returns>
    protected override List<object> OnGetWndParamList()
    {
        // The order here must match the indexes read in OnSetWndParamList: page first, then the
        // target equipment.
        return new List<object> { mEquipWndPage, mEquipInfo };
    }

    /// <summary>
    /// 设置窗口参数列表
    /// </summary>
    /// <param name="_params"></param>
    protected override void OnSetWndParamList(List<object> _params)
    {
        // Expects exactly the two entries produced by OnGetWndParamList, in that order. The casts
        // throw if another type is passed.
        mEquipWndPage = (EquipWndPage)_params[0];
        mEquipInfo = (EquipInfo)_params[1];
        // Starts both selection fields on the same item, so highlighting and the pages agree
        // before any click.
        mBagObjectInfo = mEquipInfo;
    }

    /// <summary>
    /// 获取窗口相关关联的窗口
    /// </summary>
    /// <returns></returns>
    protected override void OnOperateRelatedWindow()
    {
        //关联窗口没有关联: 1.一键购买UI
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object> { EasyBuyOpType.normal, mbIndependent });
    }

    /// <summary>
    /// 窗口打开
    /// </summary>
    protected override void OnOpenWindow()
    {
        // Order matters: OnFunOpen shows or hides the tabs first. RefreshUI then loads the page
        // and fills the bag scroll, and RefreshSelectEquip last so the frame can find the freshly
        // created scroll items.
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);
        OnFunOpen();
        RefreshUI();
        RefreshSelectEquip();
    }

    /// <summary>
    /// Shows each gated tab button only while FuncManager reports its function open. It also runs
    /// on actionFunOpen, so a tab appears as soon as its function unlocks.
    /// </summary>
    private void OnFunOpen()
    {
        foreach (var item in mDicGuideFun)
        {
            // Finds the button by the tab's enum name, for example the child named "Wash" for
            // EquipWndPage.Wash.
            Utils.SetActive(btntr.Find(item.Key.ToString()), FuncManager.Instance.HasOpen(item.Value));
        }
        // Re-lays out the grid so hidden buttons leave no gaps.
        grid.Reposition();
    }


    /// <summary>
    /// 窗口关闭
    /// </summary>
    protected override void OnCloseWindow()
    {
        //窗口关闭:关闭相关页面
        if (null != mEwEquipPage)
        {
            // Only the Equip and Strengthen pages receive OnClose here, while OnUnRegister reaches
            // all four page fields.
            mEwEquipPage.OnClose();
        }
        if (null != mEwStrengthenPage)
        {
            mEwStrengthenPage.OnClose();
        }
        // Clears the selection, sell mode, chosen sell items and put-on counters, so reopening
        // starts with no sell state left from the last session.
        mBagObjectInfo = null;
        mSellOp = SellOp.none;
        mListSelectEquip.Clear();
        // Resets the put-on summary counters, so a half-finished batch is not carried into the
        // next opening.
        ClearData();
    }

    /// <summary>
    /// 窗口注册事件
    /// </summary>
    protected override void OnRegisterEvent()
    {
        // Every subscription here has a matching removal in OnUnRegister. A handler added to one
        // list must be added to the other, or the singletons keep calling a closed window.
        FuncManager.Instance.actionFunOpen += OnFunOpen;
        //装备变更
        MyTeamInfo.Instance.masterPartner.actionEquipChange += OnEquipChange;

        //队伍属性变更
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;

        //装备属性变化
        BagManager.Instance.actionEquipAttributeChange += OnEquipAttributeChange;

        //背包数据变化
        BagManager.Instance.actionBagChange += OnBagChange;

        //强化结果
        EquipManager.Instance.actionStrengthenResult += OnStrengthenResult;

        //装备升阶结果
        EquipManager.Instance.actionEquipUpAck += OnEquipUpResult;
    }

    /// <summary>
    /// 注销消息
    /// </summary>
    protected override void OnUnRegister()
    {
        // Mirrors OnRegisterEvent one subscription at a time, then lets each loaded page detach
        // its own handlers.
        FuncManager.Instance.actionFunOpen -= OnFunOpen;
        //装备变更
        MyTeamInfo.Instance.masterPartner.actionEquipChange -= OnEquipChange;

        //队伍属性变更
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;

        //装备属性变化
        BagManager.Instance.actionEquipAttributeChange -= OnEquipAttributeChange;

        //背包数据变化
        BagManager.Instance.actionBagChange -= OnBagChange;

        //强化结果
        EquipManager.Instance.actionStrengthenResult -= OnStrengthenResult;

        //装备升阶结果
        EquipManager.Instance.actionEquipUpAck -= OnEquipUpResult;

        //窗口关闭:关闭相关页面
        if (null != mEwEquipPage)
        {
            // Pages that were never loaded are null and are skipped.
            mEwEquipPage.OnUnRegister();
        }
        if (null != mEwStrengthenPage)
        {
            mEwStrengthenPage.OnUnRegister();
        }
        if (null != mEwWashPage)
        {
            mEwWashPage.OnUnRegister();
        }
        if (null != mEwQualityPage)
        {
            mEwQualityPage.OnUnRegister();
        }
    }

    #endregion

    #region 装备出售（专属出售）
    //一键放入
    private void OnClickPutOn(GameObject _go)
    {
        // Both server checks are made with the same arguments as the tab-change guard. Either
        // returning true stops the put-on before any equipment is touched.
        if (GameUtils.IsServerPk(ServiceMapType.normal, true, 566)) return;
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, 566)) return;

        // isPut records whether any slot was changed. single records whether the best weapon found
        // is two-handed.
        bool isPut = false;//是否已经穿戴
        putCount = 0;//穿戴装备计数
        bool single = false;//判断是否有双手武器
        // Visits every EquipType value in declaration order and asks the bag for the best
        // candidate for the master partner in that slot.
        foreach (EquipType nowType in System.Enum.GetValues(typeof(EquipType)))
        {
            EquipInfo bagBestEquipInfo = BagManager.Instance.GetBestEquip(nowType, MyTeamInfo.Instance.masterPartner);//当前背包里最好的装备
            if (bagBestEquipInfo == null)
            {
                continue;
            }
            // Expired equipment is reported by name and left in the bag.
            if (bagBestEquipInfo.isOverTimeEquip)
            {
                GameNotice.ShowNotice(1043, null, null, null, bagBestEquipInfo.name);
                continue;
            }
            // single is set before the CanEquip check, so a best two-handed weapon blocks the
            // shield even if the weapon itself cannot be worn. The shield check only sees it when
            // weapon comes before shield in EquipType's value order.
            if (bagBestEquipInfo.equipType == EquipType.weapon && !bagBestEquipInfo.isSingleHandWeapon())
            {
                single = true;
            }
            if (BagManager.Instance.CanEquip(bagBestEquipInfo) == false) continue;//当前装备不可被该精灵穿戴
            //判断盾和双手武器的穿戴
            if (bagBestEquipInfo.equipType == EquipType.shield)
            {
                if (single)
                {
                    continue;
                }
            }
            EquipInfo myEquipInfo = MyTeamInfo.Instance.masterPartner.GetEqip(nowType);//当前身上装备
            // Only equipment not already worn by the master partner is swapped in. A slot with
            // existing gear adds two to putCount, for example two new items with one replacement
            // gives putCount 3.
            if (bagBestEquipInfo.owner != MyTeamInfo.Instance.masterPartner)
            {
                GameUtils.OnChangeEquip(bagBestEquipInfo, MyTeamInfo.Instance.masterPartner, false);
                putCount++;
                if (myEquipInfo != null)
                {
                    putCount++;
                }
                isPut = true;
            }
        }
        // isPutFlag is set only when a change was issued, so OnEquipChange totals the following
        // events instead of showing one notice per change.
        if (isPut)
        {
            isPutFlag = true;
            GameNotice.ShowNotice(429);
        }
        // The combat notice is shown in addition to the other notices; it does not stop the
        // put-on.
        if (MainGame.Instance.isInCombat)
        {
            //如果在战斗中则提示
            GameNotice.ShowNotice(368);
        }
        // No slot changed, so the notice saying nothing better could be worn is shown instead.
        if (putCount == 0)
        {
            //当前队伍无法穿戴提升战斗力装备
            GameNotice.ShowNotice(668);
        }
    }


    //装备改变的提示信息
    public void OnEquipChange(EquipType _type, EquipInfo _old, EquipInfo _new)
    {
        // A missing item counts as zero combat value. Removing a 120 item with nothing new gives
        // changeVal -120.
        int newCombat = _new != null ? _new.combatValue : 0;
        int oldCombat = _old != null ? _old.combatValue : 0;
        int changeVal = newCombat - oldCombat;

        // Batched put-on path: changes accumulate until msgCount reaches putCount. For example,
        // with putCount 3 and changes +50, -20 and +30, one notice reports +60 on the third call.
        if (isPutFlag)
        {
            msgCount++;
            combatValue += changeVal;
            if (msgCount == putCount)
            {
                //当前EquipType已经穿戴完
                if (combatValue > 0)
                {
                    // Positive totals use notice 554 with the gain. Zero or negative totals use
                    // notice 555 with the value negated, so it shows as a positive amount.
                    GameNotice.ShowNotice(554, null, null, null, combatValue);
                }
                else
                {
                    GameNotice.ShowNotice(555, null, null, null, -combatValue);
                }
                // Resetting all three counters ends the batch, so later single changes report one
                // by one again.
                combatValue = 0;
                msgCount = 0;
                isPutFlag = false;
            }

        }
        else
        {
            // While the bag manager flags an equipment change, deltas accumulate, and a notice is
            // emitted and the total reset only on a call that carries a new item.
            if (BagManager.Instance.isEquipChange)
            {
                //当前装备合成模式 一次性 全部更改
                combatValue += changeVal;
                if (_new != null)
                {

                    if (combatValue > 0)
                    {
                        GameNotice.ShowNotice(554, null, null, null, combatValue);
                    }
                    else
                    {
                        GameNotice.ShowNotice(555, null, null, null, -combatValue);
                    }
                    combatValue = 0;
                }

            }
            else
            {
                // Ordinary single change: reports the difference for this slot alone. A drop from
                // 300 to 250 shows notice 555 with 50.
                if (changeVal > 0)
                {
                    GameNotice.ShowNotice(554, null, null, null, changeVal);
                }
                else
                {
                    GameNotice.ShowNotice(555, null, null, null, -changeVal);
                }
            }
        }

    }

    /// <summary>
    /// Resets only the put-on summary state. putCount is recomputed on each put-on click.
    /// </summary>
    public void ClearData()
    {
        combatValue = 0;
        msgCount = 0;
        isPutFlag = false;
    }

    #endregion

    #region 各个Page页面的操作及加载
    /// <summary>
    /// 返回页面是否存在
    /// </summary>
    /// <param name="_page"></param>
    /// <returns></returns>
    protected bool HasLoad(EquipWndPage _page)
    {
        // A page counts as loaded once its prefab transform is recorded in mDicPageTr.
        return mDicPageTr.ContainsKey(_page);
    }

    /// <summary>
    /// 加载页面
    /// </summary>
    /// <param name="_page"></param>
    protected bool LoadPage(EquipWndPage _page)
    {
        // Runs only on a page's first visit and returns true when it created the page. Later calls
        // return false without side effects.
        if (HasLoad(_page) == false)
        {
            // Prefab name is built from the tab name, for example "EwStrengthenPage", and parented
            // under the window's "page" child.
            GameObject pageObj = LoaderManager.Instance.GetUIPrefab("Ew" + _page.ToString() + "Page");
            Utils.SetTransParent(pageObj, transform.Find("page"));
            //记录这个tab
            mDicPageTr.Add(_page, pageObj.transform);
            //添加此页面比较高的的装备展示
            if (_page != EquipWndPage.Equip && mTips == null)
            {
                GameObject obj = LoaderManager.Instance.GetUIPrefab("EquipWindowTips");
                Utils.SetTransParent(obj, mTrShowEquip);
                mTips = obj.GetComponent<EquipWindowTips>();
            }
            switch (_page)
            {
                // The Equip case assigns no page component.
                case EquipWndPage.Equip:
                    break;
                case EquipWndPage.Strengthen:
                    mEwStrengthenPage = pageObj.transform.GetComponent<EwStrengthenPage>();
                    // The lambda captures this window, not the current value, so the page always
                    // reads whatever mEquipInfo holds when it calls nowEquip.
                    mEwStrengthenPage.nowEquip = () => { return mEquipInfo; };
                    // Strengthen is the only page set up further right after loading, through
                    // SetProtectItemState.
                    mEwStrengthenPage.SetProtectItemState();
                    break;
                case EquipWndPage.Wash:
                    mEwWashPage = pageObj.transform.GetComponent<EwWashPage>();
                    mEwWashPage.nowEquip = () => { return mEquipInfo; };
                    break;
                case EquipWndPage.Quality:
                    mEwQualityPage = pageObj.transform.GetComponent<EwQualityPage>();
                    mEwQualityPage.nowEquip = () => { return mEquipInfo; };
                    break;
            }
            return true;
        }
        return false;
    }
    #endregion

    #region UI响应函数


    /// <summary>
    /// 队伍属性变更
    /// </summary>
    /// <param name="_attri"></param>
    private void OnTeamAttributeChange(DraviLix.TeamAttribute _attri, int _old, int _new)
    {
        // Only stamina and bag-size changes are handled; other team attributes are ignored.
        switch (_attri)
        {
            case DraviLix.TeamAttribute.vp:
                {
                    //精力变更
                    OnRefreshVp();
                }
                break;
            case DraviLix.TeamAttribute.equipbagcount:
                {
                    // Reports the new bag count against the maximum. The refresh then keeps the
                    // scroll position and jumps to the end, where the padding adds the new empty
                    // slots.
                    GameNotice.ShowNotice(594, null, null, null, _new, BagManager.Instance.GetMaxEquipCount);
                    OnRefreshBagByEquip(false, true);
                }
                break;
        }
    }


    protected override void OnUpdate()
    {
        
    }


    /// <summary>
    /// 点击关闭
    /// </summary>
    public void OnClickClose()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
        UIManager.Instance.CloseWindow<EquipWindow>();
    }

    //tag事件
    private void OnClickChangePage(GameObject _go)
    {
        // The target tab comes from the clicked button's UIEventListener.parameter, which must
        // hold an EquipWndPage.
        UIEventListener mUIEventListener = _go.GetComponent<UIEventListener>();
        EquipWndPage mInEquipWndPage = (EquipWndPage)mUIEventListener.parameter;
        // Leaving the equip tab is blocked when either server check reports true.
        if (mInEquipWndPage != EquipWndPage.Equip && (GameUtils.IsServerPk(ServiceMapType.normal, true, 566) || GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, 566)))
        {
            return;
        }
        // Clicking the tab already shown does nothing, so the page is not rebuilt and the
        // selection is not reset.
        if (mEquipWndPage != mInEquipWndPage)
        {
            mEquipWndPage = mInEquipWndPage;
            //刷新界面
            RefreshUI();
            RefreshSelectEquip();
        }
    }

    /// <summary>
    /// Full refresh for the current tab. LoadPage must run before the SetActive loop and the bag
    /// refresh, because both skip pages that are not yet in mDicPageTr.
    /// </summary>
    private void RefreshUI()
    {
        //刷新按钮样式
        OnRefreshOp();
        //加载页面
        LoadPage(mEquipWndPage);
        // Marks the tab button and then shows only the current page's transform, hiding every
        // other loaded page.
        mCommonPageCtrl.SetSelect(mEquipWndPage);
        foreach (var item in mDicPageTr)
        {
            // Only pages already loaded are toggled. Unvisited pages do not exist yet.
            Utils.SetActive(item.Value, item.Key == mEquipWndPage);
        }
        //显示小圆圈
        Utils.SetActive(mTrShowEquipBk, mEquipWndPage != EquipWndPage.Equip);
        //刷新背包操作界面
        OnRefreshBagByEquip();

        //刷新当前界面
        RefreshCurPageUI();
    }

    /// <summary>
    /// Updates the selected-equipment display, then lets the active tab redraw itself. On the Equip
    /// tab this only clears the page data if the page component exists.
    /// </summary>
    private void RefreshCurPageUI()
    {
        //展示装备
        RefreshShowEquip();

        //数据不存在
        if (!HasLoad(mEquipWndPage)) { return; }

        switch (mEquipWndPage)
        {
            case EquipWndPage.Equip:
                {
                    if (null != mEwEquipPage)
                    {
                        mEwEquipPage.ClearData();
                    }
                }
                break;
            case EquipWndPage.Strengthen:
                {
                    OnRefreshStrengthen();
                }
                break;
            case EquipWndPage.Wash:
                {
                    OnRefreshWash();
                }
                break;
            case EquipWndPage.Quality:
                {
                    OnRefreshQuality();
                }
                break;
        }
    }

    /// <summary>
    /// 刷新设置边框装备
    /// </summary>
    private void RefreshShowEquip()
    {
        // Hidden on the Equip tab and when nothing is selected. The Strengthen, Wash and Quality
        // refreshes may change this afterwards, since RefreshCurPageUI calls them after this
        // method.
        Utils.SetActive(mTrShowEquip, mEquipInfo != null && mEquipWndPage != EquipWndPage.Equip);
        // mTips is null until an upgrade page has been loaded.
        if (mTips != null)
        {
            mTips.SetTips(mEquipInfo);
        }
    }

    //设置当前装备信息
    private void SetShowEquip(EquipInfo _info)
    {
        // Updates only mEquipInfo. Callers use SetSelecBagObjectInfo when the highlight must
        // follow too.
        mEquipInfo = _info;
    }

    /// <summary>
    /// 精力刷新有的需要
    /// </summary>
    private void OnRefreshVp()
    {
        //如果没打开过，不刷新
        if (!HasLoad(mEquipWndPage)) { return; }
    }
    #endregion

    #region 排序以及其他公用代码
    //根据选中背包页面依据SortType进行排序
    private int CommonSortCompare(BagObjectInfo _a, BagObjectInfo _b)
    {
        // Every item in the equipment bag lists is cast to EquipInfo, so a non-equipment object
        // here throws InvalidCastException.
        EquipInfo aEquip = (EquipInfo)_a;
        EquipInfo bEquip = (EquipInfo)_b;
        // mSortPage holds a BagSortType as an int. Each mode compares its keys in order, and ties
        // in all of them fall through to configID descending.
        switch ((DraviLix.BagSortType)mSortPage)
        {
            case DraviLix.BagSortType.combatvalue:
                if (aEquip.combatValue != bEquip.combatValue)
                {
                    // Descending: comparing b to a puts higher combat value first. A 500 item
                    // sorts before a 300 item because 500.CompareTo(300) is positive.
                    return bEquip.combatValue.CompareTo(aEquip.combatValue);
                }
                if( aEquip.equipType != bEquip.equipType)
                {
                    // Slot type ascending, by EquipType's underlying value.
                    return aEquip.equipType.CompareTo(bEquip.equipType);
                }
                if (_a.needLevel != _b.needLevel)
                {
                    return _b.needLevel.CompareTo(_a.needLevel);
                }
                break;
            // Required level descending first, then slot type ascending, then combat value
            // descending.
            case DraviLix.BagSortType.needlevel:
                if (_a.needLevel != _b.needLevel)
                {
                    return _b.needLevel.CompareTo(_a.needLevel);
                }
                if (aEquip.equipType != bEquip.equipType)
                {
                    return aEquip.equipType.CompareTo(bEquip.equipType);
                }
                if (aEquip.combatValue != bEquip.combatValue)
                {
                    return bEquip.combatValue.CompareTo(aEquip.combatValue);
                }
                break;
            // Groups by slot type and sub type ascending, then level descending and combat value
            // descending.
            case DraviLix.BagSortType.configId:

                if (aEquip.equipType != bEquip.equipType)
                {
                    return aEquip.equipType.CompareTo(bEquip.equipType);
                }
                if (aEquip.subType != bEquip.subType)
                {
                    return aEquip.subType.CompareTo(bEquip.subType);
                }
                if (_a.needLevel != _b.needLevel)
                {
                    return _b.needLevel.CompareTo(_a.needLevel);
                }
                if (aEquip.combatValue != bEquip.combatValue)
                {
                    return bEquip.combatValue.CompareTo(aEquip.combatValue);
                }
                break;
        }
        // Final tie-break, and the only key for sort values not matched above.
        return _b.configID.CompareTo(_a.configID);
    }


    
    //更改背包排序页签
    public void OnClickChangeSortPage()
    {
        // Runs when the selection window reports a choice. It stores the sort mode, rebuilds the
        // bag, and turns the arrow sprite back from the 180° it was given while the window is
        // open.
        Action<int> callback =
            (int a) =>
            {
                mSortPage = a;
                OnRefreshBagByEquip();
                mSprSortPageSpr.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            };
        // Passes the current mode, the callback and the saved sort button position, so the
        // selection window can open next to the button.
        UIManager.Instance.OpenWindowByParamList<BagPageSelectWindow>(new List<object>() { 8, mSortPage, callback, BagPageSelectWindow.Page.sortpage, sortbtnpos });
        mSprSortPageSpr.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
    }
    #endregion

    #region 出售页面功能接口

    //出售页面初始化
    private void InitSell()
    {
        
    }


    //刷新出售页面的按钮样式及背包状态
    private void OnRefreshOp()
    {
        // In sell mode the button is red once at least one item is chosen and blue while none is.
        // Outside sell mode it is green.
        switch (mSellOp)
        {
            case SellOp.sell:
                // mLabSell and mSprSell are recoloured together through GameUtils.SetBtnColor.
                GameUtils.SetBtnColor(mListSelectEquip.Count > 0 ? BtnColor.red : BtnColor.blue, mSprSell, mLabSell);
                break;
            case SellOp.none:
                GameUtils.SetBtnColor(BtnColor.green, mSprSell, mLabSell);
                break;
        }
        //刷新限制状态
        RefreshLimit();
    }

    /// <summary>
    /// Leaves sell mode and drops all chosen items before repainting the button and slots.
    /// </summary>
    public void CancelSell()
    {
        //结束出售
        mSellOp = SellOp.none;
        mListSelectEquip.Clear();
        OnRefreshOp();
    }

    //出售按钮响应
    public void OnClickSell()
    {
        // Selling itself is handled by EquipSellWindow; this only opens it.
        UIManager.Instance.OpenWindow<EquipSellWindow>();
    }
    #endregion
    #region 背包装备出售页面
    //装备背包
    private void OnInitBag()
    {
        //队伍展示
        mListNowEquipUI.Clear();
        //穿戴页切换
        foreach (EquipType item in System.Enum.GetValues(typeof(EquipType)))
        {
            // Slot types with no matching child under mGridNowEquip are skipped, so
            // mListNowEquipUI holds only types that have a slot in the layout.
            Transform trEquipRoot = mGridNowEquip.transform.Find(item.ToString());
            if (trEquipRoot == null) continue;
            GameObject obj = LoaderManager.Instance.GetUIPrefab("PartnerEquipUI");
            Utils.SetTransParent(obj, trEquipRoot);
            PartnerEquipUI equipUI = obj.GetComponent<PartnerEquipUI>();
            equipUI.actionIsSelect = IsSelectItem;
            // Both slot UIs and bag items read the sell mode through lambdas, so they see mode
            // changes without being told again.
            equipUI.nowSellOp = () => { return mSellOp; };
            equipUI.actionClickEquip = OnClickChooseBagObjectInfo;
            mListNowEquipUI.Add(item, equipUI);
        }

        //保存初始位置
        sortbtnpos = Utils.GetOffPosition(sortPos,transform);//添加排序页面

        //背包装备
        mBagScroll.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            foreach (BetterScrollObject item in _list)
            {
                EquipPutItemUI putItem = item as EquipPutItemUI;
                putItem.actionClickChosseItem = OnClickChooseBagObjectInfo;
                putItem.actionIsSelect = IsSelectItem;
                putItem.nowSellOp = () => { return mSellOp; };
                mListEquipPutItemUI.Add(putItem);
            }
        };
    }

    //判断精灵和当前选中是否一致,该选中效果由外部进行限定，该装备是否已经装备上
    private bool IsSelectItem(BagObjectInfo _item)
    {
        // In sell mode an item is selected while it is in the chosen sell list. Otherwise only the
        // single current item is selected, and never on the Equip tab. The comparison is by
        // reference.
        if (mSellOp == SellOp.sell)
        {
            return mListSelectEquip.Contains(_item);
        }
        else
        {
            //装备页面 不需要选中
            if (mEquipWndPage == EquipWndPage.Equip)
            {
                return false;
            }
            else
            {
                return _item == mBagObjectInfo;
            }
        }
    }

    /// <summary>
    /// 刷新当前界面的背包
    /// </summary>
    /// <param name="resetScroll">刷新列表时是否需要重置滚动到第一位</param>
    /// <param name="toend">是否滚动到尾部</param>
    private void OnRefreshBagByEquip(bool resetScroll = true, bool toend = false)
    {
        // Sort label text comes from a language list indexed by mSortPage. The length check only
        // confirms the list has at least one entry for each BagSortType value.
        string[] sortName = LanguageManager.Instance.GetLanguageBuf(434);//排序类型
        if (sortName.Length >= System.Enum.GetValues(typeof(BagSortType)).Length)
        {
            mLabSortPage.text = sortName[mSortPage];//排序文字
        }
        //如果没打开过，不刷新
        if (!HasLoad(mEquipWndPage)) { return; }
        // Rebuilds allEquipList first, because the Strengthen, Wash and Quality bag refreshes use
        // it to check whether the current selection still exists.
        RefreshNowEquip();
        switch (mEquipWndPage)
        {
            case EquipWndPage.Equip:
                OnRefreshEquipBag();
                break;
            case EquipWndPage.Strengthen:
                OnRefreshStrengthenBag();
                break;
            case EquipWndPage.Wash:
                OnRefreshWashBag();
                break;
            case EquipWndPage.Quality:
                OnRefreshQualityBag();
                break;
        }
        // A reset scroll returns to the top. toend then moves to the end, so a call with both set
        // ends at the end.
        if (resetScroll) mBagScroll.ResetPosition();
        if (toend) mBagScroll.ToEnd();
    }


    //响应选择一个启用
    private void OnClickChooseBagObjectInfo(BagObjectInfo _info)
    {
        // Empty padding slots send null and are ignored.
        if (_info == null) return;

        if (mSellOp == SellOp.sell)
        {
            //判断当前装备是否是绑定的，绑定的是无法再出售得到，出售价格为0的也不能选择
            if (((EquipInfo)_info).owner != null || _info.price == 0)
            {
                GameNotice.ShowNotice(535);//提示该装备无法出售
                return;
            }
            if (_info.price != 0)
            {
                // Clicking a chosen item again removes it, so each click toggles membership.
                if (mListSelectEquip.Contains(_info)) mListSelectEquip.Remove(_info);
                else mListSelectEquip.Add(_info);
                OnRefreshOp();
            }

            RefreshLimit();
        }
        else
        {
            //特殊装备不允许选择
            if (mEquipWndPage != EquipWndPage.Equip && ((EquipInfo)_info).isSpecialEquip)
            {
                switch (mEquipWndPage)
                {
                    case EquipWndPage.Quality:
                        {
                            GameNotice.ShowNotice(539);
                        }
                        break;
                    case EquipWndPage.Strengthen:
                        {
                            GameNotice.ShowNotice(537);
                        }
                        break;
                    case EquipWndPage.Wash:
                        {
                            GameNotice.ShowNotice(538);
                        }
                        break;
                }
                return;
            }

            //装备页面打开tips
            if (mEquipWndPage == EquipWndPage.Equip)
            {
                if (null != mEwEquipPage)
                {
                    mEwEquipPage.RefreshPartnerEquip();
                }
                // The tips window gets the clicked item and whatever the master partner wears in
                // the same slot, which may be null, so the two can be compared.
                EquipInfo nowEquip= MyTeamInfo.Instance.masterPartner.GetEqip(((EquipInfo)_info).equipType);

                UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object> { (EquipInfo)_info, EquipTipsOpenType.bag, nowEquip });
            }
            else
            {
                // On upgrade tabs a click changes the selection, then redraws the highlight frame
                // and the page for the new item.
                SetSelecBagObjectInfo(_info);
                RefreshSelectEquip();
                RefreshCurPageUI();
            }
        }
    }

    /// <summary>
    /// Makes every bag item and worn slot redraw, so they pick up the current sell mode, selections
    /// and limits.
    /// </summary>
    private void RefreshLimit()
    {
        foreach (EquipPutItemUI item in mListEquipPutItemUI)
        {
            item.RefreshUI();
        }
        foreach (var item in mListNowEquipUI)
        {
            item.Value.RefreshLimit();
        }
    }

    /// <summary>
    /// 刷新当前精灵装备
    /// </summary>
    private void RefreshNowEquip()
    {
        // allEquipList is rebuilt each time: worn items first, then bag items on the current sub
        // page, where mCurPage 0 means all sub pages.
        allEquipList.Clear();
        //没有数据刷新
        foreach (var item in mListNowEquipUI)
        {
            // Every worn slot UI is pointed at the master partner's equipment for its type.
            item.Value.SetInfo(MyTeamInfo.Instance.masterPartner, item.Key);
        }
        //当前队伍穿着
        foreach (Transform item in mGridNowEquip.transform)
        {
            // Every child of mGridNowEquip must be named exactly after an EquipType value, or
            // Enum.Parse throws ArgumentException.
            EquipType equipType = (EquipType)System.Enum.Parse(typeof(EquipType), item.name);
            EquipInfo nowEquip = MyTeamInfo.Instance.masterPartner.GetEqip(equipType);
            if (nowEquip != null)
            {
                allEquipList.Add(nowEquip);
            }
        }
        //当前精灵背包的装备
        allEquipList.AddRange(BagManager.Instance.GetEquipList((EquipInfo a) => { return mCurPage == 0 || mCurPage == a.subPageType;}));
        //刷新
        mGridNowEquip.Reposition();
    }

    private void SetSelecBagObjectInfo(BagObjectInfo _info)
    {
        // Sets both selection fields together, with the equipment cast done by as, then moves the
        // highlight frame.
        mBagObjectInfo = _info;
        SetShowEquip(mBagObjectInfo as EquipInfo);
        RefreshSelectEquip();
    }

    //刷新选中的大框
    private void RefreshSelectEquip()
    {
        //当前队伍穿着
        foreach (var item in mListNowEquipUI)
        {
            // Worn slot UIs repaint their own highlight using IsSelectItem.
            item.Value.OnRefreshSelect();
        }
        //当前精灵背包的装备
        int mSelectIndex = 0;
        foreach (var item in mListEquipPutItemUI)
        {
            // The frame is placed on the bag item holding the selection. mSelectIndex only records
            // that such an item was found.
            if (item.nowBagObjectInfo == mBagObjectInfo)
            {
                mTrScrollSelect.localPosition = item.transform.localPosition;
                mSelectIndex++;
                break;
            }
        }
        //当前装备选中的框
        Utils.SetActive(mTrScrollSelect, mEquipWndPage != EquipWndPage.Equip && mBagObjectInfo != null && mSelectIndex > 0);
    }

    private void OnRefreshEquip()
    {
        mEwEquipPage.RefreshEquipPage();
    }

    /// <summary>
    /// 刷新装备背包
    /// </summary>
    private void OnRefreshEquipBag()
    {
        //选择的子页签
        List<EquipInfo> equipList = BagManager.Instance.GetEquipList((EquipInfo a) => { return mCurPage == 0 || mCurPage == a.subPageType; });
        // Sorts real items only. The null padding is appended afterwards, so empty slots always
        // come after the items.
        equipList.Sort(CommonSortCompare);

        //可用格子
        for (int i = equipList.Count; i < MyTeamInfo.Instance.equipBagCount; ++i)
        {
            equipList.Add(null);
        }
        //添加可扩展格子
        if (MyTeamInfo.Instance.equipBagCount < GameParamData.Instance.equipBagMax)
        {
            equipList.Add(null);
        }
        //刷新滚动
        mBagScroll.ClearData();
        mBagScroll.AddItemList(equipList);

        string[] labels = LanguageManager.Instance.GetLanguageBuf(28);
        //页签
        if (mCurPage < labels.Length)
        {
            // The sub page label is set only when the language list has an entry for mCurPage.
            mLabChooseName.text = labels[mCurPage];
        }
    }

    public void OnClickChangeSubPage()
    {
        // Stores the chosen sub page, rebuilds the bag for it, and turns the selector arrow back
        // from the 180° it was given while the window is open.
        Action<int> callback = (int a) =>
            {
                mCurPage = a;
                OnRefreshBagByEquip();
                mSprSelect.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            };
        // Also passes the current tab as an int, so the selection window knows which tab opened
        // it.
        UIManager.Instance.OpenWindowByParamList<BagPageSelectWindow>(new List<object>() { 0, mCurPage, callback, BagPageSelectWindow.Page.equipPage, Utils.GetOffPosition(mTrChoosePage, transform), (int)mEquipWndPage });
        mSprSelect.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
    }

    // 装备属性变化
    private void OnEquipAttributeChange(EquipInfo _equip, EquipAttribute _attri)
    {
        // Refreshed before the switch, so allEquipList reflects the change for any bag refresh
        // that follows.
        RefreshNowEquip();
        switch (_attri)
        {
            // Ownership changed: the bag and slots are rebuilt, but only once the Equip page has
            // been loaded.
            case EquipAttribute.partner:
                //精灵修改
                if (HasLoad(EquipWndPage.Equip))
                {
                    //装备页签 背包条件变更
                    OnRefreshBagByEquip();
                }
                break;
            case EquipAttribute.strengthen:
                // Strengthen-level changes repaint the slots and redraw the current page, but only
                // once the Strengthen page exists.
                if (HasLoad(EquipWndPage.Strengthen))
                {
                    RefreshLimit();
                    //刷新强化页
                    RefreshCurPageUI();
                }
                break;
            // Attribute and quality changes share one branch and redraw the Quality page and then
            // the current page, but only once the Quality page exists.
            case EquipAttribute.attribute:
            case EquipAttribute.quality:
                {
                    //属性 列表 品质
                    if (HasLoad(EquipWndPage.Quality))
                    {
                        OnRefreshQuality();
                        RefreshCurPageUI();
                    }
                }
                break;
            // Durability changes always refresh, whatever page is loaded. The repair notice
            // appears only when the item is back at full durability during a single repair.
            case EquipAttribute.durable:
                {
                    //第一次获得的装备、修复装备后背包界面无法更新刷新
                    RefreshCurPageUI();
                    OnRefreshBagByEquip();
                    if (_equip.durable == _equip.maxDurable && EquipManager.Instance.isSingleFix)
                    {
                        GameNotice.ShowNotice(430);
                    }
                }
                break;
        }
    }

    // 背包数据变化
    private void OnBagChange(ItemType _type, BagObjectInfo _info)
    {
        switch (_type)
        {
            case ItemType.equip:
                OnRefreshBagByEquip();
                //删除装备
                RefreshSelectEquip();
                // After an equipment change, only the Strengthen and Quality pages also redraw
                // their details; the Wash page does not.
                if (mEquipWndPage == EquipWndPage.Strengthen || mEquipWndPage == EquipWndPage.Quality)
                {
                    RefreshCurPageUI();
                }
                break;
            case ItemType.item:
                // Non-equipment item changes redraw the current page only, without rebuilding the
                // bag.
                RefreshCurPageUI();
                break;
        }
    }
    #endregion
    #region 装备强化
    /// <summary>
    /// Refreshes the strengthen page, then overrides the visibility set by RefreshShowEquip. The
    /// display shows at maximum level or when the EquipType value is 4 or less, and hides for
    /// higher values. With no selection it stays hidden.
    /// </summary>
    private void OnRefreshStrengthen()
    {
        if (null != mEwStrengthenPage)
        {
            mEwStrengthenPage.RefreshStrengthenPage();
        }
        if (mEquipInfo != null)
        {
            if (mEquipInfo.IsMaxStrengthenLevel)
            {
                //满级时显示装备
                Utils.SetActive(mTrShowEquip, true);
            }
            else if ((int)mEquipInfo.equipType > 4)
            {
                Utils.SetActive(mTrShowEquip, false);
            }
            else
            {
                Utils.SetActive(mTrShowEquip, true);
            }
        }
    }

    /// <summary>
    /// 刷新装备背包
    /// </summary>
    private void OnRefreshStrengthenBag()
    {
        //选择的子页签
        List<EquipInfo> equipList = BagManager.Instance.GetEquipList((EquipInfo a) => { return mCurPage == 0 || mCurPage == a.subPageType;});
        // Same sort and padding as the Equip tab: real items first, then empty slots, then the
        // slot for enlarging the bag.
        equipList.Sort(CommonSortCompare);

        //可用格子
        for (int i = equipList.Count; i < MyTeamInfo.Instance.equipBagCount; ++i)
        {
            equipList.Add(null);
        }
        //添加可扩展格子
        if (MyTeamInfo.Instance.equipBagCount < GameParamData.Instance.equipBagMax)
        {
            equipList.Add(null);
        }

        // Picks a new selection when there is none or the old one is no longer worn or in the bag.
        // allEquipList was rebuilt by RefreshNowEquip just before this.
        if (mEquipInfo == null || !allEquipList.Contains(mEquipInfo))
        {
            if (allEquipList.Count > 0)
            {
                //先选择精灵的装备
                foreach (Transform item in mGridNowEquip.transform)
                {
                    EquipType equipType = (EquipType)System.Enum.Parse(typeof(EquipType), item.name);
                    EquipInfo nowEquip = MyTeamInfo.Instance.masterPartner.GetEqip(equipType);
                    if (nowEquip != null && !nowEquip.isSpecialEquip)
                    {
                        SetSelecBagObjectInfo(nowEquip);
                        break;
                    }
                }
                //没有当前精灵需要的匹配类型，
                if (mEquipInfo == null)
                {
                    // Starts from the first bag entry, then walks the list. A null padding slot
                    // clears the selection and the walk goes on, and the first non-special item
                    // found is kept.
                    SetSelecBagObjectInfo(equipList[0]);
                    foreach (EquipInfo item in equipList)
                    {
                        if (item == null)
                        {
                            SetSelecBagObjectInfo(null);
                        }
                        else if (!item.isSpecialEquip)
                        {
                            SetSelecBagObjectInfo(item);
                            break;
                        }
                    }
                }
            }
        }

        //刷新滚动
        mBagScroll.ClearData();
        mBagScroll.AddItemList(equipList);

        string[] labels = LanguageManager.Instance.GetLanguageBuf(28);
        //页签
        if (mCurPage < labels.Length)
        {
            mLabChooseName.text = labels[mCurPage];
        }
        //刷新当前item ui
        if (null != mEwStrengthenPage)
        {
            // Lets the strengthen page update its material display after the selection may have
            // changed.
            mEwStrengthenPage.OnRefreshStrengthenItem();
        }
    }

    //强化结果
    private void OnStrengthenResult(EquipStrengthenAck _msg)
    {
        if (!HasLoad(EquipWndPage.Strengthen)) return;
        // Destruction is handled before the id check, so any strengthen result that removes
        // equipment clears the selection and rebuilds the whole window.
        if (_msg.resutlt == EquipOpReslut.failed_del)
        {
            //装备扣除 提示装备消失
            GameNotice.ShowNotice(260);
            SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(116);
            mEquipInfo = null;
            RefreshUI();
            return;
        }
        // Other results only matter for the item currently shown.
        if (mEquipInfo == null || mEquipInfo.id != _msg.idEquip) return;

        switch (_msg.resutlt)
        {
            case EquipOpReslut.success:
                //强化成功
                ShowStrengthenSuccessEffect();
                SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(109);
                GameNotice.ShowNotice(256, null, null, null, mEquipInfo.strengthenLevel.ToString());
                break;
            case EquipOpReslut.failed:
                //强化失败

                ShowStrengthenFailedEffect();
                SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(110);

                // A plain failure reports the protection notice only if protection was used and
                // this item's strengthen data lists a protect item count above zero.
                EquipStrengthenData data = mEquipInfo.GetEquipStrengthenData();
                if (_msg.useProtect && data != null && data.protectItemNum > 0)
                {
                    //保护符数量不为0，使用保护符导致
                    GameNotice.ShowNotice(261);
                }
                else
                {
                    GameNotice.ShowNotice(258);
                }

                break;
            // On a failure that lowers the level, the notice shows the level the item now has,
            // unless protection was used.
            case EquipOpReslut.failed_down:
                //强化失败
                ShowStrengthenFailedEffect();
                SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(115);
                if (_msg.useProtect)
                {
                    GameNotice.ShowNotice(261);
                }
                else
                {
                    GameNotice.ShowNotice(259, null, null, null, mEquipInfo.strengthenLevel.ToString());
                }
                break;
        }
    }

    //装备强化成功特效
    private void ShowStrengthenSuccessEffect()
    {
        // Effects play through the tips display, so nothing shows before an upgrade page has
        // created it.
        if (mTips != null)
        {
            mTips.ShowStrengthenSuccessEffect();
        }
    }

    //装备强化失败特效
    private void ShowStrengthenFailedEffect()
    {
        if (mTips != null)
        {
            mTips.ShowStrengthenFailedEffect();
        }
    }
    #endregion
    #region 装备洗练
    /// <summary>
    /// Refreshes the wash page, then shows the display whenever an item is selected.
    /// </summary>
    private void OnRefreshWash()
    {
        if (null != mEwWashPage)
        {
            mEwWashPage.RefreshWashPage();
        }
        Utils.SetActive(mTrShowEquip, mEquipInfo != null);
    }


    /// <summary>
    /// 刷新装备背包
    /// </summary>
    private void OnRefreshWashBag()
    {
        //选择的子页签
        List<EquipInfo> equipList = BagManager.Instance.GetEquipList((EquipInfo a) => { return mCurPage == 0 || mCurPage == a.subPageType; });
        // Sort and padding match the other bag refreshes, so the null slots stay at the end.
        equipList.Sort(CommonSortCompare);

        //可用格子
        for (int i = equipList.Count; i < MyTeamInfo.Instance.equipBagCount; ++i)
        {
            equipList.Add(null);
        }
        //添加可扩展格子
        if (MyTeamInfo.Instance.equipBagCount < GameParamData.Instance.equipBagMax)
        {
            equipList.Add(null);
        }

        // Same reselection rule as the strengthen bag: first worn non-special item, else the first
        // non-special bag item, and only when the current selection is gone.
        if (mEquipInfo == null || !allEquipList.Contains(mEquipInfo))
        {
            if (allEquipList.Count > 0)
            {
                //先选择精灵的装备
                foreach (Transform item in mGridNowEquip.transform)
                {
                    EquipType equipType = (EquipType)System.Enum.Parse(typeof(EquipType), item.name);
                    EquipInfo nowEquip = MyTeamInfo.Instance.masterPartner.GetEqip(equipType);
                    if (nowEquip != null && !nowEquip.isSpecialEquip)
                    {
                        SetSelecBagObjectInfo(nowEquip);
                        break;
                    }
                }
                //没有当前精灵需要的匹配类型，
                if (mEquipInfo == null)
                {
                    SetSelecBagObjectInfo(equipList[0]);
                    foreach (EquipInfo item in equipList)
                    {
                        if (item == null)
                        {
                            SetSelecBagObjectInfo(null);
                        }
                        else if (!item.isSpecialEquip)
                        {
                            SetSelecBagObjectInfo(item);
                            break;
                        }
                    }
                }

            }
        }

        //刷新滚动
        mBagScroll.ClearData();
        mBagScroll.AddItemList(equipList);

        string[] labels = LanguageManager.Instance.GetLanguageBuf(28);
        //页签
        if (mCurPage < labels.Length)
        {
            mLabChooseName.text = labels[mCurPage];
        }

        //刷新当前洗练金item ui
        if (null != mEwWashPage)
        {
            // Updates the wash cost display for the selection chosen above.
            mEwWashPage.OnRefreshWashCost();
        }
    }
    #endregion

    #region 装备品质
    /// <summary>
    /// Refreshes the quality page, then shows the display whenever an item is selected.
    /// </summary>
    private void OnRefreshQuality()
    {
        if (null != mEwQualityPage)
        {
            mEwQualityPage.RefreshQualityPage();
        }
        Utils.SetActive(mTrShowEquip, mEquipInfo != null);
    }

    /// <summary>
    /// 刷新装备背包
    /// </summary>
    private void OnRefreshQualityBag()
    {
        //选择的子页签
        List<EquipInfo> equipList = BagManager.Instance.GetEquipList((EquipInfo a) => { return mCurPage == 0 || mCurPage == a.subPageType;});
        equipList.Sort(CommonSortCompare);

        //可用格子
        for (int i = equipList.Count; i < MyTeamInfo.Instance.equipBagCount; ++i)
        {
            equipList.Add(null);
        }
        //添加可扩展格子
        if (MyTeamInfo.Instance.equipBagCount < GameParamData.Instance.equipBagMax)
        {
            equipList.Add(null);
        }

        // Same reselection rule as the other upgrade bags, run after RefreshNowEquip has rebuilt
        // allEquipList.
        if (mEquipInfo == null || !allEquipList.Contains(mEquipInfo))
        {
            if (allEquipList.Count > 0)
            {
                //先选择精灵的装备
                foreach (Transform item in mGridNowEquip.transform)
                {
                    EquipType equipType = (EquipType)System.Enum.Parse(typeof(EquipType), item.name);
                    EquipInfo nowEquip = MyTeamInfo.Instance.masterPartner.GetEqip(equipType);
                    if (nowEquip != null && !nowEquip.isSpecialEquip)
                    {
                        SetSelecBagObjectInfo(nowEquip);
                        break;
                    }
                }
                //没有当前精灵需要的匹配类型，
                if (mEquipInfo == null)
                {
                    SetSelecBagObjectInfo(equipList[0]);
                    foreach (EquipInfo item in equipList)
                    {
                        if (item == null)
                        {
                            SetSelecBagObjectInfo(null);
                        }
                        else if (!item.isSpecialEquip)
                        {
                            SetSelecBagObjectInfo(item);
                            break;
                        }
                    }
                }
            }
        }

        //刷新滚动
        mBagScroll.ClearData();
        mBagScroll.AddItemList(equipList);

        string[] labels = LanguageManager.Instance.GetLanguageBuf(28);
        //页签
        if (mCurPage < labels.Length)
        {
            mLabChooseName.text = labels[mCurPage];
        }
        //刷新当前品质item ui
        if (null != mEwQualityPage)
        {
            // Updates the quality page's item display for the possibly changed selection.
            mEwQualityPage.OnRefreshQualityItem();
        }
    }


    //升阶结果
    private void OnEquipUpResult(EquipUpAck _msg)
    {
        if (!HasLoad(EquipWndPage.Quality)) return;
        // A destroying result only shows a notice. Unlike the strengthen handler, it does not
        // clear the selection or rebuild.
        if (_msg.resutlt == EquipOpReslut.failed_del)
        {
            //装备扣除 提示装备消失
            GameNotice.ShowNotice(263);
            return;
        }
        // Ignores results for any item other than the one currently selected.
        if (mEquipInfo == null || mEquipInfo.id != _msg.idEquip) return;
        switch (_msg.resutlt)
        {
            case EquipOpReslut.success:
                {
                    GameNotice.ShowNotice(262);
                    ShowQualityUpEffect();
                    SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(112);
                    // Rebuilds the quality bag after a successful upgrade, so the list and
                    // selection reflect the upgraded item.
                    OnRefreshQualityBag();
                }
                break;
            // Any result other than success or destruction shows the same failure notice.
            default:
                {
                    GameNotice.ShowNotice(264);
                }
                break;
        }
    }

    //品质升阶成功
    private void ShowQualityUpEffect()
    {
        // Plays only if an upgrade page has already created the tips display.
        if (mTips != null)
        {
            mTips.ShowQualityUpEffect();
        }
    }
    #endregion
}
