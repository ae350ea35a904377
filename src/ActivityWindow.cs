/*
 * Runs the activity window with day, activity, challenge and item pages. Each page is a child of
 * mTrPage with a matching tab under mTrBtn, both looked up by the ActivityPage name. OnInitWindow
 * builds those lookups, the scroll callbacks and the award slots once. Each opening plays music,
 * shows only unlocked tabs, draws the current page and updates the red-dot counters. While
 * registered, liveness, guild and function-unlock events redraw the page, and the current page is
 * saved and restored through the window parameter list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JetBrains.Annotations;
using DraviLix;

public class ActivityWindow : MyWindow
{
    [UsedImplicitly] public Transform mTrPage;
    [UsedImplicitly] public Transform mTrBtn;

    public UILabel mLabActivityCount;

    /// <summary>
    /// Page roots and tab buttons keyed by ActivityPage, filled in OnInitWindow from children named
    /// after each enum value; a missing child is stored as null.
    /// </summary>
    private Dictionary<ActivityPage, Transform> mDicPage = new Dictionary<ActivityPage, Transform>();
    private Dictionary<ActivityPage, Transform> mDicBtn = new Dictionary<ActivityPage, Transform>();
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
    private CommonPageCtrl<ActivityPage> mCommonPageCtrl;
    private UIGrid mGridBtn;
    [UsedImplicitly] public Transform mTrInfo;
    [UsedImplicitly] public UILabel mLabServer;
    [UsedImplicitly] public UILabel mLabTime;
    [UsedImplicitly] public UILabel mLabTitle;

    /// <summary>
    /// The selected page; it is set from the window parameters or a tab click and saved back by
    /// OnGetWndParamList.
    /// </summary>
    private ActivityPage mPage;

    [UsedImplicitly] public BetterScrollView mScroll;
    [UsedImplicitly] public BetterScrollView mScrollActPage;
    [UsedImplicitly] public BetterScrollView mScrollChallenge;
    public List<ActivityUI> mListActivityUI = new List<ActivityUI>();
    private List<ActivityActPageUI> mListActPageUI = new List<ActivityActPageUI>();
    private List<ActivityActPageUI> mListChallengeUI = new List<ActivityActPageUI>(); 

    [UsedImplicitly] public Transform mTrAwardData;
    [UsedImplicitly] public Transform mTrAwardDay;
    [UsedImplicitly] public Transform mTrAwardWeek;
    [UsedImplicitly] public UILabel mLabLiveness;
    [UsedImplicitly] public UILabel mLabWeekLiveness;
    /// <summary>
    /// Reward slots: indices 0 to 3 are the day grid, and 4 and 5 are the week grid.
    /// </summary>
    private List<ActivityAwardUI> mListAward = new List<ActivityAwardUI>();
    [UsedImplicitly] public Transform mTrDayPoint;
    [UsedImplicitly] public Transform mTrAwardPoint;
    public GameObject mTrAwardUI;
    //特殊模块
    [UsedImplicitly] public Transform mTrModel;
    private RenderCamera mRenderCamera;
    [UsedImplicitly] public UITexture mTexPreviews;
    [UsedImplicitly] public UILabel mLabTalk;
    #region 初始化显示界面
    protected override void OnInitWindow()
    {
        mCommonPageCtrl = new CommonPageCtrl<ActivityPage>(mListCommonPageBtn, OnClickChangePage);
        mGridBtn = mTrBtn.GetComponent<UIGrid>();
        // Each ActivityPage value is expected to have a same-named child under both mTrPage and
        // mTrBtn.
        foreach (var type in Enum.GetValues(typeof(ActivityPage)))
        {
            Transform tr = mTrPage.Find(type.ToString());
            mDicPage.Add((ActivityPage)type, tr);
            Transform transform = mTrBtn.Find(type.ToString());
            mDicBtn.Add((ActivityPage)type, transform);
        }
        mbCloseCamera = true;
        // Scroll callbacks and award slots are set up here, before any page refresh needs them.
        OnInitActivity();
        OnInitAward();
        OnInitActPage();//活动
        OnIniteChallenge();//挑战
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mPage };
    }

    public ActivityPage mGetCurPage
    {
        get
        {
            return mPage;
        }
    }
    protected override void OnSetWndParamList(List<object> _params)
    {
        // Expects an ActivityPage as the first parameter; that page is shown when the window
        // opens.
        mPage = (ActivityPage)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.normal, mbIndependent });
    }
    #endregion
    #region 窗口打开
    protected override void OnOpenWindow()
    {
        // Tab visibility is settled and the tab grid laid out before the page itself is drawn.
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic((int)MusicType.activity);
        OnFunOpen();
        RefreshPage();
        RefreshPoint();
    }
    protected override void OnCloseWindow()
    {
        
    }
    #endregion
    #region 事件监听
    protected override void OnRegisterEvent()
    {
        FuncManager.Instance.actionFunOpen += OnFunOpen;
        MainGame.Instance.actionConnectPkServerResult += OnConnectPkServerResult;
        
        MyTeamInfo.Instance.actionTeamAttributeChange += OnAttrChange;
        ActivityManager.Instance.actionLivenessActivityOpen += OnOpChange;
        ActivityManager.Instance.actionActivityLivenessUpdate += OnLivenessChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeUpdate;
    }

    protected override void OnUnRegister()
    {
        // Each subscription made in OnRegisterEvent is removed, then every activity and challenge
        // row is reverted.
        FuncManager.Instance.actionFunOpen -= OnFunOpen;
        MainGame.Instance.actionConnectPkServerResult -= OnConnectPkServerResult;
        
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnAttrChange;
        ActivityManager.Instance.actionLivenessActivityOpen -= OnOpChange;
        ActivityManager.Instance.actionActivityLivenessUpdate -= OnLivenessChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeUpdate;
        foreach (var ui in mListActPageUI)
        {
            ui.Revert();
        }
        foreach (var ui in mListChallengeUI)
        {
            ui.Revert();
        }
    }
    //开启功能列表
    private void OnFunOpen()
    {
        // A tab is shown only when its function is unlocked; the day tab is not touched here.
        Utils.SetActive(mDicBtn[ActivityPage.activity], FuncManager.Instance.HasOpen(GuideFunType.activity_act));
        Utils.SetActive(mDicBtn[ActivityPage.challenge], FuncManager.Instance.HasOpen(GuideFunType.activity_challenge));
        Utils.SetActive(mDicBtn[ActivityPage.item], FuncManager.Instance.HasOpen(GuideFunType.activity_award));
        mGridBtn.Reposition();
    }

    //收到服务器连接结果
    private void OnConnectPkServerResult(NetworkType _result)
    {
        // A successful PK server connection closes this window.
        if(_result == NetworkType.ConnectSucceed)
        {//pk服务器连接成功
            OnClickClose();
        }
    }

    protected override void OnUpdate()
    {
        // Rewrites the clock text on every update from server time. The weekday name comes from
        // language buffer 613 indexed by DayOfWeek, with Sunday as 0, so a Wednesday uses entry 3;
        // with fewer than seven names only the date and time are shown.
        DateTime now = GameTime.ServerDataTime;
        string[] weeks = LanguageManager.Instance.GetLanguageBuf(613);
        if (weeks != null && weeks.Length >= 7)
        {
            mLabTime.text = weeks[(int)now.DayOfWeek] + " "+now.ToString("dd/MM/yyyy") + " " + now.ToLongTimeString();
        }
        else
        {
            mLabTime.text = now.ToString("dd/MM/yyyy") + " " + now.ToLongTimeString();
        }
    }
    #endregion
    #region 按钮点击
    public void OnClickClose()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic((int)MusicType.click);
        UIManager.Instance.CloseWindow<ActivityWindow>();
    }
    #endregion
    //属性改变
    private void OnAttrChange(TeamAttribute _attri, int _old, int _new)
    {
        switch(_attri)
        {
            case TeamAttribute.guild_BonfireExpTimes:
                // Bonfire experience times are forwarded to ActivityManager as the bonfire
                // activity's count.
                ActivityManager.Instance.UpdateArenaAttribute(LivenessActivityType.activity_guild_bonfire, DayActivityAttr.count, _new);
                break;
        }
    }
    private void OnTeamLongAttributeUpdate(TeamAttribute _attr, long _old, long _now)
    {
        switch (_attr)
        {
            // A guild change redraws the page so the guild activity's buttons follow the new guild
            // id.
            case TeamAttribute.guild_id:
                RefreshPage();
                break;
        }
    }
    //数据改变
    private void OnLivenessChange(TeamAttribute _attri, UserAttrAck msg)
    {
        switch(_attri)
        {
            // Every liveness update redraws the page and the red dots; an award change also shows
            // a notice.
            case TeamAttribute.liveness_info:
                RefreshPage();
                RefreshPoint();
                break;
            case TeamAttribute.liveness_award:
                RefreshPage();
                RefreshPoint();
                GameNotice.ShowNotice((int)CommonTips.livenessChange);
                break;
            case TeamAttribute.liveness_week_info:
                RefreshPage();
                RefreshPoint();
                break;
        }
    }

    #region 页面刷新
    private void RefreshPage()
    {
        foreach(var type in Enum.GetValues(typeof(ActivityPage)))
        {
            // Only the selected page's root stays active.
            Utils.SetActive(mDicPage[(ActivityPage)type], (ActivityPage)type == mPage);
        }
        mCommonPageCtrl.SetSelect(mPage);
        string[] lans = LanguageManager.Instance.GetLanguageBuf(2282);
        // The title comes from language buffer 2282 indexed by the page's enum value, and is left
        // unchanged when the buffer is too short.
        if(lans.Length > (int)mPage)
        {
            mLabTitle.text = lans[(int)mPage];
        }
        Utils.SetActive(mTrInfo, true);
        RefreshInfo();
        switch(mPage)
        {
            case ActivityPage.day:
                SetActivityUI();
                RefreshUI();
                break;
            case ActivityPage.item:
                RefreshAward();
                break;
            case ActivityPage.activity:
                SetActPage();
                break;
            case ActivityPage.challenge:
                SetChallenge();
                break;
        }
    }
    //刷新信息
    private void RefreshInfo()
    {
        mLabServer.text = PlatformAPI.Instance.currentServer.name;
    }

    private void OnClickChangePage(GameObject _go)
    {
        UIEventListener listener = _go.GetComponent<UIEventListener>();
        // The tab's page is carried in its UIEventListener parameter; clicking the already
        // selected tab does nothing.
        ActivityPage page = (ActivityPage)listener.parameter;
        if(mPage != page)
        {
            mPage = page;
            RefreshPage();
        }
    }

    private void OnOpChange()
    {
        // An activity opening redraws only the existing day rows, not the list itself.
        RefreshUI();
    }

    private void RefreshUI()
    {
        foreach(var item in mListActivityUI)
        {
            item.RefreshUI();
        }
    }

    private void RefreshPoint()
    {
        // The remaining-activity count label is hidden at 0 or below.
        int langthing = ActivityManager.Instance.GetActivityLeftCount;
        Utils.SetActive(mLabActivityCount, langthing > 0);
        mLabActivityCount.text = langthing.ToString();
        Utils.SetActive(mTrDayPoint, ActivityManager.Instance.CanShowSubFlag(ActivityPage.day));
        Utils.SetActive(mTrAwardPoint, ActivityManager.Instance.CanShowSubFlag(ActivityPage.item));
    }

    private void OnInitActivity()
    {
        // Runs after the scroll view has created its row objects. The rows are collected for
        // RefreshUI and wired so that closing the hang collect window reopens the easy-buy window.
        mScroll.OnScrollInitFinish = (_list) =>
        {
            mListActivityUI.Clear();
            foreach(var item in _list)
            {
                ActivityUI _ui = item as ActivityUI;
                _ui.actionOnChangeFlag = () =>
                {
                    OnCloseCollectWnd();
                };
                mListActivityUI.Add(_ui);
            }
        };
    }

    //关闭掉子窗口做的操作
    private void OnCloseCollectWnd()
    {
        //先打开EasyBuyWindow
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.normal, mbIndependent });
    }
    //活动显示
    private void SetActivityUI()
    {
        List<ActivityInfo> lists = ActivityManager.Instance.GetShowActivityList(ActivityPage.day);
        // When hang-up is not yet open, the first hang-up entry, if any, is dropped from the day
        // list.
        if (!HangUpManager.Instance.IsOpenHangUp())//未通副本时挂机活动不显示
        {
            lists.Remove(lists.Find(info=>{
                return info.GetActivityType == LivenessActivityType.hangup;
            }));
        }
        mScroll.ClearData();
        mScroll.AddItemList<ActivityInfo>(lists);
        mScroll.ResetPosition();
        Utils.SetActive(mTrModel, false);
    }
    #endregion

    #region 活动界面
    private void OnInitActPage()
    {
        mScrollActPage.OnScrollInitFinish = (_list) => {
            mListActPageUI.Clear();
            foreach(var item in _list)
            {
                ActivityActPageUI _ui = item as ActivityActPageUI;
                // Rows ask for the current page through this delegate, so they always read the
                // window's current mPage.
                _ui.mCurPage = () =>
                {
                    return mPage;
                };
                mListActPageUI.Add(_ui);
            }
        };
    }
    private void SetActPage()
    {
        List<ActivityInfo> lists = ActivityManager.Instance.GetShowActivityList(ActivityPage.activity);
        mScrollActPage.ClearData();
        mScrollActPage.AddItemList<ActivityInfo>(lists);
        mScrollActPage.ResetPosition();
        // An empty activity list shows the NPC preview model with language text 190 instead.
        if(lists.Count == 0)
        {
            RefreshModel();
            mLabTalk.text = LanguageManager.Instance.GetLanguage(190);
        }
        Utils.SetActive(mTrModel, lists.Count == 0);
    }
    #endregion
    #region 挑战
    private void OnIniteChallenge()
    {
        mScrollChallenge.OnScrollInitFinish = (_list) => {
            mListChallengeUI.Clear();
            foreach (var item in _list)
            {
                ActivityActPageUI _ui = item as ActivityActPageUI;
                _ui.mCurPage = () =>
                {
                    return mPage;
                };
                mListChallengeUI.Add(_ui);
            }
        };
    }
    private void SetChallenge()
    {
        List<ActivityInfo> lists = ActivityManager.Instance.GetShowActivityList(ActivityPage.challenge);
        mScrollChallenge.ClearData();
        mScrollChallenge.AddItemList<ActivityInfo>(lists);
        mScrollChallenge.ResetPosition();
        // An empty challenge list shows the same preview with language text 191.
        if (lists.Count == 0)
        {
            RefreshModel();
            mLabTalk.text = LanguageManager.Instance.GetLanguage(191);
        }
        Utils.SetActive(mTrModel, lists.Count == 0);
    }
    #endregion

    #region 奖励界面
    //初始化mListAward
    private void OnInitAward()
    {
        mListAward.Clear();
        // Reuses grid children named ActivityAwardUI0 to 3 and creates missing ones from
        // mTrAwardUI; the week slots below restart their names at 0 because they live in a
        // separate grid.
        for (int i = 0; i < 4; i++)
        {
            Transform dayAward = mTrAwardDay.Find("Grid/ActivityAwardUI" + i);
            if(dayAward == null)
            {
                GameObject go = (GameObject.Instantiate(mTrAwardUI) as GameObject);
                go.name = "ActivityAwardUI" + i;
                Utils.SetTransParent(go, mTrAwardDay.Find("Grid"));
                dayAward = go.transform;
            }
            ActivityAwardUI daypageUI = dayAward.GetComponent<ActivityAwardUI>();
            mListAward.Add(daypageUI);
        }
        for (int i = 0; i < 2; i++)
        {
            Transform weekAward = mTrAwardWeek.Find("Grid/ActivityAwardUI" + i);
            if (weekAward == null)
            {
                GameObject go = (GameObject.Instantiate(mTrAwardUI) as GameObject);
                go.name = "ActivityAwardUI" + i;
                Utils.SetTransParent(go, mTrAwardWeek.Find("Grid"));
                weekAward = go.transform;
            }
            ActivityAwardUI weekpageUI = weekAward.GetComponent<ActivityAwardUI>();
            mListAward.Add(weekpageUI);
        }
    }

    private void RefreshAward()
    {
        mLabLiveness.text = (MyTeamInfo.Instance.livenessCount).ToString();
        mLabWeekLiveness.text = (MyTeamInfo.Instance.livenessWeekCount).ToString();

        for (int i = 0; i < mListAward.Count; i ++ )
        {
            // Slots are refreshed with 1-based indices 1 to 6 and the window depth.
            mListAward[i].Refresh(i+1, depth);
        }
        Utils.SetActive(mTrModel, false);
    }
    #endregion
    public override int maxDepth
    {
        get
        {
            // Takes the highest depth among the ordered panels; the result is 0 when there are
            // none.
            int depth = 0;
            if (mListOrderPanel.Count > 0)
            {
                for (int i = 0; i < mListOrderPanel.Count; i++)
                {
                    if (mListOrderPanel[i].Value.depth > depth)
                    {
                        depth = mListOrderPanel[i].Value.depth;
                    }
                }
            }
            return depth;
        }
    }

    private void RefreshModel()
    {
        // The preview texture is built once, and later calls return early while it exists.
        if(mTexPreviews.mainTexture != null)
        {
            return;
        }
        if(mRenderCamera == null)
        {
            // The render camera is created on first use and reused afterwards.
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        NpcInfo npcInfo = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID, 0);
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(1024, 1024, LayerManager.previewLayer, npcInfo, RenderTextureType.npc);
    }
}
