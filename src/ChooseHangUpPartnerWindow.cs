/*
 * Pops up a list of partners that are not yet hung up, sorted by level, placed near a point the
 * caller supplies. The parameters are the callback at index 0 and a Vector3 position at index 1.
 * The scroll view's init-finished handler hooks each item's click to OnClickPartner.
 * OnClickPartner passes the chosen PartnerInfo to the callback and closes the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// 选择上阵伙伴
/// </summary>
public class ChooseHangUpPartnerWindow : MyWindow
{
    public Transform mTrNode;
    public UISprite mSprBg;
    public BetterScrollView mBetterScrollView;

    private List<HangUpPartnerUI> mListAssistPartnerUI = new List<HangUpPartnerUI>();

    private Action<PartnerInfo> actionChoosePartner;

    private Vector3 mPos;
    #region 系统函数
    protected override void OnInitWindow()
    {
        mbIndependent = true;
        // Each time the scroll view finishes building its items, the item list is rebuilt and
        // every item's click is routed to OnClickPartner.
        mBetterScrollView.OnScrollInitFinish = (_list) =>
        {
            mListAssistPartnerUI.Clear();
            foreach (BetterScrollObject obj in _list)
            {
                HangUpPartnerUI li = obj as HangUpPartnerUI;
                li.actionClickPartner = OnClickPartner;
                mListAssistPartnerUI.Add(li);
            }
        };
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        actionChoosePartner = (Action<PartnerInfo>)_params[0];

        mPos = (Vector3)_params[1];
        // The Y clamp keeps the background inside the screen height. For example, a screen height
        // of 720 and a background of 400 give a limit of 360 - 200 = 160, so y is clamped to
        // between -160 and 160.
        float minY = UIManager.height / 2f - mSprBg.height / 2;
        mPos.y = Mathf.Clamp(mPos.y, -minY, minY);
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        mTrNode.localPosition = mPos;
        // The partner list is fetched fresh on each open, so partners hung up since the last open
        // drop out.
        List<PartnerInfo> infos = MyTeamInfo.Instance.GetNotHangUpPartnerInfo(DraviLix.PartnerSortType.level);
        mBetterScrollView.ClearData();
        mBetterScrollView.AddItemList(infos);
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
    }


    protected override void OnUpdate()
    {
    }
    #endregion

    #region 按钮回调
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ChooseHangUpPartnerWindow>();
    }

    /// <summary>
    /// The window closes whether or not a callback was given.
    /// </summary>
    private void OnClickPartner(PartnerInfo _p)
    {
        if (actionChoosePartner != null)
            actionChoosePartner(_p);

        UIManager.Instance.CloseWindow<ChooseHangUpPartnerWindow>();
    }
    #endregion
}
