/*
 * Runs the locally controlled player character: it reacts to NPC contact, path finding, task and
 * detector events, and drives several countdowns from the per-frame hooks. NewMasterBehaviour
 * builds the object and sets the static Instance. OnRegisterEvent subscribes to manager events and
 * OnUnRegisterrEvent removes the same handlers. The aotoCD countdown, the anLei task timer, the
 * periodic battle check and the progress task timer each keep their own fields, and each advances
 * from a particular update hook. The path-finding indicator and the run and press particles are
 * taken from pools in OnInit or on demand, and are returned in OnRecycle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;



public class MasterBehaviour : PlayerBehaviour
{
    /// <summary>
    /// Static and overwritten by every NewMasterBehaviour call. The award and open-box paths start
    /// progress tasks through this reference rather than through the receiving object.
    /// </summary>
    public static MasterBehaviour Instance;

    /// <summary>
    /// Only aotoCD makes OnUpdate count down and show the countdown text. Switching back to none is
    /// also what cancels a pending automatic task trigger.
    /// </summary>
    protected enum MasterState
    {
        none,
        aotoCD,
    }

    /// <summary>
    /// Changed only through SetMasterState. The timer callback in OnCauseTaskUpdate fires its task
    /// only if this is still aotoCD when it expires.
    /// </summary>
    MasterState mMasterState;

    /// <summary>
    /// Taken from the particle pool with ID 129 in OnInit, and returned with the same ID in
    /// OnRecycle. OnChangeRun shows and hides it.
    /// </summary>
    ParticleCtrl mRunParticleCtrl;

    /// <summary>
    /// The pooled UI object that shows path-finding and countdown text. It is parented under the UI
    /// root, and mAotoFinding is its AotoFinding component.
    /// </summary>
    protected GameObject mGoAotoFinding;
    protected AotoFinding mAotoFinding;

    /// <summary>
    /// Seconds left in the current master state. OnUpdate lowers it by GameTime.fixDeltaTime each
    /// frame while the state is aotoCD.
    /// </summary>
    float mMasterStateTempTime;

    /// <summary>
    /// Set while the 0.5 second delayed hide of the run particle is pending, so stopping repeatedly
    /// starts only one coroutine at a time.
    /// </summary>
    bool mRunParticleFlag;

    /// <summary>
    /// Exists only while TownStage reports a press or drag. While it exists, OnUpdate aims it at
    /// mTargetPosition.
    /// </summary>
    ParticleCtrl mPressParticleCtrl;

    /// <summary>
    /// The last task passed to OnCauseTaskUpdate. OnGuideIsPlayerMoving reads it to decide whether
    /// to cancel path finding.
    /// </summary>
    TaskInfo curCauseTaskInfo;

    /// <summary>
    /// Set by RefreshAnLeiTask and cleared once its timer fires or the task is no longer current.
    /// mAnLeiRandomLeftTime holds the seconds left before the challenge request is sent.
    /// </summary>
    TaskInfo mAnLeiTask;
    float mAnLeiRandomLeftTime;

    /// <summary>
    /// When true, OnUpdateAnleiMonster sends a TriggerBattleCheck each time mAnLeiMinTimeCD, in
    /// seconds, runs out. ReSetAnLei sets both fields.
    /// </summary>
    bool mbUpdateAnLei;
    float mAnLeiMinTimeCD;

    /// <summary>
    /// The running progress task and its remaining seconds. They are counted down only from
    /// OnUpdateStande.
    /// </summary>
    TaskProgressInfo mCurTaskProgressInfo;
    float mTaskProgressTime;

    /// <summary>
    /// Names the node with the team id, parents it, and then adds the component, which makes it the
    /// new Instance. The level's masterRotate is applied as local rotation only when it differs
    /// from identity, so otherwise the rotation from parenting is kept.
    /// </summary>
    public static MasterBehaviour NewMasterBehaviour(Transform _fartrans, Vector3 _pos)
    {
        GameObject node = new GameObject("master" + MyTeamInfo.Instance.id);
        Utils.SetTransParent(node, _fartrans);

        Instance = node.AddComponent<MasterBehaviour>();
        Instance.SetTeamInfo(MyTeamInfo.Instance, _pos);

        if (node != null)
        {
            Quaternion rotation = MainGame.Instance.GetCurLevelInfo().masterRotate;
            if (rotation != Quaternion.identity)
            {
                node.transform.localRotation = rotation;
            }
        }
        
        return Instance;
    }

    /// <summary>
    /// The run particle and the indicator start hidden. A Rigidbody is needed for Unity to report
    /// collisions and trigger contacts for this object, and kinematic with no gravity keeps physics
    /// from moving it.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();

        mRunParticleCtrl = ParticleCtrlPool.Instance.ShowEffect(129, mTrans);
        mRunParticleCtrl.gameObject.SetActive(false);

        mGoAotoFinding = UIEffectPool.Instance.GetEffect(UIeffectType.AotoFinding);
        mAotoFinding = mGoAotoFinding.GetComponent<AotoFinding>();
        mGoAotoFinding.SetActive(false);
        Utils.SetTransParent(mGoAotoFinding, UIManager.Instance.transform);
        mGoAotoFinding.transform.localPosition = new Vector3(0f, 0f, 0f);

        Rigidbody r = gameObject.AddComponent<Rigidbody>();
        r.useGravity = false;
        r.isKinematic = true;
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnUnRegisterrEvent. If one is added without
    /// a removal, a recycled object keeps receiving that event. The TownStage handler is added only
    /// when a TownStage exists.
    /// </summary>
    protected override void OnRegisterEvent()
    {
        base.OnRegisterEvent();

        LevelManager.Instance.actionSealedToBox += OnSealedToBox;

        LevelManager.Instance.actionStartFinder += OnStartFinder;
        LevelManager.Instance.actionCancelFinder += OnCancelFinder;
        LevelManager.Instance.actionCancelAotoFinder += OnCancelAotoFinder;
        LevelManager.Instance.actionFinishFinder += OnFinishFinder;

        TaskManager.Instance.actionCauseTaskUpdate += OnCauseTaskUpdate;
        TaskManager.Instance.actionTaskTypeAttriUpdate += OnTaskTypeAttriUpdate;

        HandBookManager.Instance.actionDetectorItemTimeUpdate += OnDetectorItemTimeUpdate;

        MyTeamInfo.Instance.masterPartner.actionUpdateAttribute += OnUpdateAttribute;
        MyTeamInfo.Instance.masterPartner.actionLiveSkillType += OnLiveSkillType;

        MainGame.Instance.actionStartConnectPkServer += OnStartConnectPkServer;
        MainGame.Instance.actionConnectPkServerResult += OnConnectPkServerResult;

        GuideManager.Instance.actionGuideIsPlayerMoving += OnGuideIsPlayerMoving;

        TownNoticeManager.Instance.actionFreeClick += OnFreeClick;

        LiveDekaronManager.Instance.actionStartOpenBox += OnStartOpenBox;
        if (TownStage.Instance != null)
        {
            TownStage.Instance.actionPressDragChange += OnPressDragChange;
        }
    }

    /// <summary>
    /// Mirrors OnRegisterEvent. Here masterPartner is null-checked before removing its handlers,
    /// and TownStage is checked again.
    /// </summary>
    protected override void OnUnRegisterrEvent()
    {
        base.OnUnRegisterrEvent();

        LevelManager.Instance.actionSealedToBox -= OnSealedToBox;

        LevelManager.Instance.actionStartFinder -= OnStartFinder;
        LevelManager.Instance.actionCancelFinder -= OnCancelFinder;
        LevelManager.Instance.actionCancelAotoFinder -= OnCancelAotoFinder;
        LevelManager.Instance.actionFinishFinder -= OnFinishFinder;

        TaskManager.Instance.actionCauseTaskUpdate -= OnCauseTaskUpdate;

        TaskManager.Instance.actionTaskTypeAttriUpdate -= OnTaskTypeAttriUpdate;

        HandBookManager.Instance.actionDetectorItemTimeUpdate -= OnDetectorItemTimeUpdate;

        if (MyTeamInfo.Instance.masterPartner != null)
        {
            MyTeamInfo.Instance.masterPartner.actionUpdateAttribute -= OnUpdateAttribute;
            MyTeamInfo.Instance.masterPartner.actionLiveSkillType -= OnLiveSkillType;
        }

        MainGame.Instance.actionStartConnectPkServer -= OnStartConnectPkServer;
        MainGame.Instance.actionConnectPkServerResult -= OnConnectPkServerResult;

        GuideManager.Instance.actionGuideIsPlayerMoving -= OnGuideIsPlayerMoving;

        TownNoticeManager.Instance.actionFreeClick -= OnFreeClick;

        LiveDekaronManager.Instance.actionStartOpenBox -= OnStartOpenBox;

        if (TownStage.Instance != null)
        {
            TownStage.Instance.actionPressDragChange -= OnPressDragChange;
        }
    }

    /// <summary>
    /// Any open progress bar is closed before the base recycle runs. Each pooled object goes back
    /// with the same ID or type it was taken with, and its field is nulled so a later recycle does
    /// not return it twice.
    /// </summary>
    protected override void OnRecycle()
    {
        if (mTeamInfo.progressBarType > 0)
        {
            mTeamInfo.OverProgressBar();
        }

        base.OnRecycle();

        if (mRunParticleCtrl != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(129, mRunParticleCtrl);
            mRunParticleCtrl = null;
        }

        if (mGoAotoFinding != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.AotoFinding, mGoAotoFinding);
            mGoAotoFinding = null;
        }

        if (mPressParticleCtrl != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(1031, mPressParticleCtrl);
            mPressParticleCtrl = null;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Seeds the anLei timer from TaskManager's current anLei task, if there is one, and sets up
    /// the periodic battle check for the current level.
    /// </summary>
    protected override void OnFinishInit()
    {
        base.OnFinishInit();

        RefreshAnLeiTask(TaskManager.Instance.GetTaskInfoByCombatState(TaskCombatState.anLei));
        ReSetAnLei(false);
    }

    public override Color nameColor { get { return Color.green; } }
    /// <summary>
    /// Runs only once the name object exists. It also refreshes the head UI so the layout follows
    /// the new text.
    /// </summary>
    public override void UpdateName()
    {
        if (mGoName != null)
        {
            Utils.SetActive(mLabName, true);
            mLabName.text = mTeamInfo.name;
            mLabName.color = nameColor;
            UpdateHeadUI();
        }
    }

    /// <summary>
    /// Progress tasks count down only from this hook. OnUpdateRun does not advance them.
    /// </summary>
    protected override void OnUpdateStande()
    {
        base.OnUpdateStande();
        OnUpdateProgressTask();
    }

    /// <summary>
    /// While running, the active finder receives the current position, and both anLei timers
    /// advance. Neither anLei timer is advanced from the standing hook.
    /// </summary>
    protected override void OnUpdateRun()
    {
        base.OnUpdateRun();

        if (LevelManager.Instance.nowFinderInfo != null)
        {
            LevelManager.Instance.nowFinderInfo.UpdatePos(position);
        }

        OnUpdateAnleiMonster();
        OnUpdateAnLeiTask();
    }

    protected void SetMasterState(MasterState _mstate, float _time)
    {
        mMasterState = _mstate;
        mMasterStateTempTime = _time;
    }

    /// <summary>
    /// During aotoCD the countdown text shows the whole seconds left plus one. For example, 2.3
    /// seconds shows 3 and 0.4 shows 1. Once the time is at or below zero the indicator is hidden,
    /// but the state stays aotoCD until something else changes it. The press particle is not turned
    /// when the target is Vector3.zero.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (mMasterState == MasterState.aotoCD)
        {
            mMasterStateTempTime -= GameTime.fixDeltaTime;
            if (mMasterStateTempTime <= 0f)
            {
                if (mGoAotoFinding != null)
                {
                    mGoAotoFinding.SetActive(false);
                }
            }
            else
            {
                if (mGoAotoFinding != null)
                {
                    mGoAotoFinding.SetActive(true);
                    mAotoFinding.SetText(LanguageManager.Instance.GetLanguage(127, new object[]{ ((int)mMasterStateTempTime + 1).ToString()}), true);
                }
            }
        }

        if (mPressParticleCtrl != null)
        {
            if (mTargetPosition != Vector3.zero)
                mPressParticleCtrl.cacheTrans.LookAt(mTargetPosition);
        }
    }

    /// <summary>
    /// Starting to run shows the particle at once. Stopping waits 0.5 seconds and hides it only if
    /// the target was reached by then, so a stop and restart within that time leaves it visible.
    /// </summary>
    protected override void OnChangeRun(bool _run)
    {
        base.OnChangeRun(_run);

        if (_run)
        {
            mRunParticleCtrl.gameObject.SetActive(true);
        }
        else
        {
            if (mRunParticleFlag == false)
            {
                mRunParticleFlag = true;

                FramesTimer t = new FramesTimer();
                StartCoroutine(FramesTimer.Start(t,null,new WaitForSeconds(0.5f),()=>
                    {
                        if (hasArriveTarget)
                        {
                            mRunParticleCtrl.gameObject.SetActive(false);
                        }                      
                        mRunParticleFlag = false;
                    }));
            }
        }
    }

    /// <summary>
    /// The empty override replaces the base behaviour, because base is not called.
    /// </summary>
    protected override void OnCDProcessOver()
    {

    }

    /// <summary>
    /// Copies the current world position into the team info before the base stop runs, so the
    /// stored position matches where movement ended.
    /// </summary>
    public override void StopMove()
    {
        mTeamInfo.position = position;
        base.StopMove();
    }

    /// <summary>
    /// The server is sent the position only in levels with isUpdatePos set. Each axis is multiplied
    /// by 10 and truncated toward zero, so x 12.37 becomes 123 and -0.55 becomes -5.
    /// </summary>
    protected override void OnReportPosition(Vector3 _pos)
    {
        base.OnReportPosition(_pos);
        LevelInfo levelinfo = MainGame.Instance.GetCurLevelInfo();
        if (levelinfo.isUpdatePos)
        {
            MoveReq req = new MoveReq();
            req.levelid = levelinfo.levelID;
            req.x = (int)(_pos.x * 10);
            req.y = (int)(_pos.y * 10);
            req.z = (int)(_pos.z * 10);
            NetworkManager.Instance.SendMsgToServer(req);
        }
    }

    /// <summary>
    /// Plays a 1 second transition and does not call the base method.
    /// </summary>
    protected override void OnSetToTeamHeadPosition()
    {
        TransitionEffect.StartTransition(1f, null);
    }

    protected override List<string> GetInitAniList()
    {
        List<string> list = base.GetInitAniList();
        return list;
    }
    /// <summary>
    /// The move waits until the 1.5 second transition calls back. The Unity null check skips it if
    /// the object was destroyed meanwhile. OnSealedToBox calls base.SetPosition directly to skip
    /// this delay.
    /// </summary>
    protected override void SetPosition(Vector3 _pos)
    {
        TransitionEffect.StartTransition(1.5f, () =>
        {
            if (this != null)
            {
                base.SetPosition(_pos);
            }
        });
    }

    /// <summary>
    /// Any random walk is ended first so it does not pull the character away from the NPC. If the
    /// NPC info or its behaviour is not found, nothing further happens.
    /// </summary>
    public void GoNpc(int _npcid)
    {
        EndRandomWalk();

        NpcInfo info = NpcManager.Instance.FindNpcInfoByConfigID(_npcid);
        if (info != null)
        {
            NpcBehaviour npccomp = TownStage.Instance.FindNpcBehaviour(info);
            if (npccomp != null)
            {
                SetTargetBehaiour(npccomp);
            }
        }
    }


    /// <summary>
    /// Chooses the reaction by NPC type. Every branch ends in FinishFinderByNpc, except the award
    /// branch that returns early on the guild title check.
    /// </summary>
    public override void OnTriggerNpcFun(NpcBehaviour _npc)
    {
        NpcInfo npcinfo = _npc.npcInfo;
        NpcData npcdata = LoaderManager.Instance.GetConfigData<NpcData>(npcinfo.configID);

        switch (npcinfo.npcType)
        {
            // A normal subtype sends a trigger request, and any other subtype sends a level
            // challenge request for the NPC's chapter level.
            case NpcType.transfer:
            {
                if (npcinfo.subNpcType == NpcSubType.normal)
                {
                    MsgManager.Instance.SendTriggerNpcReq(npcinfo, 18);
                }
                else
                {
                    MsgManager.Instance.SendLevelChallengeReq(npcinfo.chapterLevelID, npcinfo, 39); 
                }
                
            }
                break;
            case NpcType.chapterLevel:
            {
                UIManager.Instance.OpenWindowByParam<GrabPetWindow>(npcinfo, false);
            }
                break;
            // With openNeedItem at 0 or less the count stays 0, so the check passes only when
            // openNeedNum is also 0 or less. If openNeedNum is 3 and the bag holds 2, nothing
            // opens. A guild identity above the required title shows the notice and returns.
            case NpcType.award:
            {
                int count = 0;
                if (npcinfo.openNeedItem > 0)
                {
                    count = BagManager.Instance.GetItemCountByConfigID(npcinfo.openNeedItem, Place.BAG);
                }
                if (count >= npcinfo.openNeedNum)
                {
                    if (npcinfo.openNeedGuildTitle > 0)
                    {
                        if (MyTeamInfo.Instance.guildIdentity > npcinfo.openNeedGuildTitle)
                        {
                            GameNotice.ShowNotice(npcinfo.noticeID, null, null, null);
                            return;
                        }
                    }
                    NpcAwardInfo awardinfo = npcinfo.npcAwardInfo;
                    // A reached award limit blocks the request. Sealed-area NPCs send only the
                    // challenge request. Normal NPCs also start a progress bar from their
                    // progressID before the same request is sent.
                    if (awardinfo != null && awardinfo.awardCount >= awardinfo.maxAwardCount)
                    {
                        GameNotice.ShowNotice(awardinfo.noticeID, null, null, null);
                    }
                    else if (npcinfo.subNpcType == NpcSubType.sealedarea)
                    {
                        MsgManager.Instance.SendLevelChallengeReq(npcinfo.chapterLevelID, npcinfo, 38);
                    }
                    else
                    {
                        if (npcinfo.subNpcType == NpcSubType.normal)
                        {
                            TaskProgressData progressdata = LoaderManager.Instance.GetConfigData<TaskProgressData>(npcinfo.progressID);
                            if (progressdata != null)
                            {
                                TaskProgressInfo info = TaskProgressInfo.NewTaskProgressInfo(progressdata);
                                if (info != null)
                                {
                                    info.param = npcinfo;
                                    Instance.StartProgressTask(info);
                                }
                            }
                        }

                        MsgManager.Instance.SendLevelChallengeReq(npcinfo.chapterLevelID, npcinfo, 25);
                    }
                }
            }
                break;
            // Only NPCs with a positive chapterLevelID start a challenge.
            case NpcType.task:
            {
                
                if (npcinfo.chapterLevelID > 0)
                {
                    GameUtils.OnChallengeChapterLevel(npcinfo.chapterLevelID, npcinfo.id, 8);
                }
            }
                break;
            default:
            {

                // If the active finder was heading to this NPC and has a callback, the callback
                // replaces the usual interaction. Otherwise the NPC turns toward the player, and
                // rotateAction lets the opened window turn it back to its configured rotation.
                FinderInfo info = LevelManager.Instance.nowFinderInfo;
                if (info != null && info.targetNpcID == npcinfo.configID && info.callBack != null)
                {
                    info.callBack.Invoke(info.callBackParam);
                }
                else
                {
                    Action<NpcInfo> rotateAction = (a) =>
                    {
                        _npc.RotateTo(a.rotation);
                    };

                    // The NPC is turned toward a point using the player's x and z with the NPC's
                    // own y, so it faces the player horizontally.
                    _npc.RotateTo(Quaternion.LookRotation(new Vector3(position.x, _npc.position.y, position.z) - _npc.position));

                    // Checked in this order: automatic battle first, then a directly triggered
                    // task, then the function window. NPCs with neither battle nor function get a
                    // talk window.
                    if (npcinfo.CanAotoBattle())
                    {
                        GameUtils.OnChallengeChapterLevel(npcinfo.chapterLevelID, npcinfo.id, 8);
                    }
                    else if (npcinfo.HasFun())
                    {
                        TaskInfo taskinfo = TaskManager.Instance.GetDirectNpcTriggerTaskInfo(npcinfo);
                        if (taskinfo != null)
                        {
                            GameUtils.OnTriggleTaskInfo(npcinfo, taskinfo);
                        }
                        else
                        {
                            // The function window receives the finder's effect name, or an empty
                            // string when no finder is active.
                            string effect = info != null ? info.showNpcfunEffect : string.Empty;
                            List<object> paramlist = new List<object>()
                            {
                                npcinfo,
                                rotateAction,
                                effect,
                            };
                            UIManager.Instance.OpenWindowByParamList<NpcFunWindow>(paramlist, true);
                        }
                    }
                    else
                    {
                        StoryTalkInfo talkInfo = StoryTalkInfo.NewNpcTalk(npcinfo, rotateAction);
                        if (talkInfo != null)
                        {
                            UIManager.Instance.OpenWindowByParam<NpcTalkWindow>(talkInfo, true);
                        }
                    }
                }
            }
                break;
        }
        LevelManager.Instance.FinishFinderByNpc(npcinfo);
    }

    /// <summary>
    /// Builds an NpcInfo from the index. Unlike the award path, the progress task starts here only
    /// for subtypes other than normal.
    /// </summary>
    void OnStartOpenBox(int _idx)
    {
        NpcInfo npcinfo = NpcInfo.NewNPCInfo(_idx, 0);
        if (npcinfo.subNpcType != NpcSubType.normal)
        {
            TaskProgressData progressdata = LoaderManager.Instance.GetConfigData<TaskProgressData>(npcinfo.progressID);
            if (progressdata != null)
            {
                TaskProgressInfo info = TaskProgressInfo.NewTaskProgressInfo(progressdata);
                if (info != null)
                {
                    info.param = npcinfo;
                    Instance.StartProgressTask(info);
                }
            }
        }
    }

    /// <summary>
    /// The finder callback runs before the finder is marked finished by position. Nothing happens
    /// when no finder is active.
    /// </summary>
    public override void OnTriggerTargetPosition()
    {
        FinderInfo info = LevelManager.Instance.nowFinderInfo;
        if (info != null)
        {
            if (info.callBack != null)
            {
                info.callBack.Invoke(info.callBackParam);
            }
            LevelManager.Instance.FinishFinderByPosition();
        }
    }

    /// <summary>
    /// Walking starts only when the player moves by self and the task's target NPC belongs to the
    /// current level.
    /// </summary>
    public void StartRandomWalkForAnLeiTask(TaskInfo _taskinfo)
    {
        if (!MyTeamInfo.Instance.isMoveBySelf)
            return;

        NpcData npcdata = LoaderManager.Instance.GetConfigData<NpcData>(_taskinfo.targetNpcID);
        if (npcdata == null)
            return;

        LevelInfo levelinfo = MainGame.Instance.GetCurLevelInfo();
        if (levelinfo == null || levelinfo.levelID != npcdata.levelID)
            return;

        StartRandomWalk();
    }

    public void StartDetector()
    {
        StartRandomWalk();
    }

    /// <summary>
    /// Reuses an existing PlayerRandomWalk or adds one. It returns true when the component is
    /// present.
    /// </summary>
    bool StartRandomWalk()
    {
        PlayerRandomWalk walk = Utils.GetOrAddComponent<PlayerRandomWalk>(gameObject);
        return walk != null;
    }

    /// <summary>
    /// The component is disabled first because Unity's Destroy completes later in the frame.
    /// Disabling it stops its updates immediately. It returns true only when a walker was removed,
    /// and StopMove has already run in that case.
    /// </summary>
    public bool EndRandomWalk()
    {
        PlayerRandomWalk walk = gameObject.GetComponent<PlayerRandomWalk>();
        if (walk != null)
        {
            walk.enabled = false;
            GameObject.Destroy(walk);
            StopMove();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The character is visible only while the follow camera and its camera exist, in addition to
    /// the base conditions.
    /// </summary>
    protected override bool VisibleCondition()
    {
        bool cond = FollowCamera.Instance != null && FollowCamera.Instance.followCamera != null;
        return base.VisibleCondition() && cond;
    }

    protected override float OnUpdateHeadUI()
    {
        float height = base.OnUpdateHeadUI();
        return height;
    }

    /// <summary>
    /// Two passes queue every decrease before any increase. Both are suppressed unless
    /// mbAttributeChange is set. For example, an attribute going from 100 to 90 queues notice 689
    /// with the text for 10, and an unchanged value queues nothing.
    /// </summary>
    void OnUpdateAttribute(WinAttributeSet _old, WinAttributeSet _new)
    {
        foreach (var attri in WinUtils.mainAttribute)
        {
            int dif = _new.GetAttributeValue(attri) - _old.GetAttributeValue(attri);

            if (MyTeamInfo.Instance.mbAttributeChange)
            {
                string difstr = GameUtils.GetAttributeStringValue(attri, Math.Abs(dif));

                if (dif < 0)
                {
                    TownNoticeManager.Instance.AddNoticeNode(689, LanguageManager.Instance.GetAttribueName(attri), difstr);
                }
            }
        }

        foreach (var attri in WinUtils.mainAttribute)
        {
            int dif = _new.GetAttributeValue(attri) - _old.GetAttributeValue(attri);

            if (MyTeamInfo.Instance.mbAttributeChange)
            {
                string difstr = GameUtils.GetAttributeStringValue(attri, Math.Abs(dif));

                if (dif > 0)
                {
                    TownNoticeManager.Instance.AddNoticeNode(688, LanguageManager.Instance.GetAttribueName(attri), difstr);
                }
            }
        }
    }

    /// <summary>
    /// A nonzero id plays an effect, and after its duration moves the character to the box area
    /// spawn point, shows a second effect, and starts the automatic sealed area. The null check
    /// covers the object being destroyed before the timer ends.
    /// </summary>
    protected void OnSealedToBox(long _npcid)
    {
        LevelInfo levelinfo = MainGame.Instance.GetCurLevelInfo();
        if (levelinfo != null)
        {
            if(_npcid!=0)
            {
                ParticleCtrl ctrl = ParticleCtrlPool.Instance.ShowEffect(700, transform);
                Timer t = Timer.CreateTimer();
                t.Start(ctrl.duration, () =>
                {
                    if (this == null) return;
                    base.SetPosition(levelinfo.boxAreaBornPos);
                    ParticleCtrlPool.Instance.ShowEffect(701, transform);
                    GameUtils.StartAutoSealedArea(true);
                });
            }
            else
            {
                // With a zero id, the notice appears only for configs with auto 1 while the next
                // level can be caused. The next-level flag is cleared in this branch whether or
                // not the notice appeared.
                sealedGroundsData data = LoaderManager.Instance.GetConfigData<sealedGroundsData>(MyTeamInfo.Instance.sealeLevelNum);
                if (data != null)
                {
                    if (data.auto == 1)
                    {
                        if (TaskManager.Instance.canCauseNextLevel)
                        {
                            GameNotice.ShowNotice(353);
                        }
                    }

                }
                TaskManager.Instance.SetCauseNextLevel(false);
            }
        }
    }

    /// <summary>
    /// Setting the state to none cancels any pending automatic task trigger and stops the countdown
    /// text from overwriting the finder text. anLei tasks and detector finders get one text, and
    /// all other finders get the other.
    /// </summary>
    protected void OnStartFinder(FinderInfo _info)
    {
        SetMasterState(MasterState.none, 0f);
        if (mGoAotoFinding != null)
        {
            mGoAotoFinding.SetActive(true);
            if(_info.curTaskInfo != null && _info.curTaskInfo.combatState == TaskCombatState.anLei)
            {
                mAotoFinding.SetText(LanguageManager.Instance.GetLanguage(104), false);
            }
            else if(_info.finderFrom == FinderInfo.FinderFrom.detertor)
            {
                mAotoFinding.SetText(LanguageManager.Instance.GetLanguage(104), false);
            }
            else
            {
                mAotoFinding.SetText(LanguageManager.Instance.GetLanguage(103), false);
            }            
            UpdateHeadUI();
        }
        else
        {
            Debuger.LogError("AotoFinding is null !!!");
        }        
    }

    /// <summary>
    /// Reacts only when bit 4 is set in _type. For example, 5 &amp; 4 = 4 reacts, while 3 &amp; 4 =
    /// 0 does not. It resets only a state that is not already none.
    /// </summary>
    void OnFreeClick(int _type, Vector3 _pos)
    {
        if ((_type & 4) != 0)
        {
            if (mMasterState != MasterState.none)
            {
                SetMasterState(MasterState.none, 0f);
                mGoAotoFinding.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Creates the press particle once on press and returns it to the pool on release. The null
    /// checks prevent duplicates or a double return.
    /// </summary>
    void OnPressDragChange(bool _press)
    {
        if (_press)
        {
            if (mPressParticleCtrl == null)
            {
                mPressParticleCtrl = ParticleCtrlPool.Instance.ShowEffect(1031, mTrans);
            }
        }
        else
        {
            if (mPressParticleCtrl != null)
            {
                ParticleCtrlPool.Instance.RevertParticleCtrl(1031, mPressParticleCtrl);
                mPressParticleCtrl = null;
            }
        }
    }

    /// <summary>
    /// StopMove is called here only when no random walk was ended, because EndRandomWalk already
    /// stops movement.
    /// </summary>
    protected void OnCancelFinder(FinderInfo _info)
    {
        if (!EndRandomWalk())
        {
            StopMove();
        }

        SetMasterState(MasterState.none, 0f);
        mGoAotoFinding.SetActive(false);
    }

    /// <summary>
    /// Resetting the state to none also keeps any pending automatic trigger from firing.
    /// </summary>
    protected void OnCancelAotoFinder()
    {
        SetMasterState(MasterState.none, 0f);
        mGoAotoFinding.SetActive(false);
    }
    protected void OnFinishFinder(FinderInfo _info)
    {
        SetMasterState(MasterState.none, 0f);
        mGoAotoFinding.SetActive(false);
    }

    /// <summary>
    /// The begin action applies only when the player moves by self and the task needs automatic
    /// triggering. The timer waits at least 0.5 seconds. With aotoTaskTime 0.2, the countdown
    /// expires at 0.2 but the task fires at 0.5. Any handler that resets the state before then
    /// cancels the trigger.
    /// </summary>
    protected void OnCauseTaskUpdate(TaskInfo _taskinfo, TaskUpdateCauseEvent _event)
    {
        curCauseTaskInfo = _taskinfo;

        Action tempBeginAction = () =>
        {
            if (MyTeamInfo.Instance.isMoveBySelf && _taskinfo.needAoto)
            {
                SetMasterState(MasterState.aotoCD, GameParamData.Instance.aotoTaskTime);
                Timer t = Timer.CreateTimer();
                t.Start(Mathf.Max(0.5f, GameParamData.Instance.aotoTaskTime), () =>
                    {
                        if (mMasterState == MasterState.aotoCD)
                        {
                            GameUtils.OnTriggerTask(_taskinfo, string.Empty);
                        }
                    }
                );
            }
        };

        // An achieved task starts the countdown, and also opens its story talk if it has one.
        // Achieved anLei tasks also restart the anLei timer.
        if (_event == TaskUpdateCauseEvent.achieve)
        {
            if (_taskinfo.addTaskStoryID > 0)
            {
                tempBeginAction();
                StoryTalkInfo info = StoryTalkInfo.NewTaskTalkInfo(_taskinfo, _taskinfo.addTaskStoryID, _taskinfo.isMasterTask, (a) =>
                    {
                        
                    }
                );

                UIManager.Instance.OpenWindowByParam<NpcTalkWindow>(info, true);
            }
            else
            {
                tempBeginAction();
            }

            if (_taskinfo.combatState == TaskCombatState.anLei)
            {
                RefreshAnLeiTask(_taskinfo);
            }
        }
        else if (_event == TaskUpdateCauseEvent.additem || _event == TaskUpdateCauseEvent.addprogress)
        {
            tempBeginAction();
        }
        else if (_event == TaskUpdateCauseEvent.finish)
        {
            // A finished task with a story opens the talk. Its close callback then opens the
            // career window the task names, if any.
            if (_taskinfo.finishTaskStoryID > 0)
            {
                StoryTalkInfo info = StoryTalkInfo.NewTaskTalkInfo(_taskinfo, _taskinfo.finishTaskStoryID, _taskinfo.isMasterTask, (a) =>
                {
                    TaskOpenWndType wndtype = _taskinfo.openWndType;
                    if (wndtype != TaskOpenWndType.none)
                    {
                        switch (wndtype)
                        {
                            case TaskOpenWndType.career:
                                UIManager.Instance.OpenWindow<ChangeCareerWindow>(false);
                                break;
                            case TaskOpenWndType.master:
                                UIManager.Instance.OpenWindow<CareerUpWindow>(false);
                                break;
                            default:
                                break;
                        }
                    }
                }
                );

                UIManager.Instance.OpenWindowByParam<NpcTalkWindow>(info, true);
            }
        }

        // The current cause task is cleared after every event type, including ones that no branch
        // handles.
        TaskManager.Instance.ClearCurCauseTask();
    }

    /// <summary>
    /// The continue notice appears when the current turn has reached maxCount and the total is not
    /// above it. With maxCount 10, curTurn 10 and sumTurn 10 it shows, but sumTurn 11 does not. Its
    /// callback starts finding the task type's NPC.
    /// </summary>
    protected void OnTaskTypeAttriUpdate(TaskTypeInfo _t, TaskTypeAttr _attr)
    {
        if (_t.sumTurn <= _t.maxCount && _t.curTurn == _t.maxCount)
        {
            if (_t.showContinue)
            {
                GameNotice.ShowNotice(372,
                    (a) => { LevelManager.Instance.GoFinder(_t.npcID); },
                    null,
                    null,
                    _t.name
                );
            }
        }
    }

    /// <summary>
    /// When team changes take away self movement, any random walk is stopped.
    /// </summary>
    public override void OnTeamUpdate()
    {
        base.OnTeamUpdate();
        if (!MyTeamInfo.Instance.isMoveBySelf)
        {
            EndRandomWalk();
        }
    }

    void OnDetectorItemTimeUpdate(long _t)
    {
        ReSetAnLei(true);
    }

    /// <summary>
    /// Does nothing for a null task, without self movement, or when the target NPC is in another
    /// level. The delay is a random float between the configured min and max anLei times.
    /// </summary>
    void RefreshAnLeiTask(TaskInfo _taskinfo)
    {
        if (_taskinfo == null)
            return;

        if (!MyTeamInfo.Instance.isMoveBySelf)
            return;

        NpcData npcdata = LoaderManager.Instance.GetConfigData<NpcData>(_taskinfo.targetNpcID);
        if (npcdata == null)
            return;

        LevelInfo levelinfo = MainGame.Instance.GetCurLevelInfo();
        if (levelinfo == null || levelinfo.levelID != npcdata.levelID)
            return;

        mAnLeiRandomLeftTime = UnityEngine.Random.Range(GameParamData.Instance.minAnLeiTime, GameParamData.Instance.maxAnLeiTime);

        mAnLeiTask = _taskinfo;
    }

    /// <summary>
    /// While the task needs permission and TaskManager refuses it, the timer is paused. At expiry a
    /// task that is no longer current is dropped. If its NPC data is missing, the task is kept and
    /// the check repeats each running frame.
    /// </summary>
    void OnUpdateAnLeiTask()
    {
        if (mAnLeiTask == null)
            return;

        if (mAnLeiTask.aotoFindCauseAnLei && !TaskManager.Instance.canCauseAnLei)
            return;

        mAnLeiRandomLeftTime -= GameTime.fixDeltaTime;

        if (mAnLeiRandomLeftTime <= 0f)
        {
            bool isCurTask = TaskManager.Instance.IsCurTaskInfo(mAnLeiTask);

            if (!isCurTask)
            {
                mAnLeiTask = null;
                return;
            }
            
            NpcData npcdata = LoaderManager.Instance.GetConfigData<NpcData>(mAnLeiTask.targetNpcID);
            if (npcdata != null)
            {
                MsgManager.Instance.SendLevelChallengeReqByID(npcdata.chapterLevelID, npcdata.id, 8);
                mAnLeiTask = null;
            }
        }
    }

    /// <summary>
    /// The check starts disabled. Without detector time, the level must use step combat and the
    /// player's level must be within its bounds. With detector time, combatMin must be nonzero. The
    /// first wait is combatMin milliseconds, so 3000 gives 3 seconds.
    /// </summary>
    void ReSetAnLei(bool _aoto)
    {
        mbUpdateAnLei = false;

        LevelInfo levelinfo = MainGame.Instance.GetCurLevelInfo();

        if (HandBookManager.Instance.GetLeftDetectorItemTime() <= 0)
        {
            if (levelinfo.combatType != AutoTriggerBattleType.step)
                return;

            if (MyTeamInfo.Instance.level < levelinfo.combatLevelMin || MyTeamInfo.Instance.level > levelinfo.combatLevelMax)
                return;
        }
        else
        {
            if (levelinfo.combatMin == 0)
                return;
        }

        mbUpdateAnLei = true;
        mAnLeiMinTimeCD = levelinfo.combatMin / 1000.0f;      
    }

    /// <summary>
    /// Counts down with Time.deltaTime rather than GameTime.fixDeltaTime. A check is sent once the
    /// value drops below zero. The integer Random.Range excludes its upper bound, so 3000 and 5000
    /// give a wait of 3.0 to 4.999 seconds.
    /// </summary>
    void OnUpdateAnleiMonster()
    {
        if(mbUpdateAnLei)
        {
            if(mAnLeiMinTimeCD >= 0)
            {
                mAnLeiMinTimeCD -= Time.deltaTime;
                return;
            }

            LevelInfo levelinfo = MainGame.Instance.GetCurLevelInfo();
            int timeRan = UnityEngine.Random.Range(levelinfo.combatMin, levelinfo.combatMax);
            mAnLeiMinTimeCD = timeRan / 1000.0f;

            TriggerBattleCheck req = new TriggerBattleCheck();
            NetworkManager.Instance.SendMsgToServer(req);
        }
    }

    /// <summary>
    /// Replaces any running progress task without closing its bar first, then starts the bar for
    /// the new one.
    /// </summary>
    public void StartProgressTask(TaskProgressInfo _tpdate)
    {
        mCurTaskProgressInfo = _tpdate;
        mTaskProgressTime = _tpdate.time;

        mTeamInfo.StartProgressBar(_tpdate.configid, _tpdate.time);
    }

    /// <summary>
    /// On expiry, a guild task posts the guild name and purpose to map chat if the player has a
    /// guild. Other tasks show their notice. Treasure tasks require param to hold an ItemInfo, and
    /// all other tasks send a progress request. The bar is then closed and the task cleared.
    /// </summary>
    public void OnUpdateProgressTask()
    {
        if (mCurTaskProgressInfo != null)
        {
            mTaskProgressTime -= GameTime.fixDeltaTime;
            if (mTaskProgressTime <= 0f)
            {
                if (mCurTaskProgressInfo.guildTask == 1 && MyTeamInfo.Instance.guildId != 0L)
                {
                    GuildInfo guildinfo = GuildManager.Instance.GetGuildInfo(MyTeamInfo.Instance.guildId);
                    if (guildinfo != null)
                    {
                        string name = LanguageManager.Instance.GetLanguage(1870, guildinfo.name);
                        string purpose = guildinfo.purpose;

                        if (!string.IsNullOrEmpty(purpose) && !string.IsNullOrEmpty(name))
                        {
                            ChatManager.Instance.GuildPurposeChatMethod(ChatChannel.map, name, purpose);
                        }
                    }                    
                }
                else if(mCurTaskProgressInfo.noticeID != 0)
                {
                    GameNotice.ShowNotice(mCurTaskProgressInfo.noticeID);
                }

                if (mCurTaskProgressInfo.progressType == PlayerProgressType.treasure)
                {
                    GameUtils.OnEndTreasureMap((ItemInfo)mCurTaskProgressInfo.param);
                }
                else
                {
                    MsgManager.Instance.SendTaskProgressReq(mCurTaskProgressInfo.configid);
                }
                                
                mTeamInfo.OverProgressBar();

                mCurTaskProgressInfo = null;
            }
        }
    }

    /// <summary>
    /// Only level changes are handled. The battle check is rebuilt because its level bounds depend
    /// on the team level.
    /// </summary>
    protected override void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        base.OnTeamAttributeChange(_attri, _old, _new);
        switch (_attri)
        {
            case TeamAttribute.level:
                {
                    ReSetAnLei(false);
                }
                break;
        }
  
    }

    /// <summary>
    /// 主角升级效果
    /// </summary>
    public void ShowLevelUp()
    {
        ParticleCtrlPool.Instance.ShowEffect(486, transform);
        AudioSourceManager.Instance.PlayMusic(107);
    }

    /// <summary>
    /// 转职效果
    /// </summary>
    public void ShowCareerChange()
    {
        ParticleCtrlPool.Instance.ShowEffect(1008, transform);
    }

    /// <summary>
    /// Every map type except cr shows the indicator with the connecting text. The state is set to
    /// none so the aotoCD countdown does not replace that text.
    /// </summary>
    protected void OnStartConnectPkServer(ServiceMapType _type)
    {
        if (_type != ServiceMapType.cr)
        {
            mGoAotoFinding.SetActive(true);

            SetMasterState(MasterBehaviour.MasterState.none, 0f);
            mAotoFinding.SetText(LanguageManager.Instance.GetLanguage(2473), false);
        }
    }

    /// <summary>
    /// A notice appears only on failure. MakeLiveWindow is closed and the indicator is hidden for
    /// every result.
    /// </summary>
    protected void OnConnectPkServerResult(NetworkType _result)
    {
        if (_result != NetworkType.ConnectSucceed)
        {
            GameNotice.ShowNotice(494);
        }

        UIManager.Instance.CloseWindow<MakeLiveWindow>(false);

        SetMasterState(MasterState.none, 0);
        mGoAotoFinding.SetActive(false);
    }

    /// <summary>
    /// Returns early when the current cause task has taskType 2. Otherwise it cancels path finding
    /// and stops movement.
    /// </summary>
    protected void OnGuideIsPlayerMoving()
    {
        if (curCauseTaskInfo != null && curCauseTaskInfo.taskType == 2)
        {
            return;
        }
        LevelManager.Instance.CancelFinder();
        StopMove();
    }
}
