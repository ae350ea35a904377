/*
 * Lists the sub-pages of one mall page in a popup and reports the user's pick. The opener passes a
 * MallPageInfo and a callback as the window parameters. Opening refills the scroll view from that
 * page's subPageInfoList, and each row the view builds routes its selection to the callback before
 * the window closes itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MallPageSelectWindow : MyWindow
{
    private MallPageInfo mMallPageInfo;
    private System.Action<MallSubPageInfo> actionSelectMallPage;

    private BetterScrollView mScrollView;

    protected override void OnInitWindow()
    {
        mbIndependent = true;

        var transData = transform.Find("data");
        mScrollView = transData.Find("scroll").GetComponent<BetterScrollView>();

        // Every row handed over by the scroll view gets a handler that forwards the pick and then
        // closes this window; the callback field is read at click time, so the callback from the
        // latest open is the one that runs.
        mScrollView.OnScrollInitFinish = (list) =>
        {
            foreach (var item in list)
            {
                var ui = (MallPageSelectItemUI)item;
                ui.actionSelectPageInfo = (info) =>
                { 
                    if(actionSelectMallPage != null)
                    {
                        actionSelectMallPage(info);
                    }

                    UIManager.Instance.CloseWindow<MallPageSelectWindow>();
                };
            }
        };
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // Index 0 is the page whose sub-pages are listed, and index 1 is the callback that
        // receives the chosen sub-page.
        mMallPageInfo = _params[0] as MallPageInfo;
        actionSelectMallPage = (System.Action<MallSubPageInfo>)_params[1];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // Clearing before adding keeps rows from an earlier open out of the list, and the position
        // reset starts the list from its beginning.
        mScrollView.ClearData();
        mScrollView.AddItemList<MallSubPageInfo>(mMallPageInfo.subPageInfoList);
        mScrollView.ResetPosition();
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

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<MallPageSelectWindow>();
    }
}
