using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character standing in town (player, pet, NPC, pet stall, the partner shown on role
/// creation). On top of the model of WinBehaviour it carries:
/// - a head UI root above the model (name and the pieces the subclasses stack on it), kept facing
///   the camera by BilldBoardCtrl; the pooled pieces are taken when the character becomes visible
///   (InitEffect) and handed back when it is hidden or recycled (RevertEffect);
/// - a box collider for taps and triggers, and a nav agent for those that walk
///   (createNavMeshAgent);
/// - the walk target: mTargetPosition is GameUtils.noneDefinePos while there is none. Each frame
///   the character is running while a target is set and not yet reached (or its agent still
///   moves); OnChangeRun reports the switch, OnUpdateRun / OnUpdateStande run in each state, and
///   reaching the target clears it and calls OnTriggerTargetPosition.
/// OnFinishInit runs once InitInfo has built everything.
/// </summary>
public class BaseBehaviour : WinBehaviour
{
    /// <summary>
    /// Ground distance at which a walk target counts as reached.
    /// </summary>
    protected const float ArriveDistance = 0.1f;

    /// <summary>
    /// World size of one UI pixel of the head UI.
    /// </summary>
    protected const float HeadUIScale = 0.01f;

    /// <summary>
    /// Walking speed of a character without its own (the nav agent's usual speed).
    /// </summary>
    protected const float DefaultMoveSpeed = 3.5f;

    protected Transform mTrHeadUI;
    protected GameObject mGoName;
    protected UILabel mLabName;
    protected NavMeshAgent mNavAgent;
    protected BoxCollider mBoxCollider;
    protected CtrlUIHelper mCtrlUIHelper;
    protected Vector3 mTargetPosition = GameUtils.noneDefinePos;

    private bool mIsRun;

    #region 属性
    public virtual bool createName { get { return true; } }

    public virtual bool createNavMeshAgent { get { return false; } }

    public virtual Color nameColor { get { return Color.white; } }

    public virtual string showName { get { return mWinInfo != null ? mWinInfo.name : string.Empty; } }

    public virtual string showIcon { get { return mWinInfo != null ? mWinInfo.icon : string.Empty; } }

    protected virtual float moveSpeed { get { return DefaultMoveSpeed; } }

    public bool isRun { get { return mIsRun; } }

    /// <summary>
    /// True while no walk target is set or the one set has been reached.
    /// </summary>
    protected bool hasArriveTarget
    {
        get
        {
            return mTargetPosition == GameUtils.noneDefinePos || Utils.GetDistanceXZ(position, mTargetPosition) <= ArriveDistance;
        }
    }
    #endregion

    #region 初始化
    /// <summary>
    /// The head UI root, collider and agent are made before the base init, because the base init
    /// can already report the character visible, which builds the head UI.
    /// </summary>
    protected override void InitInfo(WinInfo _info, Vector3 _pos, Quaternion _qua)
    {
        mTrans = transform;
        mWinInfo = _info;
        CreateBaseObject();
        base.InitInfo(_info, _pos, _qua);
        OnFinishInit();
    }

    private void CreateBaseObject()
    {
        if (mTrHeadUI == null)
        {
            GameObject head = new GameObject("HeadUI");
            mTrHeadUI = head.transform;
            mTrHeadUI.parent = mTrans;
            mTrHeadUI.localRotation = Quaternion.identity;
            mTrHeadUI.localScale = Vector3.one * HeadUIScale;
            BilldBoardCtrl.AddBillBoard(mTrHeadUI);
        }
        UpdateHeadUIRootPosition();

        if (mBoxCollider == null)
        {
            mBoxCollider = gameObject.AddComponent<BoxCollider>();
        }
        mBoxCollider.center = new Vector3(0, modelHeight / 2, 0);
        mBoxCollider.size = new Vector3(modelWidth, modelHeight, modelWidth);

        if (createNavMeshAgent && mNavAgent == null)
        {
            mNavAgent = gameObject.AddComponent<NavMeshAgent>();
            mNavAgent.speed = moveSpeed;
        }

        if (mCtrlUIHelper == null)
        {
            mCtrlUIHelper = new CtrlUIHelper(this);
        }
    }

    protected virtual void OnFinishInit()
    {
        UpdateHeadUIRootPosition();
        UpdateHeadUI();
    }

    protected override void OnRecycle()
    {
        RevertEffect();
        if (mCtrlUIHelper != null)
        {
            mCtrlUIHelper.Clear();
        }
        base.OnRecycle();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        BilldBoardCtrl.RemoveBillBoard(mTrHeadUI);
    }
    #endregion

    #region 显示
    protected override void OnVisible()
    {
        base.OnVisible();
        InitEffect();
    }

    protected override void OnNotVisible()
    {
        RevertEffect();
        base.OnNotVisible();
    }

    /// <summary>
    /// Builds the head UI of a visible character: the name (when it has one), then the layout.
    /// </summary>
    protected virtual void InitEffect()
    {
        if (createName && mGoName == null)
        {
            InitNameGo();
        }
        UpdateName();
        UpdateHeadUI();
    }

    protected virtual void RevertEffect()
    {
        RevertNameGo();
    }

    protected virtual void InitNameGo()
    {
        mGoName = UIEffectPool.Instance.GetEffect(UIeffectType.TownPlayerName);
        if (mGoName == null)
        {
            return;
        }
        Utils.SetTransParent(mGoName, mTrHeadUI);
        mGoName.SetActive(true);
        Transform trname = mGoName.transform.Find("name");
        mLabName = trname != null ? trname.GetComponent<UILabel>() : mGoName.GetComponent<UILabel>();
    }

    protected virtual void RevertNameGo()
    {
        if (mGoName != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.TownPlayerName, mGoName);
            mGoName = null;
            mLabName = null;
        }
    }

    public virtual void UpdateName()
    {
        if (mGoName != null && mLabName != null)
        {
            mLabName.text = showName;
            mLabName.color = nameColor;
        }
    }

    public void UpdateHeadUI()
    {
        if (mTrHeadUI == null)
        {
            return;
        }
        OnUpdateHeadUI();
    }

    /// <summary>
    /// Lays out the head UI pieces upwards from the root and returns the height used; the base
    /// leaves the name where it is and uses none.
    /// </summary>
    protected virtual float OnUpdateHeadUI()
    {
        return 0f;
    }

    /// <summary>
    /// The head UI root sits a little above the top of the model.
    /// </summary>
    protected virtual void UpdateHeadUIRootPosition()
    {
        if (mTrHeadUI == null || mWinInfo == null)
        {
            return;
        }
        mTrHeadUI.localPosition = new Vector3(0, modelHeight + 0.2f, 0);
    }
    #endregion

    #region 位置与移动
    /// <summary>
    /// Puts the character straight at a place; any walk target is dropped.
    /// </summary>
    protected virtual void SetPosition(Vector3 _pos)
    {
        if (mTrans == null)
        {
            return;
        }
        mTargetPosition = GameUtils.noneDefinePos;
        if (mNavAgent != null)
        {
            mNavAgent.Warp(_pos);
        }
        mTrans.position = _pos;
    }

    /// <summary>
    /// Turns the character at once to face a direction on the ground.
    /// </summary>
    public void SetLookRotation(Vector3 _direction)
    {
        _direction.y = 0;
        if (mTrans == null || _direction == Vector3.zero)
        {
            return;
        }
        mTrans.rotation = Quaternion.LookRotation(_direction.normalized);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (mCtrlUIHelper != null)
        {
            mCtrlUIHelper.OnUpdate();
        }

        bool arrive = mTargetPosition != GameUtils.noneDefinePos && hasArriveTarget;
        if (arrive)
        {
            mTargetPosition = GameUtils.noneDefinePos;
        }

        bool run = !hasArriveTarget || (mNavAgent != null && mNavAgent.velocity != Vector3.zero);
        if (run != mIsRun)
        {
            mIsRun = run;
            OnChangeRun(run);
        }

        if (arrive)
        {
            OnTriggerTargetPosition();
        }

        if (mIsRun)
        {
            OnUpdateRun();
        }
        else
        {
            OnUpdateStande();
        }
    }

    /// <summary>
    /// Called when the character starts or stops running; the animation follows.
    /// </summary>
    protected virtual void OnChangeRun(bool _run)
    {
        TryUpdateAni();
    }

    protected virtual void OnUpdateRun()
    {
    }

    protected virtual void OnUpdateStande()
    {
    }

    /// <summary>
    /// Called once when a walk target is reached.
    /// </summary>
    public virtual void OnTriggerTargetPosition()
    {
    }

    /// <summary>
    /// Walkers play the walk clip while running and the stand clip otherwise; characters that
    /// never walk keep whatever clip they were given.
    /// </summary>
    protected override void UpdateAni()
    {
        if (mNavAgent == null || mWinInfo == null)
        {
            return;
        }
        PlayAnimation(mIsRun ? mWinInfo.walkAniName : GetStandAnim(), WrapMode.Loop);
    }
    #endregion
}
