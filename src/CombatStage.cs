/*
 * Runs one turn-based battle scene. On scene init it finds or builds the camp and field centres,
 * stacks overlay cameras on the main camera, subscribes to global events and calls StartCombat,
 * which builds WinPlayer/WinCtrl actors from the team lists and plays an entry sequence. Turn
 * results come from the server, the local WinCombat or a recorded AutoPetBattleAck; all are queued
 * in mQuWinResult and released one at a time by UpdateTurn into a four-state machine (start, wait,
 * combat, over). Each finished step calls OnTrunGoOn, which requests the next turn, so the queue,
 * the state machine and mTurnOk form one loop. Player commands go to the server or to the local
 * WinCombat depending on isControlbySever, and OnResetScene undoes what OnInitScene set up.
 */
using System;
using System.Security;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using fsm;
using Ionic.Zlib;
using DraviLix;

/// <summary>
/// Instance is set in OnInitStage and cleared in OnDestroyStage. Static members such as
/// aotoTurnWaitCD and the virtual-combat coroutines read battle state through it.
/// </summary>
public class CombatStage : PlayerStage
{
    public const float MaxTurnCount = 10;

    #region 静态变量
    public static CombatStage Instance { get { return mInstance; } }
    private static CombatStage mInstance = null;
    #endregion

    #region 事件
    /// <summary>
    /// Listeners are plain delegate fields, invoked only when non-null. Property setters, the state
    /// machine and a few public methods such as OnCommand and ChangeCombatPartner raise them.
    /// </summary>
    public System.Action<WinCtrl> actionCurTurnCommandFinish = null;
    public System.Action<WinCtrl> actionCurOnCommand = null;
    public System.Action<WinCtrl,int> actionTurnSumDamageChange = null;
    public System.Action<CombatOpType> actionCombatOpStateChange = null;
    public System.Action<CombatState> actionCombatStateChange = null;
    public System.Action<WinCtrl, WinPlayer> actionCombatPartnerChange  = null;
    public System.Action<int> actionCombatTurnCountChange = null;
    public System.Action<int, int, int> actionCopyChapterDataChange = null;
    /// <summary>
    /// Only attached for local fights (not server controlled), where it drives mWinCombat.OnUpdate
    /// each frame from OnRunUpdate while the battle runs.
    /// </summary>
    private System.Action actionUpdateCombat = null;
    #endregion

    #region 属性变量

    #region public
    public CombatType combatType { get { return mCombatType; } }
    public WinBattleType battleType { get { return mBattleType; } }
    public CombatSelfInfo combatSelfInfo { get { return mCombatSelfInfo; } }
    public CombatFightState combatFightState { get { return mCombatFightState; } }
    public LevelInfo combatLevel { get { return mCombatLevel; } }
    public ChapterLevelInfo chapterLevelInfo { get { return mChapterLevelInfo; } }
    public AsyncDoingManager asyncDoingManager { get{ return mAsyncDoingManager; } }
    public CombatStoryCtrl combatStoryCtrl { get { return mCombatStoryCtrl; } }
    public bool hasStartCombat { get { return mHasStartCombat; } }
    public UnityEngine.Camera uiEffectCamera { get { return mUIeffectCamera; } }
    #endregion

    #region private
    /// <summary>
    /// Actors still taking part. Entries leave on unrecoverable death, escape, capture, dismissal
    /// or sync, and every lookup and target search in this class uses this list.
    /// </summary>
    private List<WinCtrl> mListWinCtrl = new List<WinCtrl>();
    /// <summary>
    /// Every actor whose game object still exists, including dead or departed ones. Entries leave
    /// only through OnCtrlDestroy or OnResetScene, which destroys whatever remains.
    /// </summary>
    private List<WinCtrl> mListExistCtrl = new List<WinCtrl>();
    private CombatTargetSelectCtrl mCombatTargetSelectCtrl = new CombatTargetSelectCtrl();
    /// <summary>
    /// Per-camp centre transforms, either found in the scene or built in OnInitScene. OnResetScene
    /// empties the dictionary.
    /// </summary>
    private Dictionary<WinCombatCamp, Transform> mDicCampCenter = new Dictionary<WinCombatCamp, Transform>();
    /// <summary>
    /// Starts true, so OnRunUpdate skips turn processing until the start action in StartCombat
    /// clears it. OnCombatSuccess sets it again, which also releases ShowResultCoroutine.
    /// </summary>
    private bool mHasOver = true;
    /// <summary>
    /// Pending results in arrival order. UpdateTurn releases one whenever mTurnOk is true, and
    /// TrySyncCombatTurn may drop them when it asks for a resync.
    /// </summary>
    private Queue<WinResult> mQuWinResult = new Queue<WinResult>();
    private CombatType mCombatType;
    private WinBattleType mBattleType;
    private WinCombat mWinCombat = null;
    private CombatSelfInfo mCombatSelfInfo = null;
    private CombatFightState mCombatFightState = CombatFightState.contrl;
    private LevelInfo mCombatLevel = null;
    private ChapterLevelInfo mChapterLevelInfo = null;
    /// <summary>
    /// Maps each created WinPlayer to the WinInfo it was built from, so CreateWinCtrl can find the
    /// display data. Dictionary.Add throws on a repeated key.
    /// </summary>
    private Dictionary<WinPlayer, WinInfo> mDicHashWinPlayer = new Dictionary<WinPlayer, WinInfo>();
    /// <summary>
    /// True while a turn story or the demon-assist entry show is running. OnWaitUpdate holds back
    /// command input in the meantime.
    /// </summary>
    private bool mTurnStoryPlaying = false;
    private Transform mTrCombatPos = null;
    private Animation mCameraAnimation = null;
    private Transform mTrUIEffect = null;
    private Transform mTrSystemUI = null;
    private AsyncDoingManager mAsyncDoingManager = null;
    private CombatStoryCtrl mCombatStoryCtrl = null;
    private Transform mTrCenter = null;
    /// <summary>
    /// Restorations recorded by InRetoration and waiting for FireRetoration or FireAllRetoration.
    /// </summary>
    private List<IRetoration> mListIRetoration = new List<IRetoration>();
    private bool mHasStartCombat = false;
    private Camera mUIeffectCamera = null;
    private Camera mSystemUICamera = null;
    private Camera mPlayerCamera = null;
    private GameObject mGoMap = null;
    /// <summary>
    /// Totals for the player's own camp, summed in InitTeamInfo over every member, including
    /// members spawned dead. TriggerCopyChapterDataChange uses them for the loss count and the HP
    /// percent.
    /// </summary>
    private int mMyTotalPartnerCount = 0;
    private int mMyTotalMaxHp = 0;
    #endregion

    #endregion

    #region 静态函数
    /// <summary>
    /// Actors spawn runDistance behind their slot and run forward at the start. waveWaitTime is the
    /// length of that run, and turnWaitCD is the number of seconds a wait turn allows for commands.
    /// </summary>
    static public float runDistance = 6;
    static public float waveWaitTime = 1.0f;
    static public float turnWaitCD = 30;
    /// <summary>
    /// Number of unplayed wait or turn results at which TrySyncCombatTurn asks the server for a
    /// resync.
    /// </summary>
    static private int syncTurnCount = 2;

    /// <summary>
    /// Buffer for results that arrive before this stage's combat starts. StartCombat replays them
    /// only when its combat id matches and the level is server controlled, and it always empties
    /// the list afterwards.
    /// </summary>
    static private long sSaveCombatID = 0;
    static private List<WinResult> sListSaveWinResult = new List<WinResult>();
    /// <summary>
    /// A different combat id discards the earlier buffer. Storing results for ids 5, 5, 7 leaves
    /// only the result stored for 7.
    /// </summary>
    static public void AddSaveWinResult(long _id, WinResult _ret)
    {
        if (sSaveCombatID != _id)
        {
            sSaveCombatID = _id;
            sListSaveWinResult.Clear();
        }
        sListSaveWinResult.Add(_ret);
    }
    #endregion

    #region PlayerStage
    protected override void EnterStartState(State _from, State _to, fsm.Event _event)
    {
        base.EnterStartState(_from, _to, _event);
    }

    protected override bool OnInitStage()
    {
        mInstance = this;
        return true;
    }

    protected override bool OnDestroyStage()
    {
        mInstance = null;
        // Destroys the render camera root and the whole UI manager object immediately, so any
        // window still open goes with it.
        RenderCameraManager.DestoryRenderCameraRoot();
        GameObject.DestroyImmediate(UIManager.Instance.gameObject);
        return base.OnDestroyStage();
    }

    protected override bool OnInitScene()
    {
        base.OnInitScene();

        // bgm
        SingletonBehaviour<AudioSourceManager>.Instance.PlayBGM(levelInfo.BGMName, true);

        // 地图
        mGoMap = GameObject.Find("map/map");

        // 场景控制
        if (ActiveGameObject.Instance != null)
        {
            // With an ActiveGameObject helper, the combat anchor is the scene object activated for
            // levelInfo.sceneActive. Without the helper, an object named CombatPos is found and
            // reparented under the stage. All later camp and slot lookups go through mTrCombatPos.
            ActiveGameObject.Instance.ActiveObject(levelInfo.sceneActive);
            GameObject goActive = ActiveGameObject.Instance.GetGameObject(levelInfo.sceneActive);
            if (goActive != null)
            {
                mTrCombatPos = goActive.transform;
            }
        }
        else
        {
            mTrCombatPos = GameObject.Find("CombatPos").transform;
            mTrCombatPos.parent = this.transform;
        }
        // UIEffect and SystemUI are child transforms of the stage. Each gets a billboard
        // component, and OnAddUIEffect later parents pooled UI effects under them.
        mTrUIEffect = transform.Find("UIEffect");
        mTrUIEffect.gameObject.AddComponent<BilldBoard>();
        mTrSystemUI = transform.Find("SystemUI");
        mTrSystemUI.gameObject.AddComponent<BilldBoard>();
        // Fresh helpers are created on every scene init. OnResetScene clears the async manager.
        mAsyncDoingManager = new AsyncDoingManager();
        mCombatStoryCtrl = new CombatStoryCtrl();

        #region Combat Pos & Denter
        // The aspect ratio drives the camp shifts below; a 1920x1080 screen gives about 1.7778.
        float fAspect = UIManager.width / UIManager.height;

        // Requires a child named after every WinCombatCamp value, each with slot children named
        // pos0, pos1 and so on.
        foreach (WinCombatCamp eWinCamp in Enum.GetValues(typeof(WinCombatCamp)))
        {
            Transform trCamp = mTrCombatPos.Find(eWinCamp.ToString());
            Transform trCenter = trCamp.Find(eWinCamp + "center");

            // Without an authored centre, one is built halfway between pos0 and the
            // highest-numbered slot that exists. This happens after the camp root has been shifted
            // for wide screens.
            if (null == trCenter)
            {
                Transform trTop = trCamp.Find("pos0");
                Transform trBottom = null;

                // Scans downward from CombatNum-1, so the last existing slot is found. If only
                // pos0 exists, top and bottom are the same transform and the centre lands on it.
                for (int i = WinCombat.CombatNum - 1; i >= 0; i--)
                {
                    trBottom = trCamp.Find("pos" + i);
                    if (null != trBottom)
                    {
                        break;
                    }
                }

                if (WinCombatCamp.Partner == eWinCamp)
                {
                    // t = (aspect - 1.5) / (1.7778 - 1.5), clamped to 0..1 by Mathf.Lerp. An
                    // aspect of 1.5 or narrower gives no shift, 16:9 gives the full 0.41 and 1.94,
                    // and 1.6389 gives about half (0.205 and 0.97). Partners move toward negative
                    // local x and z.
                    float f1 = Mathf.Lerp(0, 0.41f, ((float)fAspect - 1.5f) / (1.7778f - 1.5f));
                    float f2 = Mathf.Lerp(0, 1.94f, ((float)fAspect - 1.5f) / (1.7778f - 1.5f));

                    Utils.SetLocalPositionX(trCamp, Utils.GetLocalPositionX(trCamp) - f1);
                    Utils.SetLocalPositionZ(trCamp, Utils.GetLocalPositionZ(trCamp) - f2);
                }
                else if (WinCombatCamp.Enemy == eWinCamp)
                {
                    // Enemies use the same ratio with 1.59 and 1.29 but move toward positive local
                    // x and z. On 16:9 the two camp roots therefore end 2.0 further apart on x and
                    // 3.23 further apart on z.
                    float f1 = Mathf.Lerp(0, 1.59f, ((float)fAspect - 1.5f) / (1.7778f - 1.5f));
                    float f2 = Mathf.Lerp(0, 1.29f, ((float)fAspect - 1.5f) / (1.7778f - 1.5f));

                    Utils.SetLocalPositionX(trCamp, Utils.GetLocalPositionX(trCamp) + f1);
                    Utils.SetLocalPositionZ(trCamp, Utils.GetLocalPositionZ(trCamp) + f2);
                }

                // The built centre is parented to its camp and takes pos0's rotation.
                GameObject go = new GameObject(eWinCamp + "center");
                Utils.SetTransParent(go, trCamp);
                go.transform.position = (trTop.position + trBottom.position) / 2f;
                go.transform.rotation = trTop.rotation;
                mDicCampCenter[eWinCamp] = go.transform;
            }
            else
            {
                mDicCampCenter[eWinCamp] = trCenter;
            }
        }

        // Without an authored centre, the field centre falls back to the midpoint of the two camp
        // centres. AddBuff shows field buff effects on this transform.
        Transform trC = mTrCombatPos.Find("center");
        if (null == trC)
        {
            GameObject goC = new GameObject("center");
            Utils.SetTransParent(goC, mTrCombatPos);
            mTrCenter = goC.transform;
            mTrCenter.position = (mDicCampCenter[WinCombatCamp.Partner].position + mDicCampCenter[WinCombatCamp.Enemy].position) / 2f;
        }
        else
        {
            mTrCenter = trC;
        }

        #endregion

        #region Camera
        // All camera setup is skipped when there is no main camera. mPlayerCamera, the other
        // overlay cameras, mSprSkillBk and mTweenAlp then stay null.
        if (null != Camera.main)
        {
            if (RotationCameraCtrl.Instance != null)
            {
                RotationCameraCtrl.Instance.canRotationCamera = () =>
                {
                    return UIManager.RaycastUI(Input.mousePosition);
                };

                GameObject gmr = RotationCameraCtrl.Instance.gameObject;
                // The opening and win clips are added to and played on this component. Without a
                // rotation controller it stays null, and those clips are skipped.
                mCameraAnimation = Utils.GetOrAddComponent<Animation>(gmr);
            }
            Camera.main.renderingPath = RenderingPath.Forward;
            // The main camera draws everything except the UI, effect, preview, skill, player and
            // system UI layers, which go to the overlay cameras below. The depth order is main -2,
            // system UI -1, player 0, and UI effect plus skill 1. Each later camera clears only
            // depth, so it draws over the earlier ones.
            Camera.main.cullingMask = ~(LayerManager.uiLayerMask | LayerManager.uiEffectLayerMask
                        | LayerManager.previewLayerMask | LayerManager.preview1LayerMask | LayerManager.preview2LayerMask | LayerManager.skillLayerMask
                        | LayerManager.playerLayerMask | LayerManager.systemUILayerMask);
            Camera.main.depth = -2.0f;
            // Rest position that the camera shake offsets from and restores.
            mMainCameraPos = Camera.main.transform.localPosition;

            //玩家层相机
            GameObject gmPlayer = new GameObject("PlayerCamera");
            mPlayerCamera = gmPlayer.AddComponent<Camera>();
            // CopyFrom takes over all of the main camera's settings, including its mask, so the
            // mask, clear flags and depth must be set after it. Parenting under the main camera
            // keeps the overlay aligned when the main camera moves or shakes.
            mPlayerCamera.CopyFrom(Camera.main);
            mPlayerCamera.cullingMask = LayerManager.playerLayerMask;
            mPlayerCamera.clearFlags = CameraClearFlags.Depth;
            mPlayerCamera.depth = 0;
            Utils.SetTransParent(gmPlayer, Camera.main.transform);

            // ui effect层相机
            GameObject gme = new GameObject("UIeffectCamera");
            mUIeffectCamera = gme.AddComponent<Camera>();
            mUIeffectCamera.CopyFrom(Camera.main);
            mUIeffectCamera.cullingMask = LayerManager.uiEffectLayerMask | LayerManager.skillLayerMask;
            mUIeffectCamera.clearFlags = CameraClearFlags.Depth;
            mUIeffectCamera.depth = 1;
            Utils.SetTransParent(gme, Camera.main.transform);
            
            // system ui层相机
            GameObject goSystemUI = new GameObject("SystemUICamera");
            mSystemUICamera = goSystemUI.AddComponent<Camera>();
            mSystemUICamera.CopyFrom(Camera.main);
            mSystemUICamera.cullingMask = LayerManager.systemUILayerMask;
            mSystemUICamera.clearFlags = CameraClearFlags.Depth;
            mSystemUICamera.depth = -1.0f;
            Utils.SetTransParent(goSystemUI, Camera.main.transform);

            // 技能背景
            GameObject goEffectPlane = ResourcesManager.Instance.GetResourcesObject("Prefabs/EffectPlane");
            // The skill background plane sits under the player camera. Its sprite starts invisible
            // with the tween off, and ShowSkillBkAni fades it in.
            Utils.SetTransParent(goEffectPlane, gmPlayer.transform);
            mSprSkillBk = goEffectPlane.transform.Find("node/bk").GetComponent<UISprite>();
            mTweenAlp = goEffectPlane.transform.Find("node/bk").GetComponent<TweenAlpha>();
            mTweenAlp.enabled = false;
            mSprSkillBk.alpha = 0;
        }
        #endregion

        // Each subscription here has a matching removal in OnResetScene. Adding one without the
        // other leaves a handler pointing at a finished stage.
        UIEffectPool.Instance.actionAddUI += OnAddUIEffect;
        ChatManager.Instance.actionChatInfoChange += OnChatInfoChange;
        TownNoticeManager.Instance.actionTownNoticeUpdate += OnTownNoticeUpdate;
        TransitionEffect.actionTransitionEffect += OnTransitionEffect;
        MainGame.Instance.actionNetBusy += OnNetBusy;
        LevelManager.Instance.actionEnterMapFail += OnEnterMapFail;
        MsgManager.Instance.loginSuccess += OnLoginSuccess;

        CombatChangeArgs args = stageArgs as CombatChangeArgs;
        // Only when the last non-combat level asks for it, the master position is reported scaled
        // by ten and truncated: x = 12.37 becomes 123, and x = -1.25 becomes -12.
        LevelInfo level = Stage.lastNotCombatLevel; ;
        if (level != null && level.isUpdatePos)
        {
            MoveReq req = new MoveReq();
            req.levelid = level.levelID;
            req.x = (int)(args.masterPos.x * 10);
            req.y = (int)(args.masterPos.y * 10);
            req.z = (int)(args.masterPos.z * 10);

            NetworkManager.Instance.SendMsgToServer(req);
            MyTeamInfo.Instance.position = args.masterPos;
        }

        // For these battle types, a positive first comma-separated parameter is the chapter level
        // id. The param "1203,5" loads chapter level 1203, while an empty or non-positive first
        // value loads nothing.
        if (args.battleType == WinBattleType.normalpve || args.battleType == WinBattleType.demonpve || args.battleType == WinBattleType.autopet)
        {
            List<int> paramList = Utils.GetIntListByComma(args.param);

            if (paramList.Count > 0 && paramList[0] > 0)
            {
                mChapterLevelInfo = ChapterLevelInfo.NewChapterLevelInfo(paramList[0]);
            }
        }

        // StartCombat builds the whole battle. It relies on the anchor, centres and cameras set up
        // above.
        StartCombat(args.combatType, args.combatid, args.combatturn, args.battleType, args.param,
                    args.myCombatTeamList, args.otherCombatTeamList,args.buffList, args.combatInfo, levelInfo, args.jumpAni, args.allBattleMsg);

        return true;
    }

    protected override bool OnResetScene()
    {
        // Cleared first, so OnRunUpdate stops driving the state machine during teardown.
        mHasStartCombat = false;
        base.OnResetScene();
        SingletonBehaviour<AudioSourceManager>.Instance.TurnOff();

        // Iterates over a copy because destroying an actor may raise actionCtrlDestroy, whose
        // OnCtrlDestroy handler removes the actor from mListExistCtrl.
        List<WinCtrl> list = new List<WinCtrl>(mListExistCtrl);
        foreach (WinCtrl i in list)
        {
            i.DestroyGameObject();
        }
        mListExistCtrl.Clear();
        mListWinCtrl.Clear();

        // Pending restorations are run rather than discarded when the scene resets.
        ClearAllBuff();
        FireAllRetoration();

        // Only the overlay cameras created in OnInitScene are destroyed; the main camera stays.
        if (null != mPlayerCamera)
        {
            GameObject.Destroy(mPlayerCamera.gameObject);
        }

        if (null != mUIeffectCamera)
        {
            GameObject.Destroy(mUIeffectCamera.gameObject);
        }

        if (null != mSystemUICamera)
        {
            GameObject.Destroy(mSystemUICamera.gameObject);
        }

        mDicCampCenter.Clear();
        mTrCenter = null;

        if (mAsyncDoingManager != null)
        {
            mAsyncDoingManager.Clear();
        }

        // The continue flag comes from a pool, so it is returned to the pool rather than
        // destroyed.
        if (mGoAotoFinding != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.AotoFinding, mGoAotoFinding);
            mGoAotoFinding = null;
        }

        UIEffectPool.Instance.actionAddUI -= OnAddUIEffect;
        ChatManager.Instance.actionChatInfoChange -= OnChatInfoChange;
        TownNoticeManager.Instance.actionTownNoticeUpdate -= OnTownNoticeUpdate;
		TransitionEffect.actionTransitionEffect -= OnTransitionEffect;
        MainGame.Instance.actionNetBusy -= OnNetBusy;
        LevelManager.Instance.actionEnterMapFail -= OnEnterMapFail;
        MsgManager.Instance.loginSuccess -= OnLoginSuccess;

        // Undoes any speed change left by OnTimeScale or by a resync in progress.
        Time.timeScale = 1;

        MyTeamInfo.Instance.SetAotoFightFlag(combatFightState == CombatFightState.aoto);

        return true;
    }

    protected override bool OnReconnect()
    {
        base.OnReconnect();
        // Skips the version check when the game asks to ignore reconnects. Otherwise reconnecting
        // starts only after checkVersionId passes.
        if (!MainGame.Instance.ignoreReconnect)
        {
            checkVersionId();
        }
        return true;
    }

    /// <summary>
    /// Version check before reconnecting. An error shows notice 584, and either button retries the
    /// check. A binary or resource update quits the application, and maintenance opens the
    /// maintenance window. Any other result goes on to showReconnect.
    /// </summary>
    private void checkVersionId()
    {
        AssetLoader.Instance.CheckVersionId((VersionResult result) =>
        {
            if (result == VersionResult.Error)
            {
                GameNotice.ShowNotice(584, (o) => { checkVersionId(); }, (o) => { checkVersionId(); }, null);
            }
            else if (result == VersionResult.BinaryUpdate || result == VersionResult.ResUpdate)
            {
                GameNotice.ShowNotice(572, (o) => { Application.Quit(); }, (o) => { Application.Quit(); }, null);
            }
            else if (result == VersionResult.ServerMaintain)
            {
                UIManager.Instance.OpenWindow<MaintainWindow>(false);
            }
            else
            {
                showReconnect();
            }
        });
    }

    /// <summary>
    /// A pending kick-out code is handled first and consumed by resetting it to -1. Code 591 offers
    /// a reconnect, 999999991 opens the maintenance window, and for any other code both buttons go
    /// to login. With no code pending, notice 998 offers a choice between reconnecting and
    /// returning to login.
    /// </summary>
    private void showReconnect()
    {
        Action<object> actionReconnect = (object obj) =>
        {
            // Declared inside the action, so each accepted reconnect starts counting failures from
            // zero. After failures 1 and 2, confirming resets the silent connector. After failure
            // 3, confirming changes to the login stage.
            int reconnectCount = 0;
            MainGame.Instance.ResetCombatStageReadyToChange();
            UIManager.Instance.OpenWindow<WaitForLoadingWindow>(false);
            this.StartSilentConnect<EnterGameConnect>((SilentConnectType type) =>
            {
                if (type == SilentConnectType.EnterGameSucceed)
                {
                    // On success every window closes and the UI manager object is destroyed
                    // immediately.
                    UIManager.Instance.CloseAllWnd();
                    GameObject.DestroyImmediate(UIManager.Instance.gameObject);
                    if (FollowCamera.Instance != null)
                    {
                        FollowCamera.Instance.followCamera.enabled = true;
                    }
                }
                else if (GameNotice.kickoutCode == 591)
                {
                    GameNotice.ShowNotice(GameNotice.kickoutCode, (o) =>
                    {
                        silentConnect.Reset();
                    }, (o) =>
                    {
                        MainGame.Instance.ChangeStage<LoginStage>(null, null);
                    }, null).depth = 2000;
                    GameNotice.kickoutCode = -1;
                }
                else if (GameNotice.kickoutCode == 999999991)
                {
                    UIManager.Instance.OpenWindow<MaintainWindow>(false);
                }
                else
                {
                    GameNotice.ShowNotice(998, (o) =>
                    {
                        reconnectCount++;
                        if (reconnectCount >= 3)
                        {
                            UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
                            MainGame.Instance.ChangeStage<LoginStage>(null, null);
                        }
                        else
                        {
                            silentConnect.Reset();
                        }
                    }, (o) =>
                    {
                        UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
                        MainGame.Instance.ChangeStage<LoginStage>(null, null);
                    }, null);
                }
            });
        };

        if (GameNotice.kickoutCode > -1)
        {
            // Kick-out parameters become the notice's arguments; an empty parameter string gives
            // none.
            object[] noticeParams = string.IsNullOrEmpty(GameNotice.kickoutParam) ? new object[0] : GameUtils.GetServerParamList(GameNotice.kickoutParam).ToArray();
            if (GameNotice.kickoutCode == 591)
            {
                GameNotice.ShowNotice(GameNotice.kickoutCode, (o) =>
                {
                    actionReconnect(null);
                }, (o) =>
                {
                    MainGame.Instance.ChangeStage<LoginStage>(null, null);
                }, null, noticeParams).depth = 2000;
            }
            else if (GameNotice.kickoutCode == 999999991)
            {
                UIManager.Instance.OpenWindow<MaintainWindow>(false);
            }
            else
            {
                GameNotice.ShowNotice(GameNotice.kickoutCode, (o) =>
                {
                    MainGame.Instance.ChangeStage<LoginStage>(null, null);
                }, (o) =>
                {
                    MainGame.Instance.ChangeStage<LoginStage>(null, null);
                }, null, noticeParams).depth = 2000;
            }
            GameNotice.kickoutCode = -1;
        }
        else
        {
            GameNotice.ShowNotice(998, actionReconnect, (object obj) =>
            {
                UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
                MainGame.Instance.ChangeStage<LoginStage>(null, null);
            }, null);
        }
    }

    /// <summary>
    /// Counts every preload (objects, clips, effects and one UI atlas) and completes when the last
    /// callback arrives. With 2 objects, 1 clip and 0 effects, count is 4 and progress goes 0.25,
    /// 0.5, 0.75, 1. Only the counter matters, so the loads may finish in any order.
    /// </summary>
    protected override void PreLoading(Action<float> _progress, Action _complete)
    {
        CombatChangeArgs args = stageArgs as CombatChangeArgs;
        List<string> listObj = null;
        List<string> listClip = null;
        List<int> listEffect = null;
        args.GetPreLoadingObj(out listObj, out listClip, out listEffect);

        // The +1 accounts for the UIEffectAtlas load issued last.
        int count = listObj.Count + listClip.Count + listEffect.Count + 1;
        int curCount = 0;
        if (count == 0)
        {
            if (_progress != null)
            {
                _progress(1f);
            }
            if (_complete != null)
            {
                _complete();
            }
            return;
        }

        Action onLoadOne = () =>
        {
            curCount++;
            _progress((float)curCount / (float)count);
            if (curCount == count)
            {
                _complete();
            }
        };

        for (int i = 0; i < listObj.Count; i++)
        {
            GameObjectPool.Instance.PreLoadObj(listObj[i], (string a) => { onLoadOne(); });
        }

        for (int i = 0; i < listClip.Count; i++)
        {
            // Clip entries have the form model_clip: "hero_attack" loads clip attack of model
            // hero. Any text after a second underscore is ignored.
            string[] parts = listClip[i].Split('_');
            string modelName = parts[0];
            string clipName = parts[1];
            AnimationClipLoader.Instance.LoadAnimationClip(modelName, clipName, (string path, AnimationClip clip) => { onLoadOne(); });
        }

        for (int i = 0; i < listEffect.Count; i++)
        {
            ParticleCtrlPool.Instance.InitParticleCtrl(listEffect[i], (int a) => { onLoadOne(); });
        }

        LoaderManager.Instance.GetUIAtlas("UIEffectAtlas", (UIAtlas a) => { onLoadOne(); });
    }

    /// <summary>
    /// These windows are initialised but not opened. ChangeWave, JumpAniDirectStart or OnStoryEnd
    /// opens CombatWindow later.
    /// </summary>
    protected override void LoadSceneFinish()
    {
        UIManager.Instance.InitWindow<CombatWindow>();
        UIManager.Instance.InitWindow<ChatSmallWindow>();
    }
    #endregion

    #region 战斗消息管理器
    /// <summary>
    /// The order of steps matters. The virtual-combat state is set first, so OnTrunGoOn knows
    /// whether to answer from the recorded message. The combat object and turn count exist before
    /// the state machine and actors are built, and the actors exist before the buffs. The start
    /// action then runs either at once (skipped animation or a non-fight view) or after ChangeWave
    /// finishes the entry sequence.
    /// </summary>
    public void StartCombat(CombatType _type, long _combatid, int _combatturn, WinBattleType _battletype, string _param,
                                List<TeamInfo> _my, List<TeamInfo> _other,List<WinPbBuff> _buffs, CombatSelfInfo _combatInfo, LevelInfo _level, bool _jumpAni, AutoPetBattleAck _allBattleMsg)
    {
        StartVirtualCombat(_allBattleMsg);
        mCombatType = _type;
        mBattleType = _battletype;
        mWinCombat = new WinCombat(_combatid);
        mWinCombat.battleParam = _param;
        combatTurnCount = _combatturn;
        mCombatLevel = _level;
        
        mCombatStoryCtrl.InitCombatStory(mCombatLevel);

        // 设置战斗结果
        mCombatResultInfo = new CombatResultInfo();
        // Only real fights snapshot the master and the current combat partners into the result
        // info.
        if (combatType == CombatType.fight)
        {
            mCombatResultInfo.partnerList.Add(new CombatSavePartnerInfo(MyTeamInfo.Instance.masterPartner));

            List<PartnerInfo> list = MyTeamInfo.Instance.GetCombatPartnerList();
            foreach (PartnerInfo i in list)
            {
                mCombatResultInfo.partnerList.Add(new CombatSavePartnerInfo(i));
            }
        }

        // The counter and queue are reset before any result can be queued for this battle.
        mSaveTurnCount = 0;
        mQuWinResult.Clear();
        // Local fights route WinCombat's callbacks into the same queue that server messages fill,
        // so UpdateTurn treats both alike.
        if (!mCombatLevel.isControlbySever && mCombatType == CombatType.fight)
        {
            mWinCombat.actionCombatStart = OnCombatStartCallBack;
            mWinCombat.actionWaitStart = OnWaitStartCallBack;
            mWinCombat.actionWaitReady = OnWaitReadyCallBack;
            mWinCombat.actionTurnStart = OnCombatTurnCallBack;
            mWinCombat.actionCombatSuccess = OnCombatSuccessCallBack;
            actionUpdateCombat += UpdateCombat;
        }

        // Creates the command controllers that the state handlers use, so it must run before any
        // state change.
        InitCombatStateMachine();

        List<WinCtrl> listWinCtrl = new List<WinCtrl>();
        // 己方阵容
        foreach (var i in _my)
        {
            List<WinCtrl> listctrl = InitTeamInfo(i, WinCombatCamp.Partner);
            listWinCtrl.AddRange(listctrl);
        }

        // 敌方阵容
        foreach (var i in _other)
        {
            List<WinCtrl> listctrl = InitTeamInfo(i, WinCombatCamp.Enemy);
            listWinCtrl.AddRange(listctrl);
        }

        // 战斗Buff
        foreach (var i in _buffs)
        {
            // Battle-wide buffs from the start message become field buffs with their remaining
            // rounds.
            AddBuff(i.configid, i.round, i.addvalue);
        }

        mCombatSelfInfo = _combatInfo;
        if (mCombatType == CombatType.fight)
        {
            // Auto mode comes from the stored preference. Pvp, arena, and normal pve chapters
            // whose contrlBattle is above zero force manual control.
            mCombatFightState = GameRecord.GetRecordAotoFightFlag() ? CombatFightState.aoto : CombatFightState.contrl;
            if (mBattleType == WinBattleType.pvp || mBattleType == WinBattleType.arena)
            {
                mCombatFightState = CombatFightState.contrl;
            }
            else if (mBattleType == WinBattleType.normalpve)
            {
                if (mChapterLevelInfo != null && mChapterLevelInfo.contrlBattle > 0)
                {
                    mCombatFightState = CombatFightState.contrl;
                }
            }

            GoBackFirstOp();


            // If any actor can be captured, a grab restoration is recorded so that capture, escape
            // or death can fire it later.
            if (hasGrapMob)
            {
                CombatGrapRetoration grap = new CombatGrapRetoration();
                InRetoration<IRetoration>(grap);
            }
        }

        // The start action marks the battle as running and asks for the first step. Virtual combat
        // and views go through OnTrunGoOn. A server-controlled fight sends a start request, unless
        // the animation was skipped; then it continues directly, except in demon pve. A local
        // fight finishes WinCombat init. Results buffered for this combat id are then replayed
        // into the queue.
        Action action = () =>
            {
                mTurnOk = true;
                mHasOver = false;
                mHasStartCombat = true;

                if (mAllBattleMsg != null)
                {
                    OnTrunGoOn();
                }
                else if (mCombatType == CombatType.fight)
                {
                    if (mCombatLevel.isControlbySever)
                    {
                        if (!_jumpAni)
                        {
							WinCombatStartReq req = new WinCombatStartReq();
							req.combatid = mWinCombat.id;
							NetworkManager.Instance.SendMsgToServer(req);
                        }
                        else if (mBattleType != WinBattleType.demonpve)
                        {
                            OnTrunGoOn();
                        }
                    }
                    else
                    {
                        mWinCombat.OnFinishInit();
                    }
                }
                else
                {
                    OnTrunGoOn();
                }

                if (_combatid == sSaveCombatID && mCombatLevel.isControlbySever)
                {
                    foreach (WinResult wr in sListSaveWinResult)
                    {
                        mQuWinResult.Enqueue(wr);
                    }
                }

                sListSaveWinResult.Clear();
            };

        // A skipped animation or a non-fight view starts at once, with actors placed on their
        // slots, and then waits for loading in JumpAniDirectStart. Otherwise the opening camera
        // clip plays, and ChangeWave runs the entry before calling the action.
        if (_jumpAni || mCombatType != CombatType.fight)
        {
            action.Invoke();

            foreach (WinCtrl wc in listWinCtrl)
            {
                // Demon assist mobs are neither moved here nor run in by ChangeWave.
                if (wc.IsDemonAssistMob()) continue;
                wc.trans.position = wc.standPosition;
                wc.currentPosition = wc.standPosition;
            }

            StartCoroutine(JumpAniDirectStart());
        }
        else
        {
            // 播放开场相机动画//
            if (mCameraAnimation != null)
            {
                // The clip path comes from the level; when the resource is missing, the camera
                // animation is simply skipped.
                UnityEngine.Object obj = Resources.Load(mCombatLevel.startAnimation);
                if (obj != null)
                {
                    AnimationClip clip = obj as AnimationClip;
                    mCameraAnimation.AddClip(clip, clip.name);
                    GameUtils.PlayAnimation(mCameraAnimation, clip.name, WrapMode.Once);
                }
            }

            StartCoroutine(ChangeWave(listWinCtrl, action));
        }

        
    }

    /// <summary>
    /// True when any active actor can be captured; StartCombat checks it once.
    /// </summary>
    public bool hasGrapMob
    {
        get
        {
            foreach (var i in mListWinCtrl)
            {
                if(i.winPlayer. canGrab) return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Matches only mob entries, by config id, among the active actors.
    /// </summary>
    public bool HasMob(int _mobid)
    {
        foreach (var i in mListWinCtrl)
        {
            if (i.winPlayer.playertype == WinPbPlayerType.mob && i.winPlayer.configid == _mobid)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Copies the WinInfo fields into a new WinPlayer. The slot index is split by column count:
    /// with 3 columns, combatPos 7 gives row 2, col 1. Initiative skills become normal skills, soul
    /// skills are dropped, and all other skill types become passive. AI ids of 0, and ids that
    /// produce no AI, are skipped. The pair is then registered for FindWinInfoByWinCtrl.
    /// </summary>
    private WinPlayer InitWinPlayer(WinOwner owner, WinInfo _info)
    {
        WinPlayer wp = new WinPlayer(owner, mWinCombat);
        wp.id = _info.id;
        if (_info is PartnerInfo)
        {
            wp.playertype = WinPbPlayerType.partner;
        }
        else
        {
            wp.playertype = WinPbPlayerType.mob;
        }

        wp.configid = _info.configID;
        wp.row = _info.combatPos / WinCombat.CombatCol;
        wp.col = _info.combatPos % WinCombat.CombatCol;
        wp.inithp = _info.combatHp;
        wp.initmp = _info.combatMp;
        wp.isDefense = _info.isDefense;
        wp.dieType = _info.dieType;
        wp.career = _info.careerID;

        List<SkillInfo> listSkillInfo = _info.GetCombatSkill();
        foreach (var j in listSkillInfo)
        {
            if (j.type == SkillType.initiative)
            {
                wp.normallSkills.Add(GameUtils.CreateWinSkill(j));
            }
            else if (j.type != SkillType.soul)
            {
                wp.passiveSkills.Add(GameUtils.CreateWinSkill(j));
            }
        }

        wp.winAttributeSet.SetAttributeValue(WinAttributeType.maxhp, _info.combatMaxHp);
        wp.winAttributeSet.SetAttributeValue(WinAttributeType.maxmp, _info.combatMaxMp);
        wp.wuxing = _info.wuXingID;
        wp.race = _info.raceID;
        wp.level = _info.level;

        if (_info.combatAIIDs != null)
        {
            foreach (var j in _info.combatAIIDs)
            {
                if (j == 0)
                {
                    continue;
                }

                WinAI wa = GameUtils.CreareWinAI(j);
                if (wa != null)
                {
                    wp.AddAi(wa);
                }
            }
        }

        mDicHashWinPlayer.Add(wp, _info);
        return wp;
    }

    /// <summary>
    /// Returns null for players that were not created through InitWinPlayer.
    /// </summary>
    public WinInfo FindWinInfoByWinCtrl(WinPlayer _wp)
    {
        WinInfo wi = null;
        if (mDicHashWinPlayer.TryGetValue(_wp, out wi))
        {
            return wi;
        }

        return null;
    }

    /// <summary>
    /// Builds the actor at slot &lt;camp&gt;/pos&lt;combatPos&gt; and adds it to both lists. It
    /// starts runDistance behind its slot so that the entry run brings it home: a slot at (0,0,0)
    /// facing +z starts it at (0,0,-6), and it runs 6 forward. The die and destroy events are wired
    /// so the two lists stay in step.
    /// </summary>
    private WinCtrl CreateWinCtrl(WinPlayer _player, int _country)
    {
        WinInfo wi = FindWinInfoByWinCtrl(_player);

        if (null == wi)
        {
            Debuger.LogError("CreateWinCtrl id = " + _player.id + " is error!!");
            return null;
        }
        Transform trpos = mTrCombatPos.Find(_player.camp + "/pos" + _player.combatPos);
        WinCtrl wc = WinCtrl.NewWinCtrl(wi, _player, trpos, _country);
        mListWinCtrl.Add(wc);
        mListExistCtrl.Add(wc);
        wc.trans.position = wc.position - wc.trans.forward * runDistance;
        wc.actionDieChange += OnWinCtrlDie;
        wc.actionCtrlDestroy += OnCtrlDestroy;
        return wc;
    }

    /// <summary>
    /// Builds one team's owner, with a master, an optional combat partner and assist partners, and
    /// adds it to WinCombat before spawning actors. The own-camp HP totals count every member, even
    /// those spawned dead. Actors are spawned only for a master that has HP or can recover, and
    /// partners of a master left out are never spawned. Only the master gets the team country; the
    /// others get -1.
    /// </summary>
    List<WinCtrl> InitTeamInfo(TeamInfo _team, WinCombatCamp _camp)
    {
        List<WinCtrl> ret = new List<WinCtrl>();

        WinOwner owner = new WinOwner(mWinCombat);
        owner.id = _team.id;
        owner.camp = _camp;

        // 玩家
        owner.ownerPlayer = InitWinPlayer(owner, _team.combatMaster);
        if (_team.wuXing != 0)
        {
            owner.ownerPlayer.wuxing = _team.wuXing;
        }

        // 主战伙伴
        if (_team.combatPartner != null)
        {
            owner.combatPartner = InitWinPlayer(owner, _team.combatPartner);
        }

        // 助战伙伴
        if (_team.assistPartners != null)
        {
            owner.assistPartners = new List<WinPlayer>();

            foreach (var j in _team.assistPartners)
            {
                owner.assistPartners.Add(InitWinPlayer(owner, j));
            }
        }

        // 血量统计
        if (owner.camp == WinCombatCamp.Partner)
        {
            if (owner.ownerPlayer != null)
            {
                mMyTotalMaxHp += owner.ownerPlayer.maxHp;
                mMyTotalPartnerCount++;
            }
            if (owner.combatPartner != null)
            {
                mMyTotalMaxHp += owner.combatPartner.maxHp;
                mMyTotalPartnerCount++;
            }

            if (owner.assistPartners != null)
            {
                foreach (WinPlayer i in owner.assistPartners)
                {
                    mMyTotalMaxHp += i.maxHp;
                    mMyTotalPartnerCount++;
                }
            }
        }

        // 设置阵营
        mWinCombat.AddOwner(owner);

        if (owner.ownerPlayer.inithp != 0 || owner.ownerPlayer.isDieCanRecover)
        {
            WinCtrl wc = CreateWinCtrl(owner.ownerPlayer,_team.GetTeamAttribute(TeamAttribute.country));
            ret.Add(wc);

            if (owner.combatPartner != null)
            {
                if(owner.combatPartner.inithp != 0 || owner.combatPartner.isDieCanRecover)
                {
                    WinCtrl wcc = CreateWinCtrl(owner.combatPartner, -1);

                    // Links the combat partner to its master's actor.
                    wc.ChangeCombatPartner(wcc);
                    ret.Add(wcc);

                }
            }

            if (owner.assistPartners != null)
            {
                foreach (var k in owner.assistPartners)
                {
                    if (k.inithp != 0 || k.isDieCanRecover)
                    {
                        WinCtrl wcc = CreateWinCtrl(k, -1);
                        ret.Add(wcc);
                    }
                }
            }
        }

        return ret;
    }


    /// <summary>
    /// After a recoverable death the actor stays in the active list, so dead-target skill selection
    /// can still find it. Any other death drops the actor from the list, unlinks it from its
    /// master, and fires the grab restoration if the actor was capturable.
    /// </summary>
    void OnWinCtrlDie(WinCtrl _wc, bool _die)
    {
        if (!_wc.isDieCanRecover)
        {
            mListWinCtrl.Remove(_wc);

            // When the player's combatPartner is the player itself, this actor is its owner's
            // combat partner, so the master's link is cleared.
            if (_wc.winPlayer.combatPartner == _wc.winPlayer)
            {
                WinCtrl wcMaster = FindWinCtrl(_wc.winPlayer.ownerPlayer.id);
                if (null != wcMaster)
                {
                    wcMaster.ChangeCombatPartner(null);
                }
            }

            if (_wc.winPlayer.canGrab)
            {
                this.FireRetoration<CombatGrapRetoration>();
            }
        }
    }

    void OnCtrlDestroy(WinCtrl _wc)
    {
        mListExistCtrl.Remove(_wc);
    }

    void OnClickWinCtrl(WinCtrl _target)
    {
    }

    /// <summary>
    /// CrCoupanel effects are parented under SystemUI; every other type goes under UIEffect.
    /// </summary>
    void OnAddUIEffect(UIeffectType type, GameObject _uigo)
    {
        if (type == UIeffectType.CrCoupanel)
        {
            Utils.SetTransParent(_uigo, mTrSystemUI);
        }
        else
        {
            Utils.SetTransParent(_uigo, mTrUIEffect);
        }
    }

    /// <summary>
    /// Only talk messages are voiced, and only on channels with auto voice enabled.
    /// </summary>
    void OnChatInfoChange(ChatChannel _channel, ChatInfo _info)
    {
        if (!_info.isTalk) return;
        if (GameSetting.GetAutoVoiceOpen(_channel))
        {
            GameSpeaker.AddPlayList(_info.info, _info.talkTime);
        }
    }

    private void OnTownNoticeUpdate()
    {
        TownNoticeManager.Instance.ShowTownNotice(true);
    }

    private void OnTransitionEffect(float time, Action _onComplete)
    {
        TransitionEffect.SetTransition(mPlayerCamera, time, _onComplete);
    }

    void OnNetBusy(bool _busy)
    {
        if (_busy)
        {
            UIManager.Instance.OpenWindow<NetBusyWindow>(false);
        }
        else
        {
            UIManager.Instance.CloseWindow<NetBusyWindow>(false);
        }
    }

    /// <summary>
    /// Falls back to the last non-combat level when map entry fails after this battle has both
    /// started and ended.
    /// </summary>
    void OnEnterMapFail()
    {
        if (mHasStartCombat && mHasOver)
        {
            MainGame.Instance.ChangeLevel(lastNotCombatLevel, true);
        }
    }

    void OnLoginSuccess()
    {
        NetworkManager.EnterGame(null);
    }

    /// <summary>
    /// Lookups search only the active actors, so an actor that has died for good, escaped or been
    /// removed is not found.
    /// </summary>
    public WinCtrl FindWinCtrl(long _id)
    {
        return mListWinCtrl.Find((WinCtrl a) => 
            {
                return a.winPlayer.id == _id;
            });
    }

    public WinCtrl FinWinCtrlByTrans(Transform _tr)
    {
        return mListWinCtrl.Find((WinCtrl a) => 
            {
                return a.trans == _tr;
            });
    }

    public WinCtrl FindWinCtrlByPos(WinCombatCamp _camp, int _pos)
    {
        return mListWinCtrl.Find(delegate(WinCtrl wc)
            {
                return wc.winPlayer.camp == _camp && wc.winPlayer.combatPos == _pos;
            });
    }

    public List<WinCtrl> FindWinCtrlList(Func<WinCtrl, bool> _fun)
    {
        return mListWinCtrl.FindAll(delegate(WinCtrl a)
        {
            return _fun(a);
        });
    }

    /// <summary>
    /// Combat items are bag items that carry a skill.
    /// </summary>
    public List<ItemInfo> GetCombatItemList()
    {
        return BagManager.Instance.GetItemList(delegate(ItemInfo a)
        {
            return a.skillID > 0; ;
        });
    }

    public ItemInfo FindItem(long _id)
    {
        return BagManager.Instance.FindItemByID(_id);
    }

    public ItemInfo FindItemByConfigID(int _configID)
    {
        return BagManager.Instance.FindItemByConfigID(_configID, Place.BAG);
    }

    /// <summary>
    /// Removes and dismisses the master's current combat partner actor. The partner stays in
    /// mListExistCtrl until its object is destroyed.
    /// </summary>
    public void OnGetBackPartner(WinCtrl _wc)
    {
        if (null != _wc.nowCombatCtrl)
        {
            mListWinCtrl.Remove(_wc.nowCombatCtrl);
            _wc.nowCombatCtrl.Disappear();
            _wc.ChangeCombatPartner(null);
        }
    }

    /// <summary>
    /// Logs an error and returns null when the proto cannot become a WinInfo or when the owner is
    /// unknown.
    /// </summary>
    public WinPlayer CreateWinPlayer(long _ownerid, WinPbPlayer _partner)
    {
        WinInfo wi = GameUtils.CreateCombatWinInfo(_partner);
        WinOwner wo = mWinCombat.FindWinOwner(_ownerid);
        
        if(null == wi || null == wo)
        {
            Debuger.LogError("Combat Stage CreateWinPlayer error!! _ownerid = " + _ownerid + " winfo = "+(null == wi) + " owner = "+ (null == wo));
            return null;
        }

        return InitWinPlayer(wo, wi);
    }

    /// <summary>
    /// Replaces the master's combat partner. The old actor leaves; the new player takes the
    /// master's combatOffPos slot and appears there without the entry run. Listeners are told of
    /// the change even when creating the actor returned null.
    /// </summary>
    public void ChangeCombatPartner(WinCtrl _wc,WinPlayer _wp)
    {
        if (null != _wc.nowCombatCtrl)
        {
            mListWinCtrl.Remove(_wc.nowCombatCtrl);
            _wc.nowCombatCtrl.Disappear();
        }

        _wp.combatPos = _wc.combatOffPos;
        
        WinCtrl wcnew = CreateWinCtrl(_wp, -1);
        if (wcnew != null)
        {
            wcnew.trans.position = wcnew.standPosition;
            wcnew.currentPosition = wcnew.standPosition;

            _wc.ChangeCombatPartner(wcnew);
        }

        if (actionCombatPartnerChange != null)
        {
            actionCombatPartnerChange(_wc, _wp);
        }
    }

    /// <summary>
    /// A fleeing master takes its combat partner and every assist partner with it, and shows notice
    /// 767 with its name. A fleeing partner that has a master only unlinks from it. The actor
    /// itself then leaves, and the grab restoration fires when the actor was capturable.
    /// </summary>
    public void EscapeAwayCombat(WinCtrl _wc)
    {
        if (_wc.winPlayer.isMaster)
        {
            GameNotice.ShowNotice(767, null, null, null, _wc.info.name);

            WinCtrl combat = _wc.nowCombatCtrl;
            if (combat != null)
            {
                combat.EscapeAwaySuccess();
                mListWinCtrl.Remove(combat);
            }
            _wc.ChangeCombatPartner(null);

            // 释放预援
            if (_wc.winPlayer.owner.assistPartners != null)
            {
                for(int i =0 ; i < _wc.winPlayer.owner.assistPartners.Count;i++)
                {
                    WinCtrl wcAssist = FindWinCtrl(_wc.winPlayer.owner.assistPartners[i].id);
                    if(wcAssist != null)
                    {
                        wcAssist.EscapeAwaySuccess();
                        mListWinCtrl.Remove(wcAssist);
                    }
                }
            }
        }
        else if (_wc.winPlayer.haveMaster)
        {
            WinCtrl master = FindWinCtrl(_wc.winPlayer.ownerPlayer.id);
            if (master != null)
            {
                master.ChangeCombatPartner(null);
            }
        }

        _wc.EscapeAwaySuccess();
        mListWinCtrl.Remove(_wc);

        if (_wc.winPlayer.canGrab)
        {
            this.FireRetoration<CombatGrapRetoration>();
        }
    }

    /// <summary>
    /// A captured pet vanishes at once and always fires the grab restoration.
    /// </summary>
    public void GropPetSuccess(WinCtrl _wc)
    {
        if (_wc != null)
        { 
            _wc.DestroyGameObject();
            mListWinCtrl.Remove(_wc);

            this.FireRetoration<CombatGrapRetoration>();
        }
    }

    public void OnSwapPos(WinCtrl _wc)
    {
        _wc.SwapPos();
        if (_wc.nowCombatCtrl != null)
        {
            _wc.nowCombatCtrl.SwapPos();
        }
    }

    /// <summary>
    /// Counts only items used by the local player's team, writing into mCombatSelfInfo through
    /// useItemCount.
    /// </summary>
    public void OnUseItem(WinCtrl _wc, long _id)
    {
        if (_wc.winPlayer.ownerid == MyTeamInfo.Instance.id)
        {
            useItemCount++;
        }
    }

    /// <summary>
    /// Tracks tap versus long press. A press remembers the actor and the time; a release before
    /// longPressTime seconds counts as a tap, and holding past it opens the buff detail.
    /// </summary>
    WinCtrl mCurPressWinCtrl = null;
    float mCurPressTime = 0;
    static float longPressTime = 1.0f;

    /// <summary>
    /// Unpresses the previous actor before pressing the new one, so at most one actor shows as
    /// pressed.
    /// </summary>
    void SetPressWinCtrl(WinCtrl _wc)
    {
        if (null != mCurPressWinCtrl)
        {
            mCurPressWinCtrl.OnPress(false);
        }

        mCurPressWinCtrl = _wc;
        
        if(null != mCurPressWinCtrl)
        {
            mCurPressWinCtrl.OnPress(true);
        }
    }

    /// <summary>
    /// Each frame, async jobs, story control and screen effects always run. The state machine runs
    /// once combat has started. Queue release, the local combat, input and notices run only while
    /// combat is running and not over, and the combat notice timer runs in every case.
    /// </summary>
    protected override void OnRunUpdate()
    {
        mAsyncDoingManager.OnUpdate();

        mCombatStoryCtrl.OnUpdate();

        UpdateAniamitionEvent();


        if (mHasStartCombat)
        {
            mStateMachine.OnStateUpdate();
        }

        if (!mHasOver && mHasStartCombat)
        {
            UpdateTurn();

            if (actionUpdateCombat != null)
            {
                actionUpdateCombat();
            }

            // A press on UI clears the selection. Otherwise a 100-unit ray from the player camera
            // against the player layer picks the actor it hits.
            if (Input.GetMouseButtonDown(0))
            {
                if (UIManager.RaycastUI(Input.mousePosition))
                {
                    SetPressWinCtrl(null);
                }
                else
                {
                    Ray ray = mPlayerCamera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit rayhit;
                    if (Physics.Raycast(ray, out rayhit, 100, LayerManager.playerLayerMask))
                    {
                        WinCtrl wc = FinWinCtrlByTrans(rayhit.transform);
                        if (null != wc)
                        {
                            SetPressWinCtrl(wc);
                            mCurPressTime = Time.realtimeSinceStartup;
                        }
                        else
                        {
                            SetPressWinCtrl(null);
                        }
                    }
                    else
                    {
                        SetPressWinCtrl(null);
                    }

					TownNoticeManager.Instance.FireFreeClik(64, Input.mousePosition);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // A release with nothing pressed returns from the whole update, so the notice
                // checks later in this frame do not run.
                if (null == mCurPressWinCtrl)
                {
                    return;
                }

                // realtimeSinceStartup ignores Time.timeScale, so the 1-second threshold holds
                // during slow or fast playback. A tap picks a target while target selection is
                // running; otherwise it counts as a click in manual mode.
                if (Time.realtimeSinceStartup - mCurPressTime < longPressTime)
                {
                    if (mCombatTargetSelectCtrl.isSelectTarget)
                    {
                        if (mCurPressWinCtrl.showSlectFlag)
                        {
                            mCombatTargetSelectCtrl.SelectTarget(mCurPressWinCtrl);
                        }
                    }
                    else if (mCombatFightState == CombatFightState.contrl)
                    {
                        OnClickWinCtrl(mCurPressWinCtrl);
                    }
                    SetPressWinCtrl(null);
                }
            }
            else if (null != mCurPressWinCtrl
                && Time.realtimeSinceStartup - mCurPressTime >= longPressTime)
            {
                // Held past longPressTime while still down, the press opens the buff detail window
                // and is cleared, so the later release does nothing.
                UIManager.Instance.OpenWindowByParam<DetailBuffWindow>(mCurPressWinCtrl);
                SetPressWinCtrl(null);
            }

            // Drop, announce, award and survival notices stop once the server reports the battle
            // over. Award notices are limited to one per 0.3 seconds of GameTime.
            if (!mbServerOver)
            {
                OnShowAddDropItem();

                if (TownNoticeManager.Instance.mAnnounceState)
                {
                    TownNoticeManager.Instance.ShowAnnounceNotice();
                }

                if (GameTime.time - mLastNoticeTime > 0.3f)
                {
                    TownNoticeManager.Instance.ShowAwardNotice();
                    mLastNoticeTime = GameTime.time;
                }

                if (TownNoticeManager.Instance.mSurvivalState)
                {
                    TownNoticeManager.Instance.ShowSurvivalNotice();
                }
            }
        }

        // This keeps its own timestamp, separate from the award notice above.
        if (GameTime.time - mLastCombatNoticeTime > 0.1f)
        {
            TownNoticeManager.Instance.ShowCombatNotice();
            mLastCombatNoticeTime = GameTime.time;
        }
    }

    private void OnShowAddDropItem()
    {
        if (TownNoticeManager.Instance.hasShowBagAddItem)
        {
            UIManager.Instance.OpenWindow<DropItemWindow>(false);
        }
    }

    void UpdateCombat()
    {
        if (mWinCombat != null)
        {
            mWinCombat.OnUpdate();
        }
    }

    #endregion

    #region 战斗场景设置
    /// <summary>
    /// Set through showStartAniOver. ChangeWave waits on it before updating the guide and calling
    /// the start action.
    /// </summary>
    bool mShowStartAniOver = false;

    public bool showStartAniOver
    {
        get { return mShowStartAniOver; }
        set { mShowStartAniOver = value; }
    }

    /// <summary>
    /// Switching between auto and manual also resets the interaction state to match the new mode.
    /// </summary>
    public void OnSetCombatFightState(CombatFightState _cfs)
    {
        mCombatFightState = _cfs;
        GoBackFirstOp(true);
    }

    /// <summary>
    /// The entry sequence. It waits for each actor to load and applies that actor's initial buffs.
    /// Every actor except demon assist mobs then runs forward runDistance over waveWaitTime with
    /// effect 129, and the effects are returned after waveWaitTime + 0.5 = 1.5 s. It waits for the
    /// camera clip and the start stories, opens CombatWindow and the copy-condition window, waits
    /// for showStartAniOver, updates the guide, and calls back.
    /// </summary>
    IEnumerator ChangeWave(List<WinCtrl> _in,Action _callback = null)
    {
        if (_in != null)
        {
            foreach (var i in _in)
            {
                while (!i.hasLoadOk)
                {
                    yield return null;
                }
                if (i.info.initBuffList != null) i.info.initBuffList.ForEach(i.AddBuff);
            }

            List<ParticleCtrl> plist = new List<ParticleCtrl>();
            // 跑动
            foreach (var i in _in)
            {
                if (i.IsDemonAssistMob()) continue;
                i.Run(i.position + i.trans.forward * runDistance, waveWaitTime, true, i.info.runAniName, WrapMode.Loop);
                //特效
                ParticleCtrl p = ParticleCtrlPool.Instance.ShowEffect(129, i);
                if (p != null)
                {
                    plist.Add(p);
                }
            }

            yield return new WaitForSeconds(waveWaitTime+0.5f);

            foreach (var p in plist)
            {
                ParticleCtrlPool.Instance.RevertParticleCtrl(129, p);
            }
        }

        if (mCameraAnimation != null)
        {
            while (mCameraAnimation.isPlaying)
            {
                yield return null;
            }
        }

        bool bfinishstory = false;
        mCombatStoryCtrl.ShowStartStoryList(()=> 
        {
            bfinishstory = true;
        });

        while(!bfinishstory)
        {
            yield return null;
        }

        UIManager.Instance.OpenWindowByParam<CombatWindow>(false);

        if(chapterLevelInfo != null && chapterLevelInfo.copyChapterFightId > 0)
        {
            string settlementText = LanguageManager.Instance.GetLanguage(chapterLevelInfo.settlementLid, chapterLevelInfo.settlementValue);
            UIManager.Instance.OpenWindowByParam<CopyFightConditionWindow>(settlementText);
        }

        while (!mShowStartAniOver)
        {
            yield return null;
        }

        GuideManager.Instance.UpdateGuide();

        if (_callback != null)
        {
            _callback();
        }    
    }

    

    /// <summary>
    /// Start path for a skipped animation. It waits over a copy of the actor list but stops waiting
    /// for an actor once it leaves mListWinCtrl, applies initial buffs, and opens CombatWindow. If
    /// a fight is already in the wait state, it also shows the continue flag.
    /// </summary>
    IEnumerator JumpAniDirectStart(Action _callback = null)
    {
        List<WinCtrl> list = new List<WinCtrl>(mListWinCtrl);
        foreach (WinCtrl i in list)
        {
            while (mListWinCtrl.Contains(i) && !i.hasLoadOk)
            {
                yield return null;
            }

            //Buff
            if(i.info.initBuffList != null)
            {
                for(int j =0 ; j < i.info.initBuffList.Count; j++)
                {
                    i.AddBuff(i.info.initBuffList[j]);
                }
            }
        }

        UIManager.Instance.OpenWindowByParam<CombatWindow>(true);

        if (mCombatType == CombatType.fight && mStateMachine.nowCombatState == CombatState.wait)
        {
            ShowContinueFlag();
        }

        if (_callback != null)
        {
            _callback();
        }
    }

    protected GameObject mGoAotoFinding = null;
    /// <summary>
    /// Reuses the pooled effect if there is one, parents it under the UI root at the centre, and
    /// shows text 2367. Entering the wait, combat or over state returns it to the pool.
    /// </summary>
    private void ShowContinueFlag()
    {
        AotoFinding af = null;
        if (null == mGoAotoFinding)
        {
            mGoAotoFinding = UIEffectPool.Instance.GetEffect(UIeffectType.AotoFinding);
        }
        af = mGoAotoFinding.GetComponent<AotoFinding>();

        mGoAotoFinding.SetActive(true);
        Utils.SetTransParent(mGoAotoFinding, UIManager.Instance.transform);
        mGoAotoFinding.transform.localPosition = new Vector3(0, 0);
        af.SetText(LanguageManager.Instance.GetLanguage(2367), false);
    }
    #endregion

    #region 战斗指令
    /// <summary>
    /// Seconds left for commands. With turnWaitCD 30 and 12.4 s since the adjusted start, 17.6
    /// truncates to 17; after 30 s it stays at 0. Demon pve returns a large constant instead, so
    /// its wait does not run out here.
    /// </summary>
    public int waitCDTime
    {
        get
        {
            if(battleType == WinBattleType.demonpve)
            {
                return 9999999;
            }
            else
            {
                float iTime = turnWaitCD - (Time.realtimeSinceStartup - mTempWaitCDTime);
                return Mathf.Max(0, (int)iTime);
            }
        }
    }

    /// <summary>
    /// Realtime at which the current wait began, moved earlier in OnWaitEnter by time already spent
    /// elsewhere. aotoCDTime counts from it too.
    /// </summary>
    float mTempWaitCDTime = 0.0f;

	void OnFinishCurTurn(int _turnCount)
    {
        OnTrunGoOn();
    }

    public bool HasContinueYuanHu(WinCtrl _yuanhuer, WinCtrl _target)
    {
        return mCombatCommandResCtrl.HasContinueYuanHu(_yuanhuer, _target);
    }

    public bool hasFinishCommand { get { return mCombatCommandCtrl.hasFinish; } }
    /// <summary>
    /// A finished command round both asks for the next step and resets the interaction state.
    /// </summary>
    void OnFinishCommand(int _turnCount)
    {
        OnTrunGoOn();
        GoBackFirstOp();
    }

    float mLastNoticeTime = 0;
    float mLastCombatNoticeTime = 0;
    /// <summary>
    /// True once the previously released result has finished playing. UpdateTurn clears it on
    /// release, and OnTrunGoOn sets it again.
    /// </summary>
    bool mTurnOk = true;
    int mCombatTurn = 0;
    int mTurnSumDamage = 0;

    /// <summary>
    /// The setter notifies only on a change. CombatSyncHandle writes mCombatTurn directly, without
    /// a notification.
    /// </summary>
    public int combatTurnCount
    {
        get
        {
            return mCombatTurn;
        }

        set
        {
            if (value != mCombatTurn)
            {
                mCombatTurn = value;
                if (actionCombatTurnCountChange != null)
                {
                    actionCombatTurnCountChange(mCombatTurn);
                }
            }
        }
    }

    /// <summary>
    /// Marks the current step finished and, in a fight, requests the step after the current turn
    /// count. The request goes to the recorded virtual message, to the server as a
    /// CombatOverTurnReq, or to the local WinCombat. Views only set the flag.
    /// </summary>
    void OnTrunGoOn()
    {
        mTurnOk = true;
        if (mCombatType != CombatType.fight)
        {
            return;
        }

        if (mAllBattleMsg != null)
        {
            OnReqVirtualOverTurn(MyTeamInfo.Instance.id, combatTurnCount);
        }
        else if (mCombatLevel.isControlbySever)
        {
			CombatOverTurnReq req = new CombatOverTurnReq();
			req.combatid = mWinCombat.id;
			req.turnCount = combatTurnCount;
			NetworkManager.Instance.SendMsgToServer(req);
        }
        else
        {
            mWinCombat.OnReqOverTurn(MyTeamInfo.Instance.id, combatTurnCount);
        }
    }

    /// <summary>
    /// Releases at most one queued result per frame, and only while no resync is pending and the
    /// last result has finished. Before releasing, it may start a resync instead. Wait and turn
    /// results lower mSaveTurnCount as they are played, and unknown result types just continue.
    /// </summary>
    void UpdateTurn()
    {
        if (mIsSync) return;
        if (mTurnOk && mQuWinResult.Count > 0)
        {
            if (TrySyncCombatTurn())
            {
                return;
            }

            mTurnOk = false;
            WinResult wr = mQuWinResult.Dequeue();

            switch (wr.resultType)
            {
                case WinResultType.start:
                    mStateMachine.ChangeState(CombatState.start);
                    break;
                case WinResultType.wait:
                    mStateMachine.ChangeState(CombatState.wait, wr);
                    mSaveTurnCount--;
                    break;
                case WinResultType.turn:
                    mStateMachine.ChangeState(CombatState.combat, wr);
                    mSaveTurnCount--;
                    break;
                case WinResultType.over:
                    mStateMachine.ChangeState(CombatState.over, wr);
                    break;
                default:
                    OnTrunGoOn();
                    break;
            }
        }
    }

    /// <summary>
    /// A server start result finishes WinCombat init and continues. It is ignored for local levels,
    /// whose WinCombat reports through the callbacks instead.
    /// </summary>
    public void SetCombatStart(WinCombatStartResult _turnres)
    {
        if (null != mWinCombat && mCombatLevel.isControlbySever)
        {
            mWinCombat.OnFinishInit();
            OnTrunGoOn();
        }
    }

    protected void OnCombatStartCallBack(WinCombat _wincombat, WinCombatStartResult _turnres)
    {
        
    }

    public void SetWaitTurn(WinWaitResult _turnres)
    {
        if (null != mWinCombat && mCombatLevel.isControlbySever)
        {
            OnWaitStartCallBack(mWinCombat, _turnres);
        }
    }

    /// <summary>
    /// Queues a wait result and counts it as unplayed toward the resync threshold.
    /// </summary>
    protected void OnWaitStartCallBack(WinCombat _wincombat, WinWaitResult _turnres)
    {
        mQuWinResult.Enqueue(_turnres);
        mSaveTurnCount++;
    }

    public void SetWaitReady(WinReadyResult _turnres)
    {
        if (null != mWinCombat && mCombatLevel.isControlbySever)
        {
            OnWaitReadyCallBack(mWinCombat, _turnres);
        }
    }

    /// <summary>
    /// Readiness counts only for the current turn, so a ready signal for an older turn is ignored.
    /// Every actor of that owner is marked ready.
    /// </summary>
    protected void OnWaitReadyCallBack(WinCombat _wincombat, WinReadyResult _turnres)
    {
        if (_turnres.turnCount == mCombatTurn)
        {
            foreach (WinCtrl wc in mListWinCtrl)
            {
                if (wc.winPlayer.ownerid == _turnres.ownerid)
                {
                    wc.SetReady(true);
                }
            }
        }
    }

    public void SetCombatTurn(WinTurnResult _turnres)
    {
        if (null != mWinCombat && mCombatLevel.isControlbySever)
        {
            OnCombatTurnCallBack(mWinCombat, _turnres);
        }
    }

    protected void OnCombatTurnCallBack(WinCombat _wincombat, WinTurnResult _turnres)
    {
        mQuWinResult.Enqueue(_turnres);
        mSaveTurnCount++;
    }

    /// <summary>
    /// Notifies with the acting turn controller, and only when the value changes.
    /// </summary>
    public int turnSumDamage
    {
        get
        {
            return mTurnSumDamage;
        }

        set
        {
            if (mTurnSumDamage != value)
            {
                mTurnSumDamage = value;
                if (null != actionTurnSumDamageChange)
                {
                    actionTurnSumDamageChange(mCombatCommandResCtrl.turnCtrl, mTurnSumDamage);
                }
            }
        }
    }

    bool mbServerOver = false;

    /// <summary>
    /// mbServerOver is set before the level check, so notices stop on local levels as well.
    /// </summary>
    public void SetCombatSuccess(WinCombatResult _combatrew)
    {
        mbServerOver = true;
        if (null != mWinCombat && mCombatLevel.isControlbySever)
        {
            OnCombatSuccessCallBack(mWinCombat,_combatrew);
        }
    }

    protected void OnCombatSuccessCallBack(WinCombat _wincombat, WinCombatResult _combatrew)
    {
        // The final result is queued behind any turns still waiting, not played at once.
        mQuWinResult.Enqueue(_combatrew);
    }

    #region 战斗结算

    /// <summary>
    /// Closes the combat windows, decides the win from the winner list, picks a turn-over notice,
    /// plays the win or lose sound and routes the exit. On turn-over, normal pve shows 789;
    /// otherwise a live-count ending shows 792 on a win and 790 on a loss, and any other ending
    /// shows 793 or 791. Pvp outside cr maps, autopet replays and non-fight views exit through
    /// WaitForAllOver. Autopet otherwise opens CopyFightEndWindow. Other fights do nothing further
    /// here.
    /// </summary>
    protected void OnCombatSuccess(WinCombatResult _combatrew)
    {
        UIManager.Instance.CloseWindow<CombatWindow>(false);
        UIManager.Instance.CloseWindow<CombatChooseSkillWindow>(false);
        UIManager.Instance.CloseWindow<CombatOperaWindow>(false);

        // 战斗结果
        mCombatResultInfo.isWin = _combatrew.winidlist.Contains(MyTeamInfo.Instance.id);

        mCombatResultNotice = 0;
        if (_combatrew.wcResultType == WinCombatResult.WCResultType.turnover)
        {
            if (mBattleType == WinBattleType.normalpve)
            {
                mCombatResultNotice = 789;
            }
            else if (_combatrew.wcResultExtraCode == WinCombatResult.WCResultExtraCode.livecount)
            {
                mCombatResultNotice = mCombatResultInfo.isWin ? 792 : 790;
            }
            else
            {
                mCombatResultNotice = mCombatResultInfo.isWin ? 793 : 791;
            }
        }

        if (mCombatResultNotice > 0)
        {
            GameNotice.ShowNotice(mCombatResultNotice, null, null, null);
        }

        // 音效
        if (mCombatType == CombatType.fight)
        {
            if (mCombatResultInfo.isWin)
            {
                SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic((int)SoundEffectID.CombatWin);
            }
            else
            {
                SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic((int)SoundEffectID.CombatLose);
            }

            switch (_combatrew.battleType)
            {
                case WinBattleType.pvp:
                    if (mCombatLevel.serviceMap != ServiceMapType.cr)
                    {
                        StartCoroutine(WaitForAllOver());
                    }
                    break;
                case WinBattleType.autopet:
                    if (ColosseumManager.Instance.replay)
                    {
                        StartCoroutine(WaitForAllOver());
                        // In a replay the end window is skipped; the battle is over all the same.
                        mHasOver = true;
                        return;
                    }

                    Action ac = () =>
                    {
                        MainGame.Instance.OnBackLastUonCombatLevel();
                    };
                    UIManager.Instance.OpenWindowByParamList<CopyFightEndWindow>(new List<object>() {CopyFightEndWindow.BattleType.autopet, ac, mCombatResultInfo.isWin });
                    break;
                default:
                    break;
            }
        }
        else
        {
            StartCoroutine(WaitForAllOver());
        }
        
        mHasOver = true;
    }

    /// <summary>
    /// Exit once the battle settles. It waits 2 s if a result notice is showing, then checks every
    /// 1.5 s, at most four times (count 0 to 3), whether any actor is still taking damage,
    /// attacking or running. It leaves on the first quiet check, or after about 6 s in any case,
    /// and then clears the replay flag.
    /// </summary>
    IEnumerator WaitForAllOver()
    {
        if (mCombatResultNotice > 0)
        {
            yield return new WaitForSeconds(2.0f);
        }
        

        // 等待结束
        int count = 0;
        while (count <= 3)
        {
            yield return new WaitForSeconds((float)1.5);

            bool hasover = true;
            for (int j = 0; j < mListWinCtrl.Count; j++)
            {
                if (mListWinCtrl[j] != null)
                {
                    if (mListWinCtrl[j].isDamaging || mListWinCtrl[j].nowCtrlState == WinCtrlState.attack || mListWinCtrl[j].isRunIng)
                    {
                        hasover = false;
                        break;
                    }
                }
            }

            if (true == hasover)
            {
                break;
            }


            count++;
        }

        MainGame.Instance.OnBackLastUonCombatLevel();
        ColosseumManager.Instance.replay = false;
    }

    /// <summary>
    /// Polls every second until mHasOver, ends combat on every active actor, plays the level's win
    /// camera clip and waits for its length. On a win, living partners loop the win pose and every
    /// other actor is hidden. Cr pvp then shows its score window. Copy fights open the end window,
    /// and when stars were earned they also mark the fight id for an effect. Non-cr pvp shows
    /// nothing, and everything else returns to the last level.
    /// </summary>
    private IEnumerator ShowResultCoroutine(CombatResultInfo _resultinfo)
    {
        while(mHasOver == false)
        {
            yield return new WaitForSeconds(1.0f);
        }
        
        foreach (var i in mListWinCtrl)
        {
            i.OnEndCombat();
        }

        yield return new WaitForSeconds(0.02f);

        if (null != mCameraAnimation)
        {
            UnityEngine.Object obj = Resources.Load(mCombatLevel.winAnimationPath);
            if (obj != null)
            {
                AnimationClip clip = obj as AnimationClip;
                mCameraAnimation.AddClip(clip, clip.name);
                float t = GameUtils.PlayAnimation(mCameraAnimation, clip.name, WrapMode.Once, 1.0f);

                if (_resultinfo.isWin)
                {
                    foreach (var i in mListWinCtrl)
                    {
                        if (null != i && i.winPlayer.camp == WinCombatCamp.Partner 
                            && !i.isDie)
                        {
                            i.PlayAnimation(ModleActionType.Win, WrapMode.Loop, 1.0f);
                        }
                        else
                        {
                            Utils.SetActive(i.trans, false);
                        }
                    }
                }

                yield return new WaitForSeconds(t);
            }
        }

        if (battleType == WinBattleType.pvp)
        {
            if (mCombatLevel.serviceMap == ServiceMapType.cr)
            {
                UIManager.Instance.OpenWindowByParamList<CrCombatResultWindow>(new List<object>() { mResultAck.win, mResultAck.sumscore, mResultAck.getscore });
            }
        }
        else if (_resultinfo.copyFightId > 0)
        {
            Action ac = () =>
            {
                MainGame.Instance.OnBackLastUonCombatLevel();
            };

            if (_resultinfo.starCount > 0)
            {
                HangUpManager.Instance.showEffectFightId = _resultinfo.copyFightId;
            }
            
            UIManager.Instance.OpenWindowByParamList<CopyFightEndWindow>(new List<object>() { CopyFightEndWindow.BattleType.normal, ac, _resultinfo.copyFightId, _resultinfo.starCount });
        }
        else
        {
            MainGame.Instance.OnBackLastUonCombatLevel();
        }
    }

    /// <summary>
    /// Leaving a view tells the server that watching stopped. In a fight, both exit calls do
    /// nothing.
    /// </summary>
    public void OnExitView()
    {
        if (mCombatType != CombatType.fight)
        {
            if (mCombatType == CombatType.view)
            {
                MsgManager.Instance.SendWatchMatch(false, mWinCombat.id);
            }
            MainGame.Instance.OnBackLastUonCombatLevel();
        }
    }

    public void ExitView()
    {
        if (mCombatType != CombatType.fight)
        {
            MainGame.Instance.OnBackLastUonCombatLevel();
        }
    }

    CombatResultInfo mCombatResultInfo = null;
    /// <summary>
    /// Fills in the award, the copy fight id and the stars before the coroutine starts. The arena
    /// overload shows whatever is already stored.
    /// </summary>
    public void OnShowResult(LevelResultAck _resultack)
    {
        mCombatResultInfo.awardInfo = new ServerAwardData(_resultack.info);
        mCombatResultInfo.copyFightId = _resultack.copyChapterFightId;
        mCombatResultInfo.starCount = _resultack.star;
        StartCoroutine(ShowResultCoroutine(mCombatResultInfo));
    }

    public void OnShowResult(ArenaResultAck _resultack)
    {
        StartCoroutine(ShowResultCoroutine(mCombatResultInfo));
    }

    CrossCrFightResultAck mResultAck;
    /// <summary>
    /// The cr ack is kept for the score window that ShowResultCoroutine opens.
    /// </summary>
    public void OnShowResult(CrossCrFightResultAck _resultack)
    {
        mResultAck = _resultack;
        StartCoroutine(ShowResultCoroutine(mCombatResultInfo));
    }

    int mCombatResultNotice = 0;

    #endregion
    #endregion

    #region 战斗数据
    WinCtrl mCommandCtrl = null;
    SkillInfo mNowSkillInfo = null;

    public WinCtrl nowCommandCtrl{get { return mCommandCtrl; } }

    public SkillInfo nowSkillInfo{get { return mNowSkillInfo; } }

    /// <summary>
    /// Sets the actor whose command is being chosen. The target filters and the final commands read
    /// it.
    /// </summary>
    public void OnCommand(WinCtrl _winctrl)
    {
        if (null != _winctrl)
        {
            mCommandCtrl = _winctrl;
            GoBackFirstOp();
            if (actionCurOnCommand != null)
            {
                actionCurOnCommand(_winctrl);
            }
        }
        else
        {
            Debuger.LogError("OnCommand error!!!");
        }
    }

    #region 技能选择

    #region 战斗交互状态
    CombatOpType mCombatOpType;

    /// <summary>
    /// The setter always notifies, even when the type does not change.
    /// </summary>
    public CombatOpType combatOpType
    {
        get
        {
            return mCombatOpType;
        }

        set
        {
            mCombatOpType = value;
            if (actionCombatOpStateChange != null)
            {
                actionCombatOpStateChange(mCombatOpType);
            }
        }
    }

    /// <summary>
    /// 回到第一状态
    /// </summary>
    public void GoBackFirstOp(bool _immediateley = false)
    {
        combatOpType = mCombatFightState == CombatFightState.aoto ? CombatOpType.aoto : CombatOpType.op;
    }
    #endregion

    #region 技能选择

    /// <summary>
    /// Collects valid targets for the skill relative to mCommandCtrl, then either asks for one
    /// target or, for skills that select nothing, fires the skill with null targets. The side test
    /// is (side is Our) == (same camp as the caster). An Our-side skill therefore keeps allies, and
    /// an enemy-side skill keeps only the other camp. Distances compare GetDistance with
    /// targetDistance.
    /// </summary>
    public void StartChooseSkillTarget(SkillInfo _sk, Action<WinCtrl, SkillInfo, List<long>> _callback)
    {
        if (mCombatType != CombatType.fight)
        {
            return;
        }

        if (null == _sk)
        {
            return;
        }

        List<WinCtrl> listTarget = null;
        switch (_sk.selectType)
        {
            case CombatSkillSelectType.live:
                listTarget = mListWinCtrl.FindAll((WinCtrl a) =>
                {
                    return a.GetDistance(mCommandCtrl) <= _sk.targetDistance && (_sk.targetSideType == TargetSideType.Our) == (a.winPlayer.camp == mCommandCtrl.winPlayer.camp)
                    && !a.isDie;
                });
                break;
            case CombatSkillSelectType.dead:
                listTarget = mListWinCtrl.FindAll((WinCtrl a) =>
                {
                    return a.GetDistance(mCommandCtrl) <= _sk.targetDistance
                    && (_sk.targetSideType == TargetSideType.Our) == (a.winPlayer.camp == mCommandCtrl.winPlayer.camp)
                    && (a.isDie);
                });
                break;
            case CombatSkillSelectType.myself:
                listTarget = new List<WinCtrl>();
                listTarget.Add(mCommandCtrl);
                break;
            case CombatSkillSelectType.allLive:
                listTarget = mListWinCtrl.FindAll((WinCtrl a) =>
                {
                    return a.GetDistance(mCommandCtrl) <= _sk.targetDistance
                    && (!a.isDie);
                });
                break;
            case CombatSkillSelectType.allDead:
                listTarget = mListWinCtrl.FindAll((WinCtrl a) =>
                {
                    return a.GetDistance(mCommandCtrl) <= _sk.targetDistance
                    && (a.isDie);
                });
                break;
            case CombatSkillSelectType.exceptMyLive:
                listTarget = mListWinCtrl.FindAll((WinCtrl a) =>
                {
                    return a.GetDistance(mCommandCtrl) <= _sk.targetDistance
                    && (!a.isDie) && a != mCommandCtrl;
                });
                break;
            case CombatSkillSelectType.exceptMyDead:
                listTarget = mListWinCtrl.FindAll((WinCtrl a) =>
                {
                    return a.GetDistance(mCommandCtrl) <= _sk.targetDistance
                    && (a.isDie) && a != mCommandCtrl;
                });
                break;
            default:
                break;
        }

        // An empty or missing list shows notice 41 and leaves the skill unchosen. This includes
        // select types that have no case above.
        if (_sk.selectType != CombatSkillSelectType.none)
        {
            if (null == listTarget || listTarget.Count <= 0)
            {
                GameNotice.ShowNotice(41, null, null, null);
            }
            else
            {
                mNowSkillInfo = _sk;
                mCombatTargetSelectCtrl.StartSelect(listTarget, 1, (List<long> a) =>
                {
                    _callback(mCommandCtrl, _sk, a);
                });
            }
        }
        else
        {
            UseFinalSkill(mCommandCtrl, _sk, null);
        }
    }

    /// <summary>
    /// Offers living, capturable enemies for a single pick, and the callback receives the caster
    /// and the first chosen id. With no candidates nothing happens and no notice shows.
    /// </summary>
    public void StartChooseGrapTarget(SkillInfo _sk, Action<WinCtrl, long> _callback)
    {
        if (mCombatType != CombatType.fight)
        {
            return;
        }

        List<WinCtrl> listTarget = mListWinCtrl.FindAll((WinCtrl a) =>
            {
                return a.winPlayer.camp == WinCombatCamp.Enemy && a.winPlayer.canGrab && !a.isDie;
            });

        if (null != listTarget && listTarget.Count > 0)
        {
            mNowSkillInfo = _sk;
            mCombatTargetSelectCtrl.StartSelect(listTarget, 1, (List<long> a) =>
            {
                _callback(mCommandCtrl, a[0]);
            });
        }
    }

    /// <summary>
    /// Every command method ends the same way. Server levels send a WinCombatCommandReq carrying
    /// the command's ToString text, local levels hand the command to WinCombat, and then
    /// mCombatCommandCtrl.OnFinishCommand runs. The skill is also stored as this player's auto
    /// default, and a non-base skill as its noted skill.
    /// </summary>
    public void UseFinalSkill(WinCtrl _info, SkillInfo _skill, List<long> _targets)
    {
        if (null == _info || null == _skill)
        {
            Debuger.LogError("UseFinalSkill logic error! WinCtrl = " + (null == _info) + " SkillInfo = " + (null == _skill));
            return;
        }

        WinSkillCommand wsc = new WinSkillCommand();
        wsc.playerid = _info.winPlayer.id;

        wsc.skillid = _skill.configID;
        wsc.targets = _targets;

        GameRecord.SetRecordAotoDefineSkill(_info.winPlayer.id, WinCommandType.skill, _skill.configID, string.Empty);

        if (_skill != null)
        {
            if (!_skill.isBaseSkill)
            {
                GameRecord.SetRecordNoteSkill(_info.winPlayer.id, WinCommandType.skill, _skill.configID);
            }
        }

        if (mCombatLevel.isControlbySever)
        {
            WinCombatCommandReq wccr = new WinCombatCommandReq();
            wccr.combatid = mWinCombat.id;
            wccr.partnerid = _info.winPlayer.id;
            wccr.commandtype = (int)WinCommandType.skill;
            wccr.info = wsc.ToString();
            NetworkManager.Instance.SendMsgToServer(wccr);
        }
        else
        {
            mWinCombat.OnCommand(wsc);
        }

        // Called right after sending, not when a server reply arrives.
        mCombatCommandCtrl.OnFinishCommand();
    }

    /// <summary>
    /// Summons the given partner for the player through the same send path as skills; nothing is
    /// recorded.
    /// </summary>
    public void SummonPatrner(WinPlayer _my, PartnerInfo _partner)
    {
        if (null == _my || null == _partner)
        {
            Debuger.LogError("SummonPatrner logic error!");
            return;
        }

        WinSummonCommand wsc = new WinSummonCommand();
        wsc.playerid = _my.id;
        wsc.summonid = _partner.id;

        if (mCombatLevel.isControlbySever)
        {
            WinCombatCommandReq wccr = new WinCombatCommandReq();
            wccr.combatid = mWinCombat.id;
            wccr.partnerid = _my.id;
            wccr.commandtype = (int)WinCommandType.summon;
            wccr.info = wsc.ToString();
            NetworkManager.Instance.SendMsgToServer(wccr);
        }
        else
        {
            mWinCombat.OnCommand(wsc);
        }

        mCombatCommandCtrl.OnFinishCommand();
    }

    /// <summary>
    /// With a null actor only the error is logged. OnFinishCommand runs in both cases, and defense
    /// is recorded as the auto default.
    /// </summary>
    public void UseDefense(WinCtrl _info)
    {
        if (null == _info)
        {
            Debuger.LogError("UseDefense logic error!");
        }
        else
        {
            WinDefenseCommand wdc = new WinDefenseCommand();
            wdc.playerid = _info.winPlayer.id;

            if (mCombatLevel.isControlbySever)
            {
                WinCombatCommandReq wccr = new WinCombatCommandReq();
                wccr.combatid = mWinCombat.id;
                wccr.partnerid = _info.winPlayer.id;
                wccr.commandtype = (int)WinCommandType.defense;
                wccr.info = wdc.ToString();
                NetworkManager.Instance.SendMsgToServer(wccr);
            }
            else
            {
                mWinCombat.OnCommand(wdc);
            }

            GameRecord.SetRecordAotoDefineSkill(_info.winPlayer.id, WinCommandType.defense, 0, string.Empty);
        }

        mCombatCommandCtrl.OnFinishCommand();
    }

    /// <summary>
    /// A swap is not recorded as an auto default.
    /// </summary>
    public void UseSwapPosition(WinCtrl _info)
    {
        if (null == _info)
        {
            Debuger.LogError("SwapPosition logic error!");
        }
        else
        {
            WinSwapCommand wdc = new WinSwapCommand();
            wdc.playerid = _info.winPlayer.id;

            if (mCombatLevel.isControlbySever)
            {
                WinCombatCommandReq wccr = new WinCombatCommandReq();
                wccr.combatid = mWinCombat.id;
                wccr.partnerid = _info.winPlayer.id;
                wccr.commandtype = (int)WinCommandType.swap;
                wccr.info = wdc.ToString();
                NetworkManager.Instance.SendMsgToServer(wccr);
            }
            else
            {
                mWinCombat.OnCommand(wdc);
            }
        }

        mCombatCommandCtrl.OnFinishCommand();
    }

    /// <summary>
    /// The capture command carries both the item id and the target id.
    /// </summary>
    public void UseGrapPet(WinCtrl _info,ItemInfo _item,long _targetid)
    {
        if (null == _info)
        {
            Debuger.LogError("SwapPosition logic error!");
        }
        else
        {
            WinGrabPetCommand wdc = new WinGrabPetCommand();
            wdc.playerid = _info.winPlayer.id;
            wdc.itemid = _item.id;
            wdc.targetid = _targetid;

            if (mCombatLevel.isControlbySever)
            {
                WinCombatCommandReq wccr = new WinCombatCommandReq();
                wccr.combatid = mWinCombat.id;
                wccr.partnerid = _info.winPlayer.id;
                wccr.commandtype = (int)WinCommandType.grabpet;
                wccr.info = wdc.ToString();
                NetworkManager.Instance.SendMsgToServer(wccr);
            }
            else
            {
                mWinCombat.OnCommand(wdc);
            }
        }
        mCombatCommandCtrl.OnFinishCommand();
    }

    public void EscapeCombat(WinCtrl _info)
    {
        if (null == _info)
        {
            Debuger.LogError("EscapeCombat logic error!");
        }
        else
        {
            WinEscapeCommand wec = new WinEscapeCommand();
            wec.playerid = _info.winPlayer.id;

            if (mCombatLevel.isControlbySever)
            {
                WinCombatCommandReq wccr = new WinCombatCommandReq();
                wccr.combatid = mWinCombat.id;
                wccr.partnerid = _info.winPlayer.id;
                wccr.commandtype = (int)WinCommandType.escape;
                wccr.info = wec.ToString();
                NetworkManager.Instance.SendMsgToServer(wccr);
            }
            else
            {
                mWinCombat.OnCommand(wec);
            }
        }

        mCombatCommandCtrl.OnFinishCommand();
    }

    /// <summary>
    /// Boom items are recorded as the noted skill. Every item becomes the auto default with its
    /// targets joined by commas, so targets 101 and 205 give "101,205".
    /// </summary>
    public void UseCombatItem(WinCtrl _info, ItemInfo _item, List<long> _target)
    {
        if (null == _info)
        {
            Debuger.LogError("EscapeCombat logic error!");
        }
        else
        {
            WinItemCommand wic = new WinItemCommand();
            wic.playerid = _info.winPlayer.id;
            wic.itemid = _item.id;
            wic.configid = _item.configID;
            wic.targets = _target;

            if (mCombatLevel.isControlbySever)
            {
                WinCombatCommandReq wccr = new WinCombatCommandReq();
                wccr.combatid = mWinCombat.id;
                wccr.partnerid = _info.winPlayer.id;
                wccr.commandtype = (int)WinCommandType.item;
                wccr.info = wic.ToString();
                NetworkManager.Instance.SendMsgToServer(wccr);
            }
            else
            {
                mWinCombat.OnCommand(wic);
            }

            if (_item.subType == ItemSubType.boom)
            {
                GameRecord.SetRecordNoteSkill(_info.winPlayer.id, WinCommandType.item, _item.configID);
            }
            GameRecord.SetRecordAotoDefineSkill(_info.winPlayer.id, WinCommandType.item, _item.configID, Utils.ToStr<long>(_target, ','));
        }
        mCombatCommandCtrl.OnFinishCommand();
    }

    public void SetCurDefineSkill(long _partnerID, WinCommandType _cmdType, int _configID)
    {
        mCombatCommandCtrl.PushCurTurnDefineSkill(_partnerID, _cmdType, _configID);
    }
    #endregion

    private void ClearSeleckSkillTarget()
    {
        mNowSkillInfo = null;
        mCombatTargetSelectCtrl.CancelSelect();
    }

    /// <summary>
    /// Backs out of target choosing only; in any other interaction state it does nothing.
    /// </summary>
    public void OnOpStateBack()
    {
        if (CombatStage.Instance.combatOpType == CombatOpType.choosetarget)
        {
            ClearSeleckSkillTarget();
            GoBackFirstOp();
        }
    }

    public void CurTurnCommandFinish(WinCtrl _winctrl)
    {
        if (actionCurTurnCommandFinish != null)
        {
            actionCurTurnCommandFinish(_winctrl);
        }
    }

    public Transform GetCampRootTrans(WinCombatCamp _camp)
    {
        // Valid only after OnInitScene has filled in the camp centres. The Dictionary indexer
        // throws KeyNotFoundException for a camp that is not present.
        return mDicCampCenter[_camp];
    }

    public Transform GetCombatCenter()
    {
        return mTrCenter;
    }

    /// <summary>
    /// Returns Vector3.zero when the slot transform does not exist.
    /// </summary>
    public Vector3 GetCampPositon(WinCombatCamp _camp, int _pos)
    {
        Transform tr = mTrCombatPos.Find(_camp + "/pos" + _pos);
        if (tr != null)
        {
            return tr.position;
        }

        return Vector3.zero;
    }
    #endregion
    #endregion

    #region 退出战斗
    /// <summary>
    /// Tells the server the battle is being left and ends combat on every active actor. Only local
    /// levels return to the last level here; server levels do not change level in this method.
    /// </summary>
    public void ExitCombat()
    {
        CombatExitReq req = new CombatExitReq();
        req.combatid = mWinCombat.id;
        NetworkManager.Instance.SendMsgToServer(req);

        foreach(var i in mListWinCtrl)
        {
            i.OnEndCombat();
        }

        if (!mCombatLevel.isControlbySever)
        {
            MainGame.Instance.OnBackLastUonCombatLevel();
        }
    }
    #endregion

    #region 防断线重连相关代码

    /// <summary>
    /// Comma-joined ids of the active actors for CombatSyncReq, for example "101,102,205"; "0" when
    /// there are none.
    /// </summary>
    string GetWinCtrlString()
    {
        string ret = string.Empty;
        foreach (WinCtrl i in mListWinCtrl)
        {
            if (!string.IsNullOrEmpty(ret))
            {
                ret += ",";
            }
            ret += i.winPlayer.id;
        }

        if (string.IsNullOrEmpty(ret))
        {
            ret = "0";
        }

        return ret;
    }

    /// <summary>
    /// On resume, waits one frame and then, if the stage still exists and no resync is running,
    /// checks the resync threshold.
    /// </summary>
    void OnApplicationPause(bool _isPause)
    {
        if (!_isPause)
        {
            GameUtils.GoFrameCountAction(1, () => 
            {
                // Unity's overloaded == makes a destroyed stage compare equal to null.
                if (this == null) return;
                if (!mIsSync)
                {
                    TrySyncCombatTurn();
                }
            });
        }
    }

    /// <summary>
    /// mIsSync is true from sending CombatSyncReq until the sync reply or failure arrives.
    /// mSaveTurnCount counts queued, unplayed wait and turn results.
    /// </summary>
    bool mIsSync = false;
    int mSaveTurnCount = 0;

    /// <summary>
    /// Once a fight has two or more unplayed wait or turn results queued, it sends a sync request
    /// with the active actor ids and drops queued results, lowering the count as it goes. An over
    /// result at the head stops the dropping and returns false, so the over result plays normally.
    /// Otherwise mIsSync blocks UpdateTurn until OnCombatSync or OnCombatSyncFail. For example, a
    /// queue of wait then turn is emptied, while a queue of turn then over keeps the over.
    /// </summary>
    bool TrySyncCombatTurn()
    {
        if (mCombatType == CombatType.fight && mSaveTurnCount >= syncTurnCount)
        {
            CombatSyncReq syncReq = new CombatSyncReq();
            syncReq.playerinfo = GetWinCtrlString();
            NetworkManager.Instance.SendMsgToServer(syncReq);

            while (mQuWinResult.Count > 0)
            {
                WinResultType type = mQuWinResult.Peek().resultType;
                if (type == WinResultType.over)
                {
                    // 如果队尾是战斗结束，把之前的结果都弹掉，下面等待弹出战斗结束
                    return false;
                }
                if (type == WinResultType.wait || type == WinResultType.turn)
                {
                    mSaveTurnCount--;
                }
                mQuWinResult.Dequeue();
            }

            mIsSync = true;
        }

        return mIsSync;
    }

    public void OnCombatSync(WinPbSyncCombat _combat)
    {
        StartCoroutine(CombatSyncHandle(_combat));
    }

    /// <summary>
    /// Applies a full server snapshot. It lets the playing turn finish (at 5x speed during combat),
    /// forces pending commands to finish, and replaces the turn count and field buffs. It then
    /// updates matching actors in place, removes actors the server no longer has, adds new ones and
    /// refreshes the self info. Finally it clears mIsSync and continues; a mismatched combat id
    /// only logs before continuing.
    /// </summary>
    IEnumerator CombatSyncHandle(WinPbSyncCombat _combat)
    {
        if (_combat.combatid == mWinCombat.id)
        {
            if (mTurnOk == false)
            {
                ShowContinueFlag();

                if (mStateMachine.nowCombatState == CombatState.combat)
                {
                    // The speed is set back to 1 once the step finishes, and OnResetScene also
                    // resets it.
                    Time.timeScale = 5f;
                }
                while (mTurnOk == false)
                {
                    yield return null;
                }
                Time.timeScale = 1f;
            }

            // OnFinishCommand is called again each frame until the command controller reports
            // finished.
            while (!mCombatCommandCtrl.hasFinish)
            {
                mCombatCommandCtrl.OnFinishCommand();
                yield return null;
            }

            mCombatTurn = _combat.combatturn;

            ClearAllBuff();
            foreach(var i in _combat.buffs)
            {
                AddBuff(i.configid, i.round, i.addvalue);
            }

            List<WinCtrl> listNew = new List<WinCtrl>();
            foreach (WinCtrl wc in mListWinCtrl)
            {
                // Actors missing from the snapshot are collected and removed after the loop, since
                // the list cannot change while it is being enumerated.
                WinPbSyncPlayer nplayer = _combat.players.Find(a => a.playerid == wc.winPlayer.id);
                if (nplayer != null)
                {
                    wc.combatPos = nplayer.pos;
                    wc.hp = nplayer.hp;
                    wc.mp = nplayer.mp;
                    wc.winPlayer.isDefense = nplayer.isDefense;
                    wc.winPlayer.dieType = nplayer.dietype;

                    if (wc.isDie)
                    {
                        wc.SetWinCtrlState(WinCtrlState.die);
                    }

                    // Buff
                    wc.ClearAllBuff();
                    if(nplayer.bufflist != null)
                    {
                        for(int j =0 ; j < nplayer.bufflist.Count; j++)
                        {
                            wc.AddBuff(nplayer.bufflist[j]);
                        }
                    }

                    // Actors that remain snap to their slot position, which may have moved with
                    // the new combatPos.
                    wc.trans.position = wc.standPosition;
                    continue;
                }

                listNew.Add(wc);
            }

            foreach(var i in listNew)
            {
                i.DestroyGameObject();
                mListWinCtrl.Remove(i);

                if (i.winPlayer.haveMaster)
                {
                    WinCtrl winmaster = FindWinCtrl(i.winPlayer.ownerPlayer.id);
                    if(winmaster != null)
                    {
                        winmaster.ChangeCombatPartner(null);
                    }
                }
            }

            // 添加
            foreach (WinPbPlayer wc in _combat.newplayers)
            {
                WinPlayer wp = CreateWinPlayer(wc.ownerid, wc);

                // A new partner replaces its master's combat partner. Mobs and other new players
                // spawn directly on their slot.
                if (wp.playertype == WinPbPlayerType.partner)
                {
                    WinCtrl master = FindWinCtrl(wp.ownerPlayer.id);
                    if (null != master)
                    {
                        ChangeCombatPartner(master, wp);
                    }
                }
                else
                {
                    WinCtrl wctrl = CreateWinCtrl(wp, -1);
                    if (null != wctrl)
                    {
                        wctrl.trans.position = wctrl.standPosition;
                        wctrl.currentPosition = wctrl.standPosition;
                    }
                }
            }

            if (_combat.simpleplayer != null)
            {
                mCombatSelfInfo.UpdateInfo(MyTeamInfo.Instance, _combat.simpleplayer);
            }

            TransitionEffect.StartTransition(1, null);
        }
        else
        {
            Debuger.LogError("OnCombatSync Fail!!");
        }

        mIsSync = false;
        OnTrunGoOn();
    }

    /// <summary>
    /// On failure, normal play resumes without applying anything.
    /// </summary>
    public void OnCombatSyncFail()
    {
        mIsSync = false;
        OnTrunGoOn();
    }

    /// <summary>
    /// The list is taken before the attack param's entry for this actor is removed.
    /// </summary>
    public void OnExDamage(AttackParamInfo _attackparam, WinCtrl _wc, Action _callback = null)
    {
        StartCoroutine(OnExDamageAction(_attackparam, _wc, _attackparam.GetExDamageDataList(_wc), _callback));
        _attackparam.RemoveExDamageList(_wc);
    }

    /// <summary>
    /// Trigger times are offsets from the start, and each wait covers only the gap to the next
    /// later time. Times 0.2, 0.5, 0.5 wait 0.2, then 0.3, then nothing, so equal times fire
    /// together and an earlier time listed later fires at once.
    /// </summary>
    IEnumerator OnExDamageAction(AttackParamInfo _attackparam, WinCtrl _wc, List<ExDamageTriggleData> _list, Action _callback)
    {
        if (_list != null)
        {
            float nowt = 0;
            foreach (ExDamageTriggleData j in _list)
            {
                if (j.triggleTime > nowt)
                {
                    yield return new WaitForSeconds(j.triggleTime - nowt);
                    nowt = j.triggleTime;
                }

                foreach (WinDamage i in j.damages)
                {
                    _wc.OnExDamage(_attackparam.attackCtrl, _attackparam.skillInfo, i);
                }
            }
        }

        if (_callback != null)
        {
            _callback();
        }
    }
    #endregion

    #region 战斗恢复
    /// <summary>
    /// OnPreRecord runs as the restoration is stored.
    /// </summary>
    public void InRetoration<T>(T _iter) where T : IRetoration
    {
        _iter.OnPreRecord();
        mListIRetoration.Add(_iter);
    }

    /// <summary>
    /// Runs every stored restoration of type T and then removes them all, so each one fires at most
    /// once.
    /// </summary>
    public void FireRetoration<T>() where T : IRetoration
    {
        foreach (var i in mListIRetoration)
        {
            if (i is T)
            {
                i.OnRetoration();
            }
        }

        mListIRetoration.RemoveAll(a => a is T);
    }

    private void FireAllRetoration()
    {
        foreach (var i in mListIRetoration)
        {
            i.OnRetoration();
        }

        mListIRetoration.Clear();
    }
    #endregion

    #region CopyOfficial数据
    /// <summary>
    /// Reads and writes go straight to mCombatSelfInfo, and a write happens only when the value
    /// changes.
    /// </summary>
    public int useItemCount
    {
        get
        {
            return mCombatSelfInfo.useItemCount;
        }

        set
        {
            if (value != mCombatSelfInfo.useItemCount)
            {
                mCombatSelfInfo.useItemCount = value;
            }
        }
    }

    public int maxItemUseCount { get { return mCombatSelfInfo.maxItemUseCount; } }

    #endregion

    #region Partenr
    /// <summary>
    /// Partners that are still alive and not yet summoned.
    /// </summary>
    public List<CombatPartnerInfo> GetCombatPartnerInfoList()
    {
        List<CombatPartnerInfo> list = mCombatSelfInfo.combatPartnerList.FindAll(a => a.partner.hp > 0 && !a.hassummon);

        return list;
    }
    #endregion
    #region 放弃战斗

    /// <summary>
    /// Giving up is offered only in normal pve, and only at or above the configured level.
    /// </summary>
    public bool CanGiveUpCombat()
    {
        return battleType == WinBattleType.normalpve && MyTeamInfo.Instance.level >= GameParamData.Instance.battleExitLevel;
    }

    /// <summary>
    /// In virtual combat the recorded final result plays at once. Otherwise the server is asked,
    /// and its answer arrives through OnCombatGiveUp.
    /// </summary>
    public void OnSendGiveUp()
    {
        if (mAllBattleMsg != null)
        {
            WinResult result = mAllBattleMsg.combatResultAck.GetWinCombatResult();
            mStateMachine.ChangeState(CombatState.over, result);
        }
        else
        {
            CombatGiveUpReq req = new CombatGiveUpReq();
            req.combatid = mWinCombat.id;
            req.turnCount = combatTurnCount;
            NetworkManager.Instance.SendMsgToServer(req);
        }
    }

    /// <summary>
    /// Returns to the last level only for this combat, only after the start and before the end, and
    /// only on success.
    /// </summary>
    public void OnCombatGiveUp(long _combatid, bool _success)
    {
        if (_combatid == mWinCombat.id)
        {
            if (mHasStartCombat && !mHasOver && _success)
            {
                MainGame.Instance.OnBackLastUonCombatLevel();
            }
        }
    }
    #endregion

    #region 战斗状态机

    public CombatState combatState { get { return mStateMachine.nowCombatState; } }
    /// <summary>
    /// Creates the two command controllers and wires their finish callbacks into the turn loop. It
    /// forwards state changes to actionCombatStateChange and registers enter, update and leave
    /// handlers for the four states. Each call adds another forwarding handler to the state machine
    /// field.
    /// </summary>
    void InitCombatStateMachine()
    {
        mCombatCommandResCtrl = new CombatCommandResCtrl();
        mCombatCommandResCtrl.actionTurnFinish = OnFinishCurTurn;
        mCombatCommandCtrl = new CombatCommandCtrl();
        mCombatCommandCtrl.actionCommandFinish = OnFinishCommand;

        mStateMachine.actionCombatChange += (a) =>
            {
                if (actionCombatStateChange != null)
                {
                    actionCombatStateChange(a);
                }
            };

        mStateMachine.RegisterState(CombatState.start, OnStartEnter, OnStartUpdate, OnStartLeave);
        mStateMachine.RegisterState(CombatState.wait, OnWaitEnter, OnWaitUpdate, OnWaitLeave);
        mStateMachine.RegisterState(CombatState.combat, OnCombatEnter, OnCombatUpdate, OnCombatLeave);
        mStateMachine.RegisterState(CombatState.over, OnOverEnter, OnOverUpdate, OnOverLeave);
    }

	/// <summary>
	/// Adds a change event that is raised after the base class has switched state.
	/// </summary>
	class StateMachine:WinStateMachine<CombatState>
    {
        public CombatState nowCombatState{get { return mNowState; }}

        public override void ChangeState(CombatState _state, object _param = null)
        {
            base.ChangeState(_state, _param);

            if (null != actionCombatChange)
            {
                actionCombatChange(nowCombatState);
            }
        }

        public System.Action<CombatState> actionCombatChange = null;
    }

    StateMachine mStateMachine = new StateMachine();
    /// <summary>
    /// Auto-mode countdown from the same wait start: 3 s on turns 0 and 1, then 1 s. On turn 2 with
    /// 0.4 s elapsed, 0.6 truncates to 0.
    /// </summary>
    public int aotoCDTime
    {
        get
        {
            float iTime = aotoTurnWaitCD - (Time.realtimeSinceStartup - mTempWaitCDTime);
            return Mathf.Max(0, (int)iTime);
        }
    }

    public static float aotoTurnWaitCD
    {
        get
        {
            if (Instance != null && Instance.combatTurnCount > 1)
            {
                return 1.0f;
            }
            return 3.0f;
        }
    }

    CombatCommandResCtrl mCombatCommandResCtrl;
    CombatCommandCtrl mCombatCommandCtrl;

    /// <summary>
    /// Entering the start state simply requests the first turn.
    /// </summary>
    void OnStartEnter(object _param)
    {
        OnTrunGoOn();
    }

    void OnStartUpdate()
    {

    }

    void OnStartLeave()
    {

    }

    /// <summary>
    /// The wait state removes the continue flag, adopts the turn count, clears defense and dates
    /// the countdown start. The gap curTime - nowTime and the age of timeStamp are divided by
    /// 10,000,000 and subtracted. A difference of 50,000,000 starts the clock 5 s earlier, so
    /// waitCDTime shows 25 instead of 30. Fights other than autopet start command input, and
    /// everything else finishes the command step at once.
    /// </summary>
    void OnWaitEnter(object _param)
    {
        if (mGoAotoFinding != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.AotoFinding, mGoAotoFinding);
            mGoAotoFinding = null;
        }

        WinWaitResult wr = _param as WinWaitResult;
        combatTurnCount = wr.turnCount;


        foreach (var i in mListWinCtrl)
        {
            i.winPlayer.isDefense = false;
            i.OnWaitEnter();
        }

        mTempWaitCDTime = Time.realtimeSinceStartup;
        if (wr.curTime > 0)
        {
            mTempWaitCDTime -= (wr.curTime - wr.nowTime) / 10000000.0f;
        }

        if (wr.timeStamp > 0)
        {
            mTempWaitCDTime -= (WinUtils.nowTime - wr.timeStamp) / 10000000.0f;
        }

        if (mCombatType == CombatType.fight && mBattleType != WinBattleType.autopet)
        {
            mCombatCommandCtrl.OnStartCommand(wr);
        }
        else
        {
            OnFinishCommand(combatTurnCount);
        }

        // If the chapter has a story for this turn, the story opens two frames later. Command
        // updates stay paused until its end runs PlayEnterShow. Without a story, OnStoryEnd runs
        // at once, and with no chapter info nothing pauses.
        mTurnStoryPlaying = false;

        if(chapterLevelInfo != null)
        {
            int storyid = chapterLevelInfo.getTurnStory(combatTurnCount);
            if(storyid > 0)
            {
                mTurnStoryPlaying = true;
                StoryTalkInfo talkinfo = StoryTalkInfo.NewTaskTalkInfo(null, storyid, true, OnStoryEnd);
                FrameCount.CreateFrameCount().Start(2, () =>
                    {
                        UIManager.Instance.OpenWindowByParam<NpcTalkWindow>(talkinfo,true);
                    });
            }
            else
            {
                OnStoryEnd(null);
            }
        }
    }

    void OnWaitUpdate()
    {
        if (!mTurnStoryPlaying)
        {
            mCombatCommandCtrl.OnUpdate();
        }
    }

    /// <summary>
    /// Also opens CombatWindow when it is missing or closed.
    /// </summary>
    private void OnStoryEnd(NpcInfo n)
    {
        StartCoroutine(PlayEnterShow());

        CombatWindow combatWindow = UIManager.Instance.FindWindow<CombatWindow>();
        if(combatWindow == null || !combatWindow.hasOpen)
        {
            UIManager.Instance.OpenWindowByParam<CombatWindow>(false);
        }
    }

    /// <summary>
    /// Starts the enter show of every demon assist mob, then unpauses commands once all of them
    /// report HasEnterShowPlayed.
    /// </summary>
    private IEnumerator PlayEnterShow()
    {
        List<WinCtrl> wcList = new List<WinCtrl>();
        foreach (var wc in mListWinCtrl)
        {
            if (wc.IsDemonAssistMob())
            {
                wc.PlayEnterShowEffect(null);
                wcList.Add(wc);
            }
        }

        foreach (var wc in wcList)
        {
            while (!wc.HasEnterShowPlayed)
            {
                yield return null;
            }
        }

        mTurnStoryPlaying = false;
    }

    void OnWaitLeave()
    {

    }

    /// <summary>
    /// The combat state clears target selection, adopts the turn count and resets defense. It ticks
    /// field buffs triggered at turn start, hands the turn to the result controller and then
    /// reports copy chapter progress.
    /// </summary>
    void OnCombatEnter(object _param)
    {
        if (mGoAotoFinding != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.AotoFinding, mGoAotoFinding);
            mGoAotoFinding = null;
        }

        ClearSeleckSkillTarget();
        GoBackFirstOp();

        WinTurnResult wr = _param as WinTurnResult;
        combatTurnCount = wr.turnCount;

        foreach (var i in mListWinCtrl)
        {
            i.winPlayer.isDefense = false;
            i.OnCombatEnter();
        }

        // buff
        BuffGoTurn(WinBuffTriggerType.selfTurnStart);
        BuffGoTurn(WinBuffTriggerType.combatTurnStart);

        // 回合
        mCombatCommandResCtrl.OnGoTurn(wr);

        TriggerCopyChapterDataChange();
    }

    /// <summary>
    /// Reports the turn, own-camp losses and the HP percent when a copy chapter fight is running
    /// and a listener exists. Losses are the starting member count minus the living own actors.
    /// With a max of 2000 and a current total of 750, the percent is 750*100/2000 = 37 by integer
    /// division.
    /// </summary>
    public void TriggerCopyChapterDataChange()
    {
        if(mChapterLevelInfo != null && mChapterLevelInfo.copyChapterFightId > 0 && null != actionCopyChapterDataChange)
        {
            List<WinCtrl> list = mListWinCtrl;
            int liveCount = 0;
            int totalHp = 0;
            for (int i = 0; i < list.Count; i++)
            {
                WinCtrl j = list[i];
                if (null != j && !j.isDie && j.camp == WinCombatCamp.Partner)
                {
                    liveCount++;
                }
                if(j != null && j.camp == WinCombatCamp.Partner)
                {
                    totalHp += j.hp;
                }
            }

            if(mMyTotalPartnerCount > 0 && mMyTotalMaxHp > 0)
            {
                int hpPercent = totalHp * 100 / mMyTotalMaxHp;
                actionCopyChapterDataChange(combatTurnCount, mMyTotalPartnerCount - liveCount, hpPercent);
            }
            
        }
    }

    void OnCombatUpdate()
    {
        mCombatCommandResCtrl.OnUpdate();
    }

    /// <summary>
    /// Leaving combat ticks the end-of-attack and turn-end field buffs.
    /// </summary>
    void OnCombatLeave()
    {
        foreach (var i in mListWinCtrl)
        {
            i.OnCombatLeave();
        }

        // buff
        BuffGoTurn(WinBuffTriggerType.endAttack);
        BuffGoTurn(WinBuffTriggerType.combatTurnEnd);
    }

    /// <summary>
    /// The over state settles the battle and then calls OnTrunGoOn.
    /// </summary>
    void OnOverEnter(object _param)
    {
        if (mGoAotoFinding != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.AotoFinding, mGoAotoFinding);
            mGoAotoFinding = null;
        }

        OnCombatSuccess(_param as WinCombatResult);
        OnTrunGoOn();
    }

    void OnOverUpdate()
    { }

    void OnOverLeave()
    { }
    #endregion

    #region 动画特效
    float mShakeWaitTime = 0.05f;
    /// <summary>
    /// Only the first call saves the background colour and hides the map. Later calls while the
    /// effect is active just restart the timer, so an overlapping call never saves black as the
    /// colour to restore.
    /// </summary>
    public void OnBlackScreen(float _time)
    {
        if (!mbBlackScreen)
        {
            mTemCameraCol = Camera.main.backgroundColor;
            mbBlackScreen = true;
            mBlackScreenStartTime = GameTime.time;
            mBlackScreenCDTime = _time;
            Camera.main.backgroundColor = Color.black;
            if (mGoMap != null)
            {
                mGoMap.SetActive(false);
            }
        }
        else
        {
            mBlackScreenStartTime = GameTime.time;
            mBlackScreenCDTime = _time;
        }
    }

    /// <summary>
    /// The duration is measured in realtime because Time.timeScale would stretch game time. For
    /// example, scale 0.2 for 1 s lasts one real second.
    /// </summary>
    public void OnTimeScale(float _scale, float _time)
    {
        if (!mbTimeScale)
        {
            mbTimeScale = true;
            mTimeScaleStartTime = Time.realtimeSinceStartup;
            mTimeScaleCDTime = _time;
        }
        else
        {
            mTimeScaleStartTime = Time.realtimeSinceStartup;
            mTimeScaleCDTime = _time;
        }

        Time.timeScale = _scale;
    }

    /// <summary>
    /// Restarts a shake of length _time. Only _pos.x is used, as the radius of each random offset.
    /// </summary>
    public void OnShakeCamera(Vector3 _pos, float _time)
    {
        if (!mbTimeShakeCamera)
        {
            mbTimeShakeCamera = true;
            mTimeShakeCameraStartTime = GameTime.time;
            mTimeShakeCameraCDTime = _time;
        }
        else
        {
            mTimeShakeCameraStartTime = GameTime.time;
            mTimeShakeCameraCDTime = _time;
        }

        mNowShakeTime = 0;
        mShakeAmount = _pos;
    }

    Color mTemCameraCol = Color.black;
    bool mbBlackScreen = false;
    float mBlackScreenStartTime = 0;
    float mBlackScreenCDTime = 0;

    bool mbTimeScale = false;
    float mTimeScaleStartTime = 0;
    float mTimeScaleCDTime = 0;

    bool mbTimeShakeCamera = false;
    float mTimeShakeCameraStartTime = 0;
    float mTimeShakeCameraCDTime = 0;
    float mNowShakeTime = 0;
    Vector3 mShakeAmount = Vector3.zero;


    /// <summary>
    /// Expires the three screen effects each frame. Black screen and shake measure GameTime, while
    /// the time scale measures realtime. The shake jumps to a new random offset whenever
    /// mNowShakeTime reaches 0.05, adding GameTime.fixDeltaTime per frame, and restores
    /// mMainCameraPos when it ends.
    /// </summary>
    private void UpdateAniamitionEvent()
    {
        if (mbBlackScreen)
        {
            if (GameTime.time - mBlackScreenStartTime > mBlackScreenCDTime)
            {
                Camera.main.backgroundColor = mTemCameraCol;
                if (mGoMap != null)
                {
                    mGoMap.SetActive(true);
                }
                mbBlackScreen = false;
            }
        }

        if (mbTimeScale)
        {
            if (Time.realtimeSinceStartup - mTimeScaleStartTime > mTimeScaleCDTime)
            {
                Time.timeScale = 1;
                mbTimeScale = false;
            }
        }

        if (mbTimeShakeCamera)
        {
            if (GameTime.time - mTimeShakeCameraStartTime > mTimeShakeCameraCDTime)
            {
                Camera.main.transform.localPosition = mMainCameraPos;
                mbTimeShakeCamera = false;
            }
            else if (mNowShakeTime >= mShakeWaitTime)
            {
                Camera.main.transform.localPosition = mMainCameraPos + UnityEngine.Random.insideUnitSphere * mShakeAmount.x;
                mNowShakeTime = 0;
            }
            else
            {
                mNowShakeTime += GameTime.fixDeltaTime;
            }
        }
    }

    Vector3 mMainCameraPos;
    #endregion

    #region 剧情显示系统
    /// <summary>
    /// Shows a story bubble at the actor for _data.time with text infoLid, placed using the UI
    /// effect camera.
    /// </summary>
    public void ShowStory(WinCtrl _ctrl, CombatStoryData _data)
    {
        GameObject effo = UIEffectPool.Instance.ShowEffect(UIeffectType.CommonStory, _ctrl.position, _data.time);
        CommonStory cs = effo.GetComponent<CommonStory>();
        string info = LanguageManager.Instance.GetLanguage(_data.infoLid);
        cs.SetText(_ctrl, info,uiEffectCamera);
        cs.HideBg(false);
    }
    #endregion

    #region 战斗背景
    UISprite mSprSkillBk = null;
    TweenAlpha mTweenAlp = null;
    /// <summary>
    /// Type 0, or a type beyond the colour table, hides the background. Any other type takes that
    /// type's colour and fades alpha from 0 to the type's alpha.
    /// </summary>
    public void ShowSkillBkAni(int _type)
    {
        if(_type == 0 || _type >= GameUtils.skillbkColor.Length) 
        {
            mSprSkillBk.alpha = 0;
        } 
        else
        {
            mSprSkillBk.color = GameUtils.skillbkColor[_type];
            mTweenAlp.from = 0;
            mTweenAlp.to = GameUtils.skillAlpha[_type];
            mTweenAlp.enabled = true;

            mTweenAlp.ResetToBeginning();
            mTweenAlp.PlayForward();
        } 
    }
    #endregion

    #region Buff系统
    /// <summary>
    /// Field-wide buffs keyed by buff id, separate from per-actor buffs. Ids expiring in a tick are
    /// gathered in mListRemoveBuff.
    /// </summary>
    Dictionary<int, BuffNode> mDicBuff = new Dictionary<int, BuffNode>();
    List<int> mListRemoveBuff = new List<int>();

    /// <summary>
    /// Damage applies removals first and then additions to the field buffs.
    /// </summary>
    public void OnDamageBuff(WinCtrl _attacker, SkillInfo _info, WinDamage _damage)
    {
        // 再对方身上删除一些buff
        foreach (var i in _damage.removeBuffList)
        {
            RemoveBuff(i);
        }

        foreach (var i in _damage.addBuffList)
        {
            AddBuff(i.buffid, i.round, i.value);
        }
    }

    protected BuffNode FindBuffInfoByBuffID(int _buffid)
    {
        BuffNode buf = null;
        if(mDicBuff.TryGetValue(_buffid,out buf))
        {
            return buf;
        }

        return null;
    }

    /// <summary>
    /// Decrements only buffs whose trigger type matches. Removals happen after the loop because the
    /// dictionary cannot change while it is being enumerated. A round-2 buff ticks to 1 and then to
    /// 0, and is removed on its second matching tick.
    /// </summary>
    private void BuffGoTurn(WinBuffTriggerType _type)
    {
        mListRemoveBuff.Clear();

        foreach (var i in mDicBuff.Values)
        {
            if (i.buff.triggerType == _type)
            {
                i.buff.round = i.buff.round - 1;
                if (i.buff.round <= 0)
                {
                    mListRemoveBuff.Add(i.buff.buffID);
                }
            }
        }

        foreach(var i in mListRemoveBuff)
        {
            RemoveBuff(i);
        }
    }

    /// <summary>
    /// A new id creates the buff and, when it has an effect, shows the effect at the field centre.
    /// An existing id only resets its rounds and keeps its value. Ids that produce no BuffInfo are
    /// ignored.
    /// </summary>
    protected void AddBuff(int _buffid, int _round, int _value)
    {
        BuffNode wc = FindBuffInfoByBuffID(_buffid);
        if (wc == null)
        {
            BuffInfo bi = BuffInfo.NewBuffInfo(_buffid, _round, _value);

            if(bi == null)
            {
                return;
            }
            
            ParticleCtrl pctrl = null;
            if(bi.effectid != 0)
            {
                pctrl = ParticleCtrlPool.Instance.ShowEffect(bi.effectid, mTrCenter, null);
            }
            wc = new BuffNode(bi, pctrl);
            mDicBuff.Add(_buffid, wc);
        }
        else
        {
            wc.buff.round = _round;
        }
    }

    protected void RemoveBuff(int _buffid)
    {
        BuffNode node = FindBuffInfoByBuffID(_buffid);
        if (node != null)
        {
            node.Clear();
            mDicBuff.Remove(_buffid);
        }
    }

    /// <summary>
    /// Each node's Clear runs before the dictionary is emptied.
    /// </summary>
    protected void ClearAllBuff()
    {
        foreach (BuffNode wc in mDicBuff.Values)
        {
            wc.Clear();
        }
        mDicBuff.Clear();
    }
    #endregion

    #region 假战斗
    /// <summary>
    /// Non-null while a recorded AutoPetBattleAck is being replayed; OnTrunGoOn then answers from
    /// it instead of the server.
    /// </summary>
    private AutoPetBattleAck mAllBattleMsg;
	private void StartVirtualCombat(AutoPetBattleAck msg)
	{
		mAllBattleMsg = msg;
		mVirtualServerTurn = 0;
	}
	private int mVirtualServerTurn;
	/// <summary>
	/// Answers only a request whose turn count equals the next recorded turn. Past the last
	/// recorded turn, it sends the final result after 1 s. Otherwise it advances and, after a 1 s
	/// round banner, sends the entry picked by mCombatTurn. With 3 recorded turns, requests 0, 1
	/// and 2 produce turns and request 3 produces the result.
	/// </summary>
	public void OnReqVirtualOverTurn(long _teamId, int _turnCount)
	{
		Debuger.Log("VirtualCombatServerManager OnReqOverTurn:" + mCombatTurn + "," +_turnCount,Color.green);
		if (mVirtualServerTurn == _turnCount)
		{
			if (mVirtualServerTurn >= mAllBattleMsg.turnResultList.Count)
			{
				CombatResultAck result = mAllBattleMsg.combatResultAck;
				StartCoroutine(ResponeCombatResult_CO(result.GetWinCombatResult()));
				mVirtualServerTurn = mAllBattleMsg.turnResultList.Count;
			}
			else
			{
				BattleTurnResultAck combatTurn = mAllBattleMsg.turnResultList[mCombatTurn];
				mVirtualServerTurn++;
				StartCoroutine(ResponeTurnResult_CO(combatTurn.GetWinTurnResult()));
			}
		}
	}
	/// <summary>
	/// SetCombatTurn queues only for server-controlled levels, so a replayed turn reaches
	/// UpdateTurn only on those levels.
	/// </summary>
	private IEnumerator ResponeTurnResult_CO(WinTurnResult _turnResult)
	{
        UIManager.Instance.OpenWindowByParam<CombatRoundEffectWindow>("Round " + _turnResult.turnCount, false);
        yield return new WaitForSeconds(1.0f);
        Instance.SetCombatTurn(_turnResult);
	}
	/// <summary>
	/// SetCombatSuccess also sets mbServerOver before queueing the result.
	/// </summary>
	private IEnumerator ResponeCombatResult_CO(WinCombatResult _combatResult)
	{
        yield return new WaitForSeconds(1.0f);
		Instance.SetCombatSuccess(_combatResult);
	}
    #endregion
}
