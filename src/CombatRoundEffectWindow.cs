/*
 * Plays a short round banner. The text given as the first open parameter scales in, a particle
 * effect plays, the text fades, and the window closes itself. OnTweenScaleOver starts the chain,
 * each coroutine step starts the next one, and closing returns the pooled particle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CombatRoundEffectWindow : MyWindow {
    public UILabel mLabTip;

    public UIEffect mUIEffect1;

    public UIEffect mUIEffect2;
    public Transform mTrFlyPos;

    private ParticleCtrl mParticleCtl1 = null;

    private TweenScale mTweenScale;
    private TweenAlpha mTweenAlpha;
     
    private string mTipText;

    protected override void OnInitWindow() {
        mTweenScale = mLabTip.GetComponent<TweenScale>();
        mTweenAlpha = mLabTip.GetComponent<TweenAlpha>();
    }

    protected override List<object> OnGetWndParamList() {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params) {
        // Any object is accepted because it is turned into text with ToString; an empty list
        // throws.
        mTipText = _params[0].ToString();
    }

    protected override void OnOperateRelatedWindow() { }

    protected override void OnOpenWindow() {
        // Alpha goes back to 1 and the fade tween is disabled, so a reopened window starts fully
        // visible instead of where the last fade left it.
        mLabTip.alpha = 1f;
        mLabTip.text = mTipText;

        mTweenScale.ResetToBeginning();
        mTweenAlpha.enabled = false;
        mTweenScale.PlayForward();
    }

    protected override void OnCloseWindow() {
        ReverEffect();
    }

    protected override void OnRegisterEvent() { }

    protected override void OnUnRegister() { }

    protected override void OnUpdate() { }

    

    /// <summary>
    /// After the scale tween, the text stays on screen with the effect for 1 s before the fade
    /// starts, and the window closes 1.5 s after that, 2.5 s in total.
    /// </summary>
    public void OnTweenScaleOver() {
        mParticleCtl1 = GameUtils.ShowUIEffect(mParticleCtl1, mUIEffect1, 1051);

        StartCoroutine(OnEffect1Over());
    }

    private IEnumerator OnEffect1Over() {
        yield return new WaitForSeconds(1f);

        mTweenAlpha.enabled = true;
        mTweenAlpha.ResetToBeginning();

        StartCoroutine(OnEffect2Over());
    }

    private IEnumerator OnEffect2Over() {
        yield return new WaitForSeconds(1.5f);

        UIManager.Instance.CloseWindow<CombatRoundEffectWindow>();
    }

    private void ReverEffect() {
        if (mParticleCtl1 != null) {
            // Uses the same id 1051 as OnTweenScaleOver to return the effect to its pool. Setting
            // mParticleCtl1 to null makes a second close do nothing.
            ParticleCtrlPool.Instance.RevertParticleCtrl(1051, mParticleCtl1);

            mUIEffect1.ClearMat();

            mParticleCtl1 = null;
        }
    }
}
