/*
 * A popup that shows the current single-recharge offer in one embedded SingleRechargeItemUI, along
 * with its own particle effect. Opening sends a deposit-package query. RefreshUI runs when the
 * window opens and again whenever BuyGoldManager raises actionSingleRecharge; that handler is
 * added and removed with the window's register and unregister hooks. The effect runs while the
 * effect transform is active and goes back to the pool under id 1050 otherwise or on close.
 */
using System.Collections.Generic;
using UnityEngine;

public class SingleRechargePromptWindow : MyWindow
{
    public SingleRechargeItemUI currentSingleRechargeInfoUI;
    public Transform effect;
    private SingleRechargeEventInfo _curInfo;
    private ParticleCtrl mParticleEffect;
    private UIEffect mUIEffect;
    protected override void OnInitWindow()
    {
        //请求单挑充值数据
        BuyGoldManager.Instance.SendQueryDepositPackage();
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>();
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
     
    }

    protected override void OnOperateRelatedWindow()
    {
        // Opens EasyBuyWindow as a related window with the normal type and this window's
        // independence flag.
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this,new List<object>(){EasyBuyOpType.normal,mbIndependent});
    }

    protected override void OnRegisterEvent()
    {
        BuyGoldManager.Instance.actionSingleRecharge += RefreshUI;
    }

    protected override void OnUnRegister()
    {
        BuyGoldManager.Instance.actionSingleRecharge -= RefreshUI;
    }

    protected override void OnOpenWindow()
    {
        RefreshUI();
    }

    private void RefreshUI()
    {
        _curInfo = BuyGoldManager.Instance.GetSingleRechargeEventCurPrompt();
        // The embedded item has no list Data here, so the offer is set directly and Refresh is
        // called explicitly.
        currentSingleRechargeInfoUI.SingleRechargeEventInfoData = _curInfo;
        currentSingleRechargeInfoUI.Refresh();
        RefreshSingleRechargeEffect();
    }

    public void OnClickCloseWnd()
    {
        UIManager.Instance.CloseWindow<SingleRechargePromptWindow>();
        // Closing also gives the effect back to the pool.
        ReverEffect();
    }

    private void RefreshSingleRechargeEffect()
    {
        if (effect.gameObject.activeSelf)
        {
            // The particle is created only once; later refreshes reuse it and just switch it on
            // again.
            if (mParticleEffect == null)
            {
                if (mUIEffect == null)
                {
                    mUIEffect = GameUtils.GetUIEffect(effect.gameObject);
                }
                mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 1050);
            }
            // Stops here when no particle is held.
            if (mParticleEffect == null)
            {
                return;
            }
            mParticleEffect.TurnOn = true;
            mParticleEffect.destroy = false;
            mParticleEffect.gameObject.SetActive(effect.gameObject.activeSelf);
        }
        else
        {
            ReverEffect();
        }
    }

    public void ReverEffect()
    {
        if (mParticleEffect != null)
        {
            // Uses the same id, 1050, that the effect was shown with.
            ParticleCtrlPool.Instance.RevertParticleCtrl(1050, mParticleEffect);
            if (mUIEffect != null)
            {
                mUIEffect.ClearMat(mParticleEffect.gameObject);
            }
            mParticleEffect = null;
        }
    }

    public void OnClickBuyGift()
    {
    }

    public void OnClickGetToBuy()
    {
        // Pays with the AndroidProduct of the offer from the last refresh; nothing happens before
        // the first refresh finds one.
        if (_curInfo != null)
        {
            string product = string.Empty;
            product = _curInfo.AndroidProduct;
            PlatformAPI.Instance.doSdkPay(product);
        }
    }
}
