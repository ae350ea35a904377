/*
 * Shows a popup list of assist partners at a position the caller gives and reports the partner the
 * player picks. The caller passes a callback and a position through OnSetWndParamList.
 * OnOpenWindow fills the scroll view, whose init callback wires each item's click to
 * OnClickPartner. Stall partners are refused with a notice; any other pick goes to the callback
 * and closes the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;
public class ChooseAssistPartnerWindow : MyWindow
{
    private Transform mTrNode;
    private UISprite mSprBg;
    public List<AssistPartnerUI> mListAssistPartnerUI = new List<AssistPartnerUI>();
    public BetterScrollView mBetterScrollView;
    protected override void OnInitWindow()
    {
        mbIndependent = true;
        mTrNode = transform.Find("node");
        mSprBg = transform.Find("node/offpos/bk").GetComponent<UISprite>();
        mBetterScrollView = mTrNode.Find("offpos/scroll").GetComponent<BetterScrollView>();
        // Rebuilds the item list each time items are created, so OnUnRegister can revert every
        // item's effect.
        mBetterScrollView.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
        {
            mListAssistPartnerUI.Clear();
            foreach (BetterScrollObject item in _list)
            {
                AssistPartnerUI partner = item as AssistPartnerUI;
                partner.actionClickPartner = OnClickPartner;
                mListAssistPartnerUI.Add(partner);
            }
        };
    }

    /// <summary>
    /// Returns null, so nothing is saved for a later restore.
    /// </summary>
    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        actionChoosePartner = (Action<PartnerInfo>)_params[0];
        mPos = (Vector3)_params[1];
        // Example: height 720 and bg height 340 give 340*12/17 = 240 and maxY = 120, so y is
        // clamped to -120..120.
        float maxY = UIManager.height / 2 - mSprBg.height * 12 / 17;   //背景适配导致的相对高度偏差
        mPos.y = Mathf.Clamp(mPos.y, -maxY, maxY);
    }

    protected override void OnOperateRelatedWindow()
    {

    }

    protected override void OnOpenWindow()
    {
        mTrNode.localPosition = mPos;
        List<PartnerInfo> listAssistPartner = MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.assistdefine);
        mBetterScrollView.ClearData();
        mBetterScrollView.AddItemList(listAssistPartner);
        mBetterScrollView.ResetPosition();
    }

    protected override void OnCloseWindow()
    {

    }

    protected override void OnRegisterEvent()
    {

    }

    protected override void OnUnRegister()
    {
        foreach (AssistPartnerUI item in mListAssistPartnerUI)
        {
            item.RevertEffect();
        }
    }

    protected override void OnUpdate()
    {

    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ChooseAssistPartnerWindow>();
    }

    private Action<PartnerInfo> actionChoosePartner;
    private Vector3 mPos;
    /// <summary>
    /// A null pick skips the stall check and is still passed to the callback.
    /// </summary>
    private void OnClickPartner(PartnerInfo _p)
    {
        if (_p != null && _p.isStallPartner)
        {
            GameNotice.ShowNotice(636);
            return;
        }
        if (actionChoosePartner != null)
        {
            actionChoosePartner(_p);
        }
        UIManager.Instance.CloseWindow<ChooseAssistPartnerWindow>();
    }
}
