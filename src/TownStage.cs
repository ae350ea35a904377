/*
 * Runs the town scene as a player stage. OnInitScene builds the scene: it adds NPC and pet-stall
 * containers, hooks pinch and drag gestures, subscribes to manager events, spawns the master,
 * camera, NPCs and net players, and schedules UI recovery and notices on later frames.
 * OnResetScene undoes those steps and stores the camera distance in a record, which the next
 * OnInitScene pops. Each frame, OnRunUpdate turns a mouse click into TriggleClick's bit flags and
 * a long press into continuous movement, while Update pumps town notices once mbEnter is set. The
 * static Instance is set in OnInitStage and cleared in OnDestroyStage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DraviLix;

public class TownStage : PlayerStage
{
    /// <summary>
    /// Static handle behind Instance; it is non-null only between OnInitStage and OnDestroyStage.
    /// </summary>
    private static TownStage mInstance;
    public static TownStage Instance
    {
        get { return mInstance; }
    }

    /// <summary>
    /// Raised by the isPressDrag setter with the new value, and only when that value actually
    /// changes.
    /// </summary>
    public Action<bool> actionPressDragChange;
    public TownAiManager aiManager
    {
        get { return mAiManager; }
    }
    private Transform mTrNpc;
    private Transform mTrPetStall;
    private Transform mTrUIEffect;
    private TownAiManager mAiManager;
    private MasterBehaviour mMaster;
    private PetAsyncLoaderCtrl mPetAsyncLoaderCtrl;
    private bool mbEnter;
    /// <summary>
    /// Spawned NPC behaviours keyed by their info. CreateNpc fills it, OnNpcChange removes single
    /// entries, and OnResetScene recycles every entry and clears it.
    /// </summary>
    private Dictionary<NpcInfo, NpcBehaviour> mDicNpcBehaviour = new Dictionary<NpcInfo, NpcBehaviour>();
    /// <summary>
    /// Spawned net-player behaviours keyed by team info. CreateNetPlayer returns an existing entry
    /// instead of spawning a second one for the same key.
    /// </summary>
    private Dictionary<TeamInfo, NetPlayerBehaviour> mDicNetPlayerBehaviour = new Dictionary<TeamInfo, NetPlayerBehaviour>();

    /// <summary>
    /// Pinch scale. A pinch delta of 1 cm gives UpdateDistance(-5), so spreading the fingers pulls
    /// the camera in and pinching pushes it out.
    /// </summary>
    private float mZoomSpeed = 5f;
    /// <summary>
    /// Seconds the left button must stay down outside UI before OnRunUpdate switches into
    /// press-drag movement.
    /// </summary>
    private static float longPressTime = 1f;
    /// <summary>
    /// The single selection marker currently shown. ShowSelectTargetParticle replaces it and
    /// HideSelectTargetParticle returns it to the pool.
    /// </summary>
    private ParticleCtrl mParticelSelectTarget;
    /// <summary>
    /// Bit index advanced by the G key in OnRunUpdate.
    /// </summary>
    private int mTempFlag;
    /// <summary>
    /// Set together with mNpcInfo by OnactionLiveSkillNpc. TriggleClick hands both to
    /// LiveSkillWindow when a progress bar of type 1 is running.
    /// </summary>
    private LiveSkillInfo mLsInfo;
    private NpcInfo mNpcInfo;
    protected bool mbIsPressDrag;
    /// <summary>
    /// Realtime at which a press outside the UI began. 0 means no press is pending, so the
    /// long-press test is skipped.
    /// </summary>
    private float mCurPressTime;
    /// <summary>
    /// Last GameTime at which award notices were shown; Update spaces them more than 0.1 s apart.
    /// </summary>
    private float mLastTime;
    /// <summary>
    /// Last GameTime at which survival notices were shown; Update spaces them more than 0.5 s
    /// apart.
    /// </summary>
    private float mSurvivalLastTime;

    protected override bool OnInitStage()
    {
        // Makes the stage reachable through Instance before any scene setup runs.
        mInstance = this;
        return true;
    }

    protected override bool OnDestroyStage()
    {
        // Only a move into combat saves the player position and camera distance. OnInitScene later
        // pops the record and restores the distance from it.
        if (nextStage == StageType.CombatStage)
        {
            TownStageRecordArgs stageRecordArgs = new TownStageRecordArgs();
            stageRecordArgs.playerPos = MyTeamInfo.Instance.position;
            // A missing camera is stored as 0, which OnInitScene treats as "no distance to
            // restore".
            stageRecordArgs.targetDistance = FollowCamera.Instance == null ? 0f : FollowCamera.Instance.GetTargetDistance();

            AddRecord(stageRecordArgs);
        }

        // Remembers the "_TownUI" node so RecoveryLastNode can rebuild it on the next entry or
        // reconnect. The UI root object is then destroyed at once.
        UIManager.Instance.RecordCurrentNode("_TownUI");
        mInstance = null;
        RenderCameraManager.DestoryRenderCameraRoot();
        UnityEngine.Object.DestroyImmediate(UIManager.Instance.gameObject);

        return base.OnDestroyStage();
    }

    /// <summary>
    /// The order matters here: listeners and containers come first, then the master, camera and AI
    /// manager, then NPCs and net players. UI work is deferred to frames 1, 4 and 6, and each of
    /// those callbacks returns early if the stage has been destroyed by then.
    /// </summary>
    protected override bool OnInitScene()
    {
        base.OnInitScene();

        SingletonBehaviour<AudioSourceManager>.Instance.PlayBGM(levelInfo.BGMName, true);

        if (ActiveGameObject.Instance != null)
        {
            ActiveGameObject.Instance.ActiveObject(levelInfo.sceneActive);
        }

        // Empty parent objects for NPCs and pet stalls. OnResetScene destroys both, which removes
        // whatever is still parented under them.
        GameObject npc = new GameObject("npc");
        mTrNpc = npc.transform;
        mTrNpc.parent = transform;

        GameObject petStall = new GameObject("petStall");
        mTrPetStall = petStall.transform;
        mTrPetStall.parent = transform;

        // Town UI effects are reparented under this child by OnAddUIEffect.
        mTrUIEffect = transform.Find("UIEffect");
        // The recognizers are fetched or added. Removing the handler before adding it keeps
        // exactly one subscription even if OnInitScene runs again on the same object.
        PinchRecognizer pinchRecognizer = base.gameObject.GetComponent<PinchRecognizer>();
        if (pinchRecognizer == null)
        {
            pinchRecognizer = base.gameObject.AddComponent<PinchRecognizer>();
        }
        pinchRecognizer.UseSendMessage = false;
        pinchRecognizer.OnGesture -= OnPinch;
        pinchRecognizer.OnGesture += OnPinch;

        DragRecognizer dragRecognizer = base.gameObject.GetComponent<DragRecognizer>();
        if (dragRecognizer == null)
        {
            dragRecognizer = base.gameObject.AddComponent<DragRecognizer>();
        }
        dragRecognizer.UseSendMessage = false;
        dragRecognizer.OnGesture -= OnDrag;
        dragRecognizer.OnGesture += OnDrag;

        // Every subscription below has a matching removal in OnResetScene, so a new event added
        // here needs its own removal there.
        MsgManager.Instance.loginSuccess += OnLoginSuccess;
        NetPlayerManager.Instance.actionNetPlayerChange += OnNetPlayerChange;
        NpcManager.Instance.actionNpcChange += OnNpcChange;
        UIEffectPool.Instance.actionAddUI += OnAddUIEffect;
        TownNoticeManager.Instance.actionBagItemAdd += OnBagItemAdd;
        TownNoticeManager.Instance.actionQuickUse += OnQuickUse;
        HangUpManager.Instance.actonOffLineHangResult += OnOffLineHangResult;
        PKManager.Instance.actionPKChallenge += OnPKChallenge;
        TownNoticeManager.Instance.actionTownNoticeUpdate += OnTownNoticeUpdate;
        ChatManager.Instance.actionChatInfoChange += OnChatInfoChange;
        LiveManager.Instance.actionLiveSkillNpc += OnactionLiveSkillNpc;
        HandBookManager.Instance.actionDetectorItemTimeUpdate += OnDetectorItemTimeUpdate;
        UIManager.Instance.actionRecoveryEvent += OnRecoveryEvent;
        TransitionEffect.actionTransitionEffect += OnTransitionEffect;
        MainGame.Instance.actionNetBusy += OnNetBusy;
        MainGame.Instance.actionStartConnectPkServer += OnStartConnectPkServer;
        TownNoticeManager.Instance.actionCommentShow += OnCommentShow;
        TownNoticeManager.Instance.actionNpcTalkNext += OnNpcTalkNext;
        Utils.GetOrAddComponent<BilldBoardCtrl>(base.gameObject);

        // The record comes from OnDestroyStage (leaving for combat) or from OnResetScene, and may
        // be null on a first entry.
        TownStageRecordArgs record = PopRecord<TownStageRecordArgs>();
        mMaster = MasterBehaviour.NewMasterBehaviour(transform, MyTeamInfo.Instance.position);
        FollowCamera followCamera = FollowCamera.Instance;
        // The town camera renders every layer except the preview and UI layers, and follows the
        // newly created master.
        followCamera.camera.cullingMask = ~(LayerManager.previewLayerMask | LayerManager.uiLayerMask);
        followCamera.SetTarget(mMaster.transform);
        // The AI manager must exist before the InitNetPlayer coroutine runs, because
        // CreateNetPlayer asks it for starting AI info.
        mAiManager = new TownAiManager(levelInfo);
        InitNpc();
        StartCoroutine(InitNetPlayer());

        // The pet loader is polled by PetAsyncUpdate, which only starts on frame 6.
        mPetAsyncLoaderCtrl = new PetAsyncLoaderCtrl(mTrPetStall);
        mPetAsyncLoaderCtrl.Init();

        OnRefreshHangUpState();
        OnOffLineHangAward();
        PKManager.Instance.OnPKRefresh();

        GameUtils.GoFrameCountAction(1, () =>
        {
            // Unity's overloaded equality makes a destroyed stage compare equal to null, so the
            // deferred callback exits instead of touching a dead object.
            if (this == null)
            {
                return;
            }

            // Runs only while the firstgame setting is false. It opens story talk 51 and writes
            // the updated setting back, so the talk is not shown again.
            if (!GameSetting.GetGameSetting(GameSettingType.firstgame))
            {
                StoryTalkInfo startInfo = StoryTalkInfo.NewTaskTalkInfo(null, 51, true, null);

                UIManager.Instance.OpenWindowByParam<NpcTalkWindow>(startInfo, true);
                MyTeamInfo.Instance.SetTeamAttribute(TeamAttribute.gamesetting,
                    GameSetting.SetGameSetting(GameSettingType.firstgame, true));
            }
        });

        // A stored distance of 0 is skipped, so the camera keeps its default distance.
        if (record != null && record.targetDistance > float.Epsilon)
        {
            FollowCamera.Instance.SetTargetDistance(record.targetDistance);
        }

        LevelInfo mapLevelInfo = MainGame.Instance.GetCurLevelInfo();
        if (mapLevelInfo != null)
        {
            // Easy and hard copy maps override any restored distance with int.MaxValue, because
            // this check runs after the restore.
            if (mapLevelInfo.copyMapType == CopyMapType.easy ||
                mapLevelInfo.copyMapType == CopyMapType.hard)
            {
                //5.7调整初始拉远的镜头
                FollowCamera.Instance.SetTargetDistance(int.MaxValue);
            }
        }

        int _sealeid = MyTeamInfo.Instance.sealeLevelNum;
        sealedGroundsData _mapdata = LoaderManager.Instance.GetConfigData<sealedGroundsData>(_sealeid);
        // Applies when the config's auto flag is not 1 in a sealed area that is ready for combat.
        // It shows notice 342 and clears canCauseNextLevel, so the next sealed level does not
        // advance by itself.
        if (LevelManager.Instance.IsSealedArea() && _mapdata.auto != 1 &&
            TaskManager.Instance.canCauseNextLevel && LevelManager.Instance.nowSealeAreaStage == LevelManager.SealeAreaStage.readycombat)
        {
            // 不自动推进阵封
            GameNotice.ShowNotice(342, null, null, null);
            TaskManager.Instance.SetCauseNextLevel(false);
        }

        GameUtils.GoFrameCountAction(4, () =>
        {
            if (this == null)
            {
                return;
            }
            // Frame 4 rebuilds the UI node recorded under "_TownUI" before the proclamation window
            // can open on top of it.
            UIManager.Instance.RecoveryLastNode("_TownUI");
            OpenGameProclamation();
        });

        GameUtils.GoFrameCountAction(6, () =>
        {
            if (this == null)
            {
                return;
            }

            OnShowAddItem();
            OnShowAddDropItem();

            // A pending finder path resumes only when no task is driving the player. A finder that
            // came from the world map reopens the city map first.
            bool isCausing = TaskManager.Instance.UpdateCauseTask();
            if (!isCausing && LevelManager.Instance.nowFinderInfo != null)
            {
                if (LevelManager.Instance.nowFinderInfo.finderFrom == FinderInfo.FinderFrom.worldMap)
                {
                    GameUtils.OpenCurrentCityMap();
                }

                LevelManager.Instance.nowFinderInfo.StartFindPath();
            }

            RefreshDetectorItemTime();
            GoEventCtrl.Instance.Go();
            TownNoticeManager.Instance.ShowTownNotice(false);

            StartCoroutine(PetAsyncUpdate());

            // Set last, so Update's notice pumping waits until the frame-6 setup is done.
            mbEnter = true;
        });

        return true;
    }

    protected override bool OnResetScene()
    {
        // Mirrors OnInitScene. It stops the audio, clears mbEnter so Update stops pumping notices,
        // removes every listener, recycles all behaviours and destroys the containers.
        base.OnResetScene();

        SingletonBehaviour<AudioSourceManager>.Instance.TurnOff();

        mbEnter = false;

        MsgManager.Instance.loginSuccess -= OnLoginSuccess;
        NetPlayerManager.Instance.actionNetPlayerChange -= OnNetPlayerChange;
        NpcManager.Instance.actionNpcChange -= OnNpcChange;
        UIEffectPool.Instance.actionAddUI -= OnAddUIEffect;
        TownNoticeManager.Instance.actionBagItemAdd -= OnBagItemAdd;
        TownNoticeManager.Instance.actionQuickUse -= OnQuickUse;
        HangUpManager.Instance.actonOffLineHangResult -= OnOffLineHangResult;
        PKManager.Instance.actionPKChallenge -= OnPKChallenge;
        TownNoticeManager.Instance.actionTownNoticeUpdate -= OnTownNoticeUpdate;
        ChatManager.Instance.actionChatInfoChange -= OnChatInfoChange;
        LiveManager.Instance.actionLiveSkillNpc -= OnactionLiveSkillNpc;
        HandBookManager.Instance.actionDetectorItemTimeUpdate -= OnDetectorItemTimeUpdate;
        UIManager.Instance.actionRecoveryEvent -= OnRecoveryEvent;
        TransitionEffect.actionTransitionEffect -= OnTransitionEffect;
        MainGame.Instance.actionNetBusy -= OnNetBusy;
        MainGame.Instance.actionStartConnectPkServer -= OnStartConnectPkServer;
        TownNoticeManager.Instance.actionCommentShow -= OnCommentShow;
        TownNoticeManager.Instance.actionNpcTalkNext -= OnNpcTalkNext;

        CancelInvoke("InitNetPlayer");

        // Each spawned behaviour is recycled before the dictionaries are cleared, so no entry is
        // lost without Recycle being called.
        foreach (NpcBehaviour bhv in mDicNpcBehaviour.Values)
        {
            bhv.Recycle();
        }

        mDicNpcBehaviour.Clear();

        foreach (NetPlayerBehaviour bhv in mDicNetPlayerBehaviour.Values)
        {
            bhv.Recycle();
        }

        mDicNetPlayerBehaviour.Clear();

        if (mPetAsyncLoaderCtrl != null)
        {
            mPetAsyncLoaderCtrl.Clear();
            // Setting the loader to null also ends the PetAsyncUpdate loop at its next check.
            mPetAsyncLoaderCtrl = null;
        }

        if (mMaster != null)
        {
            mMaster.Recycle();
            mMaster = null;
        }

        if (mTrNpc != null)
        {
            GameObject.Destroy(mTrNpc.gameObject);
            mTrNpc = null;
        }

        if (mTrPetStall != null)
        {
            GameObject.Destroy(mTrPetStall.gameObject);
            mTrPetStall = null;
        }

        if (ActiveGameObject.Instance != null)
        {
        }

        // This record carries only the camera distance; its playerPos keeps its default value.
        TownStageRecordArgs stageRecordArgs = new TownStageRecordArgs();

        if (FollowCamera.Instance != null)
        {
            stageRecordArgs.targetDistance = FollowCamera.Instance.GetTargetDistance();
        }

        AddRecord(stageRecordArgs);

        return true;
    }

    protected override bool OnReconnect()
    {
        base.OnReconnect();

        // When ignoreReconnect is set, only the base reconnect runs. Otherwise the town UI is
        // restored, the version is checked, and hasCrTeamReady is reset.
        if (!MainGame.Instance.ignoreReconnect)
        {
            UIManager.Instance.RecoveryLastNode("_TownUI");

            checkVersionId();
            PvpActivityManager.hasCrTeamReady = false;
        }

        return true;
    }

    /// <summary>
    /// Opens the proclamation window only when GameProclamationFristOpen is above 1 and at least
    /// one proclamation exists.
    /// </summary>
    void OpenGameProclamation()
    {
        int ischeck = GameSetting.GameProclamationFristOpen;
        if (ischeck > 1)
        {
            List<GameProclamationInfo> _infoList = GameProclamationInfo.SelectProclamation();

            if (_infoList == null || _infoList.Count == 0)
                return;

            // The stored value must split into at least two numeric fields: [0] a day stamp in
            // GetCurTimeYMDInt's format and [1] an account id. With the same id, the window opens
            // only if today's stamp is larger; for example, stored 100 and today 101 give 1 > 0.
            // With a different id, or no stored value at all, it always opens.
            string opentime = GameSetting.GameProclamationIsOpen;
            if (!string.IsNullOrEmpty(opentime))
            {
                string[] _opentimeparm = opentime.Split(WinUtils.defineUnderLineSplitChar, StringSplitOptions.RemoveEmptyEntries);
                //第二次登陆 如果是同一账号
                if (long.Parse(_opentimeparm[1]) == MyTeamInfo.Instance.id)
                {
                    //判断时间是否一致
                    if (GameUtils.GetCurTimeYMDInt() - int.Parse(_opentimeparm[0]) > 0)
                    {
                        UIManager.Instance.OpenWindow<GameProclamationWindow>(false);
                    }

                }
                else
                {
                    //登陆账号改变 自动弹出
                    UIManager.Instance.OpenWindow<GameProclamationWindow>(false);
                }

            }
            else
            {
                UIManager.Instance.OpenWindow<GameProclamationWindow>(false);
            }
        }
    }

    /// <summary>
    /// Asks AssetLoader for the version result. On Error, both notice buttons call this method
    /// again, so the check repeats until another result comes back. A binary or resource update
    /// quits the app, maintenance opens MaintainWindow, and any other result goes on to
    /// showReconnect.
    /// </summary>
    void checkVersionId()
    {
        AssetLoader.Instance.CheckVersionId((result) =>
        {
            if (result == VersionResult.Error)
            {
                GameNotice.ShowNotice(584, (obj) =>
                {
                    checkVersionId();
                }, (obj) =>
                {
                    checkVersionId();
                });
            }
            else if (result == VersionResult.BinaryUpdate || result == VersionResult.ResUpdate)
            {
                GameNotice.ShowNotice(572, (obj) =>
                {
                    Application.Quit();
                }, (obj) =>
                {
                    Application.Quit();
                });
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
    /// Handles a reconnect, either after a pending kick code or through the general notice 998.
    /// Confirming that notice runs actionReconnect and cancelling it returns to LoginStage.
    /// </summary>
    void showReconnect()
    {
        Action<object> actionReconnect = (obj) =>
        {
            // The counter is declared inside the lambda, so each run of actionReconnect starts
            // from 0. The failure callbacks inside share it across retries of that same silent
            // connect.
            int reconnectCount = 0;

            UIManager.Instance.OpenWindow<WaitForLoadingWindow>(false);

            this.StartSilentConnect<EnterGameConnect>((type) =>
            {
                if (type == SilentConnectType.EnterGameSucceed)
                {
                    // On success, every window closes, the UI root is destroyed, the follow camera
                    // is turned back on, and a 1 s transition plays.
                    UIManager.Instance.CloseAllWnd();
                    UnityEngine.Object.DestroyImmediate(UIManager.Instance.gameObject);

                    if (FollowCamera.Instance != null)
                    {
                        FollowCamera.Instance.followCamera.enabled = true;
                    }

                    TransitionEffect.StartTransition(1f, null);
                    reconnectCount = 0;
                }
                else
                {
                    if (GameNotice.kickoutCode == 591)
                    {
                        // Kick code 591 lets the player retry with the same silent connect or
                        // return to login. The code is reset to -1 so that later failures fall
                        // through to the general branch.
                        GameNotice.ShowNotice(GameNotice.kickoutCode, (o) => { silentConnect.Reset(); }, (o) =>
                        {
                            MainGame.Instance.ChangeStage<LoginStage>(null);
                        }).depth = 2000;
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
                            // Each confirm of notice 998 counts as one retry. Failures one and two
                            // reset silentConnect; on the third confirm, reconnectCount reaches 3,
                            // the waiting window closes and the game goes to LoginStage.
                            reconnectCount++;

                            if (reconnectCount >= 3)
                            {
                                UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
                                MainGame.Instance.ChangeStage<LoginStage>(null);
                            }
                            else
                            {
                                silentConnect.Reset();
                            }
                        }, (o) =>
                        {
                            UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
                            MainGame.Instance.ChangeStage<LoginStage>(null);
                        }).depth = 200;
                    }
                }
            });
        };

        // A pending kick code (any value above -1) takes priority. Its parameters come from
        // kickoutParam, or an empty array if there are none. The code is cleared at the end of
        // this branch.
        if (GameNotice.kickoutCode > -1)
        {
            object[] _objparam;
            if (string.IsNullOrEmpty(GameNotice.kickoutParam))
            {
                _objparam = new object[0];
            }
            else
            {
                _objparam = GameUtils.GetServerParamList(GameNotice.kickoutParam).ToArray();
            }

            if (GameNotice.kickoutCode == 591)
            {
                // Only code 591 offers a reconnect; the other codes send both buttons to
                // LoginStage.
                GameNotice.ShowNotice(GameNotice.kickoutCode, (o) => { actionReconnect(null); }, (o)
                    =>
                {
                    MainGame.Instance.ChangeStage<LoginStage>(null);
                }, null, _objparam).depth = 2000;
            }
            else if (GameNotice.kickoutCode == 999999991)
            {
                //维护提示
                UIManager.Instance.OpenWindow<MaintainWindow>(false);
            }
            else
            {
                GameNotice.ShowNotice(GameNotice.kickoutCode, (o)
                    =>
                {
                    MainGame.Instance.ChangeStage<LoginStage>(null);
                }, (o)
                    =>
                {
                    MainGame.Instance.ChangeStage<LoginStage>(null);
                }, null, _objparam).depth = 2000;
            }

            GameNotice.kickoutCode = -1;
        }
        else
        {
            MyWindow window = GameNotice.ShowNotice(998, actionReconnect, (obj) =>
            {
                UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
                MainGame.Instance.ChangeStage<LoginStage>(null);
            });
            window.depth = 2000;
        }
    }

    /// <summary>
    /// Gathers model paths, animation keys and particle ids, then loads them all while sharing one
    /// completion counter. With 3 paths, 4 animations and 5 particles, total is 12: every callback
    /// adds 1/12 to progress, and the twelfth callback fires _complete. When nothing is queued,
    /// progress 1 and completion are reported right away.
    /// </summary>
    protected override void PreLoading(Action<float> _progress, Action _complete)
    {
        List<NpcInfo> npcInfos = NpcManager.Instance.GetNearbyNpcList();
        List<string> pathList = new List<string>();
        List<string> actionList = new List<string>();
        List<int> patrilce = new List<int>();

        // Players at level 30 or below also preload these five particle effects.
        if (MyTeamInfo.Instance.level <= 30)
        {
            patrilce.Add(1002);
            patrilce.Add(509);
            patrilce.Add(1009);
            patrilce.Add(511);
            patrilce.Add(1008);
        }

        PartnerInfo masterInfo = MyTeamInfo.Instance.masterPartner;
        if (masterInfo != null)
        {
            pathList.Add(masterInfo.modelPath);
            if (masterInfo.hasWeapon)
            {
                pathList.AddRange(masterInfo.weaponNames);
            }

            if (masterInfo.hasHeadWear)
            {
                pathList.AddRange(masterInfo.headWearNames);
            }

            // Master animations use the model path as their prefab path. NPC animations below use
            // modelData.aniPath instead.
            actionList.Add(GameUtils.GetAnimationPath(masterInfo.modelPath, masterInfo.standAniName));
            actionList.Add(GameUtils.GetAnimationPath(masterInfo.modelPath, masterInfo.walkAniName));

            if (MyTeamInfo.Instance.mountID != 0)
            {
                string mountPath = GameUtils.GetMountPath(MyTeamInfo.Instance.mountID);
                if (!string.IsNullOrEmpty(mountPath))
                {
                    pathList.Add(mountPath);
                }

                actionList.Add(GameUtils.GetAnimationPath(masterInfo.modelPath, masterInfo.mountStandAniName));
                actionList.Add(GameUtils.GetAnimationPath(masterInfo.modelPath, masterInfo.mountRunAniName));
            }
        }

        // NPCs with no model data are skipped. A model path is queued only if it is not already
        // pooled or listed, and a stand animation only if the NPC has it and it is not listed yet.
        for (int i = 0; i < npcInfos.Count; i++)
        {
            if (npcInfos[i].modelData == null)
            {
                continue;
            }

            string prefabPath = npcInfos[i].modelData.modelPath;
            if (!GameObjectPool.Instance.HasPoolObject(prefabPath) && !pathList.Contains(prefabPath))
            {
                pathList.Add(prefabPath);
            }

            if (npcInfos[i].HasAnimation(npcInfos[i].standAniName))
            {
                string action = GameUtils.GetAnimationPath(npcInfos[i].modelData.aniPath, npcInfos[i].standAniName);
                if (!actionList.Contains(action))
                {
                    actionList.Add(action);
                }
            }
        }

        int total = pathList.Count + actionList.Count + patrilce.Count;
        if (total == 0)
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

        int curCount = 0;
        for (int i = 0; i < pathList.Count; i++)
        {
            // The same counter is shared by all three loader kinds, so completion fires once,
            // whichever load finishes last.
            GameObjectPool.Instance.PreLoadObj(pathList[i], (path) =>
            {
                curCount++;
                _progress((float)curCount / total);

                if (curCount == total)
                {
                    _complete();
                }
            });
        }

        for (int i = 0; i < actionList.Count; i++)
        {
            // Each key is split at '_' and only pieces 0 and 1 are read, as prefab path and
            // animation name.
            string[] splList = actionList[i].Split(new char[] { '_' });
            string prefabPath = splList[0];
            string aniName = splList[1];
            AnimationClipLoader.Instance.LoadAnimationClip(prefabPath, aniName, (path, clip) =>
            {
                curCount++;
                _progress((float)curCount / total);

                if (curCount == total)
                {
                    _complete();
                }
            });
        }

        for (int i = 0; i < patrilce.Count; i++)
        {
            ParticleCtrlPool.Instance.InitParticleCtrl(patrilce[i], (a) =>
            {
                curCount++;
                _progress((float)curCount / total);
                if (curCount == total)
                {
                    _complete();
                }
            });
        }
    }

    protected override void LoadSceneFinish()
    {
        // Creates the main town window and the small chat window after the scene has loaded.
        UIManager.Instance.InitWindow<TownWindow>();  //初始化界面
        UIManager.Instance.InitWindow<ChatSmallWindow>();
    }

    /// <summary>
    /// Keeps the latest live-skill and NPC pair for the progress-bar click path in TriggleClick.
    /// </summary>
    private void OnactionLiveSkillNpc(LiveSkillInfo _lsinfo, NpcInfo _npcinfo)
    {
        mLsInfo = _lsinfo;
        mNpcInfo = _npcinfo;
    }
    private void OnDetectorItemTimeUpdate(long _t)
    {
        RefreshDetectorItemTime();
    }
    /// <summary>
    /// Called on frame 6 and on every HandBook detector update. The window opens only while time is
    /// left.
    /// </summary>
    private void RefreshDetectorItemTime()
    {
        int _time = HandBookManager.Instance.GetLeftDetectorItemTime();
        if (_time > 0)
        {
            UIManager.Instance.OpenWindow<DetectorItemTimeWindow>(false);
        }
    }

    /// <summary>
    /// Returns bit flags: 1 when the UI was hit, 2 when a progress bar is running, 4 for a ground
    /// move, 8 for an NPC or hang-up action, 16 for a pet stall and 32 for a net player, or 0 when
    /// nothing was handled. Clicking an NPC and a pet stall together, for example, returns 8|16 =
    /// 24.
    /// </summary>
    protected int TriggleClick()
    {
        int isClickObj = 0;
        if (UICamera.Raycast(Input.mousePosition))
        {
            return 1;
        }

        if (Camera.main == null)
        {
            return 0;
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // The ray is cast up to 100 units and tests only the background and player layers.
        RaycastHit[] hitArray = Physics.RaycastAll(ray, 100, LayerManager.backgroundLayerMask | LayerManager.playerLayerMask);
        if (hitArray == null)
        {
            return 0;
        }

        List<BaseBehaviour> npcList = new List<BaseBehaviour>();
        NetPlayerBehaviour nbhv = null;
        PetStallBehaviour psbhv = null;
        MasterBehaviour mbhv = null;

        Vector3 pos = Vector3.zero;
        // Player-layer hits resolve to a BaseBehaviour on the parents. All NPCs are gathered, the
        // first net player and the first pet stall in the array are kept, and the master is
        // overwritten by each later hit. For other layers, the first hit point is kept, with
        // Vector3.zero meaning "no point yet".
        foreach (RaycastHit hit in hitArray)
        {
            if (hit.transform.gameObject.layer == LayerManager.playerLayer)
            {
                BaseBehaviour bhv = hit.transform.GetParentComponent<BaseBehaviour>();
                if (bhv != null)
                {
                    if (bhv is NpcBehaviour)
                    {
                        npcList.Add(bhv);
                    }
                    else if (bhv is NetPlayerBehaviour)
                    {
                        if (nbhv == null)
                        {
                            nbhv = bhv as NetPlayerBehaviour;
                        }
                    }
                    else if (bhv is PetStallBehaviour)
                    {
                        if (psbhv == null)
                        {
                            psbhv = bhv as PetStallBehaviour;
                        }
                    }
                    else if (bhv is MasterBehaviour)
                    {
                        mbhv = bhv as MasterBehaviour;
                    }
                }
            }
            else
            {
                if (pos == Vector3.zero)
                {
                    pos = hit.point;
                }
            }
        }

        // While the player cannot move freely, only a net-player click does anything (flag 32).
        // Any other click shows notice 92 and returns 0.
        if (!MyTeamInfo.Instance.isMoveBySelf)
        {
            if (nbhv != null)
            {
                OnHandleNetPlayer(nbhv);
                ShowSelectTargetParticle(nbhv.trans);
                isClickObj |= 32;
                return isClickObj;
            }

            // 锁住状态提示
            GameNotice.ShowNotice(92);
            return 0;
        }

        MasterBehaviour.Instance.EndRandomWalk();
        // A running progress bar swallows the click and returns 2. Type 1 reopens the live-skill
        // window with the stored pair.
        if (MyTeamInfo.Instance.isProgress)
        {
            if (MyTeamInfo.Instance.progressBarType == 1)
            {
                //如果点击的是集市上有生活技能的NPC
                UIManager.Instance.OpenWindowByParamList<LiveSkillWindow>(new List<object> { mLsInfo, mNpcInfo }, false);
            }
            return 2;
        }

        if (MyTeamInfo.Instance.isHangUp)
        {
            // During hang-up, clicking anything other than the master alone resumes hang-up.
            // Clicking only the master asks, through notice 503, whether to send
            // SendHangBeginReq(0, false) and close HangUpWindow.
            if (mbhv == null || npcList.Count > 0)
            {
                HangUpManager.Instance.SetHangUpActiveTrue();
            }
            else
            {
                GameNotice.ShowNotice(503, (a) =>
                {
                    MsgManager.Instance.SendHangBeginReq(0, false);
                    UIManager.Instance.CloseWindow<HangUpWindow>(false);
                }, null);
            }

            return 8;
        }

        if (npcList.Count > 0)
        {
            if (MyTeamInfo.Instance.isHangUp)
            {
                if (mbhv == null)
                {
                    HangUpManager.Instance.SetHangUpActiveTrue();
                }
                else
                {
                    GameNotice.ShowNotice(503, (a) =>
                    {
                        MsgManager.Instance.SendHangBeginReq(0, false);
                        UIManager.Instance.CloseWindow<HangUpWindow>(false);
                    }, null);
                }
            }
            else if (npcList.Count == 1)
            {
                MasterBehaviour.Instance.SetTargetBehaiour(npcList[0] as NpcBehaviour);
            }
            else
            {
                UIManager.Instance.OpenWindowByParam<TargetSelectWindow>(npcList, false);
            }

            isClickObj |= 8;
        }

        // A pet stall takes priority over a net player, and either one takes priority over a
        // ground move. The ground is used only when no NPC was hit.
        if (psbhv != null)
        {
            psbhv.OnClickStallTitle();
            ShowSelectTargetParticle(psbhv.trans);
            isClickObj |= 16;
        }
        else if (nbhv != null)
        {
            OnHandleNetPlayer(nbhv);
            ShowSelectTargetParticle(nbhv.trans);
            isClickObj |= 32;
        }
        else if ((isClickObj & 8) == 0)
        {
            if (pos != Vector3.zero)
            {
                LevelManager.Instance.CancelFinder();
                TaskManager.Instance.SetCauseAnLei(false);
                TaskManager.Instance.SetCauseNextLevel(false);
                // The clicked point is snapped to the nav mesh, and the player moves only if the
                // snap lands within 0.75 units. A click 1 unit off the mesh does not move the
                // player but still returns 4 after clearing the finder and auto-task flags.
                Vector3 moveTargetPos = Utils.GetPositionOnNavMesh(pos);
                if (Vector3.Distance(moveTargetPos, pos) < 0.75f)
                {
                    MyTeamInfo.Instance.position = moveTargetPos;
                    ParticleCtrlPool.Instance.ShowEffect(147, moveTargetPos);
                    HideSelectTargetParticle();
                }

                return 4;
            }
            else
            {
                // Clicking empty space removes the selection marker and returns 0.
                HideSelectTargetParticle();
                return 0;
            }
        }

        return isClickObj;
    }

    /// <summary>
    /// The setter notifies actionPressDragChange only when the value flips, so assigning the same
    /// value again raises nothing.
    /// </summary>
    protected bool isPressDrag
    {
        get { return mbIsPressDrag; }
        set
        {
            if (mbIsPressDrag != value)
            {
                mbIsPressDrag = value;
                if (actionPressDragChange != null)
                {
                    actionPressDragChange(mbIsPressDrag);
                }
            }
        }
    }

    protected override void OnRunUpdate()
    {
        // A new click is handled only outside press-drag. If the UI was not hit (bit 1 clear), the
        // flags go to FireFreeClik and the long-press timer starts.
        if (Input.GetMouseButtonDown(0))
        {
            if (!isPressDrag)
            {
                int couldNewChatMsg = TriggleClick();
                // 没有点击到GUI界面
                if ((couldNewChatMsg & 1) == 0)
                {
                    TownNoticeManager.Instance.FireFreeClik(couldNewChatMsg, Input.mousePosition);
                    mCurPressTime = Time.realtimeSinceStartup;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isPressDrag = false;
            mCurPressTime = 0f;
        }

        // A press that began at 10.0 s turns into press-drag after 11.0 s, unless the pointer is
        // over the UI by then; in that case the timer is cancelled instead.
        if (mCurPressTime > float.Epsilon && Time.realtimeSinceStartup > mCurPressTime + longPressTime)
        {
            if (UICamera.Raycast(Input.mousePosition))
            {
                mCurPressTime = 0f;
            }
            else
            {
                isPressDrag = true;
            }
        }

        // While press-dragging, on frames GameFunCallFrame accepts and with free movement, the
        // player follows the pointer. The target is snapped to the nav mesh under the same
        // 0.75-unit rule as a click.
        if (isPressDrag && MainGame.Instance.GameFunCallFrame() && MyTeamInfo.Instance.isMoveBySelf && Camera.main != null)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100, LayerManager.backgroundLayerMask))
            {
                Vector3 moveTargetPos = Utils.GetPositionOnNavMesh(hit.point);
                if (Vector3.Distance(moveTargetPos, hit.point) < 0.75f)
                {
                    MyTeamInfo.Instance.position = moveTargetPos;
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.G))
        {
            // The index is increased before the shift, so the first press sets bit 1 (value 2). A
            // long shift uses only the low 6 bits of its count, so the 64th press sets bit 0.
            mTempFlag++;
            FuncManager.Instance.guideFunFlag |= (1L << mTempFlag);
        }

        if (Input.GetKeyDown(KeyCode.J))
        {
            GuideManager.Instance.OnGMFinshGuide();
        }
    }

    /// <summary>
    /// Any previous marker is removed first, so at most one pooled effect 261 follows the chosen
    /// transform.
    /// </summary>
    public void ShowSelectTargetParticle(Transform _tr)
    {
        HideSelectTargetParticle();
        mParticelSelectTarget = ParticleCtrlPool.Instance.ShowEffect(261, _tr);
    }
    private void HideSelectTargetParticle()
    {
        // The marker goes back to the pool under the same id it was created with.
        if (mParticelSelectTarget != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(261, mParticelSelectTarget);
            mParticelSelectTarget = null;
        }
    }

    private void InitNpc()
    {
        // Spawns one behaviour per NPC in the manager's list; a null list spawns none.
        List<NpcInfo> npcList = NpcManager.Instance.GetNpcList();
        if (npcList != null)
        {
            foreach (NpcInfo info in npcList)
            {
                CreateNpc(info);
            }
        }
    }

    /// <summary>
    /// After 0.1 s, spawns net players one per frame: teammates first when the local player is in a
    /// team, then everyone else for whom HasTeam is true. A spawned entry is removed from the list,
    /// so i advances only on a skip. For example, [A teammate, B, C teammate] leaves [B] after the
    /// first loop. The loops stop if the stage is destroyed.
    /// </summary>
    IEnumerator InitNetPlayer()
    {
        yield return new WaitForSeconds(0.1f);

        List<TeamInfo> list = NetPlayerManager.Instance.GetNetPlayerList();
        if (MyTeamInfo.Instance.hasTeam && MyTeamInfo.Instance.teamState == TeamStateType.inteam)
        {
            for (int i = 0; i < list.Count && this != null;)
            {
                if (NetPlayerManager.Instance.HasTeam(list[i].id)
                    && list[i].teamid == MyTeamInfo.Instance.teamid)
                {
                    CreateNetPlayer(list[i]);
                    list.RemoveAt(i);
                    yield return null;
                }
                else
                {
                    i++;
                }
            }
        }

        for (int i = 0; i < list.Count && this != null;)
        {
            if (NetPlayerManager.Instance.HasTeam(list[i].id))
            {
                CreateNetPlayer(list[i]);
                list.RemoveAt(i);
                yield return null;
            }
            else
            {
                i++;
            }
        }
    }

    private void OnAddUIEffect(UIeffectType type, GameObject _uigo)
    {
        // Reparents pooled UI effects under the UIEffect child found in OnInitScene.
        Utils.SetTransParent(_uigo, mTrUIEffect);
    }

    private void OnLoginSuccess()
    {
        NetworkManager.EnterGame(null);
    }

    private void OnNetPlayerChange(TeamInfo _team, bool _entery)
    {
        // A player entering is spawned; CreateNetPlayer returns the existing behaviour if one is
        // already mapped. A leaving player is recycled and unmapped, and the first member of its
        // former team then refreshes its team display, which can be the master.
        if (_entery)
        {
            CreateNetPlayer(_team);
        }
        else
        {
            NetPlayerBehaviour bhv;
            if (mDicNetPlayerBehaviour.TryGetValue(_team, out bhv))
            {
                bhv.Recycle();
                mDicNetPlayerBehaviour.Remove(_team);
            }

            //update teamhead
            if (_team.hasTeam)
            {
                List<TeamInfo> teamList = NetPlayerManager.Instance.GetTeamList(_team.teamid);
                if (teamList != null && teamList.Count > 0)
                {
                    PlayerBehaviour plahbhv = FindNetPlayerBehaviour(teamList[0]);
                    if (plahbhv != null)
                    {
                        plahbhv.OnTeamUpdate();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns a net player at most once per key. Starting AI info is drawn only on levels that do
    /// not update positions. A captain of the local team, while the local player has not left that
    /// team, pulls the master to the captain's position.
    /// </summary>
    private NetPlayerBehaviour CreateNetPlayer(TeamInfo _team)
    {
        if (this == null)
        {
            return null;
        }

        NetPlayerBehaviour bhv;
        if (mDicNetPlayerBehaviour.TryGetValue(_team, out bhv))
        {
            return bhv;
        }

        TownAiInfo aiInfo = null;
        if (!levelInfo.isUpdatePos)
        {
            aiInfo = mAiManager.GetInitAiInfo();
        }

        bhv = NetPlayerBehaviour.NewNetPlayerBehaviour(_team, transform, aiInfo);
        mDicNetPlayerBehaviour.Add(_team, bhv);
        if (_team.hasTeam)
        {
            bhv.OnTeamUpdate();

            //auto jump to the team if the player is the captain of the team
            if (_team.isTeamHead && _team.teamid == MyTeamInfo.Instance.teamid && !MyTeamInfo.Instance.isLeaveTeam)
            {
                MasterBehaviour.Instance.SetToTeamHeadPosition();
            }
        }
        return bhv;
    }

    private void OnNpcChange(NpcInfo _info, bool _create)
    {
        // Mirrors OnNetPlayerChange for NPCs; removal recycles the behaviour and unmaps the info.
        if (_create)
        {
            CreateNpc(_info);
        }
        else
        {
            NpcBehaviour bhv;
            if (mDicNpcBehaviour.TryGetValue(_info, out bhv))
            {
                bhv.Recycle();
                mDicNpcBehaviour.Remove(_info);
            }
        }
    }

    private void CreateNpc(NpcInfo _npc)
    {
        // Spawned under the npc container, then placed at the info's stored position and rotation.
        NpcBehaviour bhv = NpcBehaviour.NewNpcBehaviour(_npc, mTrNpc);
        bhv.transform.position = _npc.position;
        bhv.transform.rotation = _npc.rotation;
        mDicNpcBehaviour[_npc] = bhv;
    }

    public NpcBehaviour FindNpcBehaviour(NpcInfo _npc)
    {
        NpcBehaviour bhv;
        if (mDicNpcBehaviour.TryGetValue(_npc, out bhv))
        {
            return bhv;
        }
        return null;
    }

    /// <summary>
    /// Linear scan that returns the first behaviour whose configID matches, or null.
    /// </summary>
    public NpcBehaviour FindNpcBehaviourByNpcID(int _npcid)
    {
        foreach (NpcBehaviour npcB in mDicNpcBehaviour.Values)
        {
            if (npcB.npcInfo.configID == _npcid)
            {
                return npcB;
            }
        }
        return null;
    }

    /// <summary>
    /// Net players are checked first. The local team info itself resolves to the master, which is
    /// not stored in the dictionary.
    /// </summary>
    public PlayerBehaviour FindNetPlayerBehaviour(TeamInfo _teaminfo)
    {
        NetPlayerBehaviour bhv;
        if (mDicNetPlayerBehaviour.TryGetValue(_teaminfo, out bhv))
        {
            return bhv;
        }

        if (_teaminfo == MyTeamInfo.Instance)
        {
            return MasterBehaviour.Instance;
        }

        return null;
    }

    /// <summary>
    /// The local id is matched first, then a linear scan over net players; an unknown id gives
    /// null.
    /// </summary>
    public PlayerBehaviour FindNetPlayerBehaviour(long _id)
    {
        if (MyTeamInfo.Instance.id == _id)
        {
            return MasterBehaviour.Instance;
        }

        foreach (var kv in mDicNetPlayerBehaviour)
        {
            if (kv.Key.id == _id)
            {
                return kv.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Opens the drop window only when TownNoticeManager has bag additions to show.
    /// </summary>
    private void OnBagItemAdd(BagItemAddData _addData)
    {
        if (TownNoticeManager.Instance.hasShowBagAddItem)
        {
            UIManager.Instance.OpenWindow<DropItemWindow>(false);
        }
    }

    /// <summary>
    /// Opens the quick-use window only when TownNoticeManager has a quick-use item.
    /// </summary>
    private void OnQuickUse(QuickNoticeData _qndata)
    {
        if (TownNoticeManager.Instance.hasQuickUseItem)
        {
            UIManager.Instance.OpenWindow<QuickUseItemWindow>(false);
        }
    }

    private void OnRefreshHangUpState()
    {
    }
    private void OnOffLineHangResult(HangResultAck _ack)
    {
        OnOffLineHangAward();
    }

    private void OnPKChallenge(ChallengeAck _msg)
    {
        // Any incoming challenge refreshes PK state through the manager.
        PKManager.Instance.OnPKRefresh();
    }

    private void OnTownNoticeUpdate()
    {
        TownNoticeManager.Instance.ShowTownNotice(false);
    }

    private void OnChatInfoChange(ChatChannel _channel, ChatInfo _info)
    {
        // Voice chat entries are queued for playback only when auto-voice is enabled for their
        // channel.
        if (_info.isTalk)
        {
            if (GameSetting.GetAutoVoiceOpen(_channel))
            {
                GameSpeaker.AddPlayList(_info.info, _info.talkTime);
            }
        }
    }
    void OnOffLineHangAward()
    {
        // Also runs once during OnInitScene, so offline hang-up results that arrived before entry
        // are shown.
        HangUpManager.Instance.ShowHangResult();
    }
    /// <summary>
    /// Frame-6 counterparts of OnQuickUse and OnBagItemAdd, covering items that were queued before
    /// the listeners existed.
    /// </summary>
    void OnShowAddItem()
    {
        if (TownNoticeManager.Instance.hasQuickUseItem)
        {
            UIManager.Instance.OpenWindow<QuickUseItemWindow>(false);
        }
    }
    void OnShowAddDropItem()
    {
        if (TownNoticeManager.Instance.hasShowBagAddItem)
        {
            UIManager.Instance.OpenWindow<DropItemWindow>(false);
        }
    }

    private void OnHandleNetPlayer(NetPlayerBehaviour _netpb)
    {
        LevelInfo curLevel = MainGame.Instance.GetCurLevelInfo();
        // On livedekaron maps, a click on a player outside combat sends a cross challenge for the
        // level's pkLevelId, but only within 3 units; otherwise notice 472 is shown. A target
        // already in combat shows notice 747. Normal maps open the target window instead, and
        // other map types do nothing.
        if (curLevel.serviceMap == ServiceMapType.livedekaron)
        {
            // ### 冠军之战
            // 如果在该队伍战斗中
            if (_netpb.teaminfo.winCombatID > 0)
            {
                GameNotice.ShowNotice(747);
            }
            else if (Vector3.Distance(MasterBehaviour.Instance.position, _netpb.position) <= 3f)
            {
                CrossChallengeReq req = new CrossChallengeReq();
                req.idActor = _netpb.teaminfo.id;
                req.levelid = curLevel.pkLevelId;
                NetworkManager.Instance.SendMsgToServer(req);
            }
            else
            {
                GameNotice.ShowNotice(472);
            }
        }
        // 三界
        else if (curLevel.serviceMap == ServiceMapType.normal)
        {
            UIManager.Instance.OpenWindowByParamList<TownTargetWindow>(new List<object> { _netpb.teaminfo, false }, false);
        }
    }

    void OnPinch(PinchGesture _gesture)
    {
        // The delta is in centimetres, scaled by mZoomSpeed and negated.
        FollowCamera.Instance.UpdateDistance(-mZoomSpeed * _gesture.Delta.Centimeters());
    }

    void OnDrag(DragGesture _gesture)
    {
    }

    protected override void Update()
    {
        // Notices are pumped only after OnInitScene's frame-6 setup has set mbEnter.
        base.Update();

        if (Input.GetKeyDown(KeyCode.F12))
        {
            // F12 clears the whole object pool.
            GameObjectPool.Instance.ClearPool();
        }

        if (mbEnter)
        {
            if (TownNoticeManager.Instance.mAnnounceState)
            {
                TownNoticeManager.Instance.ShowAnnounceNotice();
            }

            if (TownNoticeManager.Instance.mSurvivalState)
            {
                LevelInfo curLevel = MainGame.Instance.GetCurLevelInfo();
                // Survival notices appear only on livedekaron maps and are throttled to more than
                // 0.5 s apart.
                if (curLevel.serviceMap == ServiceMapType.livedekaron
                    && GameTime.time - mSurvivalLastTime > 0.5f)
                {
                    TownNoticeManager.Instance.ShowSurvivalNotice();
                    mSurvivalLastTime = GameTime.time;
                }
            }

            // Award notices are throttled to more than 0.1 s apart: with the last show at 9.95, a
            // frame at 10.0 skips and a frame at 10.06 shows.
            if (GameTime.time - mLastTime > 0.1f)
            {
                TownNoticeManager.Instance.ShowAwardNotice();
                mLastTime = GameTime.time;
            }

            if (TownNoticeManager.Instance.mKindIsClose)
            {
                TownNoticeManager.Instance.ShowFiveRingAcceptList();
            }
        }

        if (Input.GetKeyDown(KeyCode.F8))
        {
            // F8 logs the current main-line task, or "None!" when there is none.
            TaskInfo info = TaskManager.Instance.GetTaskInfoByTaskType(TaskType.main_line);
            if (info != null)
            {
                Debuger.Log("TaskID = " + info.taskID + " name = " + info.taskName, Color.red);
            }
            else
            {
                Debuger.Log("None!", Color.red);
            }
        }

        // F2 opens the partner data page; F3 and F4 open skill learning for the first combat
        // partner and for the master partner.
        if (Input.GetKeyDown(KeyCode.F2))
        {
            UIManager.Instance.OpenWindowByParamList<PartnerWindow>(new List<object>
            { null,PartnerWindow.PartnerPage.data }, false);
        }

        if (Input.GetKeyDown(KeyCode.F3))
        {
            UIManager.Instance.OpenWindowByParamList<SkillWindow>(new List<object>
            { MyTeamInfo.Instance.GetFirstCombatPartner(), SkillPage.learn,null }, false);
        }

        if (Input.GetKeyDown(KeyCode.F4))
        {
            UIManager.Instance.OpenWindowByParamList<SkillWindow>(new List<object>
            { MyTeamInfo.Instance.masterPartner, SkillPage.learn,null }, false);
        }
    }

    IEnumerator PetAsyncUpdate()
    {
        // 解决进入游戏黑屏3秒问题
        yield return new WaitForSeconds(0.2f);
        // Polls the pet loader every 0.2 s until OnResetScene sets it to null; a destroyed stage
        // also ends the coroutine.
        while (mPetAsyncLoaderCtrl != null)
        {
            mPetAsyncLoaderCtrl.OnUpdate();
            yield return new WaitForSeconds(0.2f);
        }
    }

    private void OnRecoveryEvent()
    {
        // Reopens the town window whenever UIManager raises its recovery event.
        UIManager.Instance.OpenWindow<TownWindow>(false);
    }

    private void OnTransitionEffect(float time, Action _onComplete)
    {
        // Runs the transition on the follow camera's own camera component.
        TransitionEffect.SetTransition(FollowCamera.Instance.followCamera, time, _onComplete);
    }

    private void OnNetBusy(bool _busy)
    {
        // Opens or closes the busy window to match the flag.
        if (_busy)
        {
            UIManager.Instance.OpenWindow<NetBusyWindow>(false);
        }
        else
        {
            UIManager.Instance.CloseWindow<NetBusyWindow>(false);
        }
    }

    protected void OnStartConnectPkServer(ServiceMapType _type)
    {
        // Only the cr service type opens the seek window.
        if (_type == ServiceMapType.cr)
        {
            UIManager.Instance.OpenWindow<CrSeekWindow>(false);
        }
    }

    void OnCommentShow()
    {
        UIManager.Instance.OpenWindow<CommentWindow>(false);
    }

    void OnNpcTalkNext(int _storyid, int _step)
    {
        // Opens the talk window only at step 0 with a positive story id; every other step is
        // ignored here.
        if (_step == 0 && _storyid > 0)
        {
            StoryTalkInfo _stinfo = StoryTalkInfo.NewTaskTalkInfo(null, _storyid, true, null);
            UIManager.Instance.OpenWindowByParam<NpcTalkWindow>(_stinfo, true);
        }
    }
}
