/*
 * Plays one flying UI particle effect from a start position to an end position and closes itself
 * when it lands. The effect id, both positions and an optional callback come in through
 * OnSetWndParamList. OnOpenWindow spawns the particle and hands it to an EffectNode, which tweens
 * it and, after the tween time, returns it to ParticleCtrlPool and runs its end actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class HpMpEffectWindow : MyWindow
{


    public class EffectNode
    {
        public int effectID;
        public ParticleCtrl pCtrl;
        public Action actionEnd;

        /// <summary>
        /// Moves the particle with iTween using easeOutExpo over _time seconds (1.5 by default); a
        /// timer of the same length then returns it to the pool, stops the tween and invokes
        /// actionEnd.
        /// </summary>
        public void StartShow(int _efffectID, ParticleCtrl _par, Vector3 _start, Vector3 _end, float _time = 1.5f)
        {
            effectID = _efffectID;
            pCtrl = _par;
            _par.cacheTrans.position = _start;

            Hashtable _iTweenPara = new Hashtable();
            _iTweenPara.Add("time", _time);
            _iTweenPara.Add("position", _end);
            _iTweenPara.Add("easetype", "easeOutExpo");
            iTween.MoveTo(_par.cacheTrans.gameObject, _iTweenPara);

            var timer = Timer.CreateTimer();
            timer.Start(_time, () =>
            {
                if (_par.cacheTrans == null)
                {
                    //离开场景了
                    return;
                }
                ParticleCtrlPool.Instance.RevertParticleCtrl(effectID, pCtrl);
                iTween.Stop(_par.cacheTrans.gameObject);
                if (actionEnd != null)
                {
                    actionEnd();
                }
            });
        }
    }

    public UIEffect mUIEffect;

    protected int mCurEffectID;
    protected Vector3 mStarPos;
    protected Vector3 mEndPos;
    protected Action mCallBack;

    /// <summary>
    /// Number of effects in flight; the window closes when it drops back to 0.
    /// </summary>
    protected int mCount;

    protected override void OnInitWindow()
    {
        mbIndependent = true;
        mbLockDepth = true;
        mCount = 0;
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    /// <summary>
    /// Index 0 is the effect id, 1 the start and 2 the end; a fourth entry is the optional
    /// callback, and without one it is cleared so an earlier callback is not kept.
    /// </summary>
    protected override void OnSetWndParamList(List<object> _params)
    {
        mCurEffectID = (int)_params[0];
        mStarPos = (Vector3)_params[1];
        mEndPos = (Vector3)_params[2];
        if (_params.Count > 3)
        {
            mCallBack = (Action)_params[3];
        }
        else
        {
            mCallBack = null;
        }
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        ParticleCtrl par = null;
        par = GameUtils.ShowUIEffect(par, mUIEffect, mCurEffectID);
        if (par != null)
        {
            EffectNode enode = new EffectNode();
            // The close check is added before mCallBack, so the window closes before the caller's
            // callback runs.
            enode.actionEnd = () =>
            {
                mCount--;
                if (mCount == 0)
                {
                    UIManager.Instance.CloseWindow<HpMpEffectWindow>();
                }
            };
            if (mCallBack != null)
            {
                enode.actionEnd += mCallBack;
            }
            enode.StartShow(mCurEffectID, par, mStarPos, mEndPos);
            // Incremented only when ShowUIEffect returned a particle.
            mCount++;
        }
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
    }

    protected override void OnUpdate()
    {
    }
}
