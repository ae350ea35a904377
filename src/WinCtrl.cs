/*
 * Drives one fighter on the combat stage. NewWinCtrl builds it, and its body, shadow and extra
 * animation models load as parts; once every part has reported in, it shows its HP and name widget
 * and starts an idle, attack and die state machine. An attack runs in order: OnPrepareAttack moves
 * the attacker beside the target, OnStartAttack stores a CtrlAttackNode and plays the clip, and an
 * animation event or the clip timer calls TriggleDamage. OnCauseDamage then passes each WinDamage
 * to the target's OnDamage, which applies the hit and reports back. Delayed work goes through
 * asyncDoingManager, timers and coroutines, so many callbacks first check that the fighter still
 * exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DraviLix;
using System;

public class WinCtrl : WinBehaviour, IUITarget
{
    /// <summary>
    /// Raised from the isDie setter only when the dead flag actually flips, with this fighter and
    /// the new value.
    /// </summary>
    public Action<WinCtrl, bool> actionDieChange;
    /// <summary>
    /// Invoked first in DestroyGameObject, while the GameObject and its UI still exist, so
    /// listeners can drop their references to this fighter.
    /// </summary>
    public Action<WinCtrl> actionCtrlDestroy;
    /// <summary>
    /// Receives (old, new) HP from the hp setter after clamping. OnReadyStart subscribes OnHpChange
    /// here to drive the bar, and DestroyGameObject removes it.
    /// </summary>
    public Action<int, int> actionHpChange;
    /// <summary>
    /// Receives (old, new) MP after clamping, only when the assigned value differs from the stored
    /// one.
    /// </summary>
    public Action<int, int> actionMpChange;

    /// <summary>
    /// Home spot in world space, rewritten each time combatPos is assigned. Jumps, dodges and cover
    /// moves return here.
    /// </summary>
    public Vector3 standPosition;
    /// <summary>
    /// Set to the destination when a Run finishes; it is not updated during the move.
    /// </summary>
    public Vector3 currentPosition;

    /// <summary>
    /// States are registered on this machine only in OnInitState, which runs after loading is
    /// finished.
    /// </summary>
    private WinCtrlStateMachine mWinCtrlStateMachine = new WinCtrlStateMachine();


    /// <summary>
    /// Player record this fighter mirrors: camp, HP and MP limits, slot and defence flag are read
    /// from it, so it must be set before combatPos is assigned.
    /// </summary>
    protected DraviLix.WinPlayer mWinplayer;



    #region Load
    /// <summary>
    /// Root of the assembled body. It is hidden while an extra WinAniCtrl plays an action and while
    /// HideBody is active.
    /// </summary>
    protected GameObject mModel;
    protected GameObject mShadow;
    protected BoxCollider mBoxCollider;
    /// <summary>
    /// Legacy Animation of the body, set in OnAssembleAnimation. OnUpdate uses it to notice when a
    /// one-shot clip has ended, and RefreshAniStopState freezes it.
    /// </summary>
    protected Animation mAni;
    protected AudioSource mAudioSound;
    protected CtrlUIHelper mCtrlUIHelper;
    protected CtrlBuffHelper mCtrlBuffHelper;
    protected DamageBackHelper mDamageBackHelper;
    protected ParticleCtrl mParticleCtrlSelectFlag;
    protected ParticleCtrl mParticleCtrlDieFlag;
    /// <summary>
    /// Pooled HP, name and ready widget, taken in OnReadyStart and returned to UIEffectPool on
    /// destroy. It is null until loading completes, which is why the UI code checks it first.
    /// </summary>
    protected CombatPlayerUI mTrCombatPlayerUI;
    /// <summary>
    /// Set during the delayed part of a coma-like idle entry, so that OnUpdate does not replace the
    /// current clip with the stand loop.
    /// </summary>
    protected bool mForbindUpdateAni;

    /// <summary>
    /// Extra animation controllers keyed by ModelData id. They are used when the template maps an
    /// action type to a separate model instead of the main body.
    /// </summary>
    protected Dictionary<int, WinAniCtrl> mDicWinAniCtrl = new Dictionary<int, WinAniCtrl>();
    #endregion

    #region Base Info
    /// <summary>
    /// Becomes true one frame after the last FinishInitCtrl call. PlayAnimation does nothing until
    /// then.
    /// </summary>
    protected bool mHasLoadOk;
    protected AnimationEventCtrl mAnimationEventCtrl;
    protected int mCountry;
    /// <summary>
    /// Outstanding load steps: 1 for this body's animation part, plus one for each distinct extra
    /// animation model.
    /// </summary>
    protected int mInitCtrlCount;
    /// <summary>
    /// Guards the highlight effects. It is set by OnPress and for the length of the click
    /// ping-pong, so a click during either one is ignored.
    /// </summary>
    private bool mShow;
    /// <summary>
    /// Marks that SetMaterial replaced materials, so RecoverMaterial only restores after an actual
    /// swap, and only once.
    /// </summary>
    private bool mHasSetMaterial;

    /// <summary>
    /// Current combat partner, linked by ChangeCombatPartner.
    /// </summary>
    protected WinCtrl mCombatCtrl;

    /// <summary>
    /// Material of each renderer captured by SaveMaterial. It is used to undo SetMaterial and to
    /// tint the model for highlights.
    /// </summary>
    protected Dictionary<Renderer, CombatMaterialInfo> mDicMaterials = new Dictionary<Renderer, CombatMaterialInfo>();

    protected DraviLix.WinAttributeSet mWinAttributeSet = new DraviLix.WinAttributeSet();

    /// <summary>
    /// Grid slot split into row and column by the combatPos setter. Row 0 counts as having nobody
    /// in front (see hasFrontWinPlayer).
    /// </summary>
    private int mRow;
    private int mCol;

    /// <summary>
    /// Offset from the feet to the top of the model, filled in OnInit from modelHeight.
    /// </summary>
    protected Vector3 mOffTopPosition;

    /// <summary>
    /// Both start at -1, so the first assignment in OnReadyStart always differs and fires the
    /// change events; clamped values are never negative.
    /// </summary>
    private int mHp = -1;
    private int mMp = -1;

    private bool mIsDie;

    /// <summary>
    /// breakHurtPlay freezes animation the same way a stop buff does. PlayHurtAniWithBlack sets it
    /// and the next PlayHurtAni clears it.
    /// </summary>
    private bool mbBreakHurtPlay;
    private bool mbStopAni;
    private bool mbComaBuff;

    /// <summary>
    /// Target of the last melee jump this turn. A further normal attack on the same target is made
    /// in place, without moving. OnCombatEnter resets it.
    /// </summary>
    private WinCtrl mLastAttackCtrl;
    /// <summary>
    /// Set when this fighter has jumped away from standPosition and still has to run back, which
    /// OnEndUseSkill or a coma-like idle entry does.
    /// </summary>
    private bool mHasJumpBack;
    /// <summary>
    /// Records whether the last jump landed behind the target. If so, the run back hides the body
    /// again for JimpTime.
    /// </summary>
    private bool mIsHideBody;

    private bool mbReady;
    /// <summary>
    /// Fighter this one is currently covering through OnYuanhuStart, and the time used both for the
    /// move in and for the move back.
    /// </summary>
    private WinCtrl mBeYuanhuer;
    private float mYuanhuTime;


    /// <summary>
    /// Particle effect id the current select flag was taken with. It is kept so that the flag goes
    /// back under the same id even if the getter would now choose a different one.
    /// </summary>
    private int mSelectFlagEffectId = 118;

    /// <summary>
    /// Target rotation. OnUpdate turns trans toward it a little each frame, so assigning it
    /// produces a smooth turn rather than a snap.
    /// </summary>
    protected Quaternion mNowQua;

    /// <summary>
    /// 人物隐藏模型，即隐藏人物模型，hp，阴影
    /// </summary>
    private bool mbHide;
    /// <summary>
    /// HideBody timer: the body is shown again once GameTime.time - mHideStartTime reaches mHideCD.
    /// </summary>
    private float mHideStartTime;
    private float mHideCD;

    /// <summary>
    /// Attack state timer. Elapsed time is compared with the attack clip length; when the length is
    /// reached, damage is forced if no animation event has triggered it yet.
    /// </summary>
    private float mAttackStartTime;
    private float mAttackNeedTime;
    private bool mHasTriggleDamage;

    /// <summary>
    /// Current chat bubble and the timer that returns it after 2 s. A new chat message replaces
    /// both.
    /// </summary>
    private GameObject mGoCommonStory;
    private Timer mTimer;
    #endregion

    #region Ready
    /// <summary>
    /// Breakpoints for the HP bar slider: 0 HP maps to A, half HP to B and full HP to C, with
    /// straight-line steps in between (see OnHpChange).
    /// </summary>
    private float mHpParamA = 0.578f;
    private float mHpParamB = 0.721f;
    private float mHpParamC = 0.847f;
    private float mMpParamA = 0.568f;
    private float mMpParamB = 0.73f;
    private float mMpParamC = 0.842f;
    #endregion

    #region Attack
    /// <summary>
    /// Attack bookkeeping per AttackParamInfo. Entries are added in OnStartAttack and cleared in
    /// StartTurnSkill. The damage code reads nodes with the indexer, so an attack that is missing
    /// here throws KeyNotFoundException.
    /// </summary>
    private Dictionary<AttackParamInfo, CtrlAttackNode> mDicAttack = new Dictionary<AttackParamInfo, CtrlAttackNode>();
    #endregion

    #region Run
    /// <summary>
    /// False while a Run is in progress. RunBackHandle waits for it to become true before it starts
    /// the next move.
    /// </summary>
    private bool mbOverRun = true;
    #endregion

    #region State
    /// <summary>
    /// Attacks that have entered the attack state but are not resolved yet. TriggleDamage dequeues
    /// the oldest one, while OnShowHurt only peeks.
    /// </summary>
    private Queue<AttackParamInfo> mQuAttackParam = new Queue<AttackParamInfo>();
    #endregion


    public WinInfo info
    {
        get
        {
            return mWinInfo;
        }
    }

    /// <summary>
    /// Element id for clash checks. The player's own value wins when it is non-zero; otherwise the
    /// template's value is used.
    /// </summary>
    public int wuxingID
    {
        get
        {
            if (winPlayer.wuxing != 0)
            {
                return winPlayer.wuxing;
            }
            return info.wuXingID;
        }
    }

    public DraviLix.WinPlayer winPlayer
    {
        get
        {
            return mWinplayer;
        }
    }

    public bool hasLoadOk
    {
        get
        {
            return mHasLoadOk;
        }
    }

    /// <summary>
    /// Factory: creates an empty GameObject named id(configID) under the given parent, adds this
    /// component and starts loading. mCountry is set before InitWinCtrl, so it is ready when
    /// OnReadyStart runs later.
    /// </summary>
    public static WinCtrl NewWinCtrl(WinInfo _info, DraviLix.WinPlayer _player, Transform _fartr, int _country)
    {
        GameObject obj = new GameObject(string.Empty + _info.id.ToString() + "(" + _info.configID + ")");
        Utils.SetTransParent(obj, _fartr);
        WinCtrl winctrl = obj.AddComponent<WinCtrl>();
        winctrl.mCountry = _country;
        winctrl.InitWinCtrl(_info, _player);
        return winctrl;
    }

    /// <summary>
    /// mWinplayer must be assigned before combatPos, because the combatPos setter reads its camp to
    /// look up standPosition.
    /// </summary>
    protected void InitWinCtrl(WinInfo _info, DraviLix.WinPlayer _player)
    {
        mWinplayer = _player;
        combatPos = _player.combatPos;
        InitInfo(_info, Vector3.zero, Quaternion.identity);
        // Counts the body's own animation part. Each extra animation model created below adds one
        // more pending step.
        mInitCtrlCount = 1;

        List<ModelData> lst = _info.GetAniModelDataList();
        foreach (ModelData md in lst)
        {
            // A model id that appears twice in the list creates no second controller and no extra
            // pending count.
            if (!mDicWinAniCtrl.ContainsKey(md.id))
            {
                mInitCtrlCount++;
                ModelInfo minfo = ModelInfo.NewMobInfo(md, 0);
                WinAniCtrl winanictrl = WinAniCtrl.NewWinAniCtrl(minfo, this, trans);
                // Extra controllers start hidden; PlayAnimation shows the one whose action is
                // being played.
                winanictrl.SetActive(false);
                mDicWinAniCtrl[md.id] = winanictrl;
            }
        }
    }

    /// <summary>
    /// Adds physics pieces sized from the model: a box collider from the ground up to modelHeight,
    /// which remote bullets test against, and a kinematic Rigidbody without gravity, which Unity
    /// needs before trigger callbacks can fire without physics moving the object.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        mBoxCollider = gameObject.AddComponent<BoxCollider>();
        mBoxCollider.center = new Vector3(0, modelHeight / 2, 0);
        mBoxCollider.size = new Vector3(modelWidth, modelHeight, modelWidth);
        Rigidbody rig = gameObject.AddComponent<Rigidbody>();
        rig.useGravity = false;
        rig.isKinematic = true;

        mAudioSound = gameObject.AddComponent<AudioSource>();

        mCtrlUIHelper = new CtrlUIHelper(this);
        mCtrlBuffHelper = new CtrlBuffHelper(this);
        // Every buff add or remove is reported back, so the animation freeze and the idle clip
        // follow the current buff set.
        mCtrlBuffHelper.actionBuffChange = OnBuffChange;
        mDamageBackHelper = new DamageBackHelper(this);

        mOffTopPosition = Vector3.zero;
        mOffTopPosition.y = modelHeight;
    }

    /// <summary>
    /// Called once per finished load step. When the count reaches zero, it waits one frame, then
    /// marks loading done, registers the states and builds the UI. With two extra models the count
    /// starts at 3, so three calls are needed: 3, 2, 1, 0.
    /// </summary>
    public void FinishInitCtrl()
    {
        --mInitCtrlCount;
        if (mInitCtrlCount <= 0)
        {
            // Loading is flagged done inside the delayed callback, so PlayAnimation still returns
            // 0 during the frame in which loading finished.
            FrameCount fc = FrameCount.CreateFrameCount();
            fc.Start(1, delegate()
            {
                mHasLoadOk = true;
                OnInitState();
                OnReadyStart();
            });
            // Only on the last call, so the demon assist offset is applied once.
            InitEnterShowPos();
        }
    }

    /// <summary>
    /// Chat bubbles are wired for every fighter except enemies in arena battles. The unregister
    /// below applies the same test, so each add is paired with a remove.
    /// </summary>
    protected override void OnRegisterEvent()
    {
        base.OnRegisterEvent();
        if (!(mWinplayer.camp == DraviLix.WinCombatCamp.Enemy && CombatStage.Instance.battleType == DraviLix.WinBattleType.arena))
        {
            ChatManager.Instance.actionChatInfoChange += OnChatInfoChange;
            ChatManager.Instance.actionFastChatInfoChange += OnChatInfoChange;
        }
    }

    protected override void OnUnRegisterrEvent()
    {
        base.OnUnRegisterrEvent();
        // The stage may already be gone at teardown; in that case the camp test cannot run and
        // nothing is removed.
        if (CombatStage.Instance != null)
        {
            if (!(mWinplayer.camp == DraviLix.WinCombatCamp.Enemy && CombatStage.Instance.battleType == DraviLix.WinBattleType.arena))
            {
                ChatManager.Instance.actionChatInfoChange -= OnChatInfoChange;
                ChatManager.Instance.actionFastChatInfoChange -= OnChatInfoChange;
            }
        }
    }


    /// <summary>
    /// Tears the fighter down in this order: notify listeners, restore borrowed materials, return
    /// the pooled UI and the select flag, clear the helpers, then destroy the GameObject and the
    /// extra animation controllers. It returns early when the component or its GameObject has
    /// already been destroyed.
    /// </summary>
    public void DestroyGameObject()
    {
        if (this == null || gameObject == null)
        {
            return;
        }
        if (actionCtrlDestroy != null)
        {
            actionCtrlDestroy(this);
        }
        RecoverMaterial();

        // Unhooked before the widget goes back to the pool, so later HP changes do not write into
        // a pooled widget.
        actionHpChange -= OnHpChange;
        if (mTrCombatPlayerUI != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.CombatPlayerUI, mTrCombatPlayerUI.mTr.gameObject);
        }
        if (mParticleCtrlSelectFlag != null)
        {
            // The flag goes back to the pool of the effect id it was shown with.
            ParticleCtrlPool.Instance.RevertParticleCtrl(mSelectFlagEffectId, mParticleCtrlSelectFlag);
            mParticleCtrlSelectFlag = null;
        }

        mCtrlUIHelper.Clear();
        mCtrlBuffHelper.Clear();
        OnRecycle();

        Destroy(gameObject);
        mTrans = null;

        foreach (WinAniCtrl wac in mDicWinAniCtrl.Values)
        {
            wac.DestroyGameObject();
        }
        mDicWinAniCtrl.Clear();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// The clip list for the body comes from the template's combat animation paths.
    /// </summary>
    protected override List<string> GetInitAniList()
    {
        return mWinInfo.GetCombatAnimationPath();
    }

    /// <summary>
    /// Rebuilds the shadow part and registers the animation part as its dependency, then adds it
    /// back under the shadow part name.
    /// </summary>
    public override void SetShadow(int _qualityLevel)
    {
        production.RemovePart(shadowPartName);
        ModelPart mp = new ModelPart("Prefabs/Shadow", OnAssembleShadow, true);
        mp.AddDependPart(production.GetPart(animationPartName));
        production.AddPart(shadowPartName, mp);
    }

    /// <summary>
    /// Once the body model exists, its AnimationEventCtrl is routed to this fighter's handlers, so
    /// clip events can trigger damage, hurt, camera shake, time scale, black screen, effects and
    /// sounds. The materials are captured right away.
    /// </summary>
    override protected void OnAssemblePlayerModel(Part _part, Action _complete)
    {
        base.OnAssemblePlayerModel(_part, _complete);
        PlayerModelPart pmp = _part as PlayerModelPart;
        mModel = pmp.GetProduct();
        mAnimationEventCtrl = mModel.GetOrAddComponent<AnimationEventCtrl>();
        mAnimationEventCtrl.actionEffect = OnEffect;
        mAnimationEventCtrl.actionShakeCamera = OnShakeCamera;
        mAnimationEventCtrl.actionShowHurt = OnShowHurt;
        mAnimationEventCtrl.actionStopDamage = OnStopDamage;
        mAnimationEventCtrl.actionTriggleDamage = OnTriggleDamage;
        mAnimationEventCtrl.actionTimeScale = OnTimeScale;
        mAnimationEventCtrl.actionBlackScreen = OnBlackScreen;
        mAnimationEventCtrl.actionSound = OnSound;
        SaveMaterial();
    }

    /// <summary>
    /// Animation part done: keeps the Animation for the stop and idle checks, then counts one
    /// finished load step.
    /// </summary>
    override protected void OnAssembleAnimation(Part _part, Action _complete)
    {
        base.OnAssembleAnimation(_part, _complete);
        PlayerModelPart pmp = production.GetPart<PlayerModelPart>(playerPartName);
        mAni = pmp.GetAnimation();
        FinishInitCtrl();
    }

    /// <summary>
    /// Weapon and headwear add renderers, so materials are captured again. SaveMaterial clears and
    /// rescans the model each time, so the latest scan is the one that counts.
    /// </summary>
    override protected void OnAssembleWeaponModel(Part _part, Action _complete)
    {
        base.OnAssembleWeaponModel(_part, _complete);
        SaveMaterial();
    }

    override protected void OnAssembleHeadwear(Part _part, Action _complete)
    {
        base.OnAssembleHeadwear(_part, _complete);
        SaveMaterial();
    }

    override protected void OnAssembleShadow(Part _part, Action _complete)
    {
        base.OnAssembleShadow(_part, _complete);
        ModelPart mp = _part as ModelPart;
        mShadow = mp.GetProduct();
    }

    /// <summary>
    /// Runs once after loading. It takes the HP and name widget from the pool at hpPosition, sets
    /// the name colour, and hides the name, country and ready flag until OnWaitEnter. It then
    /// applies the starting HP and MP and enters idle or die. The HP listener is subscribed before
    /// hp is assigned, so the first assignment already sets the bar.
    /// </summary>
    private void OnReadyStart()
    {
        GameObject go = UIEffectPool.Instance.ShowEffect(UIeffectType.CombatPlayerUI, hpPosition, 0.0f);
        mTrCombatPlayerUI = go.GetComponent<CombatPlayerUI>();
        Utils.SetActive(mTrCombatPlayerUI.mTr, true);
        mTrCombatPlayerUI.mTr.localScale = 0.6f * Vector3.one;
        UpdateHpBar();
        Utils.SetActive(mTrCombatPlayerUI.mTrReadyFlag, false);
        if (mCountry > 0)
        {
            mTrCombatPlayerUI.mSprCountry.spriteName = GameUtils.GetCountryIconById(mCountry);
        }
        Utils.SetActive(mTrCombatPlayerUI.mSprCountry, false);
        mTrCombatPlayerUI.SetName(mWinInfo.name);
        // Name colour: green for the player's own main partner, the career quality colour when a
        // career is set, white otherwise.
        if (mWinplayer.id == MyTeamInfo.Instance.masterPartner.id)
        {
            mTrCombatPlayerUI.mLabName.color = Color.green;
        }
        else
        {
            int careerid = mWinplayer.career;
            if (careerid != 0)
            {
                CareerData cd = LoaderManager.Instance.GetConfigData<CareerData>(careerid);
                mTrCombatPlayerUI.mLabName.color = GameUtils.qualityColor[cd.qualityCount];
            }
            else
            {
                mTrCombatPlayerUI.mLabName.color = Color.white;
            }
        }
        Utils.SetActive(mTrCombatPlayerUI.mLabName, false);
        actionHpChange += OnHpChange;
        // Starting values are clamped into 0..max. An inithp of 0 makes isDie true here, and
        // OnRefreshCommonState then enters the die state.
        hp = Mathf.Clamp(mWinplayer.inithp, 0, maxHp);
        mp = Mathf.Clamp(mWinplayer.initmp, 0, maxMp);
        OnRefreshCommonState();
    }

    /// <summary>
    /// Combat end undoes any material swap that is still active.
    /// </summary>
    public void OnEndCombat()
    {
        RecoverMaterial();
    }

    /// <summary>
    /// Bar visibility rule: in pvp an enemy's bar is always hidden; otherwise the bar shows only
    /// while the fighter is alive. It is called when isDie flips and once during UI setup.
    /// </summary>
    protected void UpdateHpBar()
    {
        if (mTrCombatPlayerUI == null)
        {
            return;
        }
        if (CombatStage.Instance.battleType == WinBattleType.pvp)
        {
            if (mWinplayer.camp == WinCombatCamp.Enemy)
            {
                //此玩家为敌方玩家，则计算对方ctrl默认不显示hp
                mTrCombatPlayerUI.mTrBar.gameObject.SetActive(false);
            }
            else
            {
                mTrCombatPlayerUI.mTrBar.gameObject.SetActive(!isDie);
            }
        }
        else
        {
            mTrCombatPlayerUI.mTrBar.gameObject.SetActive(!isDie);
        }

    }

    #region Common Material And PingPang
    /// <summary>
    /// Click feedback: tints every saved material and scales the model to 1.15x and back over 0.5
    /// s, unless a highlight is already running.
    /// </summary>
    public void OnShowClickCtrlEffect()
    {
        if (!mShow)
        {
            foreach (CombatMaterialInfo info in mDicMaterials.Values)
            {
                info.SetEffect(Color.white, 0.0f, 1.0f, 0.5f);
            }
            StartCoroutine(ScaleModelPingpong(1.15f, 0.5f));
        }
    }

    /// <summary>
    /// Grows the model by _scale over half of _time, then shrinks it back over the other half; with
    /// 1.15 and 0.5 s, each half takes 0.25 s. Vector3.Lerp clamps t above 1, so each half ends
    /// exactly on its target scale.
    /// </summary>
    IEnumerator ScaleModelPingpong(float _scale, float _time)
    {
        mShow = true;
        Vector3 start = mModel.transform.localScale;
        Vector3 end = start * _scale;
        float t = _time / 2;
        float n = 0.0f;
        while (n < t)
        {
            n += GameTime.fixDeltaTime;
            yield return null;
            mModel.transform.localScale = Vector3.Lerp(start, end, n / t);
        }
        n = 0.0f;
        while (n < t)
        {
            n += GameTime.fixDeltaTime;
            yield return null;
            mModel.transform.localScale = Vector3.Lerp(end, start, n / t);
        }
        mShow = false;
    }

    /// <summary>
    /// Moves the model scale from its current size toward the template scale times _scale (_front
    /// true), or back to the template scale. An interrupted press or release therefore continues
    /// from wherever the size is.
    /// </summary>
    IEnumerator ScaleModel(float _scale, float _time, bool _front)
    {
        Vector3 st = Vector3.one * mWinInfo.scale;
        Vector3 start = mModel.transform.localScale;
        Vector3 end = _front ? (st * _scale) : (st);
        float t = _time;
        float n = 0.0f;
        while (n < t)
        {
            n += GameTime.fixDeltaTime;
            yield return null;
            mModel.transform.localScale = Vector3.Lerp(start, end, n / t);
        }
    }

    /// <summary>
    /// Press highlight. It only acts when the press state changes: pressing tints the model and
    /// grows it to 1.15x in 0.2 s, and releasing restores the materials and shrinks it back to the
    /// template scale.
    /// </summary>
    public void OnPress(bool _press)
    {
        if (_press != mShow)
        {
            mShow = _press;
            if (mShow)
            {
                foreach (CombatMaterialInfo info in mDicMaterials.Values)
                {
                    info.SetEffect(Color.white, 0.0f, 1.0f, 0.0f);
                }
                StartCoroutine(ScaleModel(1.15f, 0.2f, true));
            }
            else
            {
                foreach (CombatMaterialInfo info in mDicMaterials.Values)
                {
                    info.ReCover();
                }
                StartCoroutine(ScaleModel(1.15f, 0.2f, false));
            }
        }
    }

    /// <summary>
    /// Reading Renderer.material gives each renderer its own material instance, and that instance
    /// is what RecoverMaterial puts back. Inactive children are included, so hidden parts are
    /// restored as well.
    /// </summary>
    private void SaveMaterial()
    {
        mDicMaterials.Clear();
        Renderer[] rds = mModel.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < rds.Length; ++i)
        {
            Renderer rd = rds[i];
            if (rd.material != null)
            {
                mDicMaterials[rd] = new CombatMaterialInfo(rd.material);
            }
        }
    }

    /// <summary>
    /// Temporarily replaces every saved renderer's material with _mat; particle renderers are
    /// switched off instead. A null material changes nothing and does not set the restore flag.
    /// </summary>
    public void SetMaterial(Material _mat)
    {
        if (_mat != null)
        {
            mHasSetMaterial = true;
            foreach (KeyValuePair<Renderer, CombatMaterialInfo> info in mDicMaterials)
            {
                if (info.Key != null)
                {
                    if (info.Key is ParticleSystemRenderer)
                    {
                        //粒子暂时禁用material变换。
                        info.Key.enabled = false;
                    }
                    else
                    {
                        info.Key.material = _mat;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Undoes SetMaterial: re-enables particle renderers and puts the saved materials back.
    /// Renderers destroyed in the meantime are skipped.
    /// </summary>
    public void RecoverMaterial()
    {
        if (mHasSetMaterial)
        {
            mHasSetMaterial = false;
            foreach (KeyValuePair<Renderer, CombatMaterialInfo> info in mDicMaterials)
            {
                if (info.Key != null)
                {
                    if (info.Key is ParticleSystemRenderer)
                    {
                        info.Key.enabled = true;
                    }
                    else
                    {
                        info.Key.material = info.Value.mat;
                    }

                }
            }
        }
    }
    #endregion

    public WinCtrl nowCombatCtrl
    {
        get
        {
            return mCombatCtrl;
        }
    }

    /// <summary>
    /// Links both players' records and flags the newly attached partner as summoned. Passing null
    /// only unlinks this side.
    /// </summary>
    public void ChangeCombatPartner(WinCtrl _wc)
    {
        mCombatCtrl = _wc;
        if (_wc != null)
        {
            mWinplayer.combatPartner = _wc.mWinplayer;
            _wc.mWinplayer.hasSummon = true;
        }
        else
        {
            mWinplayer.combatPartner = null;
        }
    }

    /// <summary>
    /// Swaps between the front and back row. The destination comes from the opposite slot, the
    /// combatPos setter updates standPosition, and the fighter runs there over 0.5 s facing the
    /// move, then turns back to its parent's forward direction.
    /// </summary>
    public void SwapPos()
    {
        Vector3 targetPos = CombatStage.Instance.GetCampPositon(mWinplayer.camp, combatOffPos);
        combatPos = combatOffPos;

        Run(targetPos, 0.5f, true, string.Empty, WrapMode.Loop, delegate()
        {
            mNowQua = Quaternion.LookRotation(trans.parent.forward);
        });
        mWinplayer.combatPos = combatPos;
    }

    public void Disappear()
    {
        DestroyGameObject();
    }

    /// <summary>
    /// Plays effect 714 on the fighter, then after 1 s returns the effect to the pool and destroys
    /// the fighter.
    /// </summary>
    public void EscapeAwaySuccess()
    {
        ParticleCtrl pc = ParticleCtrlPool.Instance.ShowEffect(714, this);
        Wait(1.0f, delegate()
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(714, pc);
            Disappear();
        });
    }

    /// <summary>
    /// Runs _callback after _time seconds, in a coroutine on this component.
    /// </summary>
    public void Wait(float _time, System.Action _callback)
    {
        StartCoroutine(Wait_CO(_time, _callback));
    }

    /// <summary>
    /// WaitForSeconds follows Time.timeScale, so a slow-motion time scale stretches these waits.
    /// </summary>
    private IEnumerator Wait_CO(float _time, Action _callback = null)
    {
        yield return new WaitForSeconds(_time);
        if (_callback != null)
        {
            _callback();
        }
    }

    /// <summary>
    /// Failed escape: drives the model with a cached animator controller and shows effect 129.
    /// After 0.5 s it removes the Animator again and returns the effect.
    /// </summary>
    public void EscapeAwayFail()
    {
        Animator ani = mModel.GetOrAddComponent<Animator>();
        ani.runtimeAnimatorController = ResourcesManager.Instance.GetCacheResources("CameraAni/escape") as RuntimeAnimatorController;
        ani.Play("normal");
        ParticleCtrl pc = ParticleCtrlPool.Instance.ShowEffect(129, this);
        CombatStage.Instance.asyncDoingManager.AddAsyncDoing(null, null, delegate(object a)
        {
            if (ani != null)
            {
                Destroy(ani);
            }
            ParticleCtrlPool.Instance.RevertParticleCtrl(129, pc);
        },
            0.5f, 0.0f, null
        );
    }

    #region State
    /// <summary>
    /// Registers the enter, update and leave handlers for idle, attack and die, and starts in idle.
    /// It is called once, after loading.
    /// </summary>
    protected void OnInitState()
    {
        mWinCtrlStateMachine.RegisterState(WinCtrlState.idle, OnEnterIdle, OnUpdateIdle, OnLeaveIdle);
        mWinCtrlStateMachine.RegisterState(WinCtrlState.attack, OnEnterAttack, OnUpdateAttack, OnLeaveAttack);
        mWinCtrlStateMachine.RegisterState(WinCtrlState.die, OnEnterDie, OnUpdateDie, OnLeaveDie);
        mWinCtrlStateMachine.SetInitState(WinCtrlState.idle);
    }
    #endregion

    #region 判断参数
    /// <summary>
    /// Projects the top of the model through the main camera and back through the UI effect camera,
    /// which gives a point in UI space above the head.
    /// </summary>
    public Vector3 GetUIPosition()
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(position + new Vector3(0, modelHeight, 0));
        return CombatStage.Instance.uiEffectCamera.ScreenToWorldPoint(pos);
    }

    public Vector3 GetFixedUIPosition()
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(position + new Vector3(0, modelHeight, 0));
        return CombatStage.Instance.uiEffectCamera.ScreenToWorldPoint(pos);
    }

    /// <summary>
    /// Linear slot index: row * CombatCol + col. For example, with a CombatCol of 5, index 7 is row
    /// 1, column 2. Setting it also recomputes standPosition for this camp but does not move the
    /// fighter.
    /// </summary>
    public int combatPos
    {
        get
        {
            return mRow * WinCombat.CombatCol + mCol;
        }
        set
        {
            mRow = value / WinCombat.CombatCol;
            mCol = value % WinCombat.CombatCol;
            standPosition = CombatStage.Instance.GetCampPositon(mWinplayer.camp, value);
        }
    }

    /// <summary>
    /// Slot in the other row of the same column. With a CombatCol of 5, slot 2 maps to 7 and slot 7
    /// maps back to 2.
    /// </summary>
    public int combatOffPos
    {
        get
        {
            int ret = combatPos;
            return (ret < WinCombat.CombatCol) ? (ret + WinCombat.CombatCol) : (ret - WinCombat.CombatCol);
        }
    }

    /// <summary>
    /// True only for a back-row fighter (row other than 0) whose front slot holds a living fighter.
    /// </summary>
    public bool hasFrontWinPlayer
    {
        get
        {
            if (mRow == 0)
            {
                return false;
            }
            WinCtrl frontWc = CombatStage.Instance.FindWinCtrlByPos(mWinplayer.camp, combatOffPos);
            if (frontWc == null || frontWc.isDie)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Distance in steps: 1, plus 1 if this fighter is covered from the front, plus 1 if the other
    /// fighter is. Two covered back-row fighters give 3.
    /// </summary>
    public int GetDistance(WinCtrl _wc)
    {
        int myOffSet = hasFrontWinPlayer ? 2 : 1;
        if (_wc != null && _wc.hasFrontWinPlayer)
        {
            return myOffSet + 1;
        }
        return myOffSet;
    }

    /// <summary>
    /// Anchor for the HP widget, slightly below the fighter's position. LateUpdate keeps the widget
    /// there.
    /// </summary>
    Vector3 hpPosition
    {
        get
        {
            return position - new Vector3(0, 0.22f, 0);
        }
    }

    /// <summary>
    /// Same projection as GetUIPosition, but from mOffTopPosition and raised by 30 screen pixels.
    /// </summary>
    Vector3 selectPosition
    {
        get
        {
            Vector3 pos = Camera.main.WorldToScreenPoint(position + mOffTopPosition);
            pos.y += 30;
            return CombatStage.Instance.uiEffectCamera.ScreenToWorldPoint(pos);
        }
    }

    public int maxHp
    {
        get
        {
            return mWinplayer.maxHp;
        }
    }

    public int maxMp
    {
        get
        {
            return mWinplayer.maxMp;
        }
    }

    /// <summary>
    /// Values are clamped into 0..maxHp, and isDie follows the result: 0 marks the fighter dead and
    /// any positive value clears it. For example, HP 30 minus a 50 hit assigns -20, which is stored
    /// as 0.
    /// </summary>
    public int hp
    {
        get
        {
            return mHp;
        }
        set
        {
            if (mHp != value)
            {
                int oldHp = mHp;
                mHp = Mathf.Clamp(value, 0, maxHp);
                isDie = mHp <= 0;
                if (actionHpChange != null)
                {
                    actionHpChange(oldHp, mHp);
                }
            }
        }
    }

    public WinCombatCamp camp
    {
        get
        {
            return mWinplayer.camp;
        }
    }

    /// <summary>
    /// Clamped into 0..maxMp like hp, but without any effect on death.
    /// </summary>
    public int mp
    {
        get
        {
            return mMp;
        }
        set
        {
            if (mMp != value)
            {
                int oldMp = mMp;
                mMp = Mathf.Clamp(value, 0, maxMp);
                if (actionMpChange != null)
                {
                    actionMpChange(oldMp, mMp);
                }
            }
        }
    }

    /// <summary>
    /// Chooses the select flag effect from the element clash between the commanding fighter and
    /// this one, in average mode, where 1000 is neutral. Only skills of group 0 or 1 pick 715 above
    /// 1000 or 716 below it; everything else gets 118. The chosen id is stored so the flag is later
    /// returned under it.
    /// </summary>
    public int selectFlagEffectId
    {
        get
        {
            WuXingData attacker = LoaderManager.Instance.GetConfigData<WuXingData>(CombatStage.Instance.nowCommandCtrl.wuxingID);
            WuXingData defencer = LoaderManager.Instance.GetConfigData<WuXingData>(wuxingID);
            SkillInfo skillinfo = SkillManager.Instance.nowCombatOpSkill;
            int clash = ElementClash(attacker, defencer, skillinfo, false);
            if (skillinfo != null && (skillinfo.groupID == 0 || skillinfo.groupID == 1))
            {
                if (clash > 1000)
                {
                    mSelectFlagEffectId = 715;
                }
                else if (clash < 1000)
                {
                    mSelectFlagEffectId = 716;
                }
                else
                {
                    mSelectFlagEffectId = 118;
                }
            }
            else
            {
                mSelectFlagEffectId = 118;
            }
            return mSelectFlagEffectId;
        }
    }

    /// <summary>
    /// Showing picks the effect id at that moment and does nothing if a flag is already shown.
    /// Hiding returns the flag under the stored id.
    /// </summary>
    public bool showSlectFlag
    {
        get
        {
            return mParticleCtrlSelectFlag != null;
        }
        set
        {
            if (value)
            {
                if (mParticleCtrlSelectFlag == null)
                {
                    mParticleCtrlSelectFlag = ParticleCtrlPool.Instance.ShowEffect(selectFlagEffectId, this);
                }
            }
            else
            {
                if (mParticleCtrlSelectFlag != null)
                {
                    ParticleCtrlPool.Instance.RevertParticleCtrl(mSelectFlagEffectId, mParticleCtrlSelectFlag);
                    mParticleCtrlSelectFlag = null;
                }
            }
        }
    }

    public bool isDieCanRecover
    {
        get
        {
            return mWinplayer.isDieCanRecover;
        }
    }

    /// <summary>
    /// Refreshes the bar and notifies listeners only when the value actually changes.
    /// </summary>
    public bool isDie
    {
        get
        {
            return mIsDie;
        }
        set
        {
            if (mIsDie != value)
            {
                mIsDie = value;
                UpdateHpBar();
                if (actionDieChange != null)
                {
                    actionDieChange(this, mIsDie);
                }
            }
        }
    }
    #endregion

    #region 战斗属性接口
    /// <summary>
    /// Combat attributes are kept in a local set, separate from the player record.
    /// </summary>
    public void AddAttributeValue(WinAttributeType _type, int _value)
    {
        mWinAttributeSet.AddAttributeValue(_type, _value);
    }

    public int GetAttributeValue(WinAttributeType _type)
    {
        return mWinAttributeSet.GetAttributeValue(_type);
    }
    #endregion

    #region Event Do
    /// <summary>
    /// Maps the HP fraction piecewise onto the slider: 0..0.5 lies between A and B, and 0.5..1
    /// between B and C. At 75% HP that is Lerp(0.721, 0.847, 0.5) = 0.784; at 25% it is Lerp(0.578,
    /// 0.721, 0.5) ≈ 0.650.
    /// </summary>
    private void OnHpChange(int _old, int _now)
    {
        if (mTrCombatPlayerUI != null)
        {
            float per = (float)hp / maxHp;
            if (per > 0.5f)
            {
                mTrCombatPlayerUI.mSliHpBar.value = Mathf.Lerp(mHpParamB, mHpParamC, (per - 0.5f) / 0.5f);
            }
            else
            {
                mTrCombatPlayerUI.mSliHpBar.value = Mathf.Lerp(mHpParamA, mHpParamB, per / 0.5f);
            }
        }
    }

    private void OnCameraRotation()
    {
        if (mTrCombatPlayerUI != null)
        {
            mTrCombatPlayerUI.mTr.position = hpPosition;
        }
    }
    #endregion

    #region Model Ani
    /// <summary>
    /// Plays a clip by name, looping.
    /// </summary>
    public float PlayAnimation(string _clipname)
    {
        return PlayAnimation(_clipname, WrapMode.Loop);
    }

    public float PlayAnimation(ModleActionType _actiontype, WrapMode _wrapmode, float _speed = 1.0f)
    {
        return PlayAnimation(_actiontype.ToString(), _wrapmode, _speed);
    }

    /// <summary>
    /// Returns the clip length reported by whichever controller plays the clip, or 0 when animation
    /// is stopped or loading is not done. A name that matches a ModleActionType mapped to an extra
    /// model plays there, with the main body hidden. Any other name plays on the main body, which
    /// is shown again unless HideBody is active.
    /// </summary>
    public override float PlayAnimation(string _clipname, WrapMode _wrapmode, float _speed = 1.0f)
    {
        if (!stopAni && hasLoadOk)
        {
            WinAniCtrl wac = null;
            // Enum.IsDefined is case-sensitive, so the clip name must match the enum member
            // exactly to be routed to an extra model.
            if (Enum.IsDefined(typeof(ModleActionType), _clipname))
            {
                ModleActionType amtype = (ModleActionType)Enum.Parse(typeof(ModleActionType), _clipname);
                wac = GetWinAniCtrl(amtype);
            }
            if (wac == null)
            {
                if (mModel != null && !mbHide)
                {
                    mModel.SetActive(true);
                }
                ShowWinAinCtrl(null);
                return base.PlayAnimation(_clipname, _wrapmode, _speed);
            }
            else
            {
                if (mModel != null)
                {
                    mModel.SetActive(false);
                }

                ShowWinAinCtrl(wac);
                return wac.PlayAnimation(_clipname, _wrapmode, _speed);
            }
        }
        return 0.0f;
    }

    /// <summary>
    /// Returns null when the template has no separate model for this action, or when no controller
    /// was created for that model id.
    /// </summary>
    protected WinAniCtrl GetWinAniCtrl(ModleActionType _actiontype)
    {
        ModelData md = mWinInfo.GetModelDataByActionType(_actiontype);
        if (md != null)
        {
            WinAniCtrl ret;
            if (mDicWinAniCtrl.TryGetValue(md.id, out ret))
            {
                return ret;
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Activates only the given controller and deactivates all others; null deactivates them all.
    /// </summary>
    protected void ShowWinAinCtrl(WinAniCtrl _ac)
    {
        foreach (WinAniCtrl wac in mDicWinAniCtrl.Values)
        {
            wac.SetActive(wac == _ac);
        }
    }
    #endregion

    #region Ani State
    private bool breakHurtPlay
    {
        get
        {
            return mbBreakHurtPlay;
        }
        set
        {
            if (mbBreakHurtPlay != value)
            {
                mbBreakHurtPlay = value;
                RefreshAniStopState();
            }
        }
    }

    /// <summary>
    /// stopAni is driven by the buff helper; it and breakHurtPlay together make up isRealStopAni.
    /// </summary>
    private bool stopAni
    {
        get
        {
            return mbStopAni;
        }
        set
        {
            if (mbStopAni != value)
            {
                mbStopAni = value;
                RefreshAniStopState();
            }
        }
    }

    private bool isRealStopAni
    {
        get
        {
            return (stopAni || breakHurtPlay);
        }
    }

    /// <summary>
    /// Freezes (speed 0) or resumes (speed 1) every animation state of the body, and passes the
    /// same flag to every extra controller.
    /// </summary>
    private void RefreshAniStopState()
    {
        if (mAni != null)
        {
            foreach (AnimationState st in mAni)
            {
                st.speed = isRealStopAni ? 0 : 1;
            }
        }
        foreach (WinAniCtrl wac in mDicWinAniCtrl.Values)
        {
            wac.stopAni = isRealStopAni;
        }
    }

    private bool hasComaBuff
    {
        get
        {
            return mbComaBuff;
        }
        set
        {
            mbComaBuff = value;
        }
    }
    #endregion

    #region Buff
    /// <summary>
    /// Buffs can freeze animation or cause coma, so both flags are read again from the helper after
    /// every change; a living fighter then goes back to its stand clip.
    /// </summary>
    private void OnBuffChange(BuffInfo _buff, bool _add)
    {
        stopAni = mCtrlBuffHelper.hasStopAni;
        hasComaBuff = mCtrlBuffHelper.hasComaBuff;
        if (!isDie)
        {
            RefreshIdleAnimation();
        }
    }
    #endregion

    #region Ready
    /// <summary>
    /// Brings the state machine in line with isDie: a dead fighter enters die unless it is already
    /// there, and a living one re-enters idle.
    /// </summary>
    private void OnRefreshCommonState()
    {
        if (isDie)
        {
            if (nowCtrlState != WinCtrlState.die)
            {
                ChangeState(WinCtrlState.die);
            }
        }
        else
        {
            ChangeState(WinCtrlState.idle);
        }
    }
    #endregion

    #region Idle
    private void RefreshIdleAnimation()
    {
        PlayAnimation(mWinInfo.standAniName, WrapMode.Loop);
    }
    #endregion

    #region Helper
    /// <summary>
    /// Clip length divided by playback speed, taken from the body's Animation; 0 when the clip or
    /// the Animation is missing. A 1.2 s clip at speed 2 gives 0.6 s.
    /// </summary>
    protected float GetAnimationTime(ModleActionType _actionType, float _speed = 1.0f)
    {
        if (mAni == null)
        {
            return 0.0f;
        }
        AnimationState state = mAni[_actionType.ToString()];
        if (state != null)
        {
            return state.length / _speed;
        }
        return 0.0f;
    }
    #endregion

    #region Combat
    /// <summary>
    /// Only runs the OnDestroy chain and leaves the GameObject in place; DestroyGameObject is what
    /// removes it.
    /// </summary>
    public void Destroy()
    {
        OnDestroy();
    }

    /// <summary>
    /// 清除该WinCtrl身上的所有Buff
    /// </summary>
    public void ClearAllBuff()
    {
        mCtrlBuffHelper.Clear();
    }

    /// <summary>
    /// Jump duration from the battle parameters, kept at 0.05 s or more.
    /// </summary>
    protected static float JimpTime
    {
        get
        {
            return Mathf.Max(BattleParamData.Instance.jimpTime, 0.05f);
        }
    }

    /// <summary>
    /// Sideways spacing between attackers that jump at the same target together.
    /// </summary>
    private static float cooperativeDistance = 0.8f;

    /// <summary>
    /// Fixed 0.5 s reaction time, used for hits that have no hurt clip or knock-back wait of their
    /// own.
    /// </summary>
    protected static float hurtTime
    {
        get
        {
            return 0.5f;
        }
    }

    /// <summary>
    /// Start of this fighter's combat turn. It forgets the last melee target so the first normal
    /// attack jumps again, fires the turn-start buff triggers, and hides the name, country and
    /// ready flag.
    /// </summary>
    public void OnCombatEnter()
    {
        mLastAttackCtrl = null;
        mCtrlBuffHelper.GoTurn(WinBuffTriggerType.selfTurnStart);
        mCtrlBuffHelper.GoTurn(WinBuffTriggerType.combatTurnStart);
        if (mTrCombatPlayerUI != null)
        {
            Utils.SetActive(mTrCombatPlayerUI.mLabName, false);
            Utils.SetActive(mTrCombatPlayerUI.mSprCountry, false);
            Utils.SetActive(mTrCombatPlayerUI.mTrReadyFlag, false);
        }
    }

    /// <summary>
    /// End of turn: fires the attack-end and turn-end buff triggers.
    /// </summary>
    public void OnCombatLeave()
    {
        mCtrlBuffHelper.GoTurn(WinBuffTriggerType.endAttack);
        mCtrlBuffHelper.GoTurn(WinBuffTriggerType.combatTurnEnd);
    }
    #endregion

    #region Ready
    /// <summary>
    /// Only partners show the ready flag, and only while they are not ready.
    /// </summary>
    public void SetReady(bool _ready)
    {
        mbReady = _ready;
        if (mWinplayer.camp == WinCombatCamp.Partner && mTrCombatPlayerUI != null)
        {
            Utils.SetActive(mTrCombatPlayerUI.mTrReadyFlag, !mbReady);
        }
    }
    /// <summary>
    /// Waiting phase: the name and, when a country is set, the country icon become visible, and the
    /// fighter is marked not ready.
    /// </summary>
    public void OnWaitEnter()
    {
        if (mTrCombatPlayerUI != null)
        {
            Utils.SetActive(mTrCombatPlayerUI.mLabName, true);
            if (mCountry > 0)
            {
                Utils.SetActive(mTrCombatPlayerUI.mSprCountry, true);
            }
        }
        SetReady(false);
    }

    #endregion

    #region Attack
    /// <summary>
    /// Announces a non-base skill with a scaling name popup above the head and returns 0.8 s for it
    /// to show; other skills return 0. It also clears the attack map for the new skill, which drops
    /// the nodes of earlier skills.
    /// </summary>
    public float StartTurnSkill(SkillInfo _sk)
    {
        float time = 0.0f;
        if (!_sk.isBaseSkill)
        {
            Vector3 pos = Camera.main.WorldToScreenPoint(position + new Vector3(0, modelHeight + 0.5f, 0));
            pos = CombatStage.Instance.uiEffectCamera.ScreenToWorldPoint(pos);
            GameObject go = UIEffectPool.Instance.ShowEffect(UIeffectType.CombatSkill, pos, 0.8f);
            TweenScale ts = go.GetComponentInChildren<TweenScale>();
            ts.ResetToBeginning();
            ts.PlayForward();
            UILabel lab = go.transform.Find("name").GetComponent<UILabel>();
            lab.text = _sk.name;
            time = 0.8f;
        }
        mDicAttack.Clear();
        return time;
    }

    /// <summary>
    /// 返回施法特效的时长
    /// </summary>
    /// <param name="_sk"></param>
    /// <returns></returns>
    public float ShowCasterEffect(SkillInfo _sk)
    {
        // Only a normal-action skill returns the caster effect's duration; other action types show
        // the effect and sound but return 0. The skill background is shown independently of the
        // caster effect.
        float ret = 0.0f;
        if (_sk != null)
        {
            if (_sk.action.casterEffectID != 0)
            {
                ParticleCtrl pc = ParticleCtrlPool.Instance.ShowEffect(_sk.action.casterEffectID, this);
                PlaySound(_sk.action.casterSoundID);
                if (_sk.actionType == SkillActionType.normal && pc != null)
                {
                    ret = pc.duration;
                }
            }
            if (_sk.action.skillBk != 0)
            {
                CombatStage.Instance.ShowSkillBkAni(_sk.action.skillBk);
            }
        }
        return ret;
    }

    /// <summary>
    /// Gets the attacker into place, then returns it to idle and calls _endPrepareCallBack. Only
    /// non-counter normal attacks move; a counter shows its marker and attacks from where it
    /// stands. A move happens only when the target differs from the last one, and switching from an
    /// earlier target also shows a marker.
    /// </summary>
    public void OnPrepareAttack(AttackParamInfo _paraminfo, int _pos, Action<WinCtrl, AttackParamInfo> _endPrepareCallBack)
    {
        if (_paraminfo.isFanji)
        {
            mCtrlUIHelper.ShowUI(UIeffectType.CombatCommonEffect, "fj", string.Empty, "kong");
        }
        Action attackAction = delegate()
        {
            ChangeState(WinCtrlState.idle);
            if (_endPrepareCallBack != null)
            {
                _endPrepareCallBack(this, _paraminfo);
            }
        };
        if (!_paraminfo.isFanji && _paraminfo.actionInfo != null && _paraminfo.actionInfo.actionType == SkillActionType.normal)
        {
            if (mLastAttackCtrl != _paraminfo.targetCtrl)
            {
                if (mLastAttackCtrl != null)
                {
                    mCtrlUIHelper.ShowUI(UIeffectType.CombatCommonEffect, "zj", string.Empty, "kong");
                }
                float jumptime = JimpTime;
                Action<object> moveaction = delegate(object a)
                {
                    mLastAttackCtrl = _paraminfo.targetCtrl;
                    mHasJumpBack = true;
                    mIsHideBody = _paraminfo.actionInfo.jimpBehind;
                    // Lands 1.2 units in front of the target's stand position, or behind it when
                    // the action jumps behind. The body is hidden during the jump if jimpHide is
                    // set.
                    Vector3 targetposition = mIsHideBody ? _paraminfo.targetCtrl.standPosition - _paraminfo.targetCtrl.trans.forward * 1.2f : _paraminfo.targetCtrl.standPosition + _paraminfo.targetCtrl.trans.forward * 1.2f;
                    // Several attackers on one target spread out sideways: the width is 0.8 *
                    // (count - 1), centred on the landing point, and _pos picks a spot. With three
                    // attackers the width is 1.6, and the spots lie at -0.8, 0 and +0.8 along the
                    // target's right.
                    if (_paraminfo.attackerCount > 1)
                    {
                        float coop = cooperativeDistance * (_paraminfo.attackerCount - 1);
                        Vector3 left = targetposition - _paraminfo.targetCtrl.trans.right * coop / 2;
                        Vector3 right = targetposition + _paraminfo.targetCtrl.trans.right * coop / 2;
                        targetposition = Vector3.Lerp(left, right, _pos * 1.0f / (_paraminfo.attackerCount - 1));
                    }
                    // When the action moves by itself (isMove), no run clip is started here.
                    Run(targetposition, JimpTime, false, _paraminfo.actionInfo.isMove ? string.Empty : mWinInfo.runAniName, WrapMode.Once, attackAction);
                };
                if (_paraminfo.actionInfo.jimpHide)
                {
                    HideBody(JimpTime);
                }
                if (_paraminfo.actionInfo.jimpEffectID != 0)
                {
                    ParticleCtrlPool.Instance.ShowEffect(_paraminfo.actionInfo.jimpEffectID, this);
                }
                moveaction(null);
            }
            else
            {
                attackAction();
            }
        }
        else
        {
            attackAction();
        }
    }

    /// <summary>
    /// The attack node is registered before the attack state is entered, because the state and
    /// damage code look it up by the same AttackParamInfo. Dictionary.Add throws if that
    /// AttackParamInfo has already been registered since the last StartTurnSkill.
    /// </summary>
    public void OnStartAttack(AttackParamInfo _paraminfo, Action<int> _triggleDamageCallBack, Action _attackCallBack, Action _damageCallBack)
    {
        CtrlAttackNode facn = new CtrlAttackNode(_paraminfo, _triggleDamageCallBack, _attackCallBack, _damageCallBack);
        mDicAttack.Add(_paraminfo, facn);
        ChangeState(WinCtrlState.attack, _paraminfo);
    }

    /// <summary>
    /// Ends the skill for this fighter. If it jumped out and is alive, it runs back to
    /// standPosition over JimpTime, hidden again if it had landed behind, and then restores idle
    /// and facing; otherwise it does this at once. _overUseSkill runs after that.
    /// </summary>
    public void OnEndUseSkill(Action _overUseSkill = null)
    {
        Action action = delegate()
        {
            if (!isDie)
            {
                OnRefreshCommonState();
                if (trans == null)
                {
                    Debug.LogError("name = " + mWinInfo.name);
                }
                else
                {
                    mNowQua = Quaternion.LookRotation(trans.parent.forward);
                }
            }
            if (_overUseSkill != null)
            {
                _overUseSkill();
            }
        };
        if (mHasJumpBack && !isDie)
        {
            mHasJumpBack = false;
            Run(standPosition, JimpTime, true, mWinInfo.runAniName, WrapMode.Once, action);
            if (mIsHideBody)
            {
                HideBody(JimpTime);
            }
        }
        else
        {
            action();
        }
    }

    /// <summary>
    /// Chooses the hit effect. Counters show effect 269 and, when the action has a damage effect,
    /// that one too. A defending target gets the master or partner defence effect; any other hit
    /// gets the action's damage effect. Returns the last effect shown, or null.
    /// </summary>
    private ParticleCtrl ShowDamageEffect(WinCtrl _attacker, SkillActionInfo _info, bool _defense, bool _fanji)
    {
        ParticleCtrl pc = null;
        if (_fanji)
        {
            pc = ParticleCtrlPool.Instance.ShowEffect(269, this);
            if (_info != null && _info.damageEffectID != 0)
            {
                pc = ParticleCtrlPool.Instance.ShowEffect(_info.damageEffectID, this);
                PlaySound(_info.damageSoundID);
            }
        }
        else if (_info != null)
        {
            if (_defense)
            {
                if (mWinplayer.isMaster)
                {
                    if (_info.masterDefenseEffectID != 0)
                    {
                        pc = ParticleCtrlPool.Instance.ShowEffect(_info.masterDefenseEffectID, this);
                        PlaySound(_info.masterDefenseSoundID);
                    }
                }
                else
                {
                    if (_info.partnerDefenseEffectID != 0)
                    {
                        pc = ParticleCtrlPool.Instance.ShowEffect(_info.partnerDefenseEffectID, this);
                        PlaySound(_info.partnerDefenseSoundID);
                    }
                }
            }
            else
            {
                if (_info.damageEffectID != 0)
                {
                    pc = ParticleCtrlPool.Instance.ShowEffect(_info.damageEffectID, this);
                    PlaySound(_info.damageSoundID);
                }
            }
        }
        return pc;
    }

    /// <summary>
    /// Element modifier taken from the attacker's comma list at index defender id - 1, combined
    /// with the skill element's entry at the same index (1000 when there is none). Product mode
    /// (_isvalue) gives a percentage: 1200 and 1000 give 1200*1000/10000 = 120. Average mode keeps
    /// the thousand scale: (1200+1000)/2 = 1100. Integer division truncates in both modes.
    /// </summary>
    private int ElementClash(WuXingData _attacker, WuXingData _defencer, SkillInfo _skillinfo, bool _isvalue = true)
    {
        if (_attacker == null || _defencer == null)
        {
            // No element modifier (100 in product mode, 1000 in average mode) when data is missing
            // or the target's element id falls outside the list.
            return _isvalue ? 100 : 1000;
        }
        List<int> attackerParams = Utils.GetIntListByComma(_attacker.param);
        if (_defencer.id < 1 || _defencer.id > attackerParams.Count)
        {
            return _isvalue ? 100 : 1000;
        }

        int attackerParam = attackerParams[_defencer.id - 1];
        int skllParam = 1000;
        if (_skillinfo != null)
        {
            WuXingData skillWuXing = LoaderManager.Instance.GetConfigData<WuXingData>(_skillinfo.wuXingID);
            if (skillWuXing != null)
            {
                List<int> skillWuxingParams = Utils.GetIntListByComma(skillWuXing.param);
                if (_defencer.id >= 1 && _defencer.id <= skillWuxingParams.Count)
                {
                    skllParam = skillWuxingParams[_defencer.id - 1];
                }
            }
        }

        int ret = 0;
        if (_isvalue)
        {
            ret = attackerParam * skllParam / 10000;
        }
        else
        {
            ret = (attackerParam + skllParam) / 2;
        }
        return ret;
    }


    /// <summary>
    /// Icon key for the clash popup, taken from the attacker's crystal list at defender id - 1. It
    /// falls back to "kong" when the data or the entry is missing.
    /// </summary>
    private string ElementWuxingIcon(WuXingData _attacker, WuXingData _defencer)
    {
        if (_attacker == null || _defencer == null)
        {
            return "kong";
        }
        List<string> attackerParams = Utils.GetStringListByComma(_attacker.crystal);
        if (_defencer.id < 1 || _defencer.id > attackerParams.Count)
        {
            return "kong";
        }
        string attackerIcon = attackerParams[_defencer.id - 1];
        return attackerIcon;
    }


    /// <summary>
    /// Shows one hit's numbers and effects on this target and applies it: HP and MP change, death
    /// type and follow-up state. It returns early if the fighter is already destroyed. _count is
    /// the hit number within the action, and the combo text shows only on the first hit.
    /// </summary>
    public void OnDamageValue(WinCtrl _attacker, SkillActionInfo _info, WinDamage _damage, PerDamageData _data, bool _defense, int _count, SkillInfo _skillinfo = null)
    {
        if (this == null || trans == null)
        {
            return;
        }
        // Combined attack: with two helpers the count is 3, and the popup shows +15.
        if (_damage.helperList.Count > 0 && _count == 1)
        {
            int totalcount = _damage.helperList.Count + 1;
            string zuo = GameUtils.GetSpecialStr("combin hit  +", "m");
            string mid = GameUtils.GetSpecialNumStr(totalcount * 5, "m");
            string you = GameUtils.GetSpecialStr("%", "m");
            mCtrlUIHelper.ShowUI(UIeffectType.CombinEffect, string.Empty, zuo + mid + you);
        }
        else if (_attacker != null && _damage.value > 0 && _damage.damageType == DamageType.gongji)
        {
            // Otherwise a positive attack hit shows the element modifier in product mode: 120
            // shows +20 in one style, 85 shows -15 in another, and exactly 100 shows nothing.
            WuXingData attacker = LoaderManager.Instance.GetConfigData<WuXingData>(_attacker.winPlayer.wuxing);
            WuXingData defencer = LoaderManager.Instance.GetConfigData<WuXingData>(winPlayer.wuxing);
            int clash = ElementClash(attacker, defencer, _skillinfo);
            string elementicon = ElementWuxingIcon(attacker, defencer);
            if (clash > 100)
            {
                string zuo = GameUtils.GetSpecialStr("+", "g");
                string mid = GameUtils.GetSpecialNumStr(clash - 100, "g");
                string you = GameUtils.GetSpecialStr("%", "g");
                mCtrlUIHelper.ShowUI(UIeffectType.ElementEffect, string.Empty, zuo + mid + you, elementicon);
            }
            else if (clash < 100)
            {
                string zuo = GameUtils.GetSpecialStr("-", "r");
                string mid = GameUtils.GetSpecialNumStr(-clash + 100, "r");
                string you = GameUtils.GetSpecialStr("%", "r");
                mCtrlUIHelper.ShowUI(UIeffectType.ElementEffect, string.Empty, zuo + mid + you, elementicon);
            }
        }

        ParticleCtrl pcDamage = null;
        switch (_damage.damageType)
        {
            case DraviLix.DamageType.shanbi:
                {
                    mCtrlUIHelper.ShowUI(UIeffectType.CombatCommonEffect, "sb", string.Empty, "kong");
                    if (_info != null && _info.damageEffectID != 0 && _info.dodgePlayDamageEffect)
                    {
                        ShowDamageEffect(_attacker, _info, _defense, _damage.damageTriggle == DamageTriggle.fanji);
                    }
                    break;
                }
            default:
                {
                    // Positive damage is shown as a negative number and negative damage as a gain
                    // with a prefix; zero shows nothing.
                    if (_data.damage > 0)
                    {
                        mCtrlUIHelper.ShowUI(UIeffectType.SubHp, string.Empty, GameUtils.GetSpecialNumStr(-_data.damage, "r"));
                    }
                    else if (_data.damage < 0)
                    {
                        mCtrlUIHelper.ShowUI(UIeffectType.SubHp, string.Empty, "g+" + GameUtils.GetSpecialNumStr(-_data.damage, "g"));
                    }
                    // Each damage type may have a config row that enables the hit effect and adds
                    // an icon, an extra effect and a sound. Without a row, the hit effect is
                    // always shown.
                    DamageEffectData ded = LoaderManager.Instance.GetConfigData<DamageEffectData>((int)_damage.damageType);
                    if (ded != null)
                    {
                        if (ded.showDamageEffect > 0)
                        {
                            pcDamage = ShowDamageEffect(_attacker, _info, _defense, _damage.damageTriggle == DamageTriggle.fanji);
                        }

                        if (!string.IsNullOrEmpty(ded.icon))
                        {
                            mCtrlUIHelper.ShowUI(UIeffectType.CombatCommonEffect, ded.icon, string.Empty, "kong");
                        }
                        if (ded.effectID != 0)
                        {
                            ParticleCtrlPool.Instance.ShowEffect(ded.effectID, this);
                        }
                        if (ded.soundID != 0)
                        {
                            PlaySound(ded.soundID);
                        }
                    }
                    else
                    {
                        pcDamage = ShowDamageEffect(_attacker, _info, _defense, _damage.damageTriggle == DamageTriggle.fanji);
                    }
                    break;
                }
        }

        // The death type is stored on the player record unless this damage says to ignore it.
        if (_damage.dieType != WinDieType.ignore)
        {
            mWinplayer.dieType = _damage.dieType;
        }
        // Negative subhp and submp heal, and the setters clamp. This can flip isDie, which
        // refreshes the bar and fires actionDieChange before the state change below.
        hp -= _data.subhp;
        mp -= _data.submp;

        if (_damage.damageType != DamageType.hidedamage)
        {
            if (_data.submp > 0)
            {
                mCtrlUIHelper.ShowUI(UIeffectType.SubHp, string.Empty, GameUtils.GetSpecialNumStr(-_data.submp, "m"));
            }
            else if (_data.submp < 0)
            {
                mCtrlUIHelper.ShowUI(UIeffectType.SubHp, string.Empty, "m+" + GameUtils.GetSpecialNumStr(-_data.submp, "m"));
            }
        }

        // onlydamage and fanshang enter die directly when HP has reached 0, and fuhuo enters idle
        // with the coma-like flag. grabpet reports to the stage after the hit effect's duration
        // minus 0.5 s, with a floor of 0.1 s: a 2 s effect gives 1.5 s, and no effect gives 0.1 s.
        if (_damage.damageType == DamageType.onlydamage || _damage.damageType == DamageType.fanshang)
        {
            if (isDie)
            {
                ChangeState(WinCtrlState.die);
            }
        }
        else if (_damage.damageType == DamageType.fuhuo)
        {
            ChangeState(WinCtrlState.idle, true);
        }
        else if (_damage.damageType == DamageType.grabpet)
        {
            Timer t = Timer.CreateTimer();
            t.Start(pcDamage == null ? 0.1f : Mathf.Max(0.1f, pcDamage.duration - 0.5f), delegate()
            {
                if (this == null)
                {
                    return;
                }
                CombatStage.Instance.GropPetSuccess(this);
            });
        }
    }

    /// <summary>
    /// Extra damage outside the attack flow. Buff-type damage only edits buffs; anything else goes
    /// through OnDamageValue as a single first hit with no defence.
    /// </summary>
    public void OnExDamage(WinCtrl _attacker, SkillInfo _info, WinDamage _damage)
    {
        if (_damage == null)
        {
            return;
        }
        if (_damage.damageType == DamageType.attackbuff)
        {
            OnDamageBuff(_attacker, _info, _damage);
        }
        else
        {
            OnDamageValue(_attacker, _info != null ? _info.action : null, _damage, new PerDamageData(_damage), false, 1, _info);
        }
    }

    /// <summary>
    /// Removals run before additions, so a buff that is both removed and added ends up freshly
    /// added.
    /// </summary>
    public void OnDamageBuff(WinCtrl _attacker, SkillInfo _info, WinDamage _damage)
    {
        foreach (int buffid in _damage.removeBuffList)
        {
            mCtrlBuffHelper.RemoveBuff(buffid);
        }

        for (int i = 0; i < _damage.addBuffList.Count; ++i)
        {
            WinDamage.BuffDamageNode node = _damage.addBuffList[i];
            mCtrlBuffHelper.AddBuff(node.buffid, node.round, node.value);
        }
    }

    public void AddBuff(WinPbBuff _buff)
    {
        mCtrlBuffHelper.AddBuff(_buff.configid, _buff.round, _buff.addvalue);
    }

    public List<BuffInfo> GetCurBuffList()
    {
        return mCtrlBuffHelper.GetBuffInfoist();
    }

    /// <summary>
    /// True from the first hit of OnDamage until the delayed end of the last hit.
    /// </summary>
    public bool isDamaging
    {
        get;
        set;
    }

    /// <summary>
    /// Target side of one hit. Defence applies when the player defends and the skill is not magic.
    /// Every hit schedules _attackcallback, when one is given, after damageneedtime; only the last
    /// hit (earlyback, where _count equals damageCount) also schedules the end-of-damage work.
    /// </summary>
    public void OnDamage(AttackParamInfo _attackparam, WinDamage _damage, int _count, WinDamage _dieRecoverDamage, Action _attackcallback, Action<AttackParamInfo> _damageCallBack)
    {
        bool defense = mWinplayer.isDefense && (_attackparam.skillInfo == null || !_attackparam.skillInfo.isMagic);

        SkillActionInfo actioninfo = _attackparam.actionInfo;
        int damagecount = actioninfo == null ? 1 : actioninfo.damageCount;
        PerDamageData pdd = _attackparam.GetCurDamageValue(_damage, _count, actioninfo);
        bool earlyback = damagecount == _count;
        // Show Damage And Buff Effect.
        OnDamageValue(_attackparam.attackCtrl, _attackparam.actionInfo, _damage, pdd, defense, _count, _attackparam.skillInfo);
        OnDamageBuff(_attackparam.attackCtrl, _attackparam.skillInfo, _damage);
        if (pdd.damage > 0)
        {
            CombatStage.Instance.turnSumDamage += pdd.damage;
        }
        isDamaging = true;

        // 一些其他效果
        if (actioninfo != null && actioninfo.damageHideTime > float.Epsilon && _damage.damageType != DamageType.shanbi)
        {
            HideBody(actioninfo.damageHideTime);
        }

        // damageneedtime is how long the target needs to react: 0.5 s for a dodge, the knock-back
        // time for complex attacks, the hurt clip length for plain hits, and hurtTime as the
        // fallback.
        float damageneedtime = 0.0f;
        // Knock-back returns the target to its spot only if it is still alive after this hit.
        bool pingpong = !isDie;
        if (_damage.damageType == DamageType.shanbi)
        {
            damageneedtime = OnPlayShanBiAnimation();
        }
        else
        {
            if (defense)
            {
                if (actioninfo == null || !actioninfo.ignoreDefenseAni)
                {
                    PlayAnimation(mWinInfo.defendAniName, WrapMode.Loop);
                }
                // When defending, knock-back happens only on the last hit. For a non-complex
                // attack the wait stays at hurtTime even though knock-back runs.
                if (earlyback)
                {
                    if (_attackparam.isComplexAttack)
                    {
                        damageneedtime = OnDamageBackOff(pingpong);
                    }
                    else
                    {
                        damageneedtime = hurtTime;
                        OnDamageBackOff(pingpong);
                    }
                }
                else
                {
                    damageneedtime = hurtTime;
                }
            }
            else if (_damage.value > 0 || _damage.submp > 0)
            {
                damageneedtime = PlayHurtAni();
                // Knock-back needs a real HP or MP loss after the per-hit split, and only complex
                // attacks wait for it to finish.
                if (pdd.subhp > 0 || pdd.submp > 0)
                {
                    if (_attackparam.isComplexAttack)
                    {
                        damageneedtime = OnDamageBackOff(pingpong);
                    }
                    else
                    {
                        OnDamageBackOff(pingpong);
                    }
                }
            }
            else
            {
                damageneedtime = hurtTime;
            }
        }
        if (_attackcallback != null)
        {
            CombatStage.Instance.asyncDoingManager.AddAsyncDoing(null, null, delegate(object a)
            {
                _attackcallback();
            },
                damageneedtime, 0f, null
            );
        }
        // Last hit: after the reaction time it either revives the fighter through
        // _dieRecoverDamage, enters die, or tries a hurt line if the fighter is alive. It then
        // faces forward again, clears isDamaging and calls _damageCallBack, after
        // damageEndWaitTime when that is set.
        if (earlyback)
        {
            CombatStage.Instance.asyncDoingManager.AddAsyncDoing(null, null, delegate(object a)
            {
                Action enteridlock = delegate()
                {
                    if (isDie)
                    {
                        // A die-recover damage is applied at once, with no attacker, and the
                        // fighter returns to idle instead of dying.
                        if(_dieRecoverDamage != null)
                        {
                            OnDamageValue(null, null, _dieRecoverDamage, new PerDamageData(_dieRecoverDamage.value, _dieRecoverDamage.subhp, _dieRecoverDamage.submp), false, _count, _attackparam.skillInfo);
                            ChangeState(WinCtrlState.idle);
                        }
                        else if (nowCtrlState != WinCtrlState.die)
                        {
                            ChangeState(WinCtrlState.die, false);
                        }
                    }
                    else
                    {
                        tryBeAttackSpeak();
                    }

                    if (trans != null)
                    {
                        mNowQua = Quaternion.LookRotation(trans.parent.forward);
                    }
                    isDamaging = false;
                    if (actioninfo != null && actioninfo.damageEndWaitTime > float.Epsilon)
                    {
                        CombatStage.Instance.asyncDoingManager.AddAsyncDoing(null, null, delegate(object ob)
                        {
                            if (_damageCallBack != null)
                            {
                                _damageCallBack(_attackparam);
                            }
                        }, actioninfo.damageEndWaitTime, 0f, null);
                    }
                    else
                    {
                        if (_damageCallBack != null)
                        {
                            _damageCallBack(_attackparam);
                        }
                    }
                };
                // If this fighter is covering another one and the stage reports no continued cover
                // against this attacker, both return to their spots first, and the end work runs
                // when this fighter's run back finishes.
                if (mBeYuanhuer != null && !CombatStage.Instance.HasContinueYuanHu(this, _attackparam.attackCtrl))
                {
                    OnYuanhuEnd(enteridlock);
                }
                else
                {
                    enteridlock();
                }
            },
                damageneedtime, 0f, null
            );
        }
    }

    /// <summary>
    /// Dodge: steps 0.5 back along the parent's forward over 0.25 s, then returns over another 0.25
    /// s. It returns 0.5 s in total and does not change the clip.
    /// </summary>
    private float OnPlayShanBiAnimation()
    {
        Vector3 targetpos = standPosition - trans.parent.forward * 0.5f;
        Run(targetpos, 0.25f, false, string.Empty, WrapMode.Loop, delegate()
        {
            Run(standPosition, 0.25f, false, string.Empty, WrapMode.Loop);
        });
        return 0.5f;
    }

    /// <summary>
    /// There is no knock-back while a buff freezes animation. Otherwise the helper's result, built
    /// from the battle parameters, becomes the wait time.
    /// </summary>
    private float OnDamageBackOff(bool _pingpong)
    {
        if (mbStopAni)
        {
            return 0.0f;
        }
        return mDamageBackHelper.OnDamageBack(BattleParamData.Instance.damageBackDistance, BattleParamData.Instance.damageBackTime, BattleParamData.Instance.damageBackWaitTime, _pingpong);
    }

    /// <summary>
    /// Called when knock-back finishes: a living target goes back to idle.
    /// </summary>
    public void OnDamageBackEnterWait()
    {
        if (!isDie)
        {
            ChangeState(WinCtrlState.idle);
        }
    }
    #endregion

    #region Yuanhu
    /// <summary>
    /// 开始援护
    /// </summary>
    /// <param name="_beyuanhuer"></param>
    public void OnYuanhuStart(WinCtrl _beyuanhuer, float _time)
    {
        if (this == _beyuanhuer || mBeYuanhuer != null)
        {
            //自身援护自身不管，同一时间对同一个目标进行援护不管
            return;
        }
        // Remembers the covered fighter and the move time. The coverer then runs to the covered
        // fighter's stand position while that fighter steps 1 unit back against its forward
        // direction, both over _time.
        mBeYuanhuer = _beyuanhuer;
        mYuanhuTime = _time;
        Run(_beyuanhuer.standPosition, _time, false, string.Empty, WrapMode.Once);
        _beyuanhuer.Run(_beyuanhuer.standPosition - _beyuanhuer.trans.forward * 1.0f, _time, false, string.Empty, WrapMode.Once);
    }
    /// <summary>
    /// 结束援护
    /// </summary>
    private void OnYuanhuEnd(Action _action)
    {
        // Reverses OnYuanhuStart using the same time, and _action runs when the coverer arrives
        // back. Without an active cover, _action is never called.
        if (mBeYuanhuer != null)
        {
            Run(standPosition, mYuanhuTime, false, string.Empty, WrapMode.Once, _action);
            mBeYuanhuer.Run(mBeYuanhuer.standPosition, mYuanhuTime, false, string.Empty, WrapMode.Once);
            mBeYuanhuer = null;
        }
    }
    #endregion

    #region PlayHurtAni
    /// <summary>
    /// Sound id 0 means no sound.
    /// </summary>
    public void PlaySound(int _id)
    {
        if (_id != 0)
        {
            SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(_id);
        }
    }

    /// <summary>
    /// Freezes animation for a hit that will be shown later, unless the fighter is defending;
    /// PlayHurtAni lifts the freeze.
    /// </summary>
    public void PlayHurtAniWithBlack()
    {
        if (!mWinplayer.isDefense)
        {
            breakHurtPlay = true;
        }
    }

    /// <summary>
    /// Returns the hurt clip length, which OnDamage uses as the target's reaction time.
    /// </summary>
    public float PlayHurtAni()
    {
        if (breakHurtPlay)
        {
            breakHurtPlay = false;
        }
        return PlayAnimation(ModleActionType.Hurt, WrapMode.Once);
    }

    #endregion

    #region Use Base
    /// <summary>
    /// The vertical component is dropped, so the fighter only turns around the up axis. Without
    /// _immediately, OnUpdate applies the turn gradually.
    /// </summary>
    public void SetLookRotation(Vector3 direction, bool _immediately)
    {
        direction.y = 0.0f;
        mNowQua = Quaternion.LookRotation(direction.normalized);
        if (_immediately)
        {
            trans.rotation = mNowQua;
        }
    }
    #endregion

    #region Hide Body
    /// <summary>
    /// 隐藏人物一段时间
    /// </summary>
    /// <param name="_time"></param>
    public void HideBody(float _time)
    {
        // Only the first call hides the parts; later calls restart the timer with the new length,
        // so a shorter later call can end the hiding sooner. For example, hidden at 0 s for 1 s,
        // then HideBody(0.2) at 0.5 s: the body is visible again at 0.7 s.
        if (!mbHide)
        {
            SetHide(true);
        }
        mbHide = true;
        mHideStartTime = GameTime.time;
        mHideCD = _time;
    }

    /// <summary>
    /// Toggles the body, the HP widget and the shadow together; each of them may still be null
    /// during loading.
    /// </summary>
    protected void SetHide(bool _hide)
    {
        if (mModel != null)
        {
            mModel.SetActive(!_hide);
        }
        if (mTrCombatPlayerUI != null && mTrCombatPlayerUI.mTr != null)
        {
            Utils.SetActive(mTrCombatPlayerUI.mTr, !_hide);
        }
        if (mShadow != null)
        {
            mShadow.SetActive(!_hide);
        }
    }
    #endregion

    #region Update
    /// <summary>
    /// Per-frame order: helpers, knock-back, state update, turning toward mNowQua, idle fallback,
    /// then the end of hiding.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        mCtrlUIHelper.OnUpdate();
        mCtrlBuffHelper.OnUpdate();
        mDamageBackHelper.OnStateUpdate();
        mWinCtrlStateMachine.OnStateUpdate();
        // A fighter destroyed earlier in this frame (DestroyGameObject) has no transform left.
        if (trans != null && trans.rotation != mNowQua)
        {
            // With a factor of 30 * delta, a 0.02 s frame moves 60% of the remaining angle; at
            // 1/30 s or slower the rotation snaps.
            trans.rotation = Quaternion.Slerp(trans.rotation, mNowQua, 30f * GameTime.fixDeltaTime);
        }
        // When a one-shot clip has ended and nothing blocks it, a living fighter falls back to the
        // stand loop.
        if (mAni != null && !mAni.isPlaying && !isDie && !mForbindUpdateAni)
        {
            RefreshIdleAnimation();
        }
        if (mbHide && GameTime.time - mHideStartTime >= mHideCD)
        {
            SetHide(false);
            mbHide = false;
        }
    }

    /// <summary>
    /// Keeps the shown HP widget under the fighter after all of the frame's movement.
    /// </summary>
    private void LateUpdate()
    {
        if (mTrCombatPlayerUI != null && mTrCombatPlayerUI.mTr.gameObject.activeSelf)
        {
            mTrCombatPlayerUI.mTr.position = hpPosition;
        }
    }
    #endregion

    #region Move
    public bool isRunIng
    {
        get
        {
            return !mbOverRun;
        }
    }

    /// <summary>
    /// Waits for the previous move to end, so Run calls queue up instead of overlapping. It then
    /// faces the target if asked, starts the clip unless the name is empty, and lerps the position
    /// from start to _to over _time. On completion it records currentPosition and runs _callback,
    /// or the stand clip when there is no callback.
    /// </summary>
    IEnumerator RunBackHandle(Vector3 _to, float _time, bool _rota = true, string ani = "Run", WrapMode _mode = WrapMode.Loop, Action _callback = null)
    {
        while (!mbOverRun)
        {
            yield return null;
        }
        Vector3 from = position;
        if (_rota)
        {
            SetLookRotation(_to - from, true);
        }
        mbOverRun = false;
        CombatStage.Instance.asyncDoingManager.AddAsyncDoing(
            delegate(object a)
            {
                if (ani != string.Empty)
                {
                    PlayAnimation(ani, _mode);
                }
            },
            delegate(float time)
            {
                if (trans != null)
                {
                    trans.position = Vector3.Lerp(from, _to, time / _time);
                }
            },
            delegate(object a)
                    {
                        // A fighter destroyed mid-move never completes the move: mbOverRun stays
                        // false and the callback is skipped.
                        if (this == null || trans == null)
                        {
                            return;
                        }
                        currentPosition = _to;
                        mbOverRun = true;
                        if (_callback != null)
                        {
                            _callback();
                        }
                        else
                        {
                            RefreshIdleAnimation();
                        }
                    },
            _time, 0.0f, null
        );
    }

    /// <summary>
    /// _ani = string.Empty时候，不播放新动画(播放动画请使用播放动画接口)
    /// </summary>
    /// <param name="_to"></param>
    /// <param name="_time"></param>
    /// <param name="_ani"></param>
    /// <param name="_mode"></param>
    public void Run(Vector3 _to, float _time, bool _rota = true, string _ani = "Run", WrapMode _mode = WrapMode.Loop, Action _callback = null)
    {
        StartCoroutine(RunBackHandle(_to, _time, _rota, _ani, _mode, _callback));
    }
    #endregion

    #region State Idle
    /// <summary>
    /// The parameter flags a coma-like entry, as used by fuhuo: the stand clip is held off for 0.85
    /// s, after which a fighter that is still away from home runs back first. Otherwise a living
    /// fighter plays the stand loop and a dead one plays the death clip.
    /// </summary>
    private void OnEnterIdle(object _param)
    {
        bool comalike = false;
        if (_param != null)
        {
            comalike = (bool)_param;
        }
        if (comalike)
        {
            mForbindUpdateAni = true;
            CombatStage.Instance.asyncDoingManager.AddAsyncDoing(null, null, delegate(object a)
            {
                if (this == null || trans == null)
                {
                    return;
                }
                mForbindUpdateAni = false;
                if (mHasJumpBack && !isDie)
                {
                    mHasJumpBack = false;
                    Run(standPosition, JimpTime, true, mWinInfo.runAniName, WrapMode.Once, delegate()
                    {
                        mNowQua = Quaternion.LookRotation(trans.parent.forward);
                        RefreshIdleAnimation();
                    });
                }
                else
                {
                    RefreshIdleAnimation();
                }
            },
                0.85f, 0.0f, null
            );
        }
        else if (!isDie)
        {
            RefreshIdleAnimation();
        }
        else
        {
            PlayAnimation(ModleActionType.Death, WrapMode.Once);
        }
    }

    private void OnUpdateIdle()
    {
    }

    private void OnLeaveIdle()
    {
    }
    #endregion

    #region State Attack
    /// <summary>
    /// Queues the attack for TriggleDamage, resets the damage timer and plays the attack clip (the
    /// magic variant when the skill asks for it) at the skill's speed; the clip length becomes the
    /// deadline. A covering fighter is sent to the target over 0.2 s, and the attacker turns to
    /// face any target other than itself unless the action ignores that.
    /// </summary>
    private void OnEnterAttack(object _param)
    {
        AttackParamInfo aip = (AttackParamInfo)_param;
        mQuAttackParam.Enqueue(aip);
        string attackaniname = mWinInfo.GetAttackAniName(aip.skillInfo != null ? aip.skillInfo.useMagicAttackAni : false);
        mAttackStartTime = 0.0f;
        mHasTriggleDamage = false;
        mAttackNeedTime = PlayAnimation(attackaniname, WrapMode.Once, aip.skillInfo != null ? aip.skillInfo.attackAniSpeed : 1.0f);
        if (aip.targetCtrl != null)
        {
            if (aip.yuanhuCtrl != null)
            {
                aip.yuanhuCtrl.OnYuanhuStart(aip.targetCtrl, 0.2f);
            }
            if (aip.targetCtrl != this)
            {
                if (aip.skillInfo == null || aip.actionInfo == null || !aip.actionInfo.ignoreLookTargeter)
                {
                    mNowQua = Quaternion.LookRotation(aip.targetCtrl.position - position);
                }
            }
        }
    }

    /// <summary>
    /// Random.Range(0, 100) with ints returns 0..99, so a rate of 30 speaks 30% of the time, 100 or
    /// more always, and 0 or less never.
    /// </summary>
    public void tryAttackSpeak()
    {
        if (mWinInfo.attackSpeak > 0)
        {
            if (UnityEngine.Random.Range(0, 100) < mWinInfo.attackSpeakPro)
            {
                mCtrlUIHelper.ShowUI(UIeffectType.CombatSpeakEffect, null, LanguageManager.Instance.GetLanguage(mWinInfo.attackSpeak));
            }
        }
    }

    public void tryBeAttackSpeak()
    {
        if (mWinInfo.beAttackSpeak > 0)
        {
            if (UnityEngine.Random.Range(0, 100) < mWinInfo.beAttackSpeakPro)
            {
                mCtrlUIHelper.ShowUI(UIeffectType.CombatSpeakEffect, null, LanguageManager.Instance.GetLanguage(mWinInfo.beAttackSpeak));
            }
        }
    }

    /// <summary>
    /// Once the attack clip length has passed, damage is forced unless an animation event has
    /// already triggered it, and the state goes back to idle. A clip of length 0 ends the attack on
    /// the first update.
    /// </summary>
    private void OnUpdateAttack()
    {
        mAttackStartTime += GameTime.fixDeltaTime;
        if (mAttackStartTime >= mAttackNeedTime)
        {
            if (!mHasTriggleDamage)
            {
                TriggleDamage();
            }
            ChangeState(WinCtrlState.idle);
        }
    }

    private void OnLeaveAttack()
    {
    }
    #endregion

    #region State XXX
    /// <summary>
    /// The param object goes to the new state's enter handler: a bool for idle and die, an
    /// AttackParamInfo for attack.
    /// </summary>
    protected void ChangeState(WinCtrlState _state, object _param = null)
    {
        mWinCtrlStateMachine.ChangeState(_state, _param);
    }

    /// <summary>
    /// Changes state without a parameter, so the enter handlers receive null.
    /// </summary>
    public void SetWinCtrlState(WinCtrlState _state)
    {
        mWinCtrlStateMachine.ChangeState(_state);
    }

    public WinCtrlState nowCtrlState
    {
        get
        {
            return mWinCtrlStateMachine.nowCtrlState;
        }
    }
    #endregion

    #region State Die
    /// <summary>
    /// Clears all buffs, then after 0.02 s: a recoverable death plays the death clip and shows die
    /// flag effect 6. A final death disables the collider and plays the death clip, then shows
    /// effect 4 and destroys the fighter after that effect's duration.
    /// </summary>
    private void OnEnterDie(object _param)
    {
        mCtrlBuffHelper.Clear();
        bool notAct = false;
        if (_param != null)
        {
            notAct = (bool)_param;
        }
        CombatStage.Instance.asyncDoingManager.AddAsyncDoing(null, null, delegate(object _cc)
        {
            if (this == null || trans == null)
            {
                return;
            }
            if (isDieCanRecover)
            {
                PlayAnimation(ModleActionType.Death, WrapMode.Once);
                if (mParticleCtrlDieFlag == null)
                {
                    mParticleCtrlDieFlag = ParticleCtrlPool.Instance.ShowEffect(6, this);
                }
            }
            else
            {
                mBoxCollider.enabled = false;
                float fadetime = PlayAnimation(ModleActionType.Death, WrapMode.Once);
                Timer timer = Timer.CreateTimer();
                timer.Start(fadetime, delegate()
                {
                    if (this == null || trans == null)
                    {
                        return;
                    }
                    ParticleCtrl pc = ParticleCtrlPool.Instance.ShowEffect(4, this);
                    float duration = pc != null ? pc.duration : float.Epsilon;
                    CombatStage.Instance.asyncDoingManager.AddAsyncDoing(null, delegate(float _t) { }, delegate(object _t)
                    {
                        DestroyGameObject();
                    }
                        , duration, 0f, null
                    );
                });
            }
        },
            0.02f, 0.0f, null
        );
    }

    private void OnUpdateDie()
    {
    }

    /// <summary>
    /// Returns the die flag effect when the fighter leaves die, for example on revival.
    /// </summary>
    private void OnLeaveDie()
    {
        if (mParticleCtrlDieFlag != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(6, mParticleCtrlDieFlag);
            mParticleCtrlDieFlag = null;
        }
    }
    #endregion

    #region DoAction
    public void ShowUI(UIeffectType _type, string _icon, string _text)
    {
        mCtrlUIHelper.ShowUI(_type, _icon, _text);
    }

    /// <summary>
    /// Animation event handlers ignore the transform argument and play everything on this fighter
    /// or on the stage.
    /// </summary>
    public void OnEffect(Transform _tr, int _effectid)
    {
        ParticleCtrlPool.Instance.ShowEffect(_effectid, this);
    }

    /// <summary>
    /// Camera shake, time scale and black screen affect the whole stage, so they are forwarded to
    /// CombatStage.
    /// </summary>
    public void OnShakeCamera(Transform _trans, Vector3 _pos, float _time)
    {
        CombatStage.Instance.OnShakeCamera(_pos, _time);
    }

    public void OnTimeScale(Transform _trans, float _scale, float _time)
    {
        CombatStage.Instance.OnTimeScale(_scale, _time);
    }

    public void OnBlackScreen(Transform _trans, float _time)
    {
        CombatStage.Instance.OnBlackScreen(_time);
    }

    public void OnSound(Transform _trans, int _soundid)
    {
        PlaySound(_soundid);
    }
    #endregion

    /// <summary>
    /// Shows a chat bubble for this fighter's player when a message is not talk, its playerId times
    /// masterPartnerIDParam equals this player's id, and it comes on the map or team channel. Any
    /// earlier bubble and its timer are replaced, and the new bubble is returned after 2 s.
    /// </summary>
    private void OnChatInfoChange(ChatChannel _channel, ChatInfo _info)
    {
        if (!_info.isTalk && _info.playerId * GameUtils.masterPartnerIDParam == mWinplayer.id)
        {
            if (_channel == DraviLix.ChatChannel.map || _channel == DraviLix.ChatChannel.team)
            {
                if (mGoCommonStory != null)
                {
                    UIEffectPool.Instance.RevertEffect(UIeffectType.CommonStory, mGoCommonStory);
                    mGoCommonStory = null;
                }
                mGoCommonStory = UIEffectPool.Instance.ShowEffect(UIeffectType.CommonStory, position, 2f);
                CommonStory story = mGoCommonStory.GetComponent<CommonStory>();
                story.HideBg(_info.isBigFace);
                story.SetChat(this, _info);

                if (mTimer != null)
                {
                    mTimer.Dispose();
                }
                mTimer = Timer.CreateTimer();
                mTimer.Start(2f, delegate()
                {
                    if (mGoCommonStory != null)
                    {
                        UIEffectPool.Instance.RevertEffect(UIeffectType.CommonStory, mGoCommonStory);
                        mGoCommonStory = null;
                    }
                });
            }
        }
    }

    #region Attack Damage

    /// <summary>
    /// Resolves the oldest queued attack. With no damages, the node finishes at once. Remote skills
    /// start staggered per-target coroutines: a bullet when flyTime is set, a direct effect
    /// otherwise. effectsingle starts staggered effect-based hits. Anything else shows an overall
    /// effect at the target camp and applies all damage after the first hit time.
    /// </summary>
    private void TriggleDamage()
    {
        if (mQuAttackParam.Count == 0)
        {
            return;
        }
        AttackParamInfo attackparam = mQuAttackParam.Dequeue();
        if (mHasTriggleDamage || attackparam == null)
        {
            return;
        }
        // mHasTriggleDamage is reset in OnEnterAttack, and setting it here stops the attack timer
        // from forcing damage again.
        mHasTriggleDamage = true;
        if (attackparam.damages.Count == 0)
        {
            CtrlAttackNode facn = mDicAttack[attackparam];
            facn.FinishByNoDamage();
        }
        else if (attackparam.skillInfo != null && attackparam.skillInfo.actionType == SkillActionType.remote)
        {
            //飞行道具.
            SkillActionInfo actioninfo = attackparam.actionInfo;
            float flytime = actioninfo.flyTime;
            if (flytime > float.Epsilon)
            {
                float time = 0.0f;
                foreach (KeyValuePair<WinCtrl, List<DraviLix.WinDamage>> kvp in attackparam.damages)
                {
                    StartCoroutine(TriggleRemoteDamageHandle(attackparam, actioninfo, kvp.Key, kvp.Value, time));
                    // Targets are staggered by damageSpaceTime: at 0.1 s with three targets, they
                    // start at 0, 0.1 and 0.2 s.
                    time += actioninfo.damageSpaceTime;
                }
            }
            else
            {
                float time = 0.0f;
                foreach (KeyValuePair<WinCtrl, List<DraviLix.WinDamage>> kvp in attackparam.damages)
                {
                    StartCoroutine(TriggleRemoteDirectDamageHandle(attackparam, actioninfo, kvp.Key, kvp.Value, time));
                    time += actioninfo.damageSpaceTime;
                }
            }
        }
        else if (attackparam.skillInfo != null && attackparam.skillInfo.actionType == SkillActionType.effectsingle)
        {
            //群体技能
            SkillActionInfo actioninfo = attackparam.actionInfo;
            float time = 0.0f;
            foreach (KeyValuePair<WinCtrl, List<DraviLix.WinDamage>> kvp in attackparam.damages)
            {
                StartCoroutine(TriggleEffectSingleHandle(attackparam, actioninfo, kvp.Key, kvp.Value, time));
                time += actioninfo.damageSpaceTime;
            }
        }
        else
        {
            //常规技能
            SkillActionInfo actioninfo = attackparam.actionInfo;
            if (actioninfo != null && actioninfo.overallEffectID != 0)
            {
                Transform tr = CombatStage.Instance.GetCampRootTrans(attackparam.targetCtrl.winPlayer.camp);
                ParticleCtrlPool.Instance.ShowEffect(actioninfo.overallEffectID, tr, this);
                PlaySound(actioninfo.overallSoundID);
            }

            CombatStage.Instance.asyncDoingManager.AddAsyncDoing(null, null, delegate(object a)
            {
                if (this == null || trans == null)
                {
                    return;
                }
                OnCauseDamage(attackparam);
            },
                actioninfo != null ? actioninfo.GetDamageTime(0) : 0.0f, 0.0f, null
            );
        }
    }

    /// <summary>
    /// Flies a bullet effect from the attacker to one target after its stagger delay. If the effect
    /// has no BaseTrack, a BulletTrack aims at half the target's height, and damage lands when the
    /// bullet touches the target's collider. If it has one, the track's own trigger and over
    /// callbacks apply the damage and return the effect.
    /// </summary>
    IEnumerator TriggleRemoteDamageHandle(AttackParamInfo _attackparam, SkillActionInfo _actioninfo, WinCtrl _dctrl, List<DraviLix.WinDamage> _dlist, float _time)
    {
        if (_time > float.Epsilon)
        {
            yield return new WaitForSeconds(_time);
        }
        int effectid = _actioninfo.bulletEffectID;
        ParticleCtrl p = ParticleCtrlPool.Instance.ShowEffect(effectid, this);
        PlaySound(_actioninfo.bulletSoundID);
        p.transform.rotation = Quaternion.LookRotation((position - _dctrl.position).normalized);
        BaseTrack track = p.GetComponent<BaseTrack>();
        if (track == null)
        {
            BulletTrack bullettrack = p.gameObject.GetOrAddComponent<BulletTrack>();
            bullettrack.offPos = new Vector3(0, _dctrl.modelHeight / 2, 0);
            bullettrack.trackTime = _actioninfo.flyTime;
            bullettrack.SetTarget(_dctrl.trans);
            p.actionTriggerEnter = delegate(Collider a)
            {
                if (a.transform == _dctrl.trans)
                {
                    _dctrl.SetLookRotation(position - _dctrl.position, false);
                    OnCauseDamage(_attackparam, _dctrl, _dlist);
                    Destroy(bullettrack);
                    ParticleCtrlPool.Instance.RevertParticleCtrl(effectid, p);
                }
            };
        }
        else
        {
            track.trackTime = _actioninfo.flyTime;
            track.SetTarget(_dctrl.trans);
            track.actionTrigger = delegate(Vector3 a)
            {
                _dctrl.SetLookRotation(a, true);
                OnCauseDamage(_attackparam, _dctrl, _dlist);
            };
            track.actionOver = delegate()
            {
                ParticleCtrlPool.Instance.RevertParticleCtrl(effectid, p);
            };
        }
    }

    /// <summary>
    /// Shows the overall effect on the target, then applies damageCount hits. Each wait starts
    /// after the previous one, so the hit times add up.
    /// </summary>
    IEnumerator TriggleEffectSingleHandle(AttackParamInfo _attackparam, SkillActionInfo _actioninfo, WinCtrl _dctrl, List<DraviLix.WinDamage> _dlist, float _time)
    {
        if (_time > float.Epsilon)
        {
            yield return new WaitForSeconds(_time);
        }
        int effectid = _actioninfo.overallEffectID;
        if (effectid != 0)
        {
            ParticleCtrlPool.Instance.ShowEffect(effectid, _dctrl);
            PlaySound(_actioninfo.overallSoundID);
        }
        int damagecount = _actioninfo.damageCount;
        for (int i = 0; i < damagecount; ++i)
        {
            float cd = _actioninfo.GetDamageTime(i);
            yield return new WaitForSeconds(cd);
            OnCauseDamage(_attackparam, _dctrl, _dlist);
        }

    }

    /// <summary>
    /// Plays the bullet effect directly on the target, returns it after the first hit, and applies
    /// damageCount hits with waits run one after another.
    /// </summary>
    IEnumerator TriggleRemoteDirectDamageHandle(AttackParamInfo _attackparam, SkillActionInfo _actioninfo, WinCtrl _dctrl, List<DraviLix.WinDamage> _dlist, float _time)
    {
        if (_time > float.Epsilon)
        {
            yield return new WaitForSeconds(_time);
        }
        int effectid = _actioninfo.bulletEffectID;
        int damagecount = _actioninfo.damageCount;
        ParticleCtrl p = ParticleCtrlPool.Instance.ShowEffect(effectid, _dctrl);
        for (int i = 0; i < damagecount; ++i)
        {
            yield return new WaitForSeconds(_actioninfo.GetDamageTime(i));
            OnCauseDamage(_attackparam, _dctrl, _dlist);
            if (i == 0)
            {
                ParticleCtrlPool.Instance.RevertParticleCtrl(effectid, p);
            }
        }
    }

    /// <summary>
    /// Animation event that resolves damage early; the attack timer then skips its forced trigger.
    /// </summary>
    public void OnTriggleDamage(Transform _trans)
    {
        TriggleDamage();
    }

    /// <summary>
    /// Animation event that applies the next hit of the current attack without dequeuing it, so a
    /// multi-hit clip can fire it repeatedly.
    /// </summary>
    public void OnShowHurt(Transform _trans)
    {
        if (mQuAttackParam.Count > 0)
        {
            AttackParamInfo aip = mQuAttackParam.Peek();
            OnCauseDamage(aip);
        }
    }

    public void OnStopDamage(Transform _trans)
    {
    }

    /// <summary>
    /// An attack with no damages ends both the attack and the damage part of its node at once;
    /// otherwise each target gets one hit.
    /// </summary>
    private void OnCauseDamage(AttackParamInfo _attackparam)
    {
        if (_attackparam.damages.Count == 0)
        {
            CtrlAttackNode node = mDicAttack[_attackparam];
            node.OnEndAttack();
            node.OnEndAttackDamage();
        }
        else
        {
            foreach (KeyValuePair<WinCtrl, List<DraviLix.WinDamage>> kvp in _attackparam.damages)
            {
                OnCauseDamage(_attackparam, kvp.Key, kvp.Value);
            }
        }
    }

    /// <summary>
    /// Counts hits per target on the attack node, and a hit beyond damageCount is logged and
    /// dropped. On the last hit, the first WinDamage carries the node's OnEndAttack, and every
    /// damage carries the follow-up that lets the stage apply extra damage before the node's damage
    /// part ends. Earlier hits pass no callbacks.
    /// </summary>
    private void OnCauseDamage(AttackParamInfo _attackparam, WinCtrl _ctrl, List<DraviLix.WinDamage> _list)
    {
        SkillActionInfo actioninfo = _attackparam.actionInfo;
        int totalDamageCount = actioninfo == null ? 1 : actioninfo.damageCount;
        CtrlAttackNode facn = mDicAttack[_attackparam];
        int causeDamageCount = facn.GetTargetDamageCount(_ctrl) + 1;
        facn.SetTargetDamageCount(_ctrl, causeDamageCount);
        facn.OnTriggleDamages(causeDamageCount);
        if (causeDamageCount > totalDamageCount)
        {
            Debug.LogError("OnCauseDamage error !! winplayerid = " + this.winPlayer.id + " skillid = " + (_attackparam.skillInfo == null ? "null" : _attackparam.skillInfo.configID.ToString()) + " causeDamageCount = " + causeDamageCount);
        }
        else
        {
            Action<AttackParamInfo> exdamageaction = delegate(AttackParamInfo _a)
            {
                CombatStage.Instance.OnExDamage(_attackparam, _ctrl, delegate()
                {
                    CtrlAttackNode node = mDicAttack[_a];
                    node.OnEndAttackDamage();
                });
            };
            for (int i = 0; i < _list.Count; ++i)
            {
                if (i == 0 && causeDamageCount == totalDamageCount)
                {
                    _ctrl.OnDamage(_attackparam, _list[i], causeDamageCount, _attackparam.GetDieRecover(_ctrl), facn.OnEndAttack, exdamageaction);
                }
                else
                {
                    _ctrl.OnDamage(_attackparam, _list[i], causeDamageCount, _attackparam.GetDieRecover(_ctrl), null, causeDamageCount == totalDamageCount ? exdamageaction : null);
                }
            }
            // Direct extra damages go to their targets once, on the last hit, with this fighter as
            // the attacker.
            if (causeDamageCount == totalDamageCount)
            {
                foreach (KeyValuePair<WinCtrl, List<DraviLix.WinDamage>> kvp in _attackparam.exDirectdamages)
                {
                    foreach (WinDamage wd in kvp.Value)
                    {
                        kvp.Key.OnDamageValue(this, actioninfo, wd, new PerDamageData(wd), false, 1, _attackparam.skillInfo);
                    }
                }
            }
        }
    }
    #endregion

    protected bool mEnterShowPlayed;
    public bool HasEnterShowPlayed
    {
        get { return mEnterShowPlayed; }
    }

    /// <summary>
    /// Plays the entrance effect at standPosition and, after 1 s, snaps the fighter to its parent's
    /// origin. The played flag is only set when that second has passed.
    /// </summary>
    public void PlayEnterShowEffect(Action _callback = null)
    {
        if (HasEnterShowPlayed)
        {
            return;
        }
        ParticleCtrl pc = ParticleCtrlPool.Instance.ShowEffect(713, standPosition);
        Wait(1.0f, delegate()
        {
            trans.localPosition = Vector3.zero;
            ParticleCtrlPool.Instance.RevertParticleCtrl(713, pc);
            mEnterShowPlayed = true;
            if (_callback != null)
            {
                _callback();
            }
        });
    }

    /// <summary>
    /// Demon-battle assist mobs start 3 * runDistance behind their spot along their forward
    /// direction; PlayEnterShowEffect later resets them to the parent's origin.
    /// </summary>
    protected void InitEnterShowPos()
    {
        if (IsDemonAssistMob())
        {
            this.trans.position = this.trans.position - 3f * this.trans.forward * CombatStage.runDistance;
        }
    }

    /// <summary>
    /// True for partner-camp fighters with a negative player id in demonpve battles.
    /// </summary>
    public bool IsDemonAssistMob()
    {
        if (CombatStage.Instance.battleType == WinBattleType.demonpve
            && this.camp == DraviLix.WinCombatCamp.Partner
            && this.winPlayer.id < 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Exposes the base machine's current state to the fighter.
    /// </summary>
    private class WinCtrlStateMachine : WinStateMachine<WinCtrlState>
    {
        public WinCtrlState nowCtrlState
        {
            get
            {
                return mNowState;
            }
        }
    }
}
