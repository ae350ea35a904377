/*
 * Drives a four-page arena window: a fight page with a player list and eggs, a daily award page, a
 * rank page with local and world boards, and a shop page. Opening the window sends a query and
 * draws the current page. Manager events for eggs, players, daily bonus and rank, subscribed in
 * OnRegisterEvent and removed in OnUnRegister, then redraw parts of it. RefreshUI shows only the
 * selected page's root and runs that page's update, and OnUpdate re-runs the countdowns once per
 * second. playerInfo is set only by OnPlayerUpdate, so several readers check it for null.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 乱斗场
/// </summary>
public class ColosseumWindow : MyWindow
{
    //按类型 本地服 世界服
    public enum SubRankType
    {
        /// <summary>本地服</summary>
        Local,
        /// <summary>世界服</summary>
        World,
    }

    public enum SubViewType
    {
        /// <summary>体验战</summary>
        Fight,
        /// <summary>历练奖励</summary>
        Award,
        Rank,
        Shop,
    }

    private int mCurGroup = 0;
    private SubViewType mSubViewType = SubViewType.Fight;
    private SubRankType mSubRankType = SubRankType.Local;
    /// <summary>
    /// Page controls built in OnInitWindow from the button lists; each button's UIEventListener
    /// parameter holds the page's enum value as an int.
    /// </summary>
    private CommonPageCtrl<SubViewType> mCommonPageCtrl = null;
    private CommonPageCtrl<SubRankType> mCommonPageCtrlRank = null;
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
    public List<CommonPageBtn> mListCommonPageBtnRank = new List<CommonPageBtn>();

    public Transform mTrFight;
    public Transform mTrAward;
    public Transform mTrRank;
    public Transform mTrShop;
    public Transform mTrArrowFight;
    public Transform mTrArrowAward;
    public Transform mTrLeftAward;
    public Transform mTrRightAward;

    public UILabel mAwardName = null;

    //fight
    public UILabel GroupTxtFight;
    public UILabel NumTxtFight;
    //award
    public UILabel GroupTxtAward;
    public UILabel NumTxtAward;

    public UISprite HeadAward;
    public UISprite JobAward;
    public UILabel NameAward;
    public UILabel LevelAward;

    public UILabel CDFight;
    public UILabel CDAward;

    public Transform GetAwardFight;
    public Transform GetAwardAward;

    public UIGrid awardGrid;

    private List<FinalItemUI> finalItemUIList = new List<FinalItemUI>();

    public GameObject mGoItemUI;
    public BetterScrollView mScroll;
    public BetterScrollView mScrollRank;
    //脚本列表
    public List<ColosseumFightUI> mListPlayerUI = new List<ColosseumFightUI>();
    public List<ColosseumFightAwardUI> mListAwardUI = new List<ColosseumFightAwardUI>();
    public List<ColosseumRankUI> mListRankUI = new List<ColosseumRankUI>();

    /// <summary>
    /// Shop pages already instantiated, keyed by page, so LoadPage creates each prefab once.
    /// </summary>
    private Dictionary<SubViewType, Transform> mDicPageTr = new Dictionary<SubViewType, Transform>();
    /// <summary>
    /// deltaTime accumulates game time; lastDeltaTime marks the point where OnUpdate last ran its
    /// one-second tick.
    /// </summary>
    private float deltaTime = 0;
    private float lastDeltaTime = 0;

    //特效修改为每次性能
    public GameObject mUIEffectGo;
    public GameObject mSprBk;
    private UIEffect mUIEffect;
    private StraightAround mAroundEffect;
    private ParticleCtrl mParticleEffect;

    private CwShopPage mCwShopPage;
    /// <summary>
    /// Group shown on the award page, kept within 1 to 11 by the arrow handlers.
    /// </summary>
    private int awardIndex = 1;

    protected override void OnInitWindow()
    {
        mCommonPageCtrl = new CommonPageCtrl<SubViewType>(mListCommonPageBtn, new UIEventListener.VoidDelegate(OnClickChangePage));
        mCommonPageCtrlRank = new CommonPageCtrl<SubRankType>(mListCommonPageBtnRank, new UIEventListener.VoidDelegate(OnClickChangePageRank));

        OnInitScrollViews();
    }

    protected override List<object> OnGetWndParamList()
    {
        //默认体验战页
        return new List<object>(1) { SubViewType.Fight };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // A null or empty list leaves mCurGroup unchanged; otherwise the first entry is unboxed as
        // an int.
        if (_params == null || _params.Count <= 0) return;
        mCurGroup = (int)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
        // Opens EasyBuyWindow as a related window in pet point mode; OnClickClose reopens it in
        // normal mode before closing.
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.petPoint, mbIndependent });
    }

    protected override void OnOpenWindow()
    {
        // The query is sent before drawing, so the first draw uses what the managers already hold;
        // the events registered in OnRegisterEvent redraw parts when updates arrive.
        SendPAQueryReq();
        RefreshUI();
    }

    protected override void OnRegisterEvent()
    {
        ColosseumManager.Instance.actionEggUpdate += OnEggUpdate;
        ColosseumManager.Instance.actionPlayerUpdate += OnPlayerUpdate;
        ColosseumManager.Instance.actionDailyBonusUpdate += OnDailyBonusUpdate;
        RankManager.Instance.actionRankUpdate += OnRankUpdate;
    }

    protected override void OnUpdate()
    {
        // Runs the countdowns once per second of accumulated game time. For example, once the
        // ticks add up to 1.02 s the tick fires and lastDeltaTime becomes 1.02, so the next one
        // fires at 2.02 or later.
        deltaTime += GameTime.fixDeltaTime;
        if (deltaTime - lastDeltaTime >= 1.0f)
        {
            lastDeltaTime = deltaTime;
            // Passing false stops the per-second tick from restarting the award button effect;
            // only full refreshes do that.
            UpdateAwardCD(false);
            UpdateEggsCD();
        }
    }

    protected override void OnUnRegister()
    {
        ColosseumManager.Instance.actionEggUpdate -= OnEggUpdate;
        ColosseumManager.Instance.actionPlayerUpdate -= OnPlayerUpdate;
        ColosseumManager.Instance.actionDailyBonusUpdate -= OnDailyBonusUpdate;
        RankManager.Instance.actionRankUpdate -= OnRankUpdate;
        // Each handler added in OnRegisterEvent is removed here; the shop page, if loaded,
        // unregisters its own.
        if (mCwShopPage != null)
            mCwShopPage.OnUnRegister();
}

    protected override void OnCloseWindow()
    {
        // Resets to the fight page and the local board so the next open starts from the defaults,
        // then stops the award effect and releases each egg slot's camera.
        mSubViewType = SubViewType.Fight;
        mSubRankType = SubRankType.Local;
        
        if(mCwShopPage != null)
            mCwShopPage.OnClose();
        ReverEffect();
        for (int i = 0, iMax = mListAwardUI.Count; i < iMax; i++)
        {
            mListAwardUI[i].ReleaseCamera();
        }
    }

    void OnClickChangePageRank(GameObject _go)
    {
        UIEventListener obj = _go.GetComponent<UIEventListener>();
        SubRankType rankType = (SubRankType)(int)obj.parameter;
        // Clicking the board already shown does nothing; a new board sends a fresh rank request,
        // and OnRankUpdate redraws the list.
        if (mSubRankType == rankType)
            return;
        mSubRankType = rankType;
        //重新请求数据
        SendRankReq();
    }


    void OnClickChangePage(GameObject _go)
    {
        UIEventListener obj = _go.GetComponent<UIEventListener>();
        SubViewType subViewType = (SubViewType)(int)obj.parameter;
        // Reselecting the current page is ignored; otherwise RefreshUI switches the visible page.
        if (mSubViewType == subViewType)
            return;
        //改变页面
        mSubViewType = subViewType;

        RefreshUI();
    }

    public void OnClickClose()
    {
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.normal, mbIndependent });
        UIManager.Instance.CloseWindow<ColosseumWindow>();
    }

    public void OnClickRank()
    {

    }

    public void OnClickForm()
    {
        UIManager.Instance.OpenWindowByParamList<FormWindow>(new List<object>() {FormWindow.ViewType.Form}); 
    }

    public void OnClickAward()
    {
        // Jumps to the award page without the page control; RefreshUI then marks its tab selected.
        mSubViewType = SubViewType.Award;
        RefreshUI();
    }

    public void OnClickAwardAward()
    {
        PADailyBonusAck ack = ColosseumManager.Instance.GetDailyBonusAck();

        // offset is the number of seconds from now to server midnight. bCanGet is true while
        // offset is positive and the ack holds no group above 0. The bonus request is sent only
        // when bCanGet is false.
        DateTime dateNextday = GameUtils.GetServerTodayTime("24:00:00");
        int offset = GameUtils.GetCurToTimeDistance(dateNextday, GameTime.GetCurDataTime(GameTime.CurrentTime));
        bool bCanGet = offset > 0;
        if (ack != null && ack.group > 0)
            bCanGet = false;
        if (bCanGet == false)
        {
            PADailyBonusReq req = new PADailyBonusReq();
            NetworkManager.Instance.SendMsgToServer(req);
        }
    }

    public void OnClickHistory()
    {
        //打开历史界面
        UIManager.Instance.OpenWindowByParamList<ColosseumHistoryWindow>(new List<object>() { string.Empty });
    }

    public void OnClickAwardLeft()
    {
        // Each arrow moves awardIndex by one within 1 to 11; UpdateAwardView hides the left arrow
        // at 1 and the right arrow at 11.
        awardIndex--;
        if (awardIndex < 1)
        {
            awardIndex = 1;
        }

        UpdateAwardView();
    }

    public void OnClickAwardRight()
    {
        awardIndex++;
        if (awardIndex > 11)
        {
            awardIndex = 11;
        }

        UpdateAwardView();
    }

    public void OnClickAwardGet()
    {

    }

    public void OnClickHelp()
    {
        int id = 0;
        // Every page maps to the same help text id; a null text opens no tip.
        switch (mSubViewType)
        {
            case SubViewType.Fight: id = 6107; break;
            case SubViewType.Award: id = 6107; break;
            case SubViewType.Rank: id = 6107; break;
            case SubViewType.Shop: id = 6107; break;
        }

        string language = LanguageManager.Instance.GetLanguage(id);
        if (language == null)
            return;
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>(2) { Vector3.zero, language });
    }

    private void RefreshUI()
    {
        // Shows only the selected page root, then runs that page's refresh. Fight redraws the
        // countdown and eggs, award redraws the player info and rewards, rank asks the server for
        // the board, and shop queries the store and loads its page.
        SubViewType modeType = mSubViewType;

        mCommonPageCtrl.SetSelect(modeType);

        SetActive(mTrFight.gameObject, modeType == SubViewType.Fight);
        SetActive(mTrAward.gameObject, modeType == SubViewType.Award);
        SetActive(mTrRank.gameObject, modeType == SubViewType.Rank);
        SetActive(mTrShop.gameObject, modeType == SubViewType.Shop);

        switch (modeType)
        {
            case SubViewType.Fight:
                UpdateAwardCD();
                UpdateEggs();
                break;
            case SubViewType.Award:
                UpdatePlayerInfo();
                UpdateAwardView();
                break;
            case SubViewType.Rank:
                SendRankReq();
                break;
            case SubViewType.Shop:
                StoreQueryReq req = new StoreQueryReq();
                NetworkManager.Instance.SendMsgToServer(req);
                LoadPage(SubViewType.Shop);
                break;
        }

        ReSortPanel();

        mAwardName.text = mAwardName.text;
    }

    #region SendReq
    private void SendPAQueryReq()
    {
        PAQueryReq req = new PAQueryReq();
        NetworkManager.Instance.SendMsgToServer(req);
    }
    private void SendRankReq()
    {
        RankReq req = new RankReq();
        // Ranking type 11 is requested, for the local or world board chosen in mSubRankType.
        req.type = 11;
        req.subtype = (int)mSubRankType;
        NetworkManager.Instance.SendMsgToServer(req);
    }
    #endregion

    #region UI事件处理

    private void RefreshAwardBtnEffect()
    {
        // The effect runs only on the fight page. The UIEffect and StraightAround are created once
        // and reused; each call sets the target to mSprBk and passes the current particle to
        // ShowUIEffect.
        bool isActive = mSubViewType == SubViewType.Fight;
        if (isActive)
        {
            if (mUIEffect == null)
            {
                mUIEffect = GameUtils.GetUIEffect(mUIEffectGo, 100);
                mAroundEffect = Utils.GetOrAddComponent<StraightAround>(mUIEffectGo);
            }
            mAroundEffect.SetTarget(mSprBk.transform);

            mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 509);
        }
        else
        {
            ReverEffect();
        }
    }

    private void ReverEffect()
    {
        // Returns the particle to its pool under the same key it was shown with, clears the effect
        // material from it, and nulls the field so a second call does nothing.
        if (mParticleEffect != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(509, mParticleEffect);
            if(mUIEffect != null)
            {
                mUIEffect.ClearMat(mParticleEffect.gameObject);
            }
            mParticleEffect = null;
        }
    }
    #endregion

    #region shop
    protected bool HasLoad(SubViewType _page)
    {
        return mDicPageTr.ContainsKey(_page);
    }
    protected bool LoadPage(SubViewType _page)
    {
        // The first visit instantiates the prefab named "Cw" plus the page name, such as
        // "CwShopPage", under data/shop and caches it, and only then returns true. Either way the
        // shop page gets the same parameter and is refreshed.
        if (!HasLoad(_page))
        {
            GameObject goPage = LoaderManager.Instance.GetUIPrefab("Cw" + _page.ToString() + "Page");
            Utils.SetTransParent(goPage, transform.Find("data/shop"));
            mDicPageTr.Add(_page, goPage.transform);
            // mCwShopPage holds the one loaded shop page, which OnUnRegister and OnCloseWindow
            // forward to.
            mCwShopPage = goPage.transform.GetComponent<CwShopPage>();
            mCwShopPage.OnSetWndParamList(new List<object>() { 17 });
            mCwShopPage.OnRefreshUI();
            return true;
        }
        mCwShopPage.OnSetWndParamList(new List<object>() { 17 });
        mCwShopPage.OnRefreshUI();
        return false;
    }
    #endregion

    private void UpdateAwardView()
    {
        UpdateAwardCD();
        Utils.SetActive(mTrLeftAward, awardIndex != 1);
        Utils.SetActive(mTrRightAward, awardIndex != 11);

        // Both config tables are read by awardIndex: PitMateData gives the group name and PitData
        // gives the daily bonus award id.
        PitData cfg = LoaderManager.Instance.GetConfigData<PitData>(awardIndex);
        PitMateData cfg1 = LoaderManager.Instance.GetConfigData<PitMateData>(awardIndex);
        if (cfg1 != null)
        {
            mAwardName.text = LanguageManager.Instance.GetLanguage(cfg1.team_name);
        }
        if (cfg != null)
        {
            AwardData award = LoaderManager.Instance.GetConfigData<AwardData>(cfg.daily_bonus);
            // A missing award entry returns early and leaves the previous reward items on screen.
            if (award == null)
                return;
            AwardInfo info = AwardInfo.NewAwardInfo(award);
            List<BagObjectInfo> list = info.awardItemList;
            // Partners in the award are appended to awardItemList as items built from their item
            // id, after the regular items.
            for (int i = 0; i < info.awardParterList.Count; i++)
            {
                list.Add(ItemInfo.NewItemInfo(info.awardParterList[i].itemId, 0));
            }

            int count = finalItemUIList.Count;
            // Reuses existing item views in order and creates new ones only when the list is
            // longer. For example, with 3 views and 5 items, views 0 to 2 are reset and two more
            // are created.
            for (int i = 0; i < list.Count; i++)
            {
                if (i < count)
                {
                    finalItemUIList[i].SetItem(list[i], list[i].count, false, false, false,false,false,false);
                }
                else
                {
                    GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
                    Utils.SetTransParent(go, awardGrid.transform);
                    go.name = "AwardListItemUI"+i;
                    FinalItemUI goUI = go.GetComponent<FinalItemUI>();
                    goUI.SetItem(list[i], list[i].count, false, false, false,false,false,false);
                    finalItemUIList.Add(goUI);
                }
            }
            awardGrid.Reposition();
        }
    }

    #region 设置节点显示隐藏
    private void SetActive(GameObject gameObj, bool value)
    {
        // Skips NGUITools.SetActive when the object already has the wanted state.
        if (gameObj.activeSelf == value)
        {
            return;
        }
        NGUITools.SetActive(gameObj, value);
    }
    #endregion

    #region ScrollView相关

    private void OnInitScrollViews()
    {
        // When the scroll view builds its item objects, the cached list is rebuilt and each item's
        // click is routed to ActionClickSelect; every object is cast to ColosseumFightUI.
        mScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _objectList)
        {
            mListPlayerUI.Clear();
            foreach (BetterScrollObject obj in _objectList)
            {
                ColosseumFightUI targetUI = obj as ColosseumFightUI;
                targetUI.actionClick = ActionClickSelect;
                mListPlayerUI.Add(targetUI);
            }
        };
    }

    private void ActionClickSelect(ColosseumPosInfo info)
    {
        // The isCaiJi and isHangUp states are checked first. Each shows a notice whose callback
        // stops that state and closes its window, and the alert opens only when neither applies.
        if (MyTeamInfo.Instance.isCaiJi)
        {
            //采集打开提示框
            GameNotice.ShowNotice(160, (object obj) =>
            {
                MsgManager.Instance.SendLiveSkillCaijiReq(false);
                UIManager.Instance.CloseWindow<LiveSkillWindow>();
            });
            return;
        }

        if (MyTeamInfo.Instance.isHangUp)
        {
            //挂机打开提示框
            GameNotice.ShowNotice(503, (object obj) =>
            {
                MsgManager.Instance.SendHangBeginReq(0, false);
                UIManager.Instance.CloseWindow<HangUpWindow>();
            });
            return;
        }

        // The alert gets the player's own info and the clicked entry; playerInfo comes from the
        // last OnPlayerUpdate.
        UIManager.Instance.OpenWindowByParamList<ColosseumAlertWindow>(new List<object>(2) { playerInfo, info });
    }

    private void UpdateEggs()
    {
        // Egg views are matched to eggs by index, so the egg list is expected to hold at least as
        // many entries as mListAwardUI.
        List<PAEggsInfo> list = ColosseumManager.Instance.GetEggs();
        for (int i = 0, iMax = mListAwardUI.Count; i < iMax; i++)
        {
            mListAwardUI[i].actionOnClickEgg = null;
            mListAwardUI[i].actionOnClickEgg = OnClickEgg;
            mListAwardUI[i].SetData(list[i]);
            // Eggs with a status above 1 start the looping Stand00 model animation.
            if (list[i].status > 1)
            {
                mListAwardUI[i].RefreshUIModle("Stand00", UnityEngine.WrapMode.Loop, true);
            }
        }
        UpdateArrowFight();
    }

    private void UpdateArrowFight()
    {
        bool bResult = false;

        // The fight arrow shows when any egg is in the hatched state.
        List<PAEggsInfo> list = ColosseumManager.Instance.GetEggs();
        for (int i = 0, iMax = mListAwardUI.Count; i < iMax; i++)
        {
            if (list[i].status == (int)DraviLix.PAEggStatus.hatched)
                bResult = true;
        }
        Utils.SetActive(mTrArrowFight, bResult);
    }

    private void OnClickEgg(ColosseumFightAwardUI value)
    {
       
    }

    private void UpdateAwardCD(bool first = true)
    {
        PADailyBonusAck ack = ColosseumManager.Instance.GetDailyBonusAck();

        // Same test as in OnClickAwardAward: offset is the seconds left until server midnight, and
        // bCanGet is true while offset is positive and the ack has no group above 0.
        DateTime dateNextday = GameUtils.GetServerTodayTime("24:00:00");
        int offset = GameUtils.GetCurToTimeDistance(dateNextday, GameTime.GetCurDataTime(GameTime.CurrentTime));
        bool bCanGet = offset > 0;
        if (ack != null && ack.group > 0)
            bCanGet = false;
        // On the fight page the countdown label and get button are always shown. While counting
        // down, the effect stops and the remaining time is printed; otherwise only a first call,
        // not the per-second tick, starts the effect and sets the fixed text.
        if (mSubViewType == SubViewType.Fight )
        {
            SetActive(GetAwardFight.gameObject, true);
            SetActive(CDFight.gameObject,true);
            if (bCanGet)
            {
                ReverEffect();
                CDFight.text = GameUtils.FormatSecondToTimeStr(offset);
            }
            else if (first)
            {
                RefreshAwardBtnEffect();
                CDFight.text = LanguageManager.Instance.GetLanguage(223);
            }
        }
        else if (mSubViewType == SubViewType.Award) 
        {
            // Uses the group from the ack if it has one, otherwise the player's group, or 0 while
            // playerInfo is not yet set.
            int group= playerInfo != null ? playerInfo.group : 0;
            if(ack != null && ack.group > 0)
            {
                group = ack.group;
            }
            // The get button and countdown appear only when awardIndex equals the group, so
            // browsing other groups hides both. For example, with group 3 and awardIndex 3 while
            // counting, the countdown shows; at awardIndex 4 neither does.
            SetActive(GetAwardAward.gameObject, !bCanGet && awardIndex == group);
            SetActive(CDAward.gameObject, bCanGet && awardIndex == group);
            SetActive(mTrArrowAward.gameObject, !bCanGet);
            if (bCanGet && awardIndex == group)
            {
                CDAward.text = GameUtils.FormatSecondToTimeStr(offset);
            }
        }
    }

    private void UpdateEggsCD()
    {
        // Each egg view refreshes its own countdown once per second from OnUpdate.
        for (int i = 0, iMax = mListAwardUI.Count; i < iMax; i++)
        {
            mListAwardUI[i].UpdateCd();
        }
    }
    #endregion

    private void UpdatePlayerInfo()
    {
        MyTeamInfo myTeam = MyTeamInfo.Instance;
        // Fills the award page header from the team data, then picks the page's group: the ack's
        // group if above 0, otherwise the player's group if known.
        NameAward.text = myTeam.name;
        LevelAward.text = myTeam.townLevel.ToString();
        LevelAward.color = GameUtils.GetQualityColor(myTeam.townLevelQulityCount);
        
            HeadAward.spriteName = myTeam.icon;
        JobAward.spriteName = myTeam.GetCountryIcon();

        //显示上次当前服的组数  但领取奖励的界面应该 从协议中执行
        PADailyBonusAck ack = ColosseumManager.Instance.GetDailyBonusAck();

        if(ack != null)
        {
            //根据是否领取设置当前页面
            if (ack.group > 0)
            {
                awardIndex = ack.group;
            }
            else if (playerInfo != null)
            {
                awardIndex = playerInfo.group;
            }
            // Reuses the bonus handler to redraw the rank, the group name and the countdown from
            // the stored ack.
            OnDailyBonusUpdate(ack);
        }
    }

    #region 事件刷新
    private void OnEggUpdate(List<PAEggsInfo> list, PAEggsInfo oldInfo, PAEggsInfo newInfo)
    {
        // Only updates that carry both states are animated. init to hatching and hatching to
        // hatched play Stand01 once, then switch to the looping Stand00 after 1.87 s, and hatched
        // also shows a notice. hatched to empty opens the egg and, after 2 s, releases its camera
        // and effect.
        if (oldInfo != null && newInfo != null)
        {
            ColosseumFightAwardUI currentChange = UpdateEggsState(newInfo);
            if (currentChange != null)
            {
                currentChange.SetData(newInfo);
            }

            if (oldInfo.status == (int)DraviLix.PAEggStatus.init
                && newInfo.status == (int)DraviLix.PAEggStatus.hatching)
            {
                currentChange.RefreshUIModle("Stand01", WrapMode.Once, true);
                Timer timer = Timer.CreateTimer();
                timer.Start(1.87f,
                () =>
                {
                    // The timer can fire after the window or view is destroyed; Unity's null
                    // comparison on destroyed objects makes the callback stop then.
                    if (this == null || currentChange == null)
                    {
                        return;
                    }
                    currentChange.RefreshUIModle("Stand00", WrapMode.Loop, true);
                }
                );

            }
            else if (oldInfo.status == (int)DraviLix.PAEggStatus.hatching
                && newInfo.status == (int)DraviLix.PAEggStatus.hatched)
            {
                currentChange.RefreshUIModle("Stand01", WrapMode.Once, true);
                Timer timer = Timer.CreateTimer();
                timer.Start(1.87f,
                () =>
                {
                    if (this == null || currentChange == null)
                    {
                        return;
                    }
                    currentChange.RefreshUIModle("Stand00", WrapMode.Loop, true);
                });

                //提示
                GameNotice.ShowNotice(794);
            }
            else if (oldInfo.status == (int)DraviLix.PAEggStatus.hatched
                && newInfo.status == (int)DraviLix.PAEggStatus.empty)
            {
                //开蛋
                currentChange.OpenEggs();
                Timer timer = Timer.CreateTimer();
                timer.Start(2.0f,
                () =>
                {
                    if (this == null || currentChange == null)
                    {
                        return;
                    }
                    
                    currentChange.ReleaseCamera();
                    currentChange.ReverEffect();
                }
                );
            }
        }

        UpdateArrowFight();
    }

    /// <summary>
    /// Finds the view whose index matches the egg with the same id in the manager's current list;
    /// returns null when none matches.
    /// </summary>
    private ColosseumFightAwardUI UpdateEggsState(PAEggsInfo oldInfo)
    {
        List<PAEggsInfo> list = ColosseumManager.Instance.GetEggs();
        for (int i = 0, iMax = mListAwardUI.Count; i < iMax; i++)
        {
            if (list[i].id == oldInfo.id)
            {
                return mListAwardUI[i];
            }
        }
        return null;
    }

    private ColosseumPlayerInfo playerInfo;

    private void OnPlayerUpdate(ColosseumPlayerInfo _playerInfo, List<ColosseumPosInfo> list)
    {
        // Stores the player's info for other pages and writes the rank and group name, then
        // redraws the list sorted by CommonSortCompare.
        playerInfo = _playerInfo;
        NumTxtFight.text = "No." + playerInfo.rank.ToString();
        PitMateData cfg = LoaderManager.Instance.GetConfigData<PitMateData>(_playerInfo.group);
        if (cfg != null)
        {
            GroupTxtFight.text = LanguageManager.Instance.GetLanguage(cfg.team_name);
        }

        // The list passed in is sorted in place.
        list.Sort(CommonSortCompare);
        mScroll.ClearData();
        mScroll.AddItemList<ColosseumPosInfo>(list);
        mScroll.ResetPosition();
    }

    private void OnDailyBonusUpdate(PADailyBonusAck msg)
    {
        // A rank or group of 0 in the message falls back to the player's own values when they are
        // known; the countdown is then redrawn with first set to true.
        if (msg.rank != 0)
        {
            NumTxtAward.text = "No." + msg.rank.ToString();
        }
        else if (playerInfo != null)
        {
            // The fallback reads playerInfo, so it is used only once a player update has arrived.
            NumTxtAward.text = "No." + playerInfo.rank.ToString();
        }
        if (msg.group != 0)
        {
            PitMateData cfg = LoaderManager.Instance.GetConfigData<PitMateData>(msg.group);
            if (cfg != null)
            {
                GroupTxtAward.text = LanguageManager.Instance.GetLanguage(cfg.team_name);
            }
        }
        else if (playerInfo != null)
        {
            PitMateData cfg = LoaderManager.Instance.GetConfigData<PitMateData>(playerInfo.group);
            if (cfg != null)
            {
                GroupTxtAward.text = LanguageManager.Instance.GetLanguage(cfg.team_name);
            }
        }
        UpdateAwardCD(true);
    }
    #endregion
    //通用排序回调
    private int CommonSortCompare(ColosseumPosInfo _a, ColosseumPosInfo _b)
    {
        // Orders by group, then by rank, both ascending. For example, group 1 rank 5 comes before
        // group 2 rank 1, and within group 1 rank 2 comes before rank 5.
        if (_a.group == _b.group)
        {
            return _a.rank.CompareTo(_b.rank);
        }
        else
        {
            return _a.group.CompareTo(_b.group);
        }
    }

    private void OnRankUpdate(int _type, int _subtype, int _myrank, List<RankInfo> _list)
    {
        // Only the list is read here: it replaces the rank entries, and the tab of the current
        // board is reselected.
        mCommonPageCtrlRank.SetSelect(mSubRankType);
        mScrollRank.ClearData();
        mScrollRank.AddItemList<RankInfo>(_list);
        mScrollRank.ResetPosition();
    }
}
