/*
 * Hosts a PartnerTips card inside a scroll view as a window. The card is created once in
 * OnInitWindow, the parameter list carries the partner and an optional config flag, and opening
 * fills the card. While a partner is set, the window listens to its attribute updates and refills
 * the card on each change; closing or unregistering drops both the subscription and the partner.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class PartnerTipsWindow : MyWindow
{

    public UIScrollView mScroll;
    PartnerTips mPartnerTips;

    private PartnerInfo mPartnerInfo;

    private bool isConfig;
    protected override void OnInitWindow()
    {
        GameObject _obj = LoaderManager.Instance.GetUIPrefab("PartnerTips", true);
        _obj.transform.localPosition = Vector3.zero;
        Utils.SetTransParent(_obj, mScroll.transform);
        mPartnerTips = _obj.GetComponent<PartnerTips>();
        mPartnerTips.actionClickBk = OnClickBk;
        mPartnerTips.SetScrollView(mScroll);
        mbIndependent = true;
    }
    protected override List<object> OnGetWndParamList()
    {
        return new List<object>(){
            mPartnerInfo,isConfig
        };
    }

    /// <summary>
    /// Index 0 is the partner; a missing second entry means normal, non-config mode.
    /// </summary>
    protected override void OnSetWndParamList(List<object> _params)
    {
        SetPartnerInfo((PartnerInfo)_params[0]);
        if (_params.Count >= 2)
        {
            isConfig = (bool)_params[1];
        }
        else
        {
            isConfig = false;
        }

    }


    /// <summary>
    /// Moves the attribute update handler from the old partner to the new one, so only the current
    /// partner can trigger refreshes.
    /// </summary>
    void SetPartnerInfo(PartnerInfo _partnerinfo)
    {
        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionUpdateAttribute -= OnOnUpdateAttribute;
        }
        mPartnerInfo = _partnerinfo;
        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionUpdateAttribute += OnOnUpdateAttribute;
        }
    }



    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        MultiTeamManager.Instance.partnerTipsWindowIsOpen = true;
        mPartnerTips.SetPartner(mPartnerInfo, isConfig);
        mScroll.ResetPosition();
    }

    protected override void OnCloseWindow()
    {
        if (mPartnerTips != null)
        {
            mPartnerTips.OnClose();
        }
        // The handler is detached together with the partner reference, so no attribute update
        // can call SetPartner with a null partner.
        SetPartnerInfo(null);
        MultiTeamManager.Instance.partnerTipsWindowIsOpen = false;
    }
    protected override void OnRegisterEvent()
    {
    }


    protected override void OnUnRegister()
    {
        SetPartnerInfo(null);
    }


    protected override void OnUpdate()
    {
    }


    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PartnerTipsWindow>(false);
    }

    private void OnClickBk()
    {
        OnClickClose();
    }


    void OnOnUpdateAttribute(WinAttributeSet _old, WinAttributeSet _new)
    {
        mPartnerTips.SetPartner(mPartnerInfo, isConfig);

        // The off/on toggle of the scroll view follows the refill, which can change the card's
        // height.
        Utils.SetActive(mScroll.transform, false);
        Utils.SetActive(mScroll.transform, true);
    }
}
