/*
 * Drives an NPC in the town scene. It spawns the NPC at its navmesh position and, for non-transfer
 * NPCs, builds AI entries that call back for speech and movement. It also builds head UI (name,
 * title, HP bar, task markers) from pooled UIEffectPool objects and stacks them vertically. Pooled
 * objects are taken in InitNameGo, InitEffect and the lazy getters, and returned in RevertNameGo,
 * RevertEffect and UpdateTaskFlag. Each field is cleared on return so the next use fetches a new
 * one. Subscriptions to HP, attribute, task and team-level changes exist only while visible.
 * Transfer NPCs use a trigger collider instead, so the master walking in fires an interaction.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class NpcBehaviour : BaseBehaviour
{
    #region HpBar
    protected GameObject mGoHp;
    protected UISlider mSliHp;

    protected GameObject mGoTitle;//称号
    protected UILabel mLabTitle;

    protected UISprite mSprNameBK;//名字背景
    protected UILabel mlabNameTitle;//名字背称号

    /// <summary>
    /// Fetches the pooled combat flag on first read and parents it under the head UI. The object
    /// stays cached until RevertEffect returns it and clears the field, after which the next read
    /// fetches a fresh one.
    /// </summary>
    protected GameObject combatFlagGo
    {
        get
        {
            if (mGoCombatFlag == null)
            {
                mGoCombatFlag = UIEffectPool.Instance.GetEffect(UIeffectType.CombatFlag);
                Utils.SetTransParent(mGoCombatFlag, mTrHeadUI);//添加到父物体下
            }
            return mGoCombatFlag;
        }
    }
    protected GameObject mGoCombatFlag;//名字旁的战斗特效
    /// <summary>
    /// Lazily fetched and cached the same way as combatFlagGo; RevertEffect returns it to the
    /// HangUpFlag pool.
    /// </summary>
    protected GameObject hangUpFalgGo
    {
        get
        {
            if (mGoHangUpFlag == null)
            {
                mGoHangUpFlag = UIEffectPool.Instance.GetEffect(UIeffectType.HangUpFlag);
                Utils.SetTransParent(mGoHangUpFlag, mTrHeadUI);//添加到父物体下
            }
            return mGoHangUpFlag;
        }
    }
    protected GameObject mGoHangUpFlag;//挂机中的特效
    protected Transform mTrExp;
    protected UILabel mlabExp;

    /// <summary>
    /// Read only by UpdateTaskFlag when the NPC's flag is masterTask; reading it both creates the
    /// marker and parents it under the head UI.
    /// </summary>
    protected GameObject masterTaskGo
    {
        get
        {
            if (mGoMasterTask == null)
            {
                mGoMasterTask = UIEffectPool.Instance.GetEffect(UIeffectType.MasterTask);
                Utils.SetTransParent(mGoMasterTask, mTrHeadUI);//添加到父物体下
            }
            return mGoMasterTask;
        }
    }
    protected GameObject mGoMasterTask;

    /// <summary>
    /// Same lazy pattern for the subTask marker; UpdateTaskFlag returns it to the pool as soon as
    /// the flag changes away from subTask.
    /// </summary>
    protected GameObject subTaskGo
    {
        get
        {
            if (mGoSubTask == null)
            {
                mGoSubTask = UIEffectPool.Instance.GetEffect(UIeffectType.SubTask);
                Utils.SetTransParent(mGoSubTask, mTrHeadUI);//添加到父物体下
            }
            return mGoSubTask;
        }
    }
    protected GameObject mGoSubTask;
    #endregion


    #region properties
    /// <summary>
    /// Real-time stamp of the last interaction fired by OnTriggerEnter; it enforces a 5-second
    /// cooldown.
    /// </summary>
    private float mLastCrossTime = 0;
    /// <summary>
    /// True while the master is inside the trigger, so staying inside cannot fire repeatedly;
    /// OnTriggerExit clears it.
    /// </summary>
    private bool mHasOut = false;
    /// <summary>
    /// Identity doubles as "no target": OnUpdate never turns toward identity, so
    /// RotateTo(Quaternion.identity) has no visible effect.
    /// </summary>
    protected Quaternion mTargetQua = Quaternion.identity;
    #endregion



    public static NpcBehaviour NewNpcBehaviour(NpcInfo _info, Transform _fartrans)
    {
        GameObject go = new GameObject("npc" + _info.id + "(" + _info.configID + ")");

        Utils.SetTransParent(go, _fartrans);

        NpcBehaviour npc = go.AddComponent<NpcBehaviour>();

        // The object starts at the origin; OnInit moves it to npcInfo.position snapped to the
        // navmesh when a nav agent exists.
        npc.InitInfo(_info, Vector3.zero, Quaternion.identity);

        return npc;
    }
    public NpcInfo npcInfo
    {
        get { return mWinInfo as NpcInfo; }
    }
    protected override void OnInit()
    {
        base.OnInit();

        //计算出来导航面片上的点
        if (mNavAgent != null)
        {
            SetPosition(Utils.GetPositionOnNavMesh(npcInfo.position));
        }
    }
    protected override void OnFinishInit()
    {
        base.OnFinishInit();

        // Transfer NPCs get a trigger collider so OnTriggerEnter fires when the master walks in.
        // They get no AI entries.
        if (npcInfo.npcType == NpcType.transfer)
        {
            mBoxCollider.isTrigger = true;
        }
        else
        {
            List<int> list = npcInfo.npcAis;
            if (list != null)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    // Each id in npcAis becomes one AI entry whose talk and move events call back
                    // into this object.
                    NpcAIInfo ai = NpcAIInfo.NewNpcAIInfo(list[i]);
                    ai.actionTalk = OnAiTalk;
                    ai.actionMove = OnAiMove;
                    mListAi.Add(ai);
                }
            }
        }

        UpdateHeadUI();
    }
    public override Color nameColor
    {
        get
        {
            return GameUtils.npcnamecolor;
        }
    }
    public override bool createNavMeshAgent
    {
        get
        {
            // A nav agent is wanted only for NPCs with move AI; OnAiMove, OnInit placement and
            // GetInitAniList's walk clip all depend on this.
            return npcInfo.hasMoveAi;
        }
    }
    protected override void OnRecycle()
    {
        base.OnRecycle();
    }

    protected override void OnRegisterVisibleEvent()
    {
        base.OnRegisterVisibleEvent();

        // Subscribed only while visible, so hidden NPCs do not refresh their head UI. Each += must
        // stay paired with its -= in OnUnRegisterVisibleEvent.
        npcInfo.actionHpChange += OnHpChange;
        npcInfo.actionNpcLongAttributeChange += OnNpcLongAttributeChange;
        TaskManager.Instance.actionTaskUpdate += OnTaskUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
    }
    protected override void OnUnRegisterVisibleEvent()
    {
        base.OnUnRegisterVisibleEvent();
        npcInfo.actionHpChange -= OnHpChange;
        npcInfo.actionNpcLongAttributeChange -= OnNpcLongAttributeChange;
        TaskManager.Instance.actionTaskUpdate -= OnTaskUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    /// <summary>
    /// Stacks active head elements upward from the base height. Each one adds a gap, is placed,
    /// then adds its own height. For example, with no title name and a base of 0, the title sits at
    /// 26 and the running height becomes 48. The HP bar then sits at 68, and 90 is returned.
    /// </summary>
    protected override float OnUpdateHeadUI()
    {
        float upy = base.OnUpdateHeadUI();

        if (npcInfo.hasTitleName)
        {
            upy += 40;
        }

        //称号
        if (mGoTitle != null && mGoTitle.activeSelf)
        {
            upy += 26;
            mGoTitle.transform.localPosition = new Vector3(0, upy, 0);
            upy += 22;
        }

        //血量
        if (mGoHp != null && mGoHp.activeSelf)
        {
            upy += 20;
            mGoHp.transform.localPosition = new Vector3(0, upy, 0);
            upy += 22;
        }

        if (mGoMasterTask != null && mGoMasterTask.activeSelf)
        {
            upy += 70;
            mGoMasterTask.transform.localPosition = new Vector3(0, upy, 0);
            upy += 60;
        }

        if (mGoSubTask != null && mGoSubTask.activeSelf)
        {
            upy += 55;
            mGoSubTask.transform.localPosition = new Vector3(0, upy, 0);
            upy += 55;
        }

        return upy;
    }

    protected void OnHpChange(int _old, int _new)
    {
        if (mSliHp != null)
        {
            // The float casts avoid integer division. mSliHp exists only when maxHp > 0 (see
            // InitEffect), so this never divides by zero.
            mSliHp.value = (float)npcInfo.hp / (float)npcInfo.maxHp;

            // Only decreases show a floating number. For example, 80→50 passes -30.
            if (_new < _old)
                mCtrlUIHelper.ShowUI(UIeffectType.SubHp, string.Empty, GameUtils.GetSpecialNumStr(_new - _old, "r"), "kong");
        }
    }
    protected void OnNpcLongAttributeChange(NpcAttribute _attr, long _old, long _new)
    {
        switch (_attr)
        {
            case NpcAttribute.battle_id:
                {
                    UpdateCombatFlag();
                }
                break;
        }
    }

    protected void OnTaskUpdate(TaskInfo _task)
    {
        // A null task is treated as a change to every task. Otherwise, only a task targeting this
        // NPC's config id refreshes the marker.
        if (_task == null || _task.targetNpcID == npcInfo.configID)
        {
            UpdateTaskFlag();
        }
    }
    protected void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        // A level change can change which task flag applies, so the marker is recomputed.
        if (_attri == TeamAttribute.level)
        {
            UpdateTaskFlag();
        }
    }

    public override void UpdateName()
    {
        if (mGoName != null)
        {
            mLabName.text = mWinInfo.name;
            // The background is sized to the label plus 42 of padding.
            mSprNameBK.width = mLabName.width + 42;

            mLabName.color = nameColor;

            if (mlabNameTitle != null)
                mlabNameTitle.text = npcInfo.titleName;

            // The experience row is hidden when expcount is zero, but its label is still written.
            Utils.SetActive(mTrExp, npcInfo.expcount != 0);
            mlabExp.text = string.Empty + npcInfo.expcount;
        }
    }

    public void RotateTo(Quaternion _quaternion)
    {
        // NPCs that cannot rotate ignore the request, so mTargetQua keeps its old value.
        if (npcInfo.canRotate)
            mTargetQua = _quaternion;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        for (int i = 0; i < mListAi.Count; ++i)
        {
            mListAi[i].OnUpdate(GameTime.fixDeltaTime);
        }
        // Turns only after arriving and only when a target is set. Slerp with 10×dt covers that
        // fraction of the remaining angle; for example, dt 0.02 closes 20% per frame.
        if (hasArriveTarget && mTargetQua != Quaternion.identity && transform.rotation != mTargetQua)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, mTargetQua, 10 * GameTime.fixDeltaTime);
        }
    }

    #region visible

    protected override bool VisibleCondition()
    {
        bool ret = CheckView();

        // A visibleDis at or below float.Epsilon means no distance limit. Otherwise the NPC shows
        // only within visibleDis on the XZ plane of the master, and the limit is skipped when
        // there is no master.
        if (ret && npcInfo.visibleDis > float.Epsilon && MasterBehaviour.Instance != null)
            ret = Utils.GetDistanceXZ(MasterBehaviour.Instance.position, npcInfo.position) <= npcInfo.visibleDis;
        return base.VisibleCondition() && ret;
    }
    #endregion

    protected override void SetPosition(Vector3 _pos)
    {
        base.SetPosition(_pos);

        // Keeps the data position equal to the scene position so later reads of npcInfo.position
        // agree.
        npcInfo.position = _pos;
    }
    /// <summary>
    /// Only clips the model has are preloaded, and the walk clip only for NPCs with move AI.
    /// </summary>
    protected override List<string> GetInitAniList()
    {
        List<string> list = new List<string>();
        if (npcInfo.HasAnimation(mWinInfo.standAniName))
            list.Add(mWinInfo.standAniName);
        if (npcInfo.hasMoveAi && npcInfo.HasAnimation(mWinInfo.walkAniName))
            list.Add(mWinInfo.walkAniName);
        return list;
    }

    void OnTriggerEnter(Collider _other)
    {
        MasterBehaviour player = _other.GetComponent<MasterBehaviour>();
        // Fires at most once per entry and at most once per 5 real seconds. Example: a fire at
        // 10s, then exit and re-entry at 13s, sets mHasOut but does not fire. The master must
        // leave and enter again after 15s.
        if (player != null && mHasOut == false)
        {
            mHasOut = true;
            if(Time.realtimeSinceStartup - mLastCrossTime > 5.0f)
            {
                mLastCrossTime = Time.realtimeSinceStartup;
                player.OnTriggerNpcFun(this);
            }
        }
    }
    void OnTriggerExit(Collider _other)
    {
        MasterBehaviour player = _other.GetComponent<MasterBehaviour>();
        if (player != null)
        {
            mHasOut = false;
        }
    }

    protected override bool HasShadow()
    {
        // Transfer NPCs, and any behaviour whose info is not an NpcInfo, get no shadow.
        return npcInfo!=null && npcInfo.npcType != NpcType.transfer;
    }

    protected void UpdateCombatFlag()
    {
    }

    /// <summary>
    /// At most one marker matches the flag; the other is returned to the pool. The matching one is
    /// created on demand by its getter and shown, then the layout is recomputed because the stack
    /// height changed.
    /// </summary>
    protected void UpdateTaskFlag()
    {
        NpcInfo.NpcTaskFlag flag = npcInfo.GetNpcTaskFlag();

        if (flag != NpcInfo.NpcTaskFlag.masterTask)
        {
            if (mGoMasterTask != null)
            {
                UIEffectPool.Instance.RevertEffect(UIeffectType.MasterTask, mGoMasterTask);
                mGoMasterTask = null;
            }
        }
        else
            masterTaskGo.SetActive(true);

        if (flag != NpcInfo.NpcTaskFlag.subTask)
        {
            if (mGoSubTask != null)
            {
                UIEffectPool.Instance.RevertEffect(UIeffectType.SubTask, mGoSubTask);
                mGoSubTask = null;
            }
        }
        else
            subTaskGo.SetActive(true);


        UpdateHeadUI();
    }

    protected override void InitNameGo()
    {
        // Transfer NPCs and NPCs with showName off get no name object. mGoName stays null, so
        // UpdateName skips them.
        if (npcInfo.npcType != NpcType.transfer && npcInfo.showName)
        {
            mGoName = UIEffectPool.Instance.GetEffect(UIeffectType.TownNpcName);

            Utils.SetTransParent(mGoName, mTrHeadUI);//添加到名字父物体下

            // These lookups rely on the pooled TownNpcName object having children named name, bk,
            // title and exp (with value under exp).
            mLabName = mGoName.transform.Find("name").GetComponent<UILabel>();
            mSprNameBK = mGoName.transform.Find("bk").GetComponent<UISprite>();
            mlabNameTitle = mGoName.transform.Find("title").GetComponent<UILabel>();
            mTrExp = mGoName.transform.Find("exp");
            mlabExp = mTrExp.transform.Find("value").GetComponent<UILabel>();
        }
    }

    protected override void RevertNameGo()
    {
        if (mGoName != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.TownNpcName, mGoName);
            mGoName = null;
        }
    }



    #region 头顶特效

    protected override void InitEffect()
    {
        base.InitEffect();

        //给称号赋值
        if (mGoTitle == null && !string.IsNullOrEmpty(npcInfo.funName))
        {
            mGoTitle = UIEffectPool.Instance.GetEffect(UIeffectType.TownTitle);

            Utils.SetTransParent(mGoTitle, mTrHeadUI);//添加到名字父物体下

            mLabTitle = mGoTitle.transform.Find("label").GetComponent<UILabel>();

            mLabTitle.text = npcInfo.funName;
        }

        //给血量赋值
        if (mGoHp == null && npcInfo.maxHp > 0)
        {
            mGoHp = UIEffectPool.Instance.GetEffect(UIeffectType.NpcHp);

            Utils.SetTransParent(mGoHp, mTrHeadUI);//添加到名字父物体下

            mSliHp = mGoHp.transform.Find("bar").GetComponent<UISlider>();
            mSliHp.value = (float)npcInfo.hp / (float)npcInfo.maxHp;
        }

        UpdateCombatFlag();
        UpdateTaskFlag();
    }

    /// <summary>
    /// Each object goes back to the pool of its own type, and each field is cleared so the lazy
    /// getters fetch fresh ones next time.
    /// </summary>
    protected override void RevertEffect()
    {
        base.RevertEffect();

        if (mGoTitle != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.TownTitle, mGoTitle);
            mGoTitle = null;
        }

        if (mGoHp != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.NpcHp, mGoHp);
            mGoHp = null;
        }

        if (mGoCombatFlag != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.CombatFlag, mGoCombatFlag);
            mGoCombatFlag = null;
        }

        if (mGoHangUpFlag != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.HangUpFlag, mGoHangUpFlag);
            mGoHangUpFlag = null;
        }

        if (mGoMasterTask != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.MasterTask, mGoMasterTask);
            mGoMasterTask = null;
        }

        if (mGoSubTask != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.SubTask, mGoSubTask);
            mGoSubTask = null;
        }
    }
    #endregion

    #region ai

    /// <summary>
    /// Filled in OnFinishInit and ticked in OnUpdate; it stays empty for transfer NPCs and NPCs
    /// without AI ids.
    /// </summary>
    private List<NpcAIInfo> mListAi = new List<NpcAIInfo>();

    private void OnAiTalk(NpcAIInfo _ai, int _id)
    {
        // Speech appears only when the NPC is visible and the camera is within the AI's distance
        // on the XZ plane; otherwise the line is dropped entirely, chat included.
        if (isVisible && FollowCamera.Instance != null && Utils.GetDistanceXZ(mTrans.position, FollowCamera.Instance.transform.position) <= _ai.distance)
        {
            // The bubble is placed at the NPC position and lasts for the AI's waitTime.
            var obj = UIEffectPool.Instance.ShowEffect(UIeffectType.CommonStory, position, _ai.waitTime);

            CommonStory cs = obj.GetComponent<CommonStory>();
            cs.SetText(this, LanguageManager.Instance.GetLanguage(_id), FollowCamera.Instance.followCamera);
            cs.HideBg(false);

            //同步到聊天框
            ChatAck chatAckMsg = new ChatAck();
            chatAckMsg.channel = (int)ChatChannel.world;
            chatAckMsg.language = (int)(GameSetting.languagePackage);
            chatAckMsg.country = MyTeamInfo.Instance.countryId;
            chatAckMsg.name = npcInfo.name;
            chatAckMsg.clotheID = npcInfo.modelID;
            chatAckMsg.info = "[{\"Text\":\"" + LanguageManager.Instance.GetLanguage(_id) + "\"}]";
            ChatManager.Instance.AddChatInfo(chatAckMsg);
        }
    }

    private void OnAiMove(NpcAIInfo _ai, Vector3 _pos, float _speed)
    {
        //同步到数据
        npcInfo.position = _pos;

        // Speed and target change only when the agent accepts the destination.
        if (mNavAgent != null && mNavAgent.SetDestination(_pos))
        {
            mNavAgent.speed = _speed;
            mTargetPosition = _pos;
        }
    }

    #endregion
}
