/*
 * Hosts a two-page window. The fight page lists chapter maps with the remaining hang-up time. The
 * collection page covers one life-skill type and shows its materials, level, proficiency and an
 * advance button. Pages are children of pagetr named after the HangUpPage values and are switched
 * by CommonPageCtrl tabs, and OnRefreshCurPage shows the chosen page and refreshes its content.
 * Both scroll views wire their items in OnScrollInitFinish callbacks, handing them delegates that
 * read this window's current state. Skill, team and network events cause refreshes or closing, and
 * a click on a material or on the advance button opens a confirmation notice whose callback moves
 * the player or sends a break-up request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DraviLix;

#region 采集界面
public class CollectLiveWindow : MyWindow
{
    #region 页面类型
    public enum HangUpPage
    {
        fight,
        collection,
    }
    #endregion

    #region 回调
    /// <summary>
    /// Invoked by OnClickCloseWindow after the window has been closed, when set.
    /// </summary>
    public System.Action actionOnCloseWindow;
    #endregion
    #region 界面组件
    // 收集界面
    public BetterScrollView scroll;
    public Transform mTrJinjiBtn;
    public UILabel mLabItemName;  // 名称
    public UISlider mSlExp;       // 熟练度进度条
    public UILabel mLabExp;       // 熟练度
    public UILabel mLabLv;        // 等级

    public Transform pagetr;    // 页面父节点
    public Transform btntr;     // 按钮
    #endregion

    #region 变量
    private LiveSkillInfo nowLiveSkillInfo;     // 当前生活技能
    /// <summary>
    /// Page shown when no param list supplies one.
    /// </summary>
    private HangUpPage mHangUpPage = HangUpPage.fight;  // 当前页
    /// <summary>
    /// Zero means no type has been chosen yet; OnRefreshCollection then takes the type from the
    /// current skill.
    /// </summary>
    private DraviLix.LiveSkillType mSkillType = 0;       // 当前技能类型
    /// <summary>
    /// Each HangUpPage value needs a child of pagetr with the same name, because OnRefreshCurPage
    /// indexes this dictionary for every value.
    /// </summary>
    private Dictionary<HangUpPage, Transform> mDicTranPage = new Dictionary<HangUpPage, Transform>(); // 各页面
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();  // 页签按钮
    private CommonPageCtrl<HangUpPage> mCommonPageCtrl;

    // 打怪界面
    public BetterScrollView mScroll;
    public UILabel mLabLeftTime;

    /// <summary>
    /// Rebuilt each time the fight scroll finishes creating items; OnUnRegister uses it to revert
    /// their effects.
    /// </summary>
    List<FightMapChooseUI> mListFightUI = new List<FightMapChooseUI>();

    private ChapterMapInfo mChapterMapInfo;

    /// <summary>
    /// Handed on to map items through a delegate and to the map info window as a parameter.
    /// </summary>
    private bool canShowEffect = false;

    #endregion
    #region 初始化
    protected override void OnInitWindow()
    {
        mbCloseCamera = true;
        foreach (HangUpPage value in Enum.GetValues(typeof(HangUpPage)))
        {
            Transform tr = pagetr.Find(value.ToString());
            // Dictionary.Add throws on a duplicate key, so each page is registered exactly once
            // here.
            mDicTranPage.Add(value, tr);
        }

        mCommonPageCtrl = new CommonPageCtrl<HangUpPage>(mListCommonPageBtn, OnClickChangePage);


        // Wires both scroll callbacks here, before OnOpenWindow first fills the lists.
        InitFight();
        InitCollection();

        InitBtn();
    }
    #endregion

    #region 窗口参数
    protected override List<object> OnGetWndParamList()
    {
        // Order matters: OnSetWndParamList reads the skill, page, skill type and effect flag back
        // at indexes 0 to 3.
        return new List<object>() { nowLiveSkillInfo, mHangUpPage, mSkillType, canShowEffect };
    }
    protected override void OnSetWndParamList(List<object> _params)
    {
        nowLiveSkillInfo = (LiveSkillInfo)_params[0];
        mHangUpPage = (HangUpPage)_params[1];
        mSkillType = (LiveSkillType)_params[2];
        // The effect flag is optional; a list of three items leaves it false.
        if (_params.Count > 3)
        {
            canShowEffect = (bool)_params[3];
        }
        else
        {
            canShowEffect = false;
        }
    }
    protected override void OnOperateRelatedWindow()
    {
        // Opens EasyBuyWindow as a related window in collect mode and passes this window's
        // mbIndependent flag.
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.collect, mbIndependent });
    }
    #endregion

    #region OnOpen/Close

    protected override void OnOpenWindow()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);
        // 刷新当前页
        OnRefreshCurPage();
    }
    protected override void OnCloseWindow()
    {
    }
    #endregion

    #region F：事件相关
    protected override void OnRegisterEvent()
    {
        MainGame.Instance.actionConnectPkServerResult += OnConnectPkServerResult;
        LiveManager.Instance.actionLiveSkillAttributeUpdate += OnSkillAttributeUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
    }


    protected override void OnUnRegister()
    {
        MainGame.Instance.actionConnectPkServerResult -= OnConnectPkServerResult;
        LiveManager.Instance.actionLiveSkillAttributeUpdate -= OnSkillAttributeUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;

        // 去除Effect
        foreach(FightMapChooseUI fightChooseUI in mListFightUI)
        {
            fightChooseUI.ReverEffect();
        }
    }

    private void OnConnectPkServerResult(NetworkType _result)
    {
        // Only a failed connection closes the window; any other result is ignored.
        if (_result == NetworkType.ConnectFail)
        {
            OnClickCloseWindow();
        }
    }
    #endregion

    #region 各种页事件
    protected override void OnUpdate()
    {

    }

    private void OnClickChangePage(GameObject _go)
    {
        UIEventListener listener = _go.GetComponent<UIEventListener>();
        // Each tab listener's parameter holds its page value, which becomes the current page.
        HangUpPage value = (HangUpPage)listener.parameter;
        mHangUpPage = value;
        OnRefreshCurPage();
    }
    /** 刷新当前页  */
    private void OnRefreshCurPage()
    {
        mCommonPageCtrl.SetSelect(mHangUpPage);
        // 显示界面
        foreach (HangUpPage value in Enum.GetValues(typeof(HangUpPage)))
        {
            // Activates only the page whose key matches the current page and hides every other
            // page.
            Utils.SetActive(mDicTranPage[value], value == mHangUpPage);
        }

        // 刷新页
        switch (mHangUpPage)
        {
            case HangUpPage.fight:
                RefreshFight();
                break;
            case HangUpPage.collection:
                OnRefreshCollection();
                OnRefreshCollection();
                break;
        }
    }
    #endregion

    #region 打怪界面
    public UILabel mLabWaJueLevel;
    public UILabel mLabFaMuLevel;
    void InitFight()
    {
        var tr = mDicTranPage[HangUpPage.fight];

        mScroll.OnScrollInitFinish = (_list) =>
        {
            // Cleared first so the list holds only the item objects the scroll has just created.
            mListFightUI.Clear();

            foreach (BetterScrollObject scrollObj in _list)
            {
                FightMapChooseUI mapChoose = (scrollObj as FightMapChooseUI);
                // A delegate instead of a copied value, so items see later changes to
                // canShowEffect.
                mapChoose.canShowEffect = () => { return canShowEffect; };
                mapChoose.actionOnClickMap = OnClickMap;
                mListFightUI.Add(mapChoose);
            }
        };

    }

    /** 更新战斗UI  */
    void RefreshFight()
    {
        int hangpoint = MyTeamInfo.Instance.hangPoint;   //剩余挂机点
        int addpoint = GameParamData.Instance.hangseektime; //加速挂机点
        int findpoint = GameParamData.Instance.hangcombattime; //寻路挂机点
        int totaltime = findpoint + addpoint;  //单位时间内（60秒）消耗的挂机点
        // Example: 600 points, a cost of 10 and a per-interval sum of 30 give 600 / 10 * 30 =
        // 1800, which is then formatted as seconds.
        float left = hangpoint / GameParamData.Instance.hangUpCost * totaltime;
        mLabLeftTime.text = GameUtils.FormatSecondToTimeStr((int)left);

        List<ChapterMapInfo> mapinfoList = LevelManager.Instance.chapterMapInfoList;
        // The map list is cleared and added again on every refresh, and then the scroll position
        // is reset.
        mScroll.ClearData();
        mScroll.AddItemList(mapinfoList);
        mScroll.ResetPosition();
    }



    void OnTeamAttributeChange(DraviLix.TeamAttribute _attri, int _old, int _now)
    {
        switch (_attri)
        {
            case DraviLix.TeamAttribute.hangpoint:
                // Repeats RefreshFight's time calculation only when the hang point attribute
                // changes; other attributes are ignored.
                int hangpoint = MyTeamInfo.Instance.hangPoint;   //剩余挂机点
                int addpoint = GameParamData.Instance.hangseektime; //加速挂机点
                int findpoint = GameParamData.Instance.hangcombattime; //寻路挂机点
                int totaltime = findpoint + addpoint;  //单位时间内（60秒）消耗的挂机点
                float left = hangpoint / GameParamData.Instance.hangUpCost * totaltime;
                mLabLeftTime.text = GameUtils.FormatSecondToTimeStr((int)left);
                break;
        }
    }

    /** 点击地图 */
    void OnClickMap(ChapterMapInfo _info)
    {
        mChapterMapInfo = _info;
        // Keeps the chosen map, then opens its info window with the map and the effect flag.
        UIManager.Instance.OpenWindowByParamList<ChapterMapInFoWindow>(new List<object>() { mChapterMapInfo, canShowEffect }, false);
    }

    public void OnClickAddVp()
    {
    }

    public void OnClickShowTips()
    {
        Transform mTrBuy = transform.Find("doubleexp/buy");
        // Places the tip at the offset of the doubleexp/buy node relative to this window, moved by
        // (-100, 40).
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Utils.GetOffPosition(transform, mTrBuy) + new Vector3(-100, 40, 0), LanguageManager.Instance.GetLanguage(8873)});
    }

    /** 
     * 挂机时间说明  
     * */
    public void OnClickHangUpTime()
    {
        string text = LanguageManager.Instance.GetLanguage(3381);
        // No tip opens when the text lookup returns nothing.
        if (string.IsNullOrEmpty(text) )
        {
            return;
        }

        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, text });
    }
    #endregion


    #region 采集界面   
    public UILabel text;
    /// <summary>
    /// Rebuilt on every collection refresh from the current and next-level material lists.
    /// </summary>
    private List<ItemInfo> mIteminfoList = new List<ItemInfo>();
    private List<ItemInfo> nextlvinfoList = new List<ItemInfo>();
    void InitCollection()
    {
        var tr = mDicTranPage[HangUpPage.collection];
        Utils.SetActive(mTrJinjiBtn, false);
        scroll.OnScrollInitFinish = (_list) =>
        {
            // Gives each collection item the click handler and a delegate that returns the current
            // skill, which CollectLiveChooseUI.RefreshUI calls.
            foreach (BetterScrollObject scrollObj in _list)
            {
                CollectLiveChooseUI chooseUI = (scrollObj as CollectLiveChooseUI);
                chooseUI.actionOnClickChooseMat = OnClickChooseMat;
                chooseUI.nowGetSkillInfo = () => { return nowLiveSkillInfo; };
            }
        };
        InitBtn();
    }
    /*
    * 采集窗口左边按钮绑定
    * */
    void InitBtn()
    {
        // Each child of btn must be named with an integer, which becomes the listener parameter
        // and later the LiveSkillType; int.Parse throws for any other name.
        foreach (Transform child in btn)
        {
            UIEventListener listener = UIEventListener.Get(child.gameObject);
            listener.parameter = int.Parse(child.name.ToString());
            listener.onClick = OnClickBtn;
        }
    }
    /*
    * 采集窗口左边按钮Event
    * */
    void OnClickBtn(GameObject _go)
    {
        UIEventListener listener = _go.GetComponent<UIEventListener>();
        // The new type comes from the button's parameter; OnRefreshCollection uses it for the
        // material lists, and RefreshLiveSkillInfo picks the first skill of that type.
        mSkillType = (LiveSkillType)listener.parameter;
        OnRefreshCollection();
        OnRefreshCollection();
    }
    /*
    * 采集窗口更新
    * */
    void OnRefreshCollection()
    {
        // On first use takes the first skill of the current type; an empty list would throw here.
        if (nowLiveSkillInfo == null)
        {
            List<LiveSkillInfo> skilllist = LiveManager.Instance.GetMakeSkillList(mSkillType);
            nowLiveSkillInfo = skilllist[0];
        }


        mIteminfoList.Clear();
        nextlvinfoList.Clear();

        // While no type is set, the type is taken from the chosen skill, so the highlight path and
        // the material lookups use a real type.
        if(mSkillType == 0)
        {
            mSkillType = nowLiveSkillInfo.skillType;
        }

        // Moves the shared highlight under the button named with the type number, then resets its
        // local position and scale so it sits at that button's origin with unit scale.
        select.parent = transform.Find("page/collection/btn/" + (int)mSkillType);
        select.localPosition = Vector3.zero;
        select.localScale = Vector3.one;

        // The list from GetCollectMatList replaces mIteminfoList, and next-level materials are
        // appended to it, so the scroll shows current materials first.
        mIteminfoList = LiveManager.Instance.GetCollectMatList(nowLiveSkillInfo, (int)mSkillType);
        nextlvinfoList = LiveManager.Instance.GetNextLvCollectMatList(nowLiveSkillInfo, (int)mSkillType);

        for (int i = 0; i < nextlvinfoList.Count; i++)
        {
            mIteminfoList.Add(nextlvinfoList[i]);
        }

        scroll.ClearData();

        // 加入滚动组件
        scroll.AddItemList(mIteminfoList);
        scroll.ResetPosition();

        RefreshLiveSkillInfo();
    }
    /*
    * 刷新采集材料窗口左边信息的显示
    * */
    void RefreshLiveSkillInfo()
    {

        // Runs only once a skill is held; it reloads the first skill of mSkillType, so the panel
        // always follows the selected type.
        if (nowLiveSkillInfo != null)
        {
            List<LiveSkillInfo> skilllist = LiveManager.Instance.GetMakeSkillList(mSkillType);
            nowLiveSkillInfo = skilllist[0];
            mLabItemName.text = nowLiveSkillInfo.name;
            text.text = LanguageManager.Instance.GetLanguage(3131, nowLiveSkillInfo.name);

            // Float division; for example, 30 of 120 proficiency fills a quarter of the bar.
            mSlExp.value = (float)nowLiveSkillInfo.proficiency / (float)nowLiveSkillInfo.maxProficiency;
            mLabLv.text = "Lv." + nowLiveSkillInfo.level.ToString() + "/" + nowLiveSkillInfo.GetMaxLevel().ToString();
            mLabExp.text = "" + nowLiveSkillInfo.proficiency + "/" + nowLiveSkillInfo.maxProficiency;//经验

            List<LiveSkillInfo> skillcareerlist = LiveManager.Instance.GetAllCollectSkillInfo();

            for (int i = 0; i < skillcareerlist.Count; i++)
            {
                // Keeps the last collect skill of the matching type for OnClickJinji; when none
                // matches, jinjiInfo keeps its earlier value.
                if (skillcareerlist[i].skillType == mSkillType)
                {
                    jinjiInfo = skillcareerlist[i];
                }
            }

            // The advance button is shown only while the skill has not arrived at its last max
            // level.
            if (nowLiveSkillInfo.IsArriveLastMaxLevel(nowLiveSkillInfo))
            {
                Utils.SetActive(mTrJinjiBtn, false);
            }
            else
            {
                Utils.SetActive(mTrJinjiBtn, true);
            }
        }
    }
    /* 
    * 采集窗口点击领取材料
    * param _info   ：物品信息
    * param isopen  ：是否激活获取选项
    * */
    private ItemInfo miteminfo;
    void OnClickChooseMat(ItemInfo _info, bool isOpen)
    {
        // A material that is not open shows only a notice; an open one looks up its
        // CollectionNPCData for the level and NPC and asks for confirmation first.
        if (isOpen == false)
        {
            GameNotice.ShowNotice(438);
            return;
        }
    
        miteminfo = _info;
        CollectionNPCData colitemconfigData = LoaderManager.Instance.GetConfigData<CollectionNPCData>(miteminfo.configID);
        int levelconfigid = colitemconfigData.levelid;
        LevelInfo mLevelInfo = LevelInfo.NewLevelInfo(levelconfigid);
        NpcInfo mNpcInfo = NpcInfo.NewNPCInfo(colitemconfigData.npcid, 0);
        GameNotice.ShowNotice(184, (_p) =>
        {
            // When the target level info is not the current one, the player is routed through the
            // level finder; otherwise the player walks to the NPC in the current level. Either way
            // this window closes.
            if (mLevelInfo != MainGame.Instance.GetCurLevelInfo())
            {
                LevelManager.Instance.GoFinder(mNpcInfo.configID);
                UIManager.Instance.CloseWindow<CollectLiveWindow>();
            }
            else
            {
                MasterBehaviour.Instance.GoNpc(mNpcInfo.configID);
                UIManager.Instance.CloseWindow<CollectLiveWindow>();
            }
        }, null, null, _info.name);
    }


    /* 
     * 采集窗口的左边进阶按钮的显示：
     * */
    private LiveSkillInfo jinjiInfo;
    public Transform select;
    public Transform btn;

    #endregion
    #region F：完全退出
    public void OnClickCloseWindow()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
        UIManager.Instance.CloseWindow<CollectLiveWindow>();

        if (actionOnCloseWindow != null)
        {
            // Runs after the window closes, so the callback sees it already closed.
            actionOnCloseWindow.Invoke();
        }
    }
    #endregion
    #region F:等级和熟练度
    void OnSkillAttributeUpdate(LiveSkillInfo _skillinfo, LiveSkillAttribute _attri)
    {
        // Level, proficiency and stage changes all rebuild the collection page and the skill info,
        // and a stage change shows a notice first; other attributes are ignored.
        switch (_attri)
        {
            case LiveSkillAttribute.level:
                OnRefreshCollection();
                RefreshLiveSkillInfo();
                break;
            case LiveSkillAttribute.proficiency:
                OnRefreshCollection();
                RefreshLiveSkillInfo();
                break;
            case LiveSkillAttribute.stage:
                GameNotice.ShowNotice(598);
                OnRefreshCollection();
                RefreshLiveSkillInfo();
                break;
        }
    }
    #endregion
    #region F：进阶
    public void OnClickJinji()
    {
        // The advance cost comes from LiveCareerData keyed by jinjiInfo.state, so
        // RefreshLiveSkillInfo must have set jinjiInfo first.
        LiveCareerData datacareer = LoaderManager.Instance.GetConfigData<LiveCareerData>(jinjiInfo.state);
        ItemInfo needitem = jinjiInfo.GetNeedItem(datacareer);
        string itemneedcount = jinjiInfo.GetNeedCount(datacareer).ToString();
        string curnum = jinjiInfo.level.ToString();
        string gold = datacareer.gold.ToString();
        string itemNeedtextstr = "";
        string maxnum = jinjiInfo.GetMaxLevel().ToString();
        string haveitemcount = "";
        if (needitem != null)
        {
            haveitemcount = BagManager.Instance.GetItemCountByConfigID(needitem.configID, DraviLix.Place.BAG).ToString();
            // Example: holding 3 of the 5 needed items gives the line name：3/5.
            itemNeedtextstr = needitem.name + "：" + haveitemcount + "/" + itemneedcount;
        }
        // A non-empty needitem config chooses the notice that also lists items; its confirm
        // callback checks again before sending.
        if (datacareer.needitem != "")
        {
            GameNotice.ShowNotice(200, (_p) =>
            {
                // Sends only when the level has reached the max, gold is enough and items are
                // enough; otherwise the first unmet condition, checked on nowLiveSkillInfo, shows
                // its own notice and stops.
                if (jinjiInfo.level >= jinjiInfo.GetMaxLevel()
                 && GameUtils.hasEnoughMoney(ShopCostType.gold, datacareer.gold,true)
                 && jinjiInfo.IsHasEnoughLiveCareerItem(datacareer))
                {
                    LiveSkillBreakUpReq msg = new LiveSkillBreakUpReq();
                    msg.liveskillid = jinjiInfo.configId;
                    NetworkManager.Instance.SendMsgToServer(msg);
                }
                else
                {
                    if(nowLiveSkillInfo.level< nowLiveSkillInfo.GetMaxLevel())
                    {
                        GameNotice.ShowNotice(542);
                        return;
                    }

                    if(!GameUtils.hasEnoughMoney(ShopCostType.gold, datacareer.gold,true))
                    {
                        GameNotice.ShowNotice(541);
                        return;
                    }

                    if (!nowLiveSkillInfo.IsHasEnoughLiveCareerItem(datacareer))
                    {
                        GameNotice.ShowNotice(540);
                        return;
                    }
                }
            }, null, null,
            curnum, gold, itemNeedtextstr, maxnum);
        }
        else
        {
            // Without a needed item, the notice has no item line and the send condition covers
            // only level and gold.
            GameNotice.ShowNotice(242, (_p) =>
             {
                 if (jinjiInfo.level >= jinjiInfo.GetMaxLevel()
                  && GameUtils.hasEnoughMoney(ShopCostType.gold, datacareer.gold,false)
                  )
                 {
                     LiveSkillBreakUpReq msg = new LiveSkillBreakUpReq();
                     msg.liveskillid = jinjiInfo.configId;
                     NetworkManager.Instance.SendMsgToServer(msg);
                 }
                 else
                 {
                     if (nowLiveSkillInfo.level < nowLiveSkillInfo.GetMaxLevel())
                     {
                         GameNotice.ShowNotice(542);
                         return;
                     }

                     if (!GameUtils.hasEnoughMoney(ShopCostType.gold, datacareer.gold, true))
                     {
                         GameNotice.ShowNotice(541);
                         return;
                     }

                     if (!nowLiveSkillInfo.IsHasEnoughLiveCareerItem(datacareer))
                     {
                         GameNotice.ShowNotice(540);
                         return;
                     }
                 }
             }, null, null,
            curnum, gold, maxnum);
        }

    }
    #endregion
}
#endregion


#region 采集材料UI
/// <summary>
/// Shows one bag object of the collection bag with its icon, count, lock mark and a selection mark
/// decided by the actionIsSelect delegate.
/// </summary>
public class CollectionItemUI : BetterScrollObject
{
    #region 界面组件

    public Transform mTrLock;       // 上锁标识，标识被锁
    public Transform mTrItem;       // 物品对象

    public UISprite mSprIcon;       // 物品图标
    public UILabel mLabNum;         // 数量
    public Transform mTrSelect;     // 选择

    #endregion

    #region 变量

    /// <summary>
    /// Set from CurIndex on each refresh; IsLockBag compares it with caijiBagNum * 5.
    /// </summary>
    int placepos;                   //代表窗口位置
    public Func<BagObjectInfo, bool> actionIsSelect;

    #endregion

    #region 初始化
    protected override void OnInit()
    {
    }
    #endregion

    #region 变量
    /// <summary>
    /// Null when the entry has no data, which draws an empty slot.
    /// </summary>
    BagObjectInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (BagObjectInfo)Data;
            }
            return null;
        }
    }
    #endregion

    #region F:更改显示
    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        placepos = CurIndex;

        BagObjectInfo itemInfo = nowInfo;
        // Hidden first so an empty entry never shows the lock mark.
        Utils.SetActive(mTrLock, false);

        if (itemInfo != null)
        {

            // 显示上锁标识
            Utils.SetActive(mTrLock, itemInfo.LockType == DraviLix.ItemLockType.notSell);
            Utils.SetActive(mTrItem, true);
            GameUtils.SetBagItemIcon(mSprIcon, itemInfo);

            mLabNum.text = "" + itemInfo.count;
            // A count of exactly one hides the number label; any other count shows it.
            if (itemInfo.count == 1)
            {
                Utils.SetActive(mLabNum, false);
            }
            else
            {
                Utils.SetActive(mLabNum, true);
            }

            // 选择显示
            if (actionIsSelect != null && actionIsSelect(itemInfo))
            {
                Utils.SetActive(mTrSelect, true);
            }
            else
            {
                Utils.SetActive(mTrSelect, false);
            }
        }
        else
        {
            Utils.SetActive(mTrItem, false);
            Utils.SetActive(mTrSelect, false);
        }
    }

    #region 是否锁仓
    bool IsLockBag()
    {
        // Example: with caijiBagNum 4, indexes 20 and above count as locked.
        if (placepos >= MyTeamInfo.Instance.caijiBagNum * 5)// 超出最大仓数量
        {
            return true;
        }
        return false;
    }
    #endregion

    #endregion

    #region F:查看物品
    public void OnClickItem()
    {
        if (nowInfo != null)
        {
            // The tips use the item found in the collection bag by config id, not the shown
            // object, and open in notbag mode.
            var item = BagManager.Instance.FindItemByConfigID(nowInfo.configID, DraviLix.Place.CAIJI_BAG);
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object> { item, ItemTipsOpenType.notbag,false});
        }
    }
    #endregion
}
#endregion
