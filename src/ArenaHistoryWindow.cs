/*
 * Shows arena battle reports. Opening the window clears the list, shows the empty mark and sends a
 * query. The reply comes later through ArenaManager's actionHistoryInfoUpdate, which the window
 * listens to only between register and unregister.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Arena battle reports. The list is asked for on open and filled when the server reply reaches
/// ArenaManager.
/// </summary>
public class ArenaHistoryWindow : MyWindow
{
    public BetterScrollView mScroll;
    public Transform mTrEmpty;

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // Clears old reports first, so a reopened window does not show the previous list while the
        // reply is pending.
        mScroll.ClearData();
        Utils.SetActive(mTrEmpty, true);
        // The list stays empty, with the empty mark shown, until the server reply raises the
        // update event.
        NetworkManager.Instance.SendMsgToServer(new ArenaHistoryQueryReq());
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        ArenaManager.Instance.actionHistoryInfoUpdate += OnHistoryInfoUpdate;
    }

    protected override void OnUnRegister()
    {
        ArenaManager.Instance.actionHistoryInfoUpdate -= OnHistoryInfoUpdate;
    }

    protected override void OnUpdate()
    {
    }

    private void OnHistoryInfoUpdate(List<ArenaHistoryInfo> _list)
    {
        // Replaces the whole list with the reply and resets the scroll position. The empty mark
        // shows only for an empty reply.
        mScroll.ClearData();
        mScroll.AddItemList(_list);
        mScroll.ResetPosition();
        Utils.SetActive(mTrEmpty, _list.Count == 0);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ArenaHistoryWindow>();
    }
}
