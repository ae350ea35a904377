/*
 * Shows a partner model in one of two modes. In role-creation mode it plays the clip at
 * modleActionTypeStr[11] once; otherwise it loops the stand clip. Whenever no clip is playing,
 * OnUpdate falls back to a looping stand clip, and each frame it eases rotation toward mNowQua,
 * which SetLookRotation sets. Once the model is assembled, animation events route particle effects
 * into mListParticleCtrl, which PlayAnimation clears on every new clip. Camera-shake events are
 * forwarded through actionShakeCamera.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class PartnerBehaviour : BaseBehaviour
{
    /// <summary>
    /// Set by the owner; OnShakeCamera forwards to it, and a null value means shake events are
    /// ignored.
    /// </summary>
    public System.Action<Transform,Vector3,float> actionShakeCamera;
    /// <summary>
    /// OnAssemblePlayerModel wires only effect and shake events, so this is invoked only when
    /// something calls OnTimeScale directly.
    /// </summary>
    public System.Action<Transform, float, float> actionTimeScale;

    public static PartnerBehaviour NewPartnerBehaviour(PartnerInfo _info,Transform _fartrans,bool _createrole)
    {
        GameObject go = new GameObject("Partner" + _info.id);

        Utils.SetTransParent(go, _fartrans);


        PartnerBehaviour partner = go.AddComponent<PartnerBehaviour>();

        partner.mbCreateRole = _createrole;

        // Role-creation mode starts with the clip at modleActionTypeStr[11] played once; OnUpdate
        // then switches to the create-stand loop when it ends.
        if (_createrole)
        {
            partner.plalyeCurclipName = GameUtils.modleActionTypeStr[11];
            partner.playerWrapMode = WrapMode.Once;
        }
        else
        {
            partner.plalyeCurclipName = _info.standAniName;
            partner.playerWrapMode = WrapMode.Loop;
        }

        partner.InitInfo(_info, Vector3.zero, Quaternion.identity);

        return partner;
    }
    public PartnerInfo partnerInfo
    {
        get { return mWinInfo as PartnerInfo; }
    }
    public override bool createName
    {
        get
        {
            // Partners never get a name object, and UpdateName is empty to match.
            return false;
        }
    }

    private bool mbCreateRole = false;
    private Animation mAnim;
    private GameObject mModel;
    private AnimationEventCtrl mAnimationEventCtrl;
    protected Quaternion mNowQua;
    /// <summary>
    /// Particles started by animation events of the current clip; they are destroyed when the next
    /// clip starts.
    /// </summary>
    private List<ParticleCtrl> mListParticleCtrl = new List<ParticleCtrl>();

    protected override void OnInit()
    {
        base.OnInit();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected void OnHpChange(int _old, int _new)
    {
    }


    public override void UpdateName()
    {
    }

    public void SetLookRotation(Vector3 direction, bool _immediately)
    {
        // Zeroing y keeps the turn around the vertical axis only.
        direction.y = 0;
        mNowQua = Quaternion.LookRotation(direction.normalized);

        // Without _immediately, OnUpdate eases toward mNowQua over several frames.
        if (_immediately)
            trans.rotation = mNowQua;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (mAnim != null)
        {
            // Once a play-once clip finishes, the partner falls back to a looping stand: the
            // create-stand clip in role-creation mode, the normal stand otherwise.
            if (!mAnim.isPlaying)
                PlayAnimation(mbCreateRole ? mWinInfo.createStandAniName : mWinInfo.standAniName, WrapMode.Loop,1);
        }

        if (trans.rotation != mNowQua)
        {
            // Each frame covers 10×dt of the remaining angle; for example, dt 0.02 closes 20%.
            trans.rotation = Quaternion.Slerp(trans.rotation, mNowQua, 10 * GameTime.fixDeltaTime);
        }
    }
    public override float PlayAnimation(string _clipname, WrapMode _wrapmode= WrapMode.Loop, float _speed = 1)
    {
        // Particles from the previous clip are stopped before the new clip starts, so effects
        // never outlive their animation.
        foreach (ParticleCtrl ctrl in mListParticleCtrl)
        {
            ctrl.DestroyParticle();
        }
        mListParticleCtrl.Clear();

        return base.PlayAnimation(_clipname, _wrapmode, _speed);
    }
    protected override List<string> GetInitAniList()
    {
        List<string> list = new List<string>()
        {
            mWinInfo.standAniName
        };
        if (mbCreateRole)
        {
            list.Add(mWinInfo.createStandAniName);

            // The create-stand clip is added unconditionally; the clip at modleActionTypeStr[11]
            // and the walk clip are added only when the model has them.
            if (mWinInfo.HasAnimation(GameUtils.modleActionTypeStr[11]))
                list.Add(GameUtils.modleActionTypeStr[11]);

            if (mWinInfo.HasAnimation(mWinInfo.walkAniName))
                list.Add(mWinInfo.walkAniName);
        }
        return list;
    }


    protected override void OnAssemblePlayerModel(Part _part, System.Action _complete)
    {
        // The base receives null, and _complete runs here instead, before the model's animation
        // events are hooked up.
        base.OnAssemblePlayerModel(_part, null);

        if (_complete != null)
            _complete();

        PlayerModelPart mp = _part as PlayerModelPart;
        mModel = mp.GetProduct();

        mAnimationEventCtrl = Utils.GetOrAddComponent<AnimationEventCtrl>(mModel);
        mAnimationEventCtrl.actionEffect = OnEffect;
        mAnimationEventCtrl.actionShakeCamera = OnShakeCamera;
    }
    protected override void OnAssembleAnimation(Part _part, System.Action _complete)
    {
        base.OnAssembleAnimation(_part, _complete);

        // The Animation is fetched from the player model part, so OnUpdate's fallback works only
        // after this has run.
        PlayerModelPart mp = production.GetPart<PlayerModelPart>(playerPartName);

        mAnim = mp.GetAnimation();
    }

    public void OnEffect(Transform _tr, int _effectid)
    {
        ParticleCtrl ctrl = ParticleCtrlPool.Instance.ShowEffect(_effectid, this);
        // Effects the pool returns as null are not tracked.
        if (ctrl != null)
            mListParticleCtrl.Add(ctrl);
    }

    public void OnShakeCamera(Transform _trans, Vector3 _pos, float _time)
    {
        if(actionShakeCamera != null)
        {
            actionShakeCamera(_trans, _pos, _time);
        }
    }

    public void OnTimeScale(Transform _trans,float _scale,float _time)
    {
        if (actionTimeScale != null)
        {
            actionTimeScale(_trans,_scale, _time);
        }
    }

    public void EnableClick(bool _enable)
    {
        // Disabling the collider makes clicks pass through the partner.
        mBoxCollider.enabled = _enable;
    }
}
