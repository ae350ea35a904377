using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A second model of a fighter that plays some of its actions (a form it changes into to attack,
/// defend, run, be hurt or die). It is built under the fighter, stays hidden until one of its
/// actions plays, and tells the fighter (FinishInitCtrl) once its animations are loaded.
/// </summary>
public class WinAniCtrl : WinBehaviour
{
    private WinCtrl mOwnerCtrl;
    private Animation mAni;
    private bool mStopAni;

    public static WinAniCtrl NewWinAniCtrl(ModelInfo _info, WinCtrl _owner, Transform _fartr)
    {
        GameObject obj = new GameObject("WinAniCtrl(" + (_info != null ? _info.configID : 0) + ")");
        Utils.SetTransParent(obj, _fartr);
        WinAniCtrl ctrl = obj.AddComponent<WinAniCtrl>();
        ctrl.mOwnerCtrl = _owner;
        if (_info != null)
        {
            ctrl.InitInfo(_info, Vector3.zero, Quaternion.identity);
        }
        else if (_owner != null)
        {
            // Nothing to load: the fighter is told at once.
            _owner.FinishInitCtrl();
        }
        return ctrl;
    }

    public void SetActive(bool _active)
    {
        if (this != null && gameObject.activeSelf != _active)
        {
            gameObject.SetActive(_active);
        }
    }

    /// <summary>
    /// Freezes the model's clips in place (a stopping buff) or lets them run again.
    /// </summary>
    public bool stopAni
    {
        get { return mStopAni; }
        set
        {
            mStopAni = value;
            RefreshAniSpeed();
        }
    }

    public override float PlayAnimation(string _clipname, WrapMode _wrapmode = WrapMode.Loop, float _speed = 1f)
    {
        float time = base.PlayAnimation(_clipname, _wrapmode, _speed);
        RefreshAniSpeed();
        return time;
    }

    public void DestroyGameObject()
    {
        if (this == null)
        {
            return;
        }
        OnRecycle();
        Destroy(gameObject);
        mTrans = null;
    }

    protected override List<string> GetInitAniList()
    {
        return mWinInfo.GetCombatAnimationPath();
    }

    protected override int GetLayer()
    {
        return LayerManager.playerLayer;
    }

    /// <summary>
    /// The fighter's own shadow stays; this model has none.
    /// </summary>
    protected override bool HasShadow()
    {
        return false;
    }

    protected override void OnAssembleAnimation(Part _part, Action _complete)
    {
        base.OnAssembleAnimation(_part, _complete);
        PlayerModelPart pmp = production.GetPart<PlayerModelPart>(playerPartName);
        if (pmp != null)
        {
            mAni = pmp.GetAnimation();
        }
        RefreshAniSpeed();
        if (mOwnerCtrl != null)
        {
            mOwnerCtrl.FinishInitCtrl();
        }
    }

    private void RefreshAniSpeed()
    {
        if (mAni == null)
        {
            return;
        }
        foreach (AnimationState st in mAni)
        {
            st.speed = mStopAni ? 0 : 1;
        }
    }
}
