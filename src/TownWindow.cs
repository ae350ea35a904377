/*
 * Runs the town heads-up window. On init it picks and registers sub-panels, each an IMasterUI,
 * based on the current map's service type, and later passes its open, register and unregister
 * calls on to all of them. Opening refreshes the portraits, map name, clock, battery, wifi, red
 * dots and top function buttons. Button visibility depends on unlocked features and on whether the
 * current and last non-combat levels are normal maps. While open, OnUpdate tracks the player
 * position, animates the experience bar toward targets set by attribute events, and counts down
 * the world-award cooldown and round timer. OnUnRegister removes the handlers added in
 * OnRegisterEvent and saves the drawn level and rate so the next opening can resume from them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DraviLix;

public class TownWindow : MyWindow
{
    #region inter
    public Transform mTrRightDown;
    public Transform mTrRight;
    public Transform mTrMiddletop;
    public UILabel mLabMapName;
    public UILabel mLabZuobiao;
    public UILabel mLabTime;
    public UISprite mSprWifi;
    public UISlider mSLBattery;
    public Transform mTrMall;
    public Transform mTrMallEffectPoint;
    public UILabel mLabBidi;
    public Transform mTrTeamFun;
    public Transform mTrRechargePoint;
    public Transform mTrPos;
    public Transform mTrReCovery;
    /// <summary>
    /// Pooled particle shown on the mall effect point. It is held until ReverEffect returns it to
    /// the pool under the same id it was fetched with, then set to null so the next show fetches a
    /// new one.
    /// </summary>
    ParticleCtrl mParticleEffect;
    /// <summary>
    /// Created on the first show and reused for every later one. ReverEffect keeps it and only
    /// clears its material from the particle.
    /// </summary>
    UIEffect mUIEffect;
    /// <summary>
    /// GameTime.time of the last clock refresh. OnUpdate rewrites the hour:minute label once more
    /// than 60 seconds have passed since then. Because it starts at zero, the first check after 60
    /// seconds of game time refreshes again, even though OnInitWindow already set the label.
    /// </summary>
    float mTimeRefresh;
    /// <summary>
    /// Last master position shown. The coordinate label is rebuilt only when the master's position
    /// differs from it.
    /// </summary>
    Vector3 mTempPositon = new Vector3();

    /// <summary>
    /// Sub-panels that loaded in OnInitWindow. Each one receives OnOpen, OnRegisterEvent and
    /// OnUnRegister in registration order from this window's matching hooks. A panel that failed to
    /// load is never added.
    /// </summary>
    List<IMasterUI> mListIMasterUI = new List<IMasterUI>();

    public TownPartnerHeadUI mMasterHeadUI;
    public TownPartnerHeadUI mPartnerHeadUI;

    public UISlider mSliExp;
    public UIGrid mGrbar;
    public UISprite mSliWid;
    /// <summary>
    /// Level and fill ratio drawn on the experience bar. UpdateExp advances them toward
    /// mTargetLevel and mTargetExpRate.
    /// </summary>
    int mCurLevel;
    float mCurExpRate;
    int mTargetLevel;
    float mTargetExpRate;
    /// <summary>
    /// While false, UpdateExp does nothing. Opening the window and the level or exp attribute
    /// events set it true, and UpdateExp clears it once the drawn values equal the targets.
    /// </summary>
    bool mShowExpAni = true;
    /// <summary>
    /// Fill ratio gained per second of animation, so at 0.5 a full bar from 0 to 1 takes two
    /// seconds.
    /// </summary>
    float expSpeed = 0.5f;

    public Transform mTrJiangliPoint;
    public Transform mTrJiangli;

    protected UIEffect mHpMpEffect;

    #region red envelope UI

    public Transform mTrWorldAward;
    public UILabel mLabWorldAwardNum;
    public UISprite mSprWorldAwardCD;
    public UILabel mLabWorldAwardRoundTimer;


    /// <summary>
    /// Config row for the last non-zero table id received from the server. It also supplies the
    /// cooldown length and the seeTime window used by WorldAwardUpdate.
    /// </summary>
    private RedEnvelopData redEnvelopData;
    /// <summary>
    /// True while the world-award button is cooling down after the player's own grab.
    /// OnClickWorldAward sends no grab request during it.
    /// </summary>
    private bool mbInWorldAwardCD = false;
    /// <summary>
    /// Seconds of cooldown left, reduced every frame by WorldAwardUpdate.
    /// </summary>
    private float mWorldAwardTempTime;
    /// <summary>
    /// Server timestamp of the next red-envelope round, or 0 when no round timer runs.
    /// WorldAwardUpdate compares it with GameTime.CurrentTime.
    /// </summary>
    private long _isNewRoundTimerActived = 0;

    Vector3 jiangliParentPos;
    public Transform mJiangliPos;
    #endregion
    public UIGrid mGrTopFunGrid;

    /// <summary>
    /// 节假日礼包入口
    /// </summary>
    public Transform mTrHolidayBuyGift;
    /// <summary>
    /// 谷歌游戏
    /// </summary>
    public Transform mTrGoogleGame;

    /// <summary>
    /// countTime adds up seconds since the round timer was armed, and count is the next whole
    /// second at which the countdown label is rewritten. This keeps the text changing about once a
    /// second instead of every frame.
    /// </summary>
    float countTime = 0f;

    int count = 0;

    public Transform fbTreasure;
    public Transform hasAwardPoint;
    public Transform monthBuyInBtn;
    public Transform monthBuyPoint;
    public Transform singleRechargeBtn;
    public UILabel singleRechargePoint;

    /// <summary>
    /// Town level needed before the Google game button may show. The check uses &gt;=, so level 12
    /// itself qualifies.
    /// </summary>
    int googleBtnOpenLevel = 12;
    #endregion

    #region inter method

    public TownWindow()
    {

    }

    /// <summary>
    /// Builds the window. It requests month-buy info, registers the sub-panels suited to the
    /// current map, sets the clock and recharge dot, and starts the one-second coroutine. The four
    /// optional entries are hidden last, and later refreshes decide whether they appear.
    /// </summary>
    protected override void OnInitWindow()
    {
        mbLockDepth = true;
        MsgManager.Instance.SendMonthBuyGoldInfoReq();

        InitLeftTop();
        InitDown();

        LevelInfo levelInfo = MainGame.Instance.GetCurLevelInfo();

        // The menu and buff panels load on every map. The task panel, the head icon and the top
        // grid's visibility depend on the service map type.
        RegisterMasterUI<MasterMenuUI>(mTrRightDown, "menu");
        RegisterMasterUI<MasterBuffUI>(transform, "left/buff");
        switch (levelInfo.serviceMap)
        {
            case ServiceMapType.normal:
                RegisterMasterUI<MasterTaskUI>(mTrRight, "task");
                // On a normal map the function panel is added only when no tower floor is active,
                // meaning curTowerNum is 0 or less.
                if (ClimbTowerManager.Instance.curTowerNum <= 0)
                {
                    RegisterMasterUI<MasterFunUI>(transform, "left/fun");
                }
                Utils.SetActive(mGrTopFunGrid.transform, true);
                Utils.SetActive(mTrReCovery, true);
                break;
            case ServiceMapType.livedekaron:
                RegisterMasterUI<LiveDekaronUI>(mTrRight, "task");
                RegisterMasterUI<LiveDekaronHeadUI>(mTrMiddletop, "icon");
                Utils.SetActive(mGrTopFunGrid.transform, false);
                Utils.SetActive(mTrReCovery, false);
                break;
            // Every service type other than normal and livedekaron gets the PVP activity panels.
            default:
                RegisterMasterUI<MasterPvpActivityUI>(mTrRight, "task");
                RegisterMasterUI<PvpActivityHeadUI>(mTrMiddletop, "icon");
                Utils.SetActive(mGrTopFunGrid.transform, false);
                Utils.SetActive(mTrReCovery, false);
                break;
        }

        // Lays out the top grid again after the switch above changed its active state.
        mGrTopFunGrid.Reposition();

        ReSortPanel();

        RefreshMinTime();

        SetRechargePoint();

        // Loops at one-second intervals to refresh the bidi label, alongside the per-frame refresh
        // in OnUpdate. Unity stops it when this object is disabled or destroyed.
        StartCoroutine(SecondUpdateHandle());

        Utils.SetActive(mTrGoogleGame, false);
        Utils.SetActive(mTrWorldAward, false);
        Utils.SetActive(mTrHolidayBuyGift, false);
        Utils.SetActive(hasAwardPoint, false);
    }

    /// <summary>
    /// Shows the recharge red dot when BuyGoldManager reports a point on any buy page. It is also
    /// subscribed to actionUpdateRechargePoint, so recharge changes refresh it.
    /// </summary>
    public void SetRechargePoint()
    {
        Utils.SetActive(mTrRechargePoint, BuyGoldManager.Instance.GetHasPoint(BuyPage.all));

    }

    /// <summary>
    /// Loads the prefab named after T under _tr at the child path _name and returns its T
    /// component. A found panel is stored in mListIMasterUI for the lifecycle calls. A missing one
    /// is logged and returned as null, and the callers here ignore the return value.
    /// </summary>
    T RegisterMasterUI<T>(Transform _tr, string _name) where T : MonoBehaviour, IMasterUI
    {
        T ui = GameUtils.GetUIPrefabComponent<T>(typeof(T).Name, _tr, _name);
        if (ui != null)
        {
            mListIMasterUI.Add(ui);
        }
        else
        {
            Debuger.LogError("can not find " + typeof(T).Name);
        }
        return ui;
    }

    /// <summary>
    /// Returns null, so this window saves no parameters to restore from.
    /// </summary>
    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
    }

    /// <summary>
    /// Opening the town window also opens the small chat window as its related window.
    /// </summary>
    protected override void OnOperateRelatedWindow()
    {
        UIManager.Instance.OpenRelatedWindow<ChatSmallWindow>(this);
    }

    /// <summary>
    /// Runs on every opening. It resets the award cooldown, re-evaluates the function buttons,
    /// restarts the exp animation, and opens each sub-panel before refreshing its own labels and
    /// red dots.
    /// </summary>
    protected override void OnOpenWindow()
    {
        SetPoint();
        SetWorldAwardCD(false);
        OnFunOpen();
        // Splits the bar sprite's width into 10 equal grid cells. For example, a 300-pixel sprite
        // gives 30-pixel cells.
        mGrbar.cellWidth = mSliWid.width / 10;
        mGrbar.Reposition();
        mShowExpAni = true;
        foreach (IMasterUI ui in mListIMasterUI)
        {
            ui.OnOpen();
        }
        RefreshLeftTopUI();
        OnRefreshUI();
        RefreshBidiTime();
        PlatformAPI.Instance.TraceGameStep(4);
        SetRechargePoint();
        // May open the sign-in window. The conditions are in OpenSignWnd.
        OpenSignWnd();

        // Only the team leader, with the combat flag set and a non-empty multi-team list, gets the
        // automatic continue-matching prompt. The flag is cleared only in that case, so the prompt
        // does not repeat on later openings.
        if (MultiTeamManager.Instance.isInCombat && MyTeamInfo.Instance.teamid > 0 && MyTeamInfo.Instance.isTeamHead)
        {
            MultiTeamInfo nultiteaminfo = MultiTeamManager.Instance.GetMyMultiTeamInfo();
            if (nultiteaminfo != null && nultiteaminfo.teamlist != null && nultiteaminfo.teamlist.Count > 0)
            {
                MultiTeamManager.Instance.AotoOpenContinueMate(nultiteaminfo.teamlist);
                MultiTeamManager.Instance.isInCombat = false;
            }
        }
    }

    /// <summary>
    /// Recomputes the top-button visibility. It also runs whenever FuncManager reports a newly
    /// opened function. On a non-normal map, or on a normal map reached from a non-normal last
    /// non-combat level, the mall, award entry and top grid are hidden. Otherwise the mall and
    /// award entry follow their unlock state.
    /// </summary>
    void OnFunOpen()
    {
        LevelInfo level = MainGame.Instance.GetCurLevelInfo();
        if (level.serviceMap != ServiceMapType.normal)
        {
            Utils.SetActive(mTrMall, false);
            Utils.SetActive(mTrJiangli, false);
            Utils.SetActive(mGrTopFunGrid.transform, false);
        }
        else
        {
            LevelInfo lastlevel = Stage.lastNotCombatLevel;
            if (lastlevel != null && lastlevel.serviceMap != ServiceMapType.normal)
            {
                Utils.SetActive(mTrMall, false);
                Utils.SetActive(mTrJiangli, false);
                Utils.SetActive(mGrTopFunGrid.transform, false);
            }
            else
            {
                Utils.SetActive(mGrTopFunGrid.transform, true);

                Utils.SetActive(mTrMall, FuncManager.Instance.HasOpen(GuideFunType.auctionhouse));

                Utils.SetActive(mTrJiangli, FuncManager.Instance.HasOpen(GuideFunType.award));

                mGrTopFunGrid.Reposition();
            }
        }

        // These refreshes run in both branches, so the entries with their own checks are
        // re-evaluated even while the grid is hidden.
        RefreshGuildLevelUpBtnEffect();

        RefreshSingleRecharge();

        OnUpdateShareBtn();

        RefreshFBPoint();

        RefreshMonthBuy();

        OnUpdateOpenHolidayBuyGiftBtn();
    }

    /// <summary>
    /// Shows the particle only while the mall effect point is active. The first show creates the
    /// UIEffect and takes particle 1039 from GameUtils; if none comes back, the method returns
    /// without changes. When the point is inactive, the particle goes back to the pool.
    /// </summary>
    void RefreshGuildLevelUpBtnEffect()
    {   
        if (mTrMallEffectPoint.gameObject.activeSelf)
        {
            if (mParticleEffect == null)
            {
                if (mUIEffect == null)
                {
                    mUIEffect = GameUtils.GetUIEffect(mTrMallEffectPoint.gameObject, 100);
                }
                mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 1039);
            }

            if (mParticleEffect == null)
            {
                return;
            }

            // Turned on again on every call, including when an existing particle is reused.
            mParticleEffect.TurnOn = true;
            mParticleEffect.destroy = false;

            mParticleEffect.gameObject.SetActive(mTrMallEffectPoint.gameObject.activeSelf);
        }
        else
        {
            ReverEffect();
        }
    }

    /// <summary>
    /// Returns the particle to the pool under id 1039 and clears the UIEffect material from it.
    /// Nulling the field makes a second call do nothing, and both OnCloseWindow and OnUnRegister
    /// call this.
    /// </summary>
    public void ReverEffect()
    {
        if (mParticleEffect != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(1039, mParticleEffect);
            if (mUIEffect != null)
            {
                mUIEffect.ClearMat(mParticleEffect.gameObject);
            }
            mParticleEffect = null;
        }
    }

    protected override void OnCloseWindow()
    {
        ReverEffect();
    }

    /// <summary>
    /// Seeds the exp animation. If TownNoticeManager holds no saved level (curLevel 0), start and
    /// target are both the master's current values, so nothing animates. Otherwise the bar starts
    /// at the level and rate saved at the last unregister and animates up to the current ones. Any
    /// subscription added below needs its matching removal in OnUnRegister.
    /// </summary>
    protected override void OnRegisterEvent()
    {
        if (TownNoticeManager.Instance.curLevel == 0)
        {
            if (MyTeamInfo.Instance.masterPartner != null)
            {
                mCurLevel = MyTeamInfo.Instance.masterPartner.level;
                mCurExpRate = MyTeamInfo.Instance.masterPartner.expRate;

            }
            mTargetLevel = mCurLevel;
            mTargetExpRate = mCurExpRate;

        }
        else
        {
            mCurLevel = TownNoticeManager.Instance.curLevel;
            mCurExpRate = TownNoticeManager.Instance.curExpRate;

            mTargetLevel = MyTeamInfo.Instance.masterPartner.level;
            mTargetExpRate = MyTeamInfo.Instance.masterPartner.expRate;

        }

        foreach (IMasterUI ui in mListIMasterUI)
        {
            ui.OnRegisterEvent();
        }

        FuncManager.Instance.actionFunOpen += OnFunOpen;
        FuncManager.Instance.actionSignOpen += OpenSignWnd;
        BagManager.Instance.actionEquipAttributeChange += OnEquipAttributeChange;

        // The master's attribute events are attached only if a master exists now. OnUnRegister
        // checks the same condition before detaching.
        if (MyTeamInfo.Instance.masterPartner != null)
        {
            MyTeamInfo.Instance.masterPartner.actionAttributeChange += OnAttributeChange;
            MyTeamInfo.Instance.masterPartner.actionLongAttributeChange += OnLongAttributeChange;
        }

        PvpActivityManager.Instance.actionCrWndUpdate += OnCrWndUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        MyTeamInfo.Instance.actionCombatPartnerChange += OnCombatPartnerChange;
        MultiTeamManager.Instance.actionSetFalseMasterArrow += OnSetFalseMasterArrow;
        MultiTeamManager.Instance.actionSetFalsePartnerArrow += OnSetFalsePartnerArrow;
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeChange;

        MountManager.Instance.actionMountUpdate += OnMountUpdate;
        PlatformAPI.Instance.OnActionBatteryChange += OnRefreshBattery;
        PlatformAPI.Instance.OnActionWifiChange += OnRefreshWifi;

        TaskManager.Instance.actionCauseTaskUpdate += OnCauseTaskUpdate;

        // Three handlers hang on actionUpdateRechargePoint: SetRechargePoint here, plus
        // RefreshMonthBuy and SetPoint below.
        BuyGoldManager.Instance.actionUpdateRechargePoint += SetRechargePoint;

        BuyGoldManager.Instance.actionUpdateRechargePoint += RefreshMonthBuy;

        ActivityManager.Instance.actionmRedEnvelopeDataChange += OnRedEnvelopeNumChange;
        ActivityManager.Instance.actionRedEnvelopeClick += OnClickWorldAward;

        BuySalesGiftManager.Instance.actionNotifyMasterFunUIIcon += OnUpdateOpenHolidayBuyGiftBtn;

        BuyGoldManager.Instance.actionUpdateRechargePoint += SetPoint;

        GameTargetManager.Instance.actionTargetRefresh += OnRefreshTarget;

        TreasureManager.Instance.actionTressureTownWindow += RefreshFBPoint;
        RoalInfoManager.Instance.actionFbIconChange += OnFbIconChange;
        RoalInfoManager.Instance.actionOnIconChange += OnIconChange;

        BuyGoldManager.Instance.actionSingleRechargeToTownWnd += RefreshSingleRecharge;
    }

    /// <summary>
    /// Detaches the sub-panels and handlers, clears both portraits, and releases the mall particle.
    /// </summary>
    protected override void OnUnRegister()
    {
        foreach (IMasterUI ui in mListIMasterUI)
        {
            ui.OnUnRegister();
        }

        if (MyTeamInfo.Instance.masterPartner != null)
        {
            MyTeamInfo.Instance.masterPartner.actionAttributeChange -= OnAttributeChange;
            MyTeamInfo.Instance.masterPartner.actionLongAttributeChange -= OnLongAttributeChange;
        }

        FuncManager.Instance.actionFunOpen -= OnFunOpen;
        FuncManager.Instance.actionSignOpen -= OpenSignWnd;
        BagManager.Instance.actionEquipAttributeChange -= OnEquipAttributeChange;

        PvpActivityManager.Instance.actionCrWndUpdate -= OnCrWndUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        MyTeamInfo.Instance.actionCombatPartnerChange -= OnCombatPartnerChange;
        MultiTeamManager.Instance.actionSetFalseMasterArrow -= OnSetFalseMasterArrow;
        MultiTeamManager.Instance.actionSetFalsePartnerArrow -= OnSetFalsePartnerArrow;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeChange;

        MountManager.Instance.actionMountUpdate -= OnMountUpdate;
        PlatformAPI.Instance.OnActionBatteryChange -= OnRefreshBattery;
        PlatformAPI.Instance.OnActionWifiChange -= OnRefreshWifi;

        TaskManager.Instance.actionCauseTaskUpdate -= OnCauseTaskUpdate;

        BuyGoldManager.Instance.actionUpdateRechargePoint -= SetRechargePoint;

        BuyGoldManager.Instance.actionUpdateRechargePoint -= RefreshMonthBuy;

        BuyGoldManager.Instance.actionSingleRechargeToTownWnd -= RefreshSingleRecharge;

        mMasterHeadUI.SetPartnerInfo(null);
        mPartnerHeadUI.SetPartnerInfo(null);

        // Saves the drawn level and rate, which can lag the real ones during an animation. The
        // next OnRegisterEvent sees a non-zero level and replays the remaining rise.
        TownNoticeManager.Instance.SetLevelExp(mCurLevel, mCurExpRate);

        ActivityManager.Instance.actionmRedEnvelopeDataChange -= OnRedEnvelopeNumChange;
        ActivityManager.Instance.actionRedEnvelopeClick -= OnClickWorldAward;

        BuySalesGiftManager.Instance.actionNotifyMasterFunUIIcon -= OnUpdateOpenHolidayBuyGiftBtn;

        BuyGoldManager.Instance.actionUpdateRechargePoint -= SetPoint;

        GameTargetManager.Instance.actionTargetRefresh -= OnRefreshTarget;
        TreasureManager.Instance.actionTressureTownWindow -= RefreshFBPoint;

        RoalInfoManager.Instance.actionFbIconChange -= OnFbIconChange;
        RoalInfoManager.Instance.actionOnIconChange -= OnIconChange;

        if (mMasterHeadUI != null)
        {
            mMasterHeadUI.Revert();
        }
        if (mPartnerHeadUI != null)
        {
            mPartnerHeadUI.Revert();
        }

        ReverEffect();

    }

    /// <summary>
    /// Refreshes the portraits only if the list contains the player's own id. It stops at the first
    /// match, so duplicate entries refresh once.
    /// </summary>
    void OnFbIconChange(List<FbIconInfo> _list)
    {
        foreach(FbIconInfo info in _list)
        {
            if(info.id == MyTeamInfo.Instance.id)
            {
                RefreshLeftTopUI();
                return;
            }
        }
    }

    /// <summary>
    /// Queries the server for the player's own id with the "cur" key.
    /// </summary>
    void OnIconChange()
    {
        MsgManager.Instance.SendQueryIconMsg(new List<long>() { MyTeamInfo.Instance.id }, "cur");
    }

    /// <summary>
    /// Per-frame work: the coordinates, the exp animation, the bidi label, the clock (at most once
    /// per 60 seconds of game time) and both world-award timers.
    /// </summary>
    protected override void OnUpdate()
    {
        RefreshPositon();
        UpdateExp();
        updateBidiTime();

        if (GameTime.time - mTimeRefresh > 60)
        {
            mTimeRefresh = GameTime.time;
            RefreshMinTime();
        }

        WorldAwardUpdate();
    }

    void RefreshPositon()
    {
        // Skipped when the master is absent or has not moved. Vector3 != uses Unity's approximate
        // comparison, so tiny movements do not rebuild the string.
        if (MasterBehaviour.Instance != null && mTempPositon != MasterBehaviour.Instance.position)
        {
            mTempPositon = MasterBehaviour.Instance.position;

            LevelInfo level = MainGame.Instance.GetCurLevelInfo();
            if (level != null)
            {
                mLabZuobiao.text = level.GetMapPositionStr(mTempPositon);
            }
        }
    }

    void RefreshMinTime()
    {
        System.DateTime nowTime = GameTime.ServerDataTime;
        mLabTime.text = string.Format("{0}:{1}", GameUtils.ToDoubleZeroString(nowTime.Hour), GameUtils.ToDoubleZeroString(nowTime.Minute));
    }

    void OnRefreshWifi()
    {
        // The wifi state's ToString name is used directly as the sprite name, so the atlas needs a
        // sprite for each state name.
        mSprWifi.spriteName = PlatformAPI.Instance.GetWifiState().ToString();
    }

    void OnRefreshBattery()
    {
        mSLBattery.value = PlatformAPI.Instance.GetBattery();
    }

    /// <summary>
    /// Waits one second before each refresh, so the first tick comes a second after the coroutine
    /// starts.
    /// </summary>
    IEnumerator SecondUpdateHandle()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            RefreshSecondTime();
        }
    }

    void RefreshSecondTime()
    {
        updateBidiTime();
    }

    void OnCauseTaskUpdate(TaskInfo _taskinfo, TaskUpdateCauseEvent _event)
    {
        // Only a finished task opens the effect window. Other update causes are ignored.
        if (_event == TaskUpdateCauseEvent.finish)
        {
            UIManager.Instance.OpenWindowByParam<EffectWindow>(1009);
        }
    }

    void InitLeftTop()
    {
    }

    void OnSetFalseMasterArrow()
    {
        mMasterHeadUI.SetFalseActive();
    }

    /// <summary>
    /// A mount update also clears the master head's arrow, the same as OnSetFalseMasterArrow.
    /// </summary>
    void OnMountUpdate(MountInfo _info)
    {
        mMasterHeadUI.SetFalseActive();
    }

    void OnSetFalsePartnerArrow()
    {
        mPartnerHeadUI.SetFalseActive();
    }

    void OpenSignWnd()
    {
        // On a PK server the method returns without touching the sign flag.
        if (GameUtils.IsServerPk(ServiceMapType.normal,false,566))
        {
            return;
        }

        // Opens the sign window when the player has not signed and FuncManager allows it. The flag
        // is cleared afterwards whether or not the window opened, so the next call needs
        // FuncManager to allow it again.
        if (!MyTeamInfo.Instance.hasSigned && FuncManager.Instance.canOpSignWnd())
        {
            UIManager.Instance.OpenWindow<SignWindow>(false);
        }

        FuncManager.Instance.SetOpSignFlag(false);
    }

    void RefreshLeftTopUI()
    {
        // The master portrait shows masterPartner, and the partner portrait shows the first combat
        // partner.
        mMasterHeadUI.SetPartnerInfo(MyTeamInfo.Instance.masterPartner);
        mPartnerHeadUI.SetPartnerInfo(MyTeamInfo.Instance.GetFirstCombatPartner());
    }

    void OnCombatPartnerChange()
    {
        mPartnerHeadUI.SetPartnerInfo(MyTeamInfo.Instance.GetFirstCombatPartner());
    }

    void InitDown()
    {
    }

    /// <summary>
    /// Moves the drawn rate up by expSpeed per second. Below the target level it rises to 1.0,
    /// wraps to 0, raises mCurLevel and plays the level-up effect. At the target level it rises
    /// until clamped to the target rate, and a target below the drawn rate snaps down in one step.
    /// Example at 0.5 per second from level 5 at 0.8 to level 6 at 0.3: about 0.4 seconds to wrap
    /// to level 6, then about 0.6 seconds to reach 0.3.
    /// </summary>
    void UpdateExp()
    {
        if (mShowExpAni)
        {
            // The slider is set before the step, so it shows the previous frame's value.
            mSliExp.value = mCurExpRate;

            // Exact float equality works here because the clamp below assigns the target exactly.
            // The stop takes effect on the frame after the clamp.
            if (mCurLevel == mTargetLevel && mCurExpRate == mTargetExpRate)
            {
                mShowExpAni = false;
            }
            mCurExpRate += Time.deltaTime * expSpeed;
            if (mCurLevel >= mTargetLevel)
            {
                if (mCurExpRate >= mTargetExpRate)
                {
                    mCurExpRate = mTargetExpRate;
                }
            }
            else
            {
                if (mCurExpRate >= 1.0f)
                {
                    mCurExpRate = 0f;
                    mCurLevel++;
                    if (MasterBehaviour.Instance != null)
                    {
                        MasterBehaviour.Instance.ShowLevelUp();
                    }
                }
            }
        }
    }

    void OnRefreshUI()
    {
        LevelInfo level = MainGame.Instance.GetCurLevelInfo();
        if (level.canCutLine)
        {
            // The line number is shown one-based with two digits, so mapLine 0 appears as
            // "Name(01)".
            mLabMapName.text = level.name + "(" + (level.mapLine + 1).ToString("00") + ")";
        }
        else
        {
            mLabMapName.text = level.name;
        }

        OnRefreshVp();
        OnRefreshBattery();
        OnRefreshWifi();
    }

    void OnRefreshVp()
    {
    }

    /// <summary>
    /// Shows the bidi label only while bidiLeftTime is positive and fills it in at once.
    /// updateBidiTime then keeps it current.
    /// </summary>
    void RefreshBidiTime()
    {
        if (MyTeamInfo.Instance.bidiLeftTime > 0)
        {
            Utils.SetActive(mLabBidi, true);
            updateBidiTime();
        }
        else
        {
            Utils.SetActive(mLabBidi, false);
        }
    }

    void updateBidiTime()
    {
        // Does nothing while the label is inactive, so once hidden it stays hidden until
        // RefreshBidiTime shows it again.
        if (mLabBidi.gameObject.activeSelf)
        {
            int leftTime = MyTeamInfo.Instance.bidiLeftTime;
            if (leftTime <= 0)
            {
                Utils.SetActive(mLabBidi, false);
            }
            else
            {
                // Formats seconds as minutes and seconds. For example, 125 becomes 02:05, and more
                // than 99 minutes prints the full number.
                mLabBidi.text = string.Format("{0}:{1}", (leftTime / 60).ToString("00"), (leftTime % 60).ToString("00"));
            }
        }
    }

    void OnEquipAttributeChange(EquipInfo _equip, EquipAttribute _attri)
    {
        switch (_attri)
        {
            // Only durability changes are handled. When total repair cost is zero and no
            // single-item repair is running, notice 430 is shown.
            case EquipAttribute.durable:
                if (BagManager.Instance.GetAllEquipFixCost() == 0 && !EquipManager.Instance.isSingleFix)
                {
                    GameNotice.ShowNotice(430);
                }
                break;
        }
    }

    void OnCrWndUpdate(bool _isentry)
    {
        // Opens the challenge page only when the update marks an entry. Other updates are ignored.
        if (_isentry)
        {
            UIManager.Instance.OpenWindowByParam<CrInformationWindow>(CrPage.challenge);
        }
    }

    void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        // HP and MP effects play only when the value rises. A level change drives the guide and
        // the Google button. Sign, signed and level-gift changes refresh the award dot. Leaving
        // the hang state (new value 0) shows notice 786.
        switch (_attri)
        {
            case TeamAttribute.vp:
                OnRefreshVp();
                break;
            case TeamAttribute.bidi_item_time:
                RefreshBidiTime();
                break;
            case TeamAttribute.team_hp:
                if (_new > _old)
                {
                    ShowHpMpEffect(TeamBuff.hp, 1027);
                }
                break;
            case TeamAttribute.team_mp:
                if (_new > _old)
                {
                    ShowHpMpEffect(TeamBuff.mp, 1028);
                }
                break;
            case TeamAttribute.level:
                GuideManager.Instance.onLevelUp();
                OnUpdateShareBtn();
                break;
            case TeamAttribute.sign:
            case TeamAttribute.signed:
            case TeamAttribute.level_gift_award:
                SetPoint();
                break;
            case TeamAttribute.draw_month_times:
                RefreshMonthBuy();
                break;
            case TeamAttribute.is_hang_state:
                if (_new == 0)
                {
                    GameNotice.ShowNotice(786, null, null);
                }
                break;
        }
    }

    void SetPoint()
    {
        Utils.SetActive(mTrJiangliPoint, OperationActivityManager.ShowJiangliPoint());
    }

    void OnRefreshTarget()
    {
        SetPoint();
    }

    void OnTeamLongAttributeChange(TeamAttribute _attri, long _old, long _new)
    {
        // Long-valued team attributes: the bidi time, the holiday gift time refreshing the award
        // dot, and _unstamp_caiji reaching 0, which shows notice 785.
        switch (_attri)
        {
            case TeamAttribute.bidi_item_time:
                RefreshBidiTime();
                break;
            case TeamAttribute.holiday_gift_time:
                SetPoint();
                break;
            case TeamAttribute._unstamp_caiji:
                if (_new == 0)
                {
                    GameNotice.ShowNotice(785, null, null);
                }
                break;
        }
    }

    void OnAttributeChange(WinAttributeType _type, int _old, int _new)
    {
        switch (_type)
        {
            // Changes only the target level and restarts the animation. The target rate is set by
            // OnLongAttributeChange.
            case WinAttributeType.level:
                mTargetLevel = MyTeamInfo.Instance.masterPartner.level;
                mShowExpAni = true;
                break;
            case WinAttributeType.career:
                AudioSourceManager.Instance.PlayMusic(112);
                MasterBehaviour.Instance.ShowCareerChange();
                break;
        }
    }

    void OnLongAttributeChange(WinAttributeType _type, long _old, long _new)
    {
        switch (_type)
        {
            // A new exp value resets the target rate and restarts the bar animation toward it.
            case WinAttributeType.exp:
                mTargetExpRate = MyTeamInfo.Instance.masterPartner.expRate;
                mShowExpAni = true;
                break;
        }
    }

    public void OnClickRecharge()
    {
    }

    public void OnClickBidiClose()
    {
		// Passes notice 301 a callback that sends the close request and then shows notice 303.
		GameNotice.ShowNotice(301, (paramData) => {
            MsgManager.Instance.SendCloseBidiReq();
            GameNotice.ShowNotice(303);
        }, null);
    }

    public void OnClickGoBack()
    {
        MainGame.Instance.OnBackTown();
    }

    public void OnClickBuyVp()
    {
        UIManager.Instance.OpenWindow<ExchangeVpWindow>();
    }

    public void OnClickMall()
    {
        UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>() { AuctionHousePage.store, 10100 });
    }

    public void OnClickCr()
    {
        CrWndReq cr = new CrWndReq();
        cr.isentry = 1;
        NetworkManager.Instance.SendMsgToServer<CrWndReq>(cr);
    }

    public void OnClickTeam()
    {
        UIManager.Instance.OpenWindow<MultiTeamWindow>(false);
    }

    public void OnClickShe()
    {
        UIManager.Instance.OpenWindowByParamList<RoleInformationWindow>(
            new List<object>() { MyTeamInfo.Instance, RoleInformationWindow.RoleInfoPage.settingbtn }, false);
    }

    /// <summary>
    /// Blocked on PK servers, below master level 10, and during a tower climb, which also shows
    /// notice 483. worldcityInfo is null when the level has no world map, and it is passed to the
    /// window as-is.
    /// </summary>
    public void OnClickCityMap()
    {
        if (GameUtils.IsServerPk(ServiceMapType.normal, true, 566))
        {
            return;
        }

        if (MyTeamInfo.Instance.masterPartner.level < 10)
        {
            return;
        }

        if (ClimbTowerManager.Instance.curTowerNum > 0)
        {
            GameNotice.ShowNotice(483);
            return;
        }

        LevelInfo level = MainGame.Instance.GetCurLevelInfo();
        WorldMapInfo worldmapinfo = LevelManager.Instance.GetWorldMapInfo(level);
        WorldCityInfo worldcityInfo = worldmapinfo != null ? worldmapinfo.GetWorldCityInfo(level) : null;
        UIManager.Instance.OpenWindowByParam<CityMapWindow>(worldcityInfo);
    }

    public void OnClickWorldMap()
    {
        // Uses the same three gates as OnClickCityMap before opening the world map.
        if (GameUtils.IsServerPk(ServiceMapType.normal, true, 566))
        {
            return;
        }

        if (MyTeamInfo.Instance.masterPartner.level < 10)
        {
            return;
        }

        if (ClimbTowerManager.Instance.curTowerNum > 0)
        {
            GameNotice.ShowNotice(483);
            return;
        }

        UIManager.Instance.OpenWindow<WorldMapWindow>(false);
    }

    public void OnClickBigMap()
    {
        GameUtils.OpenCurrentCityMap();
    }

    public void OnClickCutLine()
    {
        AudioSourceManager.Instance.PlayMusic(100);
        LevelInfo level = MainGame.Instance.GetCurLevelInfo();
        if (level.canCutLine)
        {
        }
    }

    public void OnClickPartnerIcon()
    {
        UIManager.Instance.OpenWindowByParamList<PartnerWindow>(new List<object>() { null, PartnerWindow.PartnerPage.data }, false);
    }

    public void OnClickIcon()
    {
        UIManager.Instance.OpenWindowByParamList<MasterWindow>(new List<object>() { MasterWindow.MasterWndPage.Attribute, 1 });
    }

    public void OnClickTeamHPMP()
    {
        UIManager.Instance.OpenWindowByParamList<BuffWindow>(new List<object>() { BuffWindow.opType.master });
    }

    public void OnClickHideUI()
    {
        if (GameUtils.IsServerPk(ServiceMapType.normal, true, 566))
        {
            return;
        }
        UIManager.Instance.OpenWindow<RecoveryUIWindow>(true);
    }

    protected void ShowHpMpEffect(TeamBuff _buff, int _effectid)
    {
        // Passes the effect id, the world position of mTrPos and the master portrait icon's
        // position to HpMpEffectWindow.
        UIManager.Instance.OpenWindowByParamList<HpMpEffectWindow>(new List<object>()
        {
            _effectid, mTrPos.position, mMasterHeadUI.mSprIcon.transform.position
        });
    }

    /// <summary>
    /// Builds a pop-up list of operation activities. Names come from language buffer 9086, indexed
    /// by enum value, so the method returns early if the buffer has fewer entries than the enum has
    /// values. Each entry shown carries its red-dot flag.
    /// </summary>
    public void OnClickGift()
    {
        string[] _ll = LanguageManager.Instance.GetLanguageBuf(9086);

        if (_ll.Length < System.Enum.GetValues(typeof(OperateActivity)).Length)
        {
            return;
        }

        List<SimpleSelectInfo> list = new List<SimpleSelectInfo>();

        list.Clear();

        foreach (var item in System.Enum.GetValues(typeof(OperateActivity)))
        {
            if (!OperationActivityManager.CanShowOperateActivity((OperateActivity)item))
            {
                continue;
            }

            SimpleSelectInfo t = new SimpleSelectInfo(_ll[(int)(OperateActivity)item], item);

          
            // A continue inside this switch moves on to the next enum value without adding the
            // entry. Values with no case are never added.
            switch ((OperateActivity)item)
            {
                case OperateActivity.sign:
                    if (!FuncManager.Instance.HasOpen(GuideFunType.activity_sgin))
                    {
                        continue;
                    }
                    t.point = OperationActivityManager.HasFlag(OperateActivity.sign);
                    list.Add(t);
                    break;
                case OperateActivity.levelgift:
                    t.point = OperationActivityManager.HasFlag(OperateActivity.levelgift);
                    list.Add(t);
                    break;
                case OperateActivity.holidaygift:
                    if (!FuncManager.Instance.HasOpen(GuideFunType.activity_holidayGift))
                    {
                        continue;
                    }
                    t.point = OperationActivityManager.HasFlag(OperateActivity.holidaygift);
                    list.Add(t);
                    break;
                case OperateActivity.firstcost:
                    if (!FuncManager.Instance.HasOpen(GuideFunType.firstbuygift))
                    {
                        continue;
                    }
                    t.point = OperationActivityManager.HasFlag(OperateActivity.firstcost);
                    list.Add(t);
                    break;
                case OperateActivity.gametarget:
                    // The game-target entry is also left out once all of its awards have been
                    // collected.
                    if (!FuncManager.Instance.HasOpen(GuideFunType.gametarget)
                        || GameTargetManager.Instance.IsGetAllAward())
                    {
                        continue;
                    }
                    t.point = OperationActivityManager.HasFlag(OperateActivity.gametarget);
                    list.Add(t);
                    break;
            }
        }

        // Runs with the chosen entry and opens the matching window. A null selection or the
        // allcost type does nothing.
        System.Action<SimpleSelectInfo> selectclicad = (a) =>
        {
            if (a != null)
            {
                OperateActivity type = (OperateActivity)(int)a.param;
                switch (type)
                {
                    case OperateActivity.sign:
                        UIManager.Instance.OpenWindow<SignWindow>();
                        break;
                    case OperateActivity.levelgift:
                        UIManager.Instance.OpenWindow<OperateActivityWindow>();
                        break;
                    case OperateActivity.firstcost:
                        UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>() { AuctionHousePage.recharge, BuyPage.oneBuy });
                        break;
                    case OperateActivity.holidaygift:
                        UIManager.Instance.OpenWindow<HolidayGiftWindow>();
                        break;
                    case OperateActivity.allcost:
                        {
                        }
                        break;
                    case OperateActivity.gametarget:
                        UIManager.Instance.OpenWindow<GameTargetWindow>();
                        break;

                }
            }
        };

        // Orders the entries by the integer value of their activity type.
        list.Sort(delegate(SimpleSelectInfo _a, SimpleSelectInfo _b)
        {
            int type1 = (int)_a.param;
            int type2 = (int)_b.param;
            return type1.CompareTo(type2);
        });


        jiangliParentPos = Utils.GetOffPosition(transform.parent, transform.parent);
        string title = LanguageManager.Instance.GetLanguage(208);
        // Opens the selector at mJiangliPos, offset relative to this window, with the title from
        // language entry 208.
        UIManager.Instance.OpenWindowByParamList<SimpleSelectWindow>(new List<object>()
        {
            Utils.GetOffPosition(mJiangliPos, transform),selectclicad,list,title
        });
    }

    public void OnClickWorldAward()
    {
        // Config for the manager's current table id. If there is none, the click does nothing.
        RedEnvelopData data = LoaderManager.Instance.GetConfigData<RedEnvelopData>(ActivityManager.Instance._redEnvelopeTableID);
        if(data == null)
        {
            return;
        }

       if (!mbInWorldAwardCD)
       {
            // Outside the cooldown, the level requirement is checked first, and notice 15038 shows
            // the needed level. Only then is a grab request sent.
            if (MyTeamInfo.Instance.level < data.needLevel)
            {
                GameNotice.ShowNotice(15038,null,null,null," "+data.needLevel+" ");
                return;
            }

            GrabRedEnvelope grab = new GrabRedEnvelope();
            NetworkManager.Instance.SendMsgToServer<GrabRedEnvelope>(grab);
        }
    }

    private void OnRedEnvelopeNumChange(ServerRedEnvelopeData data,bool isPlayerClicked)
    {
        OnRefreshRedEnvelope(data,isPlayerClicked);
    }

    //PVP，活动服，不显示活动的图标
    bool isPVP()
    {
        // True when the last non-combat level is a non-normal map. A null last level counts as
        // normal.
        LevelInfo lastlevel = Stage.lastNotCombatLevel;
        if(lastlevel != null && lastlevel.serviceMap != ServiceMapType.normal)
        {
            return true;
        }

        return false;
        
    }

    /// <summary>
    /// Sets the world-award button from server data. It is hidden in the PVP case, when data is
    /// null, when the feature is locked, or when red_envelope_count equals the config count. A
    /// table id of 0 stops after the click effect without changing visibility. With packs left, or
    /// after the player's own grab, the button shows its count. Otherwise it hides, and a positive
    /// reset time arms the round timer.
    /// </summary>
    private void OnRefreshRedEnvelope(ServerRedEnvelopeData data, bool isPlayerClicked)
    {
        if (isPVP())
        {
            Utils.SetActive(mTrWorldAward, false);
            OnViewShareAndBuyGift();
            return;
        }

        if (data == null || !FuncManager.Instance.HasOpen(GuideFunType.activity_worldGift))
        {
            Utils.SetActive(mTrWorldAward, false);
            OnViewShareAndBuyGift();
            return;
        }

        // Runs before the table-id and count checks, so the player's own grab starts the cooldown
        // even if those checks later hide the button.
        PlayerRedEnvelopEffect(data, isPlayerClicked);

        if (data.table_id == 0)
        {
            return;
        }

        redEnvelopData = LoaderManager.Instance.GetConfigData<RedEnvelopData>(data.table_id);

        if (data.red_envelope_count == redEnvelopData.count)
        {
            Utils.SetActive(mTrWorldAward, false);
            OnViewShareAndBuyGift();
            return;
        }

        mLabWorldAwardNum.text = data.pack_Num.ToString();

        // A zero count from a change the player did not trigger hides the button. The player's own
        // grab at zero takes the else branch and keeps the button shown.
        if (data.pack_Num <= 0 && !isPlayerClicked)
        {
            Utils.SetActive(mTrWorldAward, false);
            //如果剩余轮次计时器没开始计时
            //而且数量也是匹配的话,则不显示
            if(_isNewRoundTimerActived == 0 && data.nextResetTs == 0)
            {
                Utils.SetActive(mTrWorldAward, false);
                OnViewShareAndBuyGift();
                return;
            }

            // Only a positive reset time arms the round timer. A zero one leaves a running timer
            // untouched.
            if(data.nextResetTs > 0)
            {
                _isNewRoundTimerActived = data.nextResetTs;
            }
            OnViewShareAndBuyGift();
        }
        else
        {
            Utils.SetActive(mTrWorldAward,FuncManager.Instance.HasOpen(GuideFunType.activity_worldGift));
            Utils.SetActive(mLabWorldAwardNum, true);
            OnViewShareAndBuyGift();
        }

        mGrTopFunGrid.Reposition();
    }

    void PlayerRedEnvelopEffect(ServerRedEnvelopeData data, bool isPlayerClicked)
    {
        // Only for the player's own grab: it starts the cooldown and opens effect 512. Two seconds
        // later it shows notice 15020 with the currency name and pack value held by the lambda.
        if (isPlayerClicked)
        {
            SetWorldAwardCD(true);
            UIManager.Instance.OpenWindowByParam<EffectWindow>(512);

            Timer timer = Timer.CreateTimer();
            timer.Start(2.0f, TimeMode.Once, () =>
            {
                ShopCostType costType = (DraviLix.ShopCostType)data.pack_Type;
                string costName = LanguageManager.Instance.GetShopCostTypeName(costType);
                GameNotice.ShowNotice(15020,null,null,null," "+costName+" "+data.pack_Value);
            });
            
        }
    }

    /// <summary>
    /// The cooldown length comes from the cached config row, otherwise from the manager's current
    /// table. If neither exists, the previous remaining time stays. The cooldown sprite is visible
    /// only while cooling down.
    /// </summary>
    private void SetWorldAwardCD(bool _cd)
    {
        mbInWorldAwardCD = _cd;
        if (_cd)
        {
            if (redEnvelopData != null)
            {
                mWorldAwardTempTime = redEnvelopData.cd;
            }
            else
            {
                RedEnvelopData data = LoaderManager.Instance.GetConfigData<RedEnvelopData>(ActivityManager.Instance._redEnvelopeTableID);
                if(data != null)
                {
                    mWorldAwardTempTime = data.cd;
                }
            }
        }
        Utils.SetActive(mSprWorldAwardCD, _cd);
    }

    private void WorldAwardUpdate()
    {
        if(mbInWorldAwardCD)
        {
            mWorldAwardTempTime -= Time.deltaTime;
            if (mWorldAwardTempTime <= 0)
            {
                SetWorldAwardCD(false);
            }
            else
            {
                // The fill shrinks in a straight line, for example 2.5 seconds left gives 0.5.
                mSprWorldAwardCD.fillAmount = mWorldAwardTempTime / 5;

            }             
        }

        if(_isNewRoundTimerActived > 0)
        {
            countTime += Time.deltaTime;
            // count starts at 0, so the label is written on the first frame and then each time
            // countTime passes the next whole second.
            if(countTime >= count)
            {
                string strTime = GameUtils.FormatSecondToCDTime(_isNewRoundTimerActived);
                mLabWorldAwardRoundTimer.text = strTime;
                count++;
            }

            // When the time left falls within seeTime minutes (seeTime 5 means 300 seconds), a
            // hidden button is shown in countdown mode: timer label on, pack count off.
            if(redEnvelopData != null && (_isNewRoundTimerActived - GameTime.CurrentTime) <= redEnvelopData.seeTime * 60 && !mTrWorldAward.gameObject.activeSelf)
            {
                Utils.SetActive(mTrWorldAward, true);
                Utils.SetActive(mLabWorldAwardRoundTimer, true);
                Utils.SetActive(mLabWorldAwardNum, false);

                OnViewShareAndBuyGift();
            }

            //如果已经小于当前时长
            if (_isNewRoundTimerActived - GameTime.CurrentTime <= 0)
            {
                count = 0;
                _isNewRoundTimerActived = 0;
                Utils.SetActive(mLabWorldAwardRoundTimer, false);
            }
        }
        
    }

    /// <summary>
    /// 打开节假日礼包入口
    /// </summary>
    public void OnUpdateOpenHolidayBuyGiftBtn()
    {
        // Shows the holiday gift entry when BuySalesGiftManager reports it open, then lays out the
        // top grid again.
        Utils.SetActive(mTrHolidayBuyGift, BuySalesGiftManager.Instance.BuySalesGiftHasOpen());

        OnViewShareAndBuyGift();
    }

    public void OnClickOpenHolidayBuyGift()
    {
        MsgManager.Instance.SendBuySalesGiftInfoReq();
    }

    void OnViewShareAndBuyGift()
    {
        // The top-button refreshes end here so the grid is laid out again after any entry changes
        // visibility.
        mGrTopFunGrid.Reposition();
    }


    /// <summary>
    /// 显示谷歌游戏按钮
    /// </summary>
    public void OnUpdateShareBtn()
    {
        // Shown only when the server enables the recommendation and townLevel reaches
        // googleBtnOpenLevel.
        Utils.SetActive(mTrGoogleGame, MyTeamInfo.Instance.isOpenGoogle_recommend && MyTeamInfo.Instance.townLevel >= googleBtnOpenLevel);
        OnViewShareAndBuyGift();
    }

    /// <summary>
    /// 打开谷歌游戏界面
    /// </summary>
    public void ClickGoogleGameBtn()
    {
        System.Action<SimpleSelectInfo> selectclicad = (a) =>
        {
            if (a != null)
            {
                GoogleGameMenuType type = (GoogleGameMenuType)(int)a.param;
                switch (type)
                {
                    case GoogleGameMenuType.Login:
                        // The login entry toggles: it signs out when signed in, otherwise it
                        // starts Google sign-in with argument 3.
                        if (PlatformAPI.Instance.isGoogleGameLogin())
                        {
                            PlatformAPI.Instance.doGoogleLoginOut();
                        }
                        else
                        {
                            PlatformAPI.Instance.doGoogleLogin(3);
                        }
                        break;
                    case GoogleGameMenuType.Achievements:
                        PlatformAPI.Instance.ShowAchievements();
                        break;
                    case GoogleGameMenuType.Leaderboards:
                        PlatformAPI.Instance.ShowLeaderboards();
                        break;
                }
            }
        };

        List<SimpleSelectInfo> list = new List<SimpleSelectInfo>();

        // The login label reflects the sign-in state at the moment the list is built: 587 when
        // signed in, 584 otherwise.
        list.Add(new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(PlatformAPI.Instance.isGoogleGameLogin() ? 587 : 584) 
            , GoogleGameMenuType.Login, SimpleSelectInfoType.all));
        list.Add(new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(585), GoogleGameMenuType.Achievements, SimpleSelectInfoType.all));
        list.Add(new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(586), GoogleGameMenuType.Leaderboards, SimpleSelectInfoType.all));

        // The pop-up opens 30 units below the button's offset position, with an empty title.
        Vector3 pos = Utils.GetOffPosition(mTrGoogleGame.transform, mTrGoogleGame.transform);
        UIManager.Instance.OpenWindowByParamList<SimpleSelectWindow>(new List<object>()
        {
            new Vector3(pos.x, pos.y -30, 0),selectclicad,list,string.Empty
        });
    }

    public void OnClickFbTreasure()
    {
        UIManager.Instance.OpenWindowByParamList<TreasureWindow>(new List<object>()   {  TreasureWindow.TreasureWndPage.treasure});
    }

    void RefreshFBPoint()    {
        // The entrance shows when unlocked and not on a PK server. The award dot is set from
        // TreasureManager on its own, separately from the entrance.
        Utils.SetActive(fbTreasure, FuncManager.Instance.HasOpen(GuideFunType.fb_entrance)
            && !GameUtils.IsServerPk(ServiceMapType.normal, false, 566));
        Utils.SetActive(hasAwardPoint, TreasureManager.Instance.hasTownInIconTip());
    }

    void RefreshMonthBuy()
    {
        // hasBuyTimes is true when purchases are used up; for example, monthBuyTimes 3 with 3
        // bought gives 0, so it is true. isCloseBuy is true when IsCloseMonthBuy returns 0.
        bool hasBuyTimes = GameParamData.Instance.monthBuyTimes - MyTeamInfo.Instance.recharge_month_times <= 0;
        bool isCloseBuy = BuyGoldManager.Instance.IsCloseMonthBuy() == 0;

        // The button needs the unlock, purchases left and sales not closed. The dot needs
        // purchases left and draw_month_times set.
        Utils.SetActive(monthBuyInBtn, FuncManager.Instance.HasOpen(GuideFunType.monthbuygift) && !hasBuyTimes && !isCloseBuy);

        Utils.SetActive(monthBuyPoint, !hasBuyTimes && MyTeamInfo.Instance.draw_month_times);

        mGrTopFunGrid.Reposition();
    }
    public void OnClickMonthBuy()
    {
        // A return of 0 shows notice 624 instead of opening the month-buy page.
        bool isCloseBuy = BuyGoldManager.Instance.IsCloseMonthBuy() == 0;
        if (isCloseBuy)
        {
            GameNotice.ShowNotice(624);
            return;
        }
        UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>() { AuctionHousePage.recharge, BuyPage.monthBuy });
    }

    void RefreshSingleRecharge ()
    {
        // The badge shows GetMonthCardCount and hides at zero or below. Its text is written even
        // while hidden.
        Utils.SetActive(singleRechargeBtn, FuncManager.Instance.HasOpen(GuideFunType.singleRecharge));

        int count = BuyGoldManager.Instance.GetMonthCardCount();
        Utils.SetActive(singleRechargePoint, count > 0);
        singleRechargePoint.text = count.ToString();

        mGrTopFunGrid.Reposition();
    }

    public void OnClickSingleRechargeBuy ()
    {
        UIManager.Instance.OpenWindowByParamList<SingleRechargeWindow>(new List<object>() { SingleRechargeWindow.SingleRechargePage.bigwelfare });
    }
    #endregion
}
