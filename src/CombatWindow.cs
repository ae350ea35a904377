/*
 * Runs the combat screen's HUD. It shows the turn counter, the server clock, the command
 * countdown, the master's and partner's heads and experience, and a lower panel that switches
 * between auto, manual-command and target-choosing modes as CombatStage reports changes.
 * OnInitWindow builds the mode-to-panel map and the command buttons once. OnOpenWindow lays out
 * the panels for the current combat type and map, creates the helper master UIs and runs a first
 * refresh, and OnRegisterEvent attaches the manager events that later drive the refresh handlers.
 * OnRefreshWndState picks OnRefreshAoto, OnRefreshOp or OnRefreshChooseTarget, and each of these
 * ends in RefreshStatePage. Side panels cover copy-chapter goals, a world red-envelope button with
 * its own cooldown and round countdown ticked from OnUpdate, and reward, recharge, holiday-gift
 * and share buttons laid out in one grid.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DraviLix;

// 战斗界面
public class CombatWindow : MyWindow
{
    // 这个窗体 所使用的异步管理器
    AsyncDoingManager mAsyncDoingManager;

    #region 组件
    // 本系统包含的主要界面 ***
    public CombatHeadUI mHeadUIMaster; // 头像界面UI 主角
    /// <summary>
    /// In fight mode this is filled from the first combat partner's info; otherwise, and whenever
    /// the master's combat partner changes, it is bound to the master's current combat controller.
    /// </summary>
    public CombatHeadUI mHeadUIPartner; // 头像界面UI 伙伴
    public Transform mTrCD; // CD显示节点
    /// <summary>
    /// While mTrCD is active, OnUpdate rewrites this label every frame from CombatStage.waitCDTime.
    /// </summary>
    public UILabel mLabCD; // CD
    /// <summary>
    /// Shown alongside the CD node only during the wait state once this turn's commands are
    /// finished (hasFinishCommand).
    /// </summary>
    public Transform mTrWait; // 等待显示节点
    /// <summary>
    /// Written only by OnCombatTurnCountChange.
    /// </summary>
    public UILabel mLabTrunCount; // 回合数
    public UILabel mLabTime; // 时分
    /// <summary>
    /// Hidden for autopet battles. While it is inactive, OnRefreshWndState returns at once and no
    /// mode panel is refreshed.
    /// </summary>
    public Transform mTrDown; // 中下方节点

    // 下方自动节点
    public Transform mTrDownAoto; // 自动
    /// <summary>
    /// Active only while the op type is aoto, as set in RefreshStatePage.
    /// </summary>
    public Transform mTrAotoBtn; // 操作
    // 下方手动节点
    public Transform mTrDownOp; // 手动
    /// <summary>
    /// Its children named after WinCommandType values become command buttons in InitOp.
    /// RefreshStatePage shows it only in op mode.
    /// </summary>
    public Transform mTrOpBtn; // 操作
    // 下方强制action
    public Transform mTrDownChoosetarget; // 选择目标

    public Transform mTrRightTopFunc; // 右上方功能节点（暂时都按钮效果一样）
    /// <summary>
    /// Shown in place of the lower, right-top, top-right and center nodes when battleType is
    /// autopet.
    /// </summary>
    public Transform mTrPetBattle; // 宠物战斗节点
    public Transform mTrLeft; // 左边节点

    public Transform mTrTopRight; //右上角节点 
    /// <summary>
    /// OnRefreshExp sets its value to the master's exp divided by maxExp.
    /// </summary>
    public UISlider mSliExp; // 主角色经验条
    /// <summary>
    /// OnOpenWindow sizes each cell to a tenth of mSliWid's width. For example, a 400-pixel bar
    /// gives 40-pixel cells.
    /// </summary>
    public UIGrid mGrbar; // 条网格
    public UISprite mSliWid; // 基准宽度

    public Transform mTrCenter; // 中心附属节点
    /// <summary>
    /// Active whenever combatType is anything other than fight, as in view or replay.
    /// </summary>
    public Transform mTrView; // 观战状态

    /// <summary>
    /// Created at most once, only in fight mode outside cr maps and autopet battles.
    /// RefreshStatePage shows it only in aoto mode.
    /// </summary>
    private MasterMenuUI mMasterMenuUI; // 主菜单界面
    /// <summary>
    /// Created at most once from the "left" child, when the last non-combat level is missing or has
    /// serviceMap 0.
    /// </summary>
    private MasterFunUI mMasterFunUI; // 功能系统界面

    public UISprite mSprWifi; // wifi状态
    public UISlider mSLBattery; // 电池状态

    public UILabel mLabZuobiao; // 坐标

    public Transform mTrMall; // 集市

    public Transform mTrAotuBk; // 自动按钮背景

    /// <summary>
    /// Shown, with the auto button's collider disabled, while the master's level is below
    /// GameParamData.autoFightLevel.
    /// </summary>
    public Transform mTrAutoLock; // 自动战斗锁

    public Collider mCoAutoBtn; // 自动战斗按钮

    public UILabel mLabAutoLockLevel; // 开启自动战斗战略等级

    public Transform mTrAutoFlagBk; // 自动战斗旗子外框背景

    /// <summary>
    /// The only value this window saves and restores through its parameter list.
    /// </summary>
    bool mbJumpAni; // 是否是跳转动画
    /// <summary>
    /// Pooled particle on mTrMallEffectPoint. It is created lazily in RefreshGuildLevelUpBtnEffect
    /// and returned to the pool by ReverEffect.
    /// </summary>
    ParticleCtrl mParticleEffect;
    /// <summary>
    /// Holds the effect's material setup. It is created once and kept after ReverEffect so the
    /// particle can be recreated.
    /// </summary>
    UIEffect mUIEffect;
    public Transform mTrMallEffectPoint;
    #endregion

    // 需处理的列表
    Dictionary<CombatOpType, Transform> mDicTrCombatOpType = new Dictionary<CombatOpType, Transform>();
    /// <summary>
    /// Helper UIs added by RegisterMasterUI. Each one gets OnOpen and OnRegisterEvent when the
    /// window opens and OnUnRegister when it is torn down.
    /// </summary>
    List<IMasterUI> mListIMasterUI = new List<IMasterUI>();
    /// <summary>
    /// Filled in InitOp. Only command types that have a matching child under mTrOpBtn get an entry.
    /// </summary>
    Dictionary<DraviLix.WinCommandType, Transform> mDicTrCommand = new Dictionary<DraviLix.WinCommandType, Transform>();

    ////// 成员变量 ////// *************
    CombatState mLastRefreshOpState = CombatState.wait;

    #region 【自动】
    /// <summary>
    /// Bound in OnRefreshAoto to the master's controller. The partner UI below is bound to
    /// master.nowCombatCtrl.
    /// </summary>
    public CombatDefineSkillUI mMastrtAotoSkillUI; // 自动界面的主角技能UI
    public CombatDefineSkillUI mPartnerAotoSkillUI; // 自动解码靠的伙伴技能UI
    /// <summary>
    /// While active, OnUpdate writes the truncated aotoCDTime plus one into mLabAotoCd.
    /// </summary>
    public Transform mTrAotoCD; // 自动CD节点
    public UILabel mLabAotoCd;
    #endregion
    #region 【手动】
    /// <summary>
    /// Visibility is decided in OnRefreshOp, then set again from mbShowWait when the delayed timer
    /// fires.
    /// </summary>
    public Transform mTrOpWait; // 手动等待界面
    public Transform mTrOpCombat; // 手动点操作界面
    public UISprite mSprDownBk; // 操作界面背景
    public UILabel mLabOpAotoDes; // 自动描述
    public Transform mTrGiveUp; // 认输按钮

    /// <summary>
    /// Captured once in InitOp from the lower background sprite's width.
    /// </summary>
    int initDownBkwidth; // 初始化下方背景宽度
    /// <summary>
    /// Set in OnRefreshOp before its timer starts. The timer reads the field when it fires, so it
    /// applies the most recent value rather than one captured at scheduling.
    /// </summary>
    bool mbShowWait; // 是否显示等待
    #endregion
    #region 【选择目标】
    /// <summary>
    /// OnRefreshChooseTarget fills it with the name of CombatStage.nowSkillInfo. If that is null,
    /// the previous text stays.
    /// </summary>
    public UILabel mLabChooseTarget; // 强制行为的目标
    #endregion

    // 副本章节数据
    public Transform mTrCopyChapter;
    /// <summary>
    /// Its sprite comes from the chapter's settlementIcon when the copy-chapter panel is opened.
    /// </summary>
    public UISprite mSpCopyChapter;
    /// <summary>
    /// Shows the goal progress, green while the goal is met and red otherwise (see
    /// OnCopyChapterDataChange).
    /// </summary>
    public UILabel mLabCopyChapter;
    /// <summary>
    /// Anchor for the copy-chapter tip opened by OnCopyChapterClick.
    /// </summary>
    public Transform mTrTipPos;
    /// <summary>
    /// Anchor for the turn-count tip opened by OnClickTrunAroundTipe.
    /// </summary>
    public Transform mTrTextTipPos;

    /// <summary>
    /// Recomputed on every copy-chapter data change. It picks the color of the win number in
    /// OnCopyChapterClick.
    /// </summary>
    private bool mbCopyFightWin = false; // 副本战斗是否胜利

    public Transform mJiangliPos;
    /// <summary>
    /// Assigned in OnClickGift from the parent transform's offset position.
    /// </summary>
    private Vector3 jiangliParentPos; // 奖励父级位置

    // 获取注册的UI
    T RegisterMasterUI<T>(Transform _tr,string _name) where T:MonoBehaviour,IMasterUI
    {
        // Looks up the prefab component named after T under _tr at path _name. When found, it
        // joins mListIMasterUI so the window's open and teardown loops manage it; otherwise an
        // error is logged and null is returned, and callers keep null.
        T t = GameUtils.GetUIPrefabComponent<T>(typeof(T).Name, _tr, _name);
        if (t != null)
        {
            mListIMasterUI.Add(t);
        }
        else
        {
            Debuger.LogError("can not find " + typeof(T).Name);
        }
        return t;
    }

    /// <summary>
    /// Runs once per window instance. The Dictionary.Add calls below throw on a duplicate key, so a
    /// second run on the same instance would fail.
    /// </summary>
    protected override void OnInitWindow()
    {
        mbLockDepth = true;
        mbHideGuide = true;

        // This window's own async manager, ticked every frame in OnUpdate. The start fade in
        // OnOpenWindow uses CombatStage's manager instead.
        mAsyncDoingManager = new AsyncDoingManager();

        // Maps each CombatOpType to its lower-panel node. RefreshStatePage shows the node whose
        // key matches the current op type and hides the others.
        mDicTrCombatOpType.Add(CombatOpType.aoto, mTrDownAoto);
        mDicTrCombatOpType.Add(CombatOpType.op, mTrDownOp);
        mDicTrCombatOpType.Add(CombatOpType.choosetarget, mTrDownChoosetarget);

        // The three init steps must run before the first OnOpenWindow, because InitOp fills
        // mDicTrCommand and records the background width.
        InitAoto();
        InitOp();
        InitChooseTarget();

        // Starts the clock updater, which aligns later updates to minute boundaries (see
        // MinUpdateHandle).
        StartCoroutine(MinUpdateHandle());
        ReSortPanel();
        // These buttons start hidden. The red-envelope, share and holiday-gift refreshes turn them
        // on when their conditions hold.
        Utils.SetActive(mTrWorldAward, false);
        Utils.SetActive(mTrGoogleGame, false);
        Utils.SetActive(mTrHolidayBuyGift, false);
    }

    protected override List<object> OnGetWndParamList()
    {
        // Packs mbJumpAni as the single entry, so OnSetWndParamList expects a bool at index 0.
        return new List<object>() { mbJumpAni };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // An unboxing cast. A missing index 0 or a non-bool value throws here.
        mbJumpAni = (bool)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
        // Opens the small chat window as a window related to this one.
        UIManager.Instance.OpenRelatedWindow<ChatSmallWindow>(this);
    }

    /// <summary>
    /// Order matters here. mMasterFunUI must be registered before OnFunOpen shows or hides it,
    /// helper UIs must be in mListIMasterUI before their OnOpen loop, and the lower node must be
    /// set active before OnRefreshWndState, which returns early while it is inactive.
    /// </summary>
    protected override void OnOpenWindow()
    {
        // 主菜单
        bool needopenmaster = false;
        bool needopenfun = false;

        // Auto-fight gate. With autoFightLevel 10 and a master at level 8, the lock is shown, the
        // flag frame is hidden and the button's collider is disabled so it cannot be clicked.
        if (MyTeamInfo.Instance.masterPartner.level < GameParamData.Instance.autoFightLevel)
        {
            Utils.SetActive(mTrAutoLock, true);
            Utils.SetActive(mTrAutoFlagBk, false);
            mCoAutoBtn.enabled = false;
        }
        else
        {
            Utils.SetActive(mTrAutoLock, false);
            Utils.SetActive(mTrAutoFlagBk, true);
            mCoAutoBtn.enabled = true;
        }

        // Shows the unlock level, for example "Lv.10".
        mLabAutoLockLevel.text = "Lv." + GameParamData.Instance.autoFightLevel;

        LevelInfo curLevelInfo = MainGame.Instance.GetCurLevelInfo();

        // The master menu needs a real fight (not view or replay), no existing instance, a map
        // whose serviceMap is not cr, and a battle type other than autopet.
        if (CombatStage.Instance.combatType == CombatType.fight
            && mMasterMenuUI == null
            && curLevelInfo.serviceMap != ServiceMapType.cr
            && CombatStage.Instance.battleType != WinBattleType.autopet)
        {
            needopenmaster = true;
        }

        // 查看不存在按钮
        if (CombatStage.Instance.combatType == CombatType.view)
        {
            // In view mode the auto button background is hidden. RefreshStatePage repeats this
            // check on every refresh.
            Utils.SetActive(mTrAotuBk, false);
        }

        if (curLevelInfo.serviceMap != ServiceMapType.cr && CombatStage.Instance.battleType != WinBattleType.autopet)
        {
            LevelInfo lastShowLevel = Stage.lastNotCombatLevel;
            // The function UI is wanted only when there is no last non-combat level, or when that
            // level's serviceMap is 0.
            if (lastShowLevel == null || lastShowLevel.serviceMap == 0)
            {
                needopenfun = true;
            }
        }

        // Autopet battles show only the pet battle node; every other battle shows the normal
        // lower, right-top, top-right and center nodes.
        if (CombatStage.Instance.battleType == WinBattleType.autopet)
        {
            Utils.SetActive(mTrDown, false);
            Utils.SetActive(mTrRightTopFunc, false);
            Utils.SetActive(mTrPetBattle, true);
            Utils.SetActive(mTrTopRight, false);
            Utils.SetActive(mTrCenter, false);
        }
        else
        {
            Utils.SetActive(mTrDown, true);
            Utils.SetActive(mTrRightTopFunc, true);
            Utils.SetActive(mTrPetBattle, false);
            Utils.SetActive(mTrTopRight, true);
            Utils.SetActive(mTrCenter, true);
        }

        SetPoint(); // 奖励点
        // Clears the red-envelope cooldown flag and hides its sprite. No cooldown duration is
        // loaded when the argument is false.
        SetWorldAwardCD(false);

        if (needopenmaster == true)
        {
            mMasterMenuUI = RegisterMasterUI<MasterMenuUI>(transform, "down/menu");
        }
        if (needopenfun == true && mMasterFunUI == null)
        {
            mMasterFunUI = RegisterMasterUI<MasterFunUI>(transform, "left");
        }

        // Decides the function UI, mall, reward and top grid visibility from the current and last
        // non-combat maps.
        OnFunOpen();
        SetRechargePoint(); // 充值点

        // Integer division of the sprite width. A width of 405 gives cells 40 pixels wide.
        mGrbar.cellWidth = mSliWid.width / 10;
        mGrbar.Reposition();

        mLabZuobiao.text = "0,0";
        OnRefreshExp();

        // Each registered helper UI is opened first and then subscribed to its events.
        foreach (IMasterUI mastui in mListIMasterUI)
        {
            mastui.OnOpen();
            mastui.OnRegisterEvent();
        }

        RefreshMinTime();
        OnRefreshBattery();
        OnRefreshWifi();

        // 副本章节数据
        ChapterLevelInfo chapterLevelInfo = CombatStage.Instance.chapterLevelInfo;
        // A positive copyChapterFightId marks a copy-chapter fight. The goal label is seeded with
        // turn 1, zero deaths and an hp rate of 100 until the stage reports real values.
        if (chapterLevelInfo != null && chapterLevelInfo.copyChapterFightId > 0)
        {
            Utils.SetActive(mTrCopyChapter, true);
            mSpCopyChapter.spriteName = chapterLevelInfo.settlementIcon;
            mLabCopyChapter.text = string.Empty;
            OnCopyChapterDataChange(1, 0, 100);
        }
        else
        {
            Utils.SetActive(mTrCopyChapter, false);
        }

        // The viewing indicator is shown for every non-fight combat type.
        Utils.SetActive(mTrView, CombatStage.Instance.combatType != CombatType.fight);

        // 增加刷新节点
        if (CombatStage.Instance.combatType == CombatType.fight && CombatStage.Instance.battleType != WinBattleType.autopet)
        {
            if (mMasterFunUI != null)
            {
                // The function UI is opened while chat is not expanded.
                mMasterFunUI.SetOpen(mExpansion == false);
            }

            mHeadUIMaster.SetPartnerInfo(MyTeamInfo.Instance.masterPartner);
            // The partner head takes the first combat partner from team info, not a stage
            // controller.
            var partnerInfo = MyTeamInfo.Instance.GetFirstCombatPartner();
            mHeadUIPartner.SetPartnerInfo(partnerInfo); // 伙伴头像应有替换选项
        }
        else
        {
            // Outside fight mode the heads are bound to live stage controllers. If the master has
            // no controller on the stage, both heads keep their previous binding.
            WinCtrl master = CombatStage.Instance.FindWinCtrl(MyTeamInfo.Instance.masterPartner.id);
            if (master != null)
            {
                mHeadUIMaster.SetPartnerCtrl(master);
                mHeadUIPartner.SetPartnerCtrl(master.nowCombatCtrl);
            }
        }

        // Draws the turn label from the stage's current count, clamped to at least 1.
        OnCombatTurnCountChange(CombatStage.Instance.combatTurnCount);
        OnRefreshWndState();

        // Only the first open fades in. The progress callback maps its argument a to alpha as a /
        // 0.5, so 0.25 gives 0.5 and 0.5 gives full alpha, and the completion callback runs
        // EndStarAni.
        if (IsFirstOpen == true)
        {
            // 渐变开始
            alpha = 0;
            CombatStage.Instance.asyncDoingManager.AddAsyncDoing(null, (float a) =>
            {
                alpha = a / 0.5f;
            }, (object a) =>
            {
                EndStarAni();
            }, 0.5f, 0f);
        }

        // The give-up button needs the stage to allow giving up and the combat type not to be
        // view.
        if (CombatStage.Instance.CanGiveUpCombat())
        {
            if (CombatStage.Instance.combatType == CombatType.view)
            {
                Utils.SetActive(mTrGiveUp, false);
            }
            else
            {
                Utils.SetActive(mTrGiveUp, true);
            }
        }
        else
        {
            Utils.SetActive(mTrGiveUp, false);
        }

        // Refreshes the share, month-buy, single-recharge and holiday-gift buttons, each of which
        // repositions the top grid.
        OnUpdateShareBtn();
        RefreshMonthBuy();
        RefreshSingleRecharge();

        OnUpdateOpenHolidayBuyGiftBtn();
    }

    void RefreshMinTime()
    {
        DateTime dt = GameTime.ServerDataTime;
        // Zero-pads hours and minutes, so 9:05 server time shows as "09:05".
        mLabTime.text = string.Format("{0}:{1}", GameUtils.ToDoubleZeroString(dt.Hour), GameUtils.ToDoubleZeroString(dt.Minute));
    }
    IEnumerator MinUpdateHandle()
    {
        RefreshMinTime();

        DateTime dt = GameTime.ServerDataTime;
        // Waits until the next whole minute. At second 45 it waits 15 seconds, and dt.Second of 0
        // to 59 gives waits of 1 to 60 seconds.
        yield return new WaitForSeconds(Mathf.Max(0.1f, (60 - dt.Second)));
        
        RefreshMinTime();

        while (true)
        {
            // After the first alignment the label refreshes every 60 seconds until the coroutine
            // stops with the window's object.
            yield return new WaitForSeconds(60);
            RefreshMinTime();
        }
    }

    /// <summary>
    /// Three cases. If the current map has a serviceMap, the function UI, mall, reward and top grid
    /// are hidden. If only the last non-combat map has one, the function UI, grid and reward are
    /// hidden. Otherwise the function UI is shown and the mall and reward follow their function
    /// unlocks.
    /// </summary>
    void OnFunOpen()
    {
        LevelInfo curLevelInfo = MainGame.Instance.GetCurLevelInfo();
        if (curLevelInfo.serviceMap != 0)
        {
            if (mMasterFunUI != null)
            {
                Utils.SetActive(mMasterFunUI.transform, false);
            }
            Utils.SetActive(mTrMall, false);
            Utils.SetActive(mTrJiangli, false);
            Utils.SetActive(mGrTopFunGrid.transform, false);
        }
        else
        {
            LevelInfo lastShowLevel = Stage.lastNotCombatLevel;
            if (lastShowLevel != null && lastShowLevel.serviceMap != 0)
            {
                if (mMasterFunUI != null)
                {
                    Utils.SetActive(mMasterFunUI.transform, false);
                }
                Utils.SetActive(mGrTopFunGrid.transform, false);
                Utils.SetActive(mTrJiangli, false);
            }
            else
            {
                if (mMasterFunUI != null)
                {
                    Utils.SetActive(mMasterFunUI.transform, true);
                }

                Utils.SetActive(mTrMall, FuncManager.Instance.HasOpen(GuideFunType.auctionhouse));
                Utils.SetActive(mTrJiangli, FuncManager.Instance.HasOpen(GuideFunType.award));
            }
            // Runs after the mall visibility is decided; it toggles the mall effect from the
            // effect point's activeSelf.
            RefreshGuildLevelUpBtnEffect();
        }
    }
    /// <summary>
    /// No cleanup happens on close; unsubscribing and effect release are done in OnUnRegister.
    /// </summary>
    protected override void OnCloseWindow()
    {
    }
    /// <summary>
    /// Each handler here is removed again in OnUnRegister. The three OnCombatStateChange overloads
    /// are bound by delegate type, so each event reaches the overload matching its argument.
    /// </summary>
    protected override void OnRegisterEvent()
    {
        FuncManager.Instance.actionFunOpen += OnFunOpen;
        MultiTeamManager.Instance.actionSetFalseMasterArrow += OnSetFalseMasterArrow;
        MultiTeamManager.Instance.actionSetFalsePartnerArrow += OnSetFalsePartnerArrow;

        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeChange;
        // Subscribes on the master partner object itself, so only that partner's experience
        // changes reach OnRefreshExp.
        MyTeamInfo.Instance.masterPartner.actionLongAttributeChange += OnLongAttributeChange;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        CombatStage.Instance.actionCombatOpStateChange += OnCombatStateChange;
        CombatStage.Instance.actionCombatStateChange += OnCombatStateChange;
        CombatStage.Instance.actionCombatTurnCountChange += OnCombatTurnCountChange;
        CombatStage.Instance.actionCombatPartnerChange += OnCombatPartnerChange;

        PlatformAPI.Instance.OnActionBatteryChange += OnRefreshBattery;
        PlatformAPI.Instance.OnActionWifiChange += OnRefreshWifi;
        CombatStage.Instance.actionCopyChapterDataChange += OnCopyChapterDataChange;

        ActivityManager.Instance.actionmRedEnvelopeDataChange += OnRedEnvelopeNumChange;
        ActivityManager.Instance.actionRedEnvelopeClick += OnClickWorldAward;

        BuySalesGiftManager.Instance.actionNotifyMasterFunUIIcon += OnUpdateOpenHolidayBuyGiftBtn;

        // Three handlers listen to the recharge-point event: the recharge dot, the month-buy
        // button and the reward dot.
        BuyGoldManager.Instance.actionUpdateRechargePoint += SetRechargePoint;
        BuyGoldManager.Instance.actionUpdateRechargePoint += RefreshMonthBuy;
        ChatManager.Instance.actionExpansionChange += OnExpansionChange;
        BuyGoldManager.Instance.actionUpdateRechargePoint += SetPoint;
        GameTargetManager.Instance.actionTargetRefresh += OnRefreshTarget;
        BuyGoldManager.Instance.actionSingleRechargeToTownWnd += RefreshSingleRecharge;

        LiveDekaronManager.Instance.actionCombatStateChange += OnCombatStateChange;
    }
    protected override void OnUnRegister()
    {
        // Helper UIs are unsubscribed first, mirroring the order they were opened in OnOpenWindow.
        foreach (IMasterUI mastui in mListIMasterUI)
        {
            mastui.OnUnRegister();
        }

        MultiTeamManager.Instance.actionSetFalseMasterArrow -= OnSetFalseMasterArrow;
        MultiTeamManager.Instance.actionSetFalsePartnerArrow -= OnSetFalsePartnerArrow;

        // Guards against team info no longer holding a master partner when the window is torn
        // down.
        if(MyTeamInfo.Instance.masterPartner != null)
        {
            MyTeamInfo.Instance.masterPartner.actionLongAttributeChange -= OnLongAttributeChange;
        }

        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;

        // The stage singleton can already be gone when the window is torn down. Its handlers are
        // removed only while it exists.
        if (CombatStage.Instance != null)
        {
            CombatStage.Instance.actionCombatOpStateChange -= OnCombatStateChange;
            CombatStage.Instance.actionCombatStateChange -= OnCombatStateChange;
            CombatStage.Instance.actionCombatTurnCountChange -= OnCombatTurnCountChange;
            CombatStage.Instance.actionCombatPartnerChange -= OnCombatPartnerChange;
            CombatStage.Instance.actionCopyChapterDataChange -= OnCopyChapterDataChange;
        }
        FuncManager.Instance.actionFunOpen -= OnFunOpen;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeChange;
        PlatformAPI.Instance.OnActionBatteryChange -= OnRefreshBattery;
        PlatformAPI.Instance.OnActionWifiChange -= OnRefreshWifi;

        ActivityManager.Instance.actionmRedEnvelopeDataChange -= OnRedEnvelopeNumChange;
        ActivityManager.Instance.actionRedEnvelopeClick -= OnClickWorldAward;
        BuySalesGiftManager.Instance.actionNotifyMasterFunUIIcon -= OnUpdateOpenHolidayBuyGiftBtn;

        BuyGoldManager.Instance.actionUpdateRechargePoint -= SetRechargePoint;
        BuyGoldManager.Instance.actionUpdateRechargePoint -= RefreshMonthBuy;
        ChatManager.Instance.actionExpansionChange -= OnExpansionChange;
        BuyGoldManager.Instance.actionUpdateRechargePoint -= SetPoint;
        GameTargetManager.Instance.actionTargetRefresh -= OnRefreshTarget;
        BuyGoldManager.Instance.actionSingleRechargeToTownWnd -= RefreshSingleRecharge;

        LiveDekaronManager.Instance.actionCombatStateChange -= OnCombatStateChange;

        // Returns the mall particle to the pool so a later open creates a fresh one.
        ReverEffect();
        // Head panels restore their own state before their controllers are cleared below.
        if (mHeadUIMaster != null)
            mHeadUIMaster.Revert();
        if (mHeadUIPartner != null)
            mHeadUIPartner.Revert();

        mHeadUIMaster.SetPartnerCtrl(null);
        mHeadUIPartner.SetPartnerCtrl(null);
    }

    private void OnCombatStateChange(CrossCombatState _state)
    {
        // Ignores the argument and reads the manager's current state. When the cross-combat state
        // is end, the rank window opens on its over page.
        if (LiveDekaronManager.Instance.crossCombatState == CrossCombatState.end)
        {
            UIManager.Instance.OpenWindowByParam<LiveDekaronRankWindow>(LiveDekaronRankWindow.OpenType.over, false);
        }
    }

    /// <summary>
    /// Manages the particle on the mall effect point. While the point is active, the effect is
    /// created at most once and switched on; once the point goes inactive, the effect is returned
    /// to the pool.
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
                // Takes a particle for the effect ID through the UIEffect. If none comes back, the
                // method stops without changing anything else.
                mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, (int)ParticleEffectID.shouchonghuodongtubiao);
            }
            if (mParticleEffect == null)
                return;
            mParticleEffect.TurnOn = true;
            // Keeps the particle alive instead of letting it destroy itself, so ReverEffect can
            // hand it back to the pool.
            mParticleEffect.destroy = false;
            mParticleEffect.gameObject.SetActive(mTrMallEffectPoint.gameObject.activeSelf);
        }
        else
        {
            ReverEffect();
        }
    }

    /// <summary>
    /// Returns the particle under the same effect ID used to create it, clears its material and
    /// nulls the field. A second call finds the field null and does nothing.
    /// </summary>
    public void ReverEffect()
    {
        if (mParticleEffect != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl((int)ParticleEffectID.shouchonghuodongtubiao, mParticleEffect);
            if (mUIEffect != null)
            {
                mUIEffect.ClearMat(mParticleEffect.gameObject);
            }
            mParticleEffect = null;
        }
    }

    void OnLongAttributeChange(WinAttributeType _attr,long _old,long _new)
    {
        switch (_attr)
        {
            // Only experience changes matter here; other long attributes are ignored.
            case WinAttributeType.exp:
                OnRefreshExp();
                break;
        }
    }

    void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
            // Sign-in and level gift changes move the reward dot, a level change can unlock the
            // share button, and monthly draw changes move the month-buy dot.
            case TeamAttribute.sign:
            case TeamAttribute.signed:
            case TeamAttribute.level_gift_award:
                {
                    SetPoint();
                }
                break;
            case TeamAttribute.level:
                OnUpdateShareBtn();
                break;
            case TeamAttribute.draw_month_times:
                RefreshMonthBuy();
                break;
        }
    }

    void OnSetFalseMasterArrow()
    {
        // Called by the multi-team manager to switch off the master head's arrow.
        mHeadUIMaster.SetFalseActive();
    }

    void OnSetFalsePartnerArrow()
    {
        mHeadUIPartner.SetFalseActive();
    }
    
    void OnRefreshExp()
    {
        float cur = MyTeamInfo.Instance.masterPartner.exp;
        float max = MyTeamInfo.Instance.masterPartner.maxExp;

        // For example, 300 of 1200 experience fills the bar to 0.25.
        float exp = cur / max;
        mSliExp.value = exp;
    }

    void EndStarAni()
    {
        // Marks the stage's start animation as finished. This runs from the completion callback of
        // the first-open fade.
        CombatStage.Instance.showStartAniOver = true;
        RefreshPartner();
    }
    
    protected override void OnUpdate()
    {
        // Ticks this window's async jobs, then the red-envelope cooldown and round countdown,
        // before the countdown labels.
        mAsyncDoingManager.OnUpdate();
        WorldAwardUpdate();

        if (mTrCD.gameObject.activeSelf)
        {
            // The remaining time is truncated and raised by one, so 4.3 seconds shows as 5s and
            // the label reaches 1s before hitting zero.
            mLabCD.text = GameUtils.GetSpecialNumStr((int)CombatStage.Instance.waitCDTime + 1, "s"); // 稍微提前一帧
        }
        if (mTrAotoCD.gameObject.activeSelf)
        {
            // Same rounding as the command countdown, without a unit, so 0.2 seconds shows as "1".
            mLabAotoCd.text = ((int)CombatStage.Instance.aotoCDTime + 1).ToString();
        }
    }

    void OnMultiTeamAttributeChange(MultiTeamInfo _info, MultiTeamAttribute _type)
    {
        if (_info.teamID == MyTeamInfo.Instance.teamid)
        {
            switch (_type)
            {

            }
        }
    }

    void OnTeamLongAttributeChange(TeamAttribute _attri, long _old, long _new)
    {
        switch (_attri)
        {
            // The holiday gift timer affects the reward dot.
            case TeamAttribute.holiday_gift_time:
                {
                    SetPoint();
                }
                break;
        }
    }

    void OnMultiTeamInfoChange(MultiTeamInfo _info)
    {
    }
    
    void RefreshPartner()
    {
        if (CombatStage.Instance.combatType == CombatType.replay)
        {
            return;
        }
    }

    /////////// 换状态部分处理 /////////////
    void OnCombatStateChange(CombatOpType _type)
    {
        // Any op-type change funnels into the full window-state refresh.
        OnRefreshWndState();
    }

    void OnCombatStateChange(CombatState _combatstate)
    {
    }

    void OnCombatTurnCountChange(int _nowcount)
    {
        // Turn 0 or below is shown as 1.
        int count = Mathf.Max(1, _nowcount);
        // The label text is "count/10". Concatenating 10f gives "10", so turn 3 reads "3/10"
        // inside language entry 1.
        mLabTrunCount.text = LanguageManager.Instance.GetLanguage(1, count.ToString() + "/" + 10f);
    }
    
    void OnCombatPartnerChange(WinCtrl _wc, WinPlayer _wp)
    {
        // Only a partner change on the master's own controller matters. The new partner's
        // controller is looked up by id, and if it is not found the head keeps its old binding.
        if (_wc != null
            && _wc.winPlayer.id == MyTeamInfo.Instance.masterPartner.id)
        {
            if(_wp != null)
            {
                var wc = CombatStage.Instance.FindWinCtrl(_wp.id);
                if (wc != null)
                {
                    mHeadUIPartner.SetPartnerCtrl(wc);
                }
            }
        }
    }

    void RefreshStatePage()
    {
        // Saves the stage's combat state for OnRefreshOp's transition checks and OnClickContrl's
        // notice, then shows only the panel mapped to the current op type.
        CombatOpType opType = CombatStage.Instance.combatOpType;
        mLastRefreshOpState = CombatStage.Instance.combatState;

        foreach (var kv in mDicTrCombatOpType)
        {
            if (kv.Value != null)
            {
                Utils.SetActive(kv.Value, kv.Key == opType);
            }
        }

        // 更多按钮
        Utils.SetActive(mTrOpBtn, opType == CombatOpType.op);
        // The op and auto operation buttons follow the same op type as the panels.
        Utils.SetActive(mTrAotoBtn, opType == CombatOpType.aoto);

        //查看状态不显示自动按钮
        if (CombatStage.Instance.combatType == CombatType.view)
        {
            Utils.SetActive(mTrAotuBk, false);
        }
        else
        {
            // Outside view mode the auto button background is hidden only while choosing a target.
            Utils.SetActive(mTrAotuBk, !(opType == CombatOpType.choosetarget));
        }

        if (mMasterMenuUI != null)
        {
            // The master menu is visible, and told it is in combat-state mode, only in aoto mode.
            Utils.SetActive(mMasterMenuUI.transform, opType == CombatOpType.aoto);
            mMasterMenuUI.IsComBatState(opType == CombatOpType.aoto);
        }
    }
    
    /// <summary>
    /// wifi 状态显示
    /// </summary>
    void OnRefreshWifi()
    {
        // The wifi state's enum name is used directly as the sprite name, so the atlas needs a
        // sprite for each state name.
        mSprWifi.spriteName = PlatformAPI.Instance.GetWifiState().ToString();
    }

    /// <summary>
    /// 电池状态显示
    /// </summary>
    void OnRefreshBattery()
    {
        // The battery level from the platform layer goes straight into the slider value.
        mSLBattery.value = PlatformAPI.Instance.GetBattery();
    }

    void OnRefreshWndState()
    {
        // This check is also the autopet guard, since autopet battles hide mTrDown in
        // OnOpenWindow.
        if (!mTrDown.gameObject.activeSelf)
        {
            return;
        }

        if (CombatStage.Instance.combatType == CombatType.fight)
        {
            CombatOpType opType = CombatStage.Instance.combatOpType;
            CombatState combatState = CombatStage.Instance.combatState;

            if (mMasterFunUI != null)
            {
                bool originShow = mMasterFunUI.gameObject.activeSelf;
                // In fight mode the function UI is shown only in aoto mode, and its open state
                // tracks the chat expansion flag.
                mMasterFunUI.gameObject.SetActive(opType == CombatOpType.aoto);
                mMasterFunUI.SetOpen(mExpansion == false);
            }

            // The countdown shows during the wait phase except in demonpve battles. The waiting
            // marker is added only once this turn's commands are finished.
            if (combatState == CombatState.wait && CombatStage.Instance.battleType != WinBattleType.demonpve)
            {
                if (CombatStage.Instance.hasFinishCommand == true)
                {
                    Utils.SetActive(mTrCD, true);
                    Utils.SetActive(mTrWait, true);
                }
                else
                {
                    Utils.SetActive(mTrCD, true);
                    Utils.SetActive(mTrWait, false);
                }
            }
            else
            {
                Utils.SetActive(mTrCD, false);
                Utils.SetActive(mTrWait, false);
                // Outside the wait phase the countdown is hidden and any open operation window is
                // closed, so a stale command menu does not stay up into combat.
                UIManager.Instance.CloseWindow<CombatOperaWindow>();
            }

            // Each mode handler ends in RefreshStatePage, which switches the visible lower panel.
            switch (opType)
            {
                case CombatOpType.aoto:
                    OnRefreshAoto();
                    break;
                case CombatOpType.op:
                    OnRefreshOp();
                    break;
                case CombatOpType.choosetarget:
                    OnRefreshChooseTarget();
                    break;
            }
        }
        else
        {
            // Non-fight combats show no mode panel at all; only the countdown appears during the
            // wait phase.
            foreach (var tr in mDicTrCombatOpType.Values)
            {
                Utils.SetActive(tr, false);
            }
            Utils.SetActive(mTrCD, CombatStage.Instance.combatState == CombatState.wait);
        }
    }

    public override int maxDepth
    {
        get
        {
            return base.maxDepth + 2;
        }
    }
    
    public void OnClickTeam()
    {
        UIManager.Instance.OpenWindow<MultiTeamWindow>();
    }

    // 返回op
    public void OnClickReturnOp()
    {
        // Sends the stage back to its first op step with the argument true.
        CombatStage.Instance.GoBackFirstOp(true);
    }
    
    public void OnClickExitView() // 退出观战
    {
        // Leaves view mode through the stage.
        CombatStage.Instance.OnExitView();
    }

    public void OnClickMaster() // 主角 
    {
        // Opens the master window on its Attribute page with the extra list value 1.
        UIManager.Instance.OpenWindowByParamList<MasterWindow>(new List<object>() { MasterWindow.MasterWndPage.Attribute ,1 });
    }

    /// <summary>
    /// 伙伴
    /// </summary>
    public void OnClickPartner() 
    {
        // In fight mode the partner is the master's current combat controller. With no controller
        // the partner window opens with a null partner, and if that partner's info is not found
        // nothing opens.
        if (CombatStage.Instance.combatType == CombatType.fight )
        {
            WinCtrl master = CombatStage.Instance.FindWinCtrl(MyTeamInfo.Instance.masterPartner.id);
            if (master != null)
            {
                if (master.nowCombatCtrl != null)
                {
                    PartnerInfo partnerInfo = MyTeamInfo.Instance.GetPartnerInfo(master.nowCombatCtrl.winPlayer.id);
                    if (partnerInfo != null)
                        UIManager.Instance.OpenWindowByParamList<PartnerWindow>(new List<object>() { partnerInfo, PartnerWindow.PartnerPage.data });
                }
                else
                    UIManager.Instance.OpenWindowByParamList<PartnerWindow>(new List<object>() { null, PartnerWindow.PartnerPage.data });
            }
        }
        else
        {
            // Outside fight mode the first combat partner from team info is used, and nothing
            // opens if there is none.
            var partnerInfo = MyTeamInfo.Instance.GetFirstCombatPartner();
            if (partnerInfo != null)
            {
                UIManager.Instance.OpenWindowByParamList<PartnerWindow>(new List<object>() { partnerInfo, PartnerWindow.PartnerPage.data });
            }
        }
    }

    void RefreshIconFlag() // 开启刷新顶部
    {
    }
    #region  【自动战斗模式处理】
    void InitAoto()
    {
    }

    void OnRefreshAoto()
    {
        // Binds both auto skill panels to the master and the master's current combat partner
        // before the state page refresh.
        WinCtrl master = CombatStage.Instance.FindWinCtrl(MyTeamInfo.Instance.masterPartner.id);
        if (master != null)
        {
            mMastrtAotoSkillUI.SetWinCtrl(master);
            mPartnerAotoSkillUI.SetWinCtrl(master.nowCombatCtrl);
        }
        
        CombatState state = CombatStage.Instance.combatState;
        // The auto countdown appears only during wait while commands are still unfinished.
        if (state == CombatState.wait
        && CombatStage.Instance.hasFinishCommand == false)
        {
            Utils.SetActive(mTrAotoCD, true);
        }
        else
        {
            Utils.SetActive(mTrAotoCD, false);
        }
        RefreshStatePage();
    }

    // 解码控制
    public void OnClickContrl()
    {
        // Switches the stage to manual control. If the last refresh saw the combat phase, notice
        // 369 is shown as well.
        CombatStage.Instance.OnSetCombatFightState(CombatFightState.contrl);

        if (mLastRefreshOpState == CombatState.combat)
        {
            GameNotice.ShowNotice(369);
        }
    }

    // 设置
    public void OnClickShe()
    {
        // Opens the role information window on its settings page for the player's own team info.
        UIManager.Instance.OpenWindowByParamList<RoleInformationWindow>(new List<object>() {MyTeamInfo.Instance,RoleInformationWindow.RoleInfoPage.settingbtn});
    }

    // 集市
    public void OnClickMall()
    {
        // Opens the auction house on its store page with the extra value 10100.
        UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>() {AuctionHousePage.store,10100});
    }
    #endregion
    #region  【手动战斗模式处理】
    void InitOp()
    {
        // Records the lower background's starting width before any mode changes it.
        initDownBkwidth = mSprDownBk.width;

        // One command button per WinCommandType under the op buttons, named after the type; its
        // listener carries the type for OnClickCommand.
        foreach (WinCommandType type in Enum.GetValues(typeof(WinCommandType)))
        {
            // Only direct-path children whose names equal the enum names are wired. A type with no
            // child is skipped and never reaches OnClickCommand.
            Transform tr = mTrOpBtn.Find(type.ToString());
            if (tr == null)
            {
                continue;
            }
            mDicTrCommand.Add(type, tr);
            UIEventListener listener = UIEventListener.Get(tr.gameObject);
            // The type is stored as an int and cast back to WinCommandType in OnClickCommand.
            listener.parameter = (int)type;
            listener.onClick = OnClickCommand;
        }
    }

    /// <summary>
    /// Decides between the command-waiting layout and the combat layout, opens the skill menu for
    /// the current commander during the choosing phase, and plays a transition when the wait state
    /// starts or ends. The final visibility is applied after an optional delay.
    /// </summary>
    void OnRefreshOp()
    {
        int moveToReturn = 0;
        var tr = mDicTrCombatOpType[CombatOpType.op];
        CombatState state = CombatStage.Instance.combatState;

        // The waiting layout applies outside the combat phase while commands are still unfinished.
        if (state != CombatState.combat
            && CombatStage.Instance.hasFinishCommand == false)
        {
            mbShowWait = true;
            Utils.SetActive(mTrOpWait, true);
            Utils.SetActive(mLabOpAotoDes, false);
            Utils.SetActive(mTrOpCombat, false);

            if (CombatStage.Instance.nowCommandCtrl != null)
            {
                // A non-master commander, such as the partner's turn, asks the guide system to
                // update later.
                if (CombatStage.Instance.nowCommandCtrl.winPlayer.isMaster == false) 
                {
                    GuideManager.Instance.UpdateGuideLater();
                }

                // Picking a skill with non-null skillinfo starts target choosing, and the chosen
                // values go to UseFinalSkill; a null skillinfo does nothing. The same pattern
                // appears in OnClickCommand's skill case.
                System.Action<WinCtrl, ItemSkillOpData> _act = (_wc, _data)=>
                {
                    if (_data.skillinfo != null)
                    {
                        CombatStage.Instance.StartChooseSkillTarget(_data.skillinfo, (a, b, c) =>
                        {
                            CombatStage.Instance.UseFinalSkill(a, b, c);
                        });
                    }
                };
                UIManager.Instance.OpenWindowByParamList<CombatOperaWindow>(new List<object>() { CombatStage.Instance.nowCommandCtrl, _act,false});
            }
            
        }
        else
        {            
            mbShowWait = false;
            Utils.SetActive(mTrOpCombat, true);
        }


        float delaytime = 0;
        // mLastRefreshOpState still holds the previous refresh's state here, because
        // RefreshStatePage overwrites it only when the timer fires. Entering wait with the wait
        // layout waits 0.2 seconds for the open animation; leaving wait outside combat waits 0.2
        // seconds for the close animation.
        if (mbShowWait == true && mLastRefreshOpState != CombatState.wait && state == CombatState.wait)
        {
            delaytime = 0.2f;
            ShowOpAnimation(true);
        }
        else if (mbShowWait == false && mLastRefreshOpState == CombatState.wait && state != CombatState.combat)
        {
            delaytime = 0.2f;
            ShowOpAnimation(false);
        }

        // 延迟刷新
        Timer t = Timer.CreateTimer();
        // A delay of 0 still goes through the timer, so the final visibility is always applied
        // from the callback.
        t.Start(delaytime, ()=>
        {
            // Unity's overloaded equality reports a destroyed window as null, so the callback
            // skips the update if the window was destroyed during the delay.
            if(this == null)
            {
                return;
            }
            Utils.SetActive(mTrOpWait, mbShowWait);
            Utils.SetActive(mLabOpAotoDes, !mbShowWait);
            RefreshStatePage();
        });
    }

    void OnClickCommand(GameObject _go)
    {
        // Clicks are ignored during the combat phase or when no controller is waiting for a
        // command.
        if (CombatStage.Instance.combatState == CombatState.combat
            || CombatStage.Instance.nowCommandCtrl == null)
        {
            return;
        }

        UIEventListener ui = _go.GetComponent<UIEventListener>();
        // Reads back the int stored on the button's listener in InitOp.
        WinCommandType cmdType = (WinCommandType)(int)ui.parameter;
        switch (cmdType)
        {
            case WinCommandType.summon:
                {
                    // An already summoned partner, or one with hp at or below 0, gets a notice and
                    // is not summoned; otherwise the stage summons it for the commanding player.
                    System.Action<WinCtrl, CombatPartnerInfo> summonact = (_wc, _combatpartner) =>
                    {
                        // A partner that is already summoned, or whose health is zero or below
                        // (its icon is greyed), is refused with a notice and is not summoned.
                        if (_combatpartner.hassummon)
                        {
                            GameNotice.ShowNotice(494);
                            return;
                        }
                        if (_combatpartner.curhp <= 0)
                        {
                            GameNotice.ShowNotice(495);
                            return;
                        }

                        CombatStage.Instance.SummonPatrner(_wc.winPlayer, _combatpartner.partner);
                    };
                    UIManager.Instance.OpenWindowByParamList<CombatChoosePartnerWindow>(new List<object>() { CombatStage.Instance.nowCommandCtrl, summonact });
                }
                break;
            case WinCommandType.skill:
                {
                    System.Action<WinCtrl, ItemSkillOpData> _act = (_wc, _data) =>
                        {
                            if (_data.skillinfo != null)
                            {
                                CombatStage.Instance.StartChooseSkillTarget(_data.skillinfo, (a, b, c) =>
                                {
                                    CombatStage.Instance.UseFinalSkill(a, b, c);
                                });
                            }
                        };
                    UIManager.Instance.OpenWindowByParamList<CombatOperaWindow>(new List<object>() { CombatStage.Instance.nowCommandCtrl,_act, false });
                }
                break;
            case WinCommandType.noteskill:
                {
                    // Repeats the skill recorded for this player. Nothing happens unless the
                    // record exists, its command was skill, its config is positive and the
                    // controller still has that combat skill.
                    GameRecord.NoteSkillRecord rec = GameRecord.GetRecorNoteSkill(CombatStage.Instance.nowCommandCtrl.winPlayer.id);
                    if (rec != null && rec.cmd == WinCommandType.skill)
                    {
                        SkillInfo noteskill = rec.config <= 0 ? null : CombatStage.Instance.nowCommandCtrl.info.GetCombatSkill(rec.config);
                        if (noteskill != null)
                            CombatStage.Instance.StartChooseSkillTarget(noteskill, (a, b, c) =>
                                {
                                    CombatStage.Instance.UseFinalSkill(a, b, c);
                                });
                    }
                }
                break;
            case WinCommandType.attack:
                {
                    // A plain attack uses the controller's base normal skill and goes through the
                    // same target choosing as skills.
                    CombatStage.Instance.StartChooseSkillTarget(CombatStage.Instance.nowCommandCtrl.info.baseNormalSkill, (a, b, c) =>
                    {
                        CombatStage.Instance.UseFinalSkill(a, b, c);
                    });
                }
                break;
            case WinCommandType.grabpet:
                {
                    // An item with a count of 0 is ignored. Otherwise its skill drives the
                    // capture-target choice, and UseGrapPet gets the commander, the item and the
                    // chosen target.
                    System.Action<WinCtrl, ItemInfo> grabact = (_wc, _item) =>
                    {
                        if (_item.count == 0)
                        {
                            return;
                        }
                        CombatStage.Instance.StartChooseGrapTarget(_item.GetSkillInfo(), (a, c) =>
                        {
                            CombatStage.Instance.UseGrapPet(_wc, _item, c);
                        });
                    };
                    UIManager.Instance.OpenWindowByParamList<CombatChooseItemWindow>(new List<object>() { CombatStage.Instance.nowCommandCtrl, CombatChooseItemWindow.ChooseItemType.grabCard, grabact});
                }
                break;
        }
    }

    public void OnClickAoto()
    {
        // The function UI is moved to its rest position before the stage switches to auto and the
        // operation window closes.
        ReSetPos();
        CombatStage.Instance.OnSetCombatFightState(CombatFightState.aoto);
        UIManager.Instance.CloseWindow<CombatOperaWindow>();
    }

    private void ReSetPos()
    {
        if(mMasterFunUI != null)
        {
            // When chat is expanded, the function panel goes to its hidden position and the arrow
            // to its shown position; when collapsed, the reverse.
            if(mExpansion){
                mMasterFunUI.mTwPos.transform.localPosition = mMasterFunUI.mTrGonePos.localPosition;
                mMasterFunUI.mTwArrow.transform.localPosition = mMasterFunUI.mTrArrowShowPos.localPosition;
            }else{
                mMasterFunUI.mTwPos.transform.localPosition = mMasterFunUI.mTrShowPos.localPosition;
                mMasterFunUI.mTwArrow.transform.localPosition = mMasterFunUI.mTrArrowGonePos.localPosition;
            }
        }
    }
    public void OnClickGiveUp()    
    {
        // The callback passed with notice 356 sends the give-up request to the stage.
        GameNotice.ShowNotice(356, (a) =>
        {
            CombatStage.Instance.OnSendGiveUp();
        });
    }

    /// <summary>
    /// 执行改变状态动画
    /// </summary>
    /// <param name="_open"></param>
    /// <param name="_time"></param>
    public void ShowOpAnimation(bool _open, float _time = 0.2f)
    {
    }
    #endregion
    #region  【选择目标模式处理】
    void InitChooseTarget()
    {
    }

    /// <summary>
    /// 刷新强制行为
    /// </summary>
    void OnRefreshChooseTarget()
    {
        // Without a current skill the label keeps its previous text, and the state page still
        // refreshes.
        if (CombatStage.Instance.nowSkillInfo != null)
        {
            mLabChooseTarget.text = CombatStage.Instance.nowSkillInfo.name;
        }
        RefreshStatePage(); 
    }

    public void OnClickFunReturn()
    {
        // Steps the stage's op state back one level.
        CombatStage.Instance.OnOpStateBack();
    }
    #endregion

    /// <summary>
    /// Checks the chapter goal by settlementType and colors the label green when it is met. Type 1
    /// is a turn limit (turn 4 against 5 shows "4/5" in green), type 2 is a death limit (3 deaths
    /// against 2 is red), and type 3 is a minimum hp rate ("80%/60%" in green). Other types leave
    /// the label and flag unchanged.
    /// </summary>
    private void OnCopyChapterDataChange(int turnCount, int dieNum, int hpRate)
    {
        ChapterLevelInfo chapterLevelInfo = CombatStage.Instance.chapterLevelInfo;
        if (chapterLevelInfo != null && chapterLevelInfo.copyChapterFightId > 0)
        {
            if (chapterLevelInfo.settlementType == 1)
            {
                if (turnCount <= chapterLevelInfo.settlementValue)
                {
                    mbCopyFightWin = true;
                    mLabCopyChapter.text = GameUtils.GetColorFormatString(turnCount + "/" + chapterLevelInfo.settlementValue, Color.green);
                }
                else
                {
                    mbCopyFightWin = false;
                    mLabCopyChapter.text = GameUtils.GetColorFormatString(turnCount + "/" + chapterLevelInfo.settlementValue, Color.red);
                }
            }
            else if (chapterLevelInfo.settlementType == 2)
            {
                if (dieNum <= chapterLevelInfo.settlementValue)
                {
                    mbCopyFightWin = true;
                    mLabCopyChapter.text = GameUtils.GetColorFormatString(dieNum.ToString(), Color.green);
                }
                else
                {
                    mbCopyFightWin = false;
                    mLabCopyChapter.text = GameUtils.GetColorFormatString(dieNum.ToString(), Color.red);
                }
            }
            else if (chapterLevelInfo.settlementType == 3)
            {
                if (hpRate >= chapterLevelInfo.settlementValue)
                {
                    mLabCopyChapter.text = GameUtils.GetColorFormatString(string.Format("{0}%/{1}%", hpRate, chapterLevelInfo.settlementValue), Color.green);
                    mbCopyFightWin = true;
                }
                else
                {
                    mLabCopyChapter.text = GameUtils.GetColorFormatString(string.Format("{0}%/{1}%", hpRate, chapterLevelInfo.settlementValue), Color.red);
                    mbCopyFightWin = false;
                }
            }
        }
    }

    public void OnCopyChapterClick()
    {
        ChapterLevelInfo chapterLevelInfo = CombatStage.Instance.chapterLevelInfo;
        if (chapterLevelInfo != null && chapterLevelInfo.copyChapterFightId > 0)
        {
            // Builds the tip from language entry settlementLid with the config's winNumber,
            // colored by mbCopyFightWin, and shows it at mTrTipPos.
            CopyChapterFightData copyChapterFightData = LoaderManager.Instance.GetConfigData<CopyChapterFightData>(chapterLevelInfo.copyChapterFightId);
            string str = LanguageManager.Instance.GetLanguage(chapterLevelInfo.settlementLid, GameUtils.GetColorFormatString(copyChapterFightData.winNumber.ToString(), mbCopyFightWin ? Color.green : Color.red));
            UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Utils.GetOffPosition(mTrTipPos, mTrTipPos), str });
        }
    }

    // 回合数提示
    public void OnClickTrunAroundTipe()
    {
        // Passes 10f, the same turn limit the turn label shows, into language entry 257.
        string str = LanguageManager.Instance.GetLanguage(257, 10f);
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Utils.GetOffPosition(mTrTextTipPos, mTrTextTipPos), str });
    }

    public void OnClickGift()
    {
        // Each activity's name is text[(int)optType]. The length check returns early when the text
        // buffer has fewer entries than OperateActivity has values.
        string[] text = LanguageManager.Instance.GetLanguageBuf(9086);

        if (text.Length < Enum.GetValues(typeof(OperateActivity)).Length) return;

        var optTypeArray = Enum.GetValues(typeof(OperateActivity));
        List<SimpleSelectInfo> list = new List<SimpleSelectInfo>();
        list.Clear();

        for (int i = 0; i < optTypeArray.Length; i++)
        {
            OperateActivity optType = (OperateActivity)optTypeArray.GetValue(i);
            // Activities the manager rejects are skipped. Types without a case below, such as
            // allcost, never reach the list even when showable.
            bool isShow = OperationActivityManager.CanShowOperateActivity(optType);
            if (!isShow) continue;

            SimpleSelectInfo selectInfo = new SimpleSelectInfo(text[(int)optType], optType, SimpleSelectInfoType.all);

            switch (optType)
            {
                case OperateActivity.sign:
                    if (FuncManager.Instance.HasOpen(GuideFunType.activity_sgin))
                    {
                        // Each listed activity gets its red dot from the manager's flag. Level
                        // gift needs no function unlock, while the others need theirs.
                        selectInfo.point = OperationActivityManager.HasFlag(OperateActivity.sign);
                        list.Add(selectInfo);
                    }                    
                    break;
                case OperateActivity.levelgift:
                    {
                        selectInfo.point = OperationActivityManager.HasFlag(OperateActivity.levelgift);
                        list.Add(selectInfo);
                    }
                    break;                
                case OperateActivity.holidaygift:
                    {
                        if (FuncManager.Instance.HasOpen(GuideFunType.activity_holidayGift))
                        {
                            selectInfo.point = OperationActivityManager.HasFlag(OperateActivity.holidaygift);
                            list.Add(selectInfo);
                        }
                    }
                    break;
                case OperateActivity.firstcost:
                    {
                        if (FuncManager.Instance.HasOpen(GuideFunType.firstbuygift))
                        {
                            selectInfo.point = OperationActivityManager.HasFlag(OperateActivity.firstcost);
                            list.Add(selectInfo);
                        }
                    }
                    break;
                case OperateActivity.monthcost:
                    {
                        if (FuncManager.Instance.HasOpen(GuideFunType.monthbuygift))
                        {
                            selectInfo.point = OperationActivityManager.HasFlag(OperateActivity.monthcost);
                            list.Add(selectInfo);
                        }
                    }
                    break;
                case OperateActivity.gametarget:
                    {
                        // The game target entry also disappears once every target award has been
                        // collected.
                        if (FuncManager.Instance.HasOpen(GuideFunType.gametarget)
                            && GameTargetManager.Instance.IsGetAllAward() == false)
                        {
                            selectInfo.point = OperationActivityManager.HasFlag(OperateActivity.gametarget);
                            list.Add(selectInfo);
                        }
                    }
                    break; 
            }
        }

        // Runs when the player picks an entry and opens the matching window. Allcost does nothing,
        // and a null pick is ignored.
        Action<SimpleSelectInfo> selectOption = (a) =>
        {
            if (a != null)
            {
                OperateActivity opState = (OperateActivity)(int)a.param;

                switch (opState)
                {
                    case OperateActivity.sign:
                        UIManager.Instance.OpenWindow<SignWindow>();
                        break;
                    case OperateActivity.levelgift:
                        {
                            UIManager.Instance.OpenWindow<OperateActivityWindow>();
                        }
                        break;
                    case OperateActivity.firstcost:
                        {
                            UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>() { AuctionHousePage.recharge, BuyPage.oneBuy});
                        }
                        break;
                    case OperateActivity.holidaygift:
                            UIManager.Instance.OpenWindow<HolidayGiftWindow>();
                        break;
                    case OperateActivity.allcost:
                        break;
                    case OperateActivity.monthcost:
                        UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>() { AuctionHousePage.recharge, BuyPage.monthBuy });
                        break;
                    case OperateActivity.gametarget:
                        {
                            UIManager.Instance.OpenWindow<GameTargetWindow>();
                            break;
                        }
                }
            }
        };

        // Sorts entries by enum value, so the menu order follows OperateActivity and not the order
        // of insertion.
        list.Sort((_a, _b) =>
        {
            OperateActivity opa = (OperateActivity)_a.param;
            OperateActivity opb = (OperateActivity)_b.param;
            return opa.CompareTo(opb);
        });

        jiangliParentPos = Utils.GetOffPosition(transform.parent, transform.parent);
        StringBuilder sb = new StringBuilder();
        sb.Append(LanguageManager.Instance.GetLanguage(3821));
        // Opens the menu at mJiangliPos's offset from this window, titled with language entry
        // 3821.
        UIManager.Instance.OpenWindowByParamList<SimpleSelectWindow>(new List<object>() { Utils.GetOffPosition(mJiangliPos, transform), selectOption, list, sb.ToString()});
    }

    /// <summary>
    /// Tracks whether chat is expanded. ReSetPos, OnRefreshWndState and OnOpenWindow use it to open
    /// or place the function UI.
    /// </summary>
    bool mExpansion;

    public UIGrid mGrTopFunGrid; // 顶部功能网格

    void OnExpansionChange(bool _bExpansion)
    {
        // Ignored when no function UI was created. An expanded chat calls ShowOpen(false) on the
        // panel, and a collapsed chat calls ShowOpen(true).
        if (mMasterFunUI == null)
        {
            return;
        }

        mMasterFunUI.SetOpen(mExpansion == false);
        mExpansion = _bExpansion;
        if (_bExpansion)
        {
            mMasterFunUI.ShowOpen(false);
        }
        else
        {
            mMasterFunUI.ShowOpen(true);
        }
    }

    /***************充值界面***************/
    #region 充值逻辑处理
    /// <summary>
    /// 充值点有效性
    /// </summary>
    public void SetRechargePoint()
    {
    	// The recharge dot follows the buy manager's point flag for all recharge pages.
    	Utils.SetActive(mTrRechargePoint, BuyGoldManager.Instance.GetHasPoint(BuyPage.all));
    }
    #endregion

    #region 世界奖励界面
    public Transform mTrWorldAward;
    public UILabel mLabWorldAwardNum;
    public UISprite mSprWorldAwardCD;
    public UILabel mLabWorldAwardRoundTimer;

    public Transform mTrRechargePoint;

    /// <summary>
    /// Config row for the current red-envelope table, set in OnRefreshRedEnvelope. It supplies the
    /// cooldown length and the preview window.
    /// </summary>
    private RedEnvelopData redEnvelopData;
    /// <summary>
    /// While true, clicks on the red envelope do nothing and WorldAwardUpdate counts the cooldown
    /// down.
    /// </summary>
    private bool mbInWorldAwardCD = false;
    /// <summary>
    /// Remaining cooldown in seconds, reduced by frame time.
    /// </summary>
    private float mWorldAwardTempTime = 0;
    /// <summary>
    /// Next round's reset timestamp from the server. 0 means no round countdown is running.
    /// </summary>
    private long _isNewRoundTimerActived = 0;

    /// <summary>
    /// countTime accumulates frame time, and the countdown label is rewritten each time it passes
    /// count, which then grows by one, so the label updates about once a second.
    /// </summary>
    private float countTime = 0;
    private int count;

    #region 按钮相应
    public void OnClickWorldAward()
    {
        // Also runs through ActivityManager's click event. Nothing happens when the config is
        // missing or during cooldown; below the required level a notice shows the level; otherwise
        // a grab request goes to the server.
        RedEnvelopData red = LoaderManager.Instance.GetConfigData<RedEnvelopData>(ActivityManager.Instance._redEnvelopeTableID);

        if (red == null)
            return;
        if (mbInWorldAwardCD == false)
        {
            if (MyTeamInfo.Instance.level < red.needLevel)
            {
                GameNotice.ShowNotice(15038, null, null, null, " " + red.needLevel + " ");
                return;
            }

            GrabRedEnvelope msg = new GrabRedEnvelope();
            NetworkManager.Instance.SendMsgToServer(msg);
        }
    }
    #endregion

    #region 数据处理
    void OnRedEnvelopeNumChange(ServerRedEnvelopeData data, bool isPlayerClicked)
    {
        OnRefreshRedEnvelope(data, isPlayerClicked);
    }

    bool isPVP()
    {
        // The same map test OnFunOpen uses: a last non-combat level with a nonzero serviceMap
        // counts as PVP here.
        LevelInfo lastShowLevel = Stage.lastNotCombatLevel;
        if (lastShowLevel != null && lastShowLevel.serviceMap != 0)
        {
            return true;
        }
        return false;
    }

    void OnRefreshRedEnvelope(ServerRedEnvelopeData data, bool isPlayerClicked)
    {
        // In PVP, or without data, or before the world gift function unlocks, the button is hidden
        // and the grid repositioned.
        if (isPVP())  //PVP pvpScene
        {
            Utils.SetActive(mTrWorldAward, false);
            OnViewShareAndBuyGift();
            return;
        }

        if (data == null || FuncManager.Instance.HasOpen(GuideFunType.activity_worldGift) == false)
        {
            Utils.SetActive(mTrWorldAward, false);
            OnViewShareAndBuyGift();
            return;
        }

        // The click effect plays before the table check, so a grab result shows even when table_id
        // is 0.
        PlayerRedEnvelopEffect(data, isPlayerClicked);

        if (data.table_id == 0)
        {
            return;
        }

        //世界奖励活动开始
        redEnvelopData = LoaderManager.Instance.GetConfigData<RedEnvelopData>(data.table_id);
        // When the envelope count equals the table's count, the button is hidden.
        if (data.red_envelope_count == redEnvelopData.count)
        {
            Utils.SetActive(mTrWorldAward, false);
            OnViewShareAndBuyGift();
            return;
        }

        // The number is written before the visibility decision, so it is ready whenever the button
        // appears.
        mLabWorldAwardNum.text = data.pack_Num.ToString();
        //无奖励时，不显示，下一波活动也不显示
        if (data.pack_Num <= 0 && !isPlayerClicked)
        {
            // With no packs left and no click, the button hides. A reset timestamp from the server
            // starts the round countdown that WorldAwardUpdate uses to bring the button back.
            Utils.SetActive(mTrWorldAward, false);
            // With neither a running countdown nor a reset timestamp, nothing more is shown.
            if (_isNewRoundTimerActived == 0 && data.nextResetTs == 0)
            {
                Utils.SetActive(mTrWorldAward, false);
                OnViewShareAndBuyGift();
                return;
            }
            if (data.nextResetTs > 0)
            {
                _isNewRoundTimerActived = data.nextResetTs;
            }
            OnViewShareAndBuyGift();
        }
        else
        {
            // With packs left, or right after a click, the button follows the function unlock and
            // shows the pack number.
            Utils.SetActive(mTrWorldAward, FuncManager.Instance.HasOpen(GuideFunType.activity_worldGift));
            Utils.SetActive(mLabWorldAwardNum, true);
            OnViewShareAndBuyGift();
        }
        mGrTopFunGrid.Reposition();
    }

    /// <summary>
    /// 领取世界红包获得奖励特效
    /// </summary>
    /// <param name="data">服务器返回到奖品数据：类型，价值</param>
    /// <param name="isPlayerClicked"></param>
    void PlayerRedEnvelopEffect(ServerRedEnvelopeData data, bool isPlayerClicked)
    {
        if (isPlayerClicked)
        {
            // Starts the cooldown and the coin effect at once. Two seconds later a notice names
            // the currency type and value from the captured data.
            SetWorldAwardCD(true);
            UIManager.Instance.OpenWindowByParam<EffectWindow>((int)ParticleEffectID.jinbiguang);
            Timer t = Timer.CreateTimer();
            t.Start(2, TimeMode.Once, () =>
            {
                //领取世界红包(文本消息)
                ShopCostType iconType = (ShopCostType)data.pack_Type;
                string iconName = LanguageManager.Instance.GetShopCostTypeName(iconType);
                GameNotice.ShowNotice(15020, null, null, null, " " + iconName + " " + data.pack_Value);
            });
        }
    }
    #endregion

    #region cd
    /// <summary>
    /// On start, the duration comes from the cached config row or, failing that, from the
    /// activity's current table; if both are missing, the previous duration is reused. The CD
    /// sprite follows the flag.
    /// </summary>
    void SetWorldAwardCD(bool _cd)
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
                RedEnvelopData red = LoaderManager.Instance.GetConfigData<RedEnvelopData>(ActivityManager.Instance._redEnvelopeTableID);
                if (red != null)
                {
                    mWorldAwardTempTime = red.cd;
                }
            }
        }
        Utils.SetActive(mSprWorldAwardCD, _cd);
    }

    void WorldAwardUpdate()
    {
        if (mbInWorldAwardCD)
        {
            // Counts the cooldown down by frame time and ends it at 0 or below.
            mWorldAwardTempTime -= Time.deltaTime;
            if (mWorldAwardTempTime <= 0)
            {
                SetWorldAwardCD(false);
            }
            else
            {
                // The fill is the remaining time over 5, so 2.5 seconds left gives a fill of 0.5.
                float delta = mWorldAwardTempTime / 5f;
                mSprWorldAwardCD.fillAmount = delta;
            }
        }

        if (_isNewRoundTimerActived > 0)
        {
            countTime += Time.deltaTime;
            if (countTime >= count)
            {
                // Formats _isNewRoundTimerActived for the round label, throttled by countTime and
                // count.
                string convertedTime = GameUtils.FormatSecondToCDTime(_isNewRoundTimerActived);
                mLabWorldAwardRoundTimer.text = convertedTime;
                count++;
            }
            // Once the reset is within seeTime minutes (600 seconds for seeTime 10) and the button
            // is hidden, it reappears showing the timer instead of the pack number.
            if (redEnvelopData != null && _isNewRoundTimerActived - GameTime.CurrentTime <= redEnvelopData.seeTime * 60
                && mTrWorldAward.gameObject.activeSelf == false)
            {
                Utils.SetActive(mTrWorldAward, true);
                Utils.SetActive(mLabWorldAwardRoundTimer, true);
                Utils.SetActive(mLabWorldAwardNum, false);
                OnViewShareAndBuyGift();
            }
            // At or after the reset time, the countdown stops and its label hides. The button
            // itself stays as it was until the next red-envelope data.
            if (_isNewRoundTimerActived - GameTime.CurrentTime <= 0)
            {
                count = 0;
                _isNewRoundTimerActived = 0;
                Utils.SetActive(mLabWorldAwardRoundTimer, false);
            }
        }
    }
    #endregion

    #endregion

    #region 奖励
    public Transform mTrJiangliPoint;
    public Transform mTrJiangli;

    /// <summary>
    /// 奖励点有效性
    /// </summary>
    void SetPoint()
    {
        // The reward dot follows the activity manager's combined reward check.
        Utils.SetActive(mTrJiangliPoint, OperationActivityManager.ShowJiangliPoint());
    }
    void OnRefreshTarget()
    {
        SetPoint();
    }
    #endregion

    #region 节日礼包
    public Transform mTrHolidayBuyGift;
    public void OnUpdateOpenHolidayBuyGiftBtn()
    {
        // The holiday gift button follows the buy manager's open flag, and the grid is
        // repositioned after.
        if (BuySalesGiftManager.Instance.BuySalesGiftHasOpen())
        {
            Utils.SetActive(mTrHolidayBuyGift, true);
        }
        else
        {
            Utils.SetActive(mTrHolidayBuyGift, false);
        }
        OnViewShareAndBuyGift();
    }

    public void OnClickOpenHolidayBuyGift()
    {
        // Requests gift info from the server instead of opening a window directly.
        MsgManager.Instance.SendBuySalesGiftInfoReq();
    }
    #endregion

    #region 分享处理
    public Transform mTrGoogleGame;

    void OnViewShareAndBuyGift()
    {
        // Every top-area button change ends here so the grid closes gaps left by hidden buttons.
        mGrTopFunGrid.Reposition();
    }

    /// <summary>
    /// The share button needs townLevel of at least 12 as well as the recommendation flag.
    /// </summary>
    int googleBtnOpenLevel = 12;

    /// <summary>
    /// 分享按钮刷新
    /// </summary>
    public void OnUpdateShareBtn()
    {
        if (MyTeamInfo.Instance.isOpenGoogle_recommend && (MyTeamInfo.Instance.townLevel >= googleBtnOpenLevel))
        {
            Utils.SetActive(mTrGoogleGame, true);
        }
        else
        {
            Utils.SetActive(mTrGoogleGame, false);
        }
        OnViewShareAndBuyGift();
    }
    #endregion

    #region 分享处理
    public void ClickGoogleGameBtn()
    {
        Action<SimpleSelectInfo> selectOption = (a) =>
        {
            if (a != null)
            {
                GoogleGameMenuType state = (GoogleGameMenuType)(int)a.param;
                switch (state)
                {
                    case GoogleGameMenuType.Login:
                        if (PlatformAPI.Instance.isGoogleGameLogin())
                        {
                            PlatformAPI.Instance.doGoogleLoginOut();
                        }
                        else
                        {
                            PlatformAPI.Instance.doGoogleLogin(LoginCloseWindowType.LoginOpaqueWindow);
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
        // The login entry's text depends on whether the player is signed in. Picking it signs out
        // when signed in and starts sign-in otherwise.
        list.Add(new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(PlatformAPI.Instance.isGoogleGameLogin() ? 587 : 584), GoogleGameMenuType.Login, SimpleSelectInfoType.all));
        list.Add(new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(585), GoogleGameMenuType.Achievements, SimpleSelectInfoType.all));
        list.Add(new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(586), GoogleGameMenuType.Leaderboards, SimpleSelectInfoType.all));
        // Opens the menu at the share button's position with an empty title.
        UIManager.Instance.OpenWindowByParamList<SimpleSelectWindow>(new List<object>() { Utils.GetOffPosition(mTrGoogleGame, mTrGoogleGame), selectOption, list, string.Empty});
    }
    #endregion

    #region 充值
    void RefreshMonthBuy()
    {
        // Remaining monthly purchases. For example, monthBuyTimes 3 with 1 already bought gives 2,
        // which is true.
        bool count = GameParamData.Instance.monthBuyTimes - MyTeamInfo.Instance.recharge_month_times > 0;
        bool isOpen = BuyGoldManager.Instance.IsCloseMonthBuy()== MultipleType.OPEN;
        // The month-buy button needs the function unlock, purchases left and the buy manager
        // reporting OPEN.
        Utils.SetActive(monthBuyInBtn, FuncManager.Instance.HasOpen(GuideFunType.monthbuygift) && count && isOpen);
        // The dot needs purchases left and the team's monthly draw flag.
        Utils.SetActive(monthBuyPoint, count && MyTeamInfo.Instance.draw_month_times);
        if (mGrTopFunGrid != null)
        {
            mGrTopFunGrid.Reposition();
        }
    }
    public void OnClickMonthBuy()
    {
        UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>() { AuctionHousePage.recharge, BuyPage.monthBuy });
    }
    #endregion

    #region 一元礼包
    public Transform monthBuyInBtn;
    public Transform monthBuyPoint;
    public Transform singleRechargeBtn;
    public UILabel singleRechargePoint;
    void RefreshSingleRecharge()
    {
        // The single-recharge button follows its function unlock. Its badge shows the month card
        // count and hides at 0.
        Utils.SetActive(singleRechargeBtn, FuncManager.Instance.HasOpen(GuideFunType.singleRecharge));
        int count = BuyGoldManager.Instance.GetMonthCardCount();
        Utils.SetActive(singleRechargePoint, count > 0);
        singleRechargePoint.text = count.ToString();
        mGrTopFunGrid.Reposition();
    }
    public void OnClickSingleRechargeBuy()
    {
        UIManager.Instance.OpenWindowByParamList<SingleRechargeWindow>(new List<object>() { SingleRechargeWindow.SingleRechargePage.bigwelfare });
    }

    #endregion
}
