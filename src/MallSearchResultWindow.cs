/*
 * Shows mall search results for a key in a popup and reports which result the user picks. The
 * opener passes the search string and a callback as window parameters. On open, the matches are
 * looked up through MallManager, and the window shows either the "empty" panel or the "notempty"
 * scroll list. Each row the scroll view builds forwards its pick to the callback and then closes
 * the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MallSearchResultWindow : MyWindow
{
    private Transform mTrEmpty;
    private Transform mTrNotEmpty;
    private BetterScrollView mScrollView;

    private string mStrSearch;
    private System.Action<MallSearchInfo> actionSelectMallSearchInfo;

    protected override void OnInitWindow()
    {
        mbIndependent = true;

        var transData = transform.Find("data");
        mTrEmpty = transData.Find("empty");
        mTrNotEmpty = transData.Find("notempty");
        mScrollView = mTrNotEmpty.Find("scroll").GetComponent<BetterScrollView>();

        // The callback field is read when a row is clicked, so a reopen with a new callback takes
        // effect for rows built earlier.
        mScrollView.OnScrollInitFinish = (list) =>
        {
            foreach (var item in list)
            {
                var ui = (MallSearchResultItemUI)item;
                ui.actionSelectMallSearchInfo = (info) =>
                {
                    if(actionSelectMallSearchInfo != null)
                        actionSelectMallSearchInfo(info);

                    UIManager.Instance.CloseWindow<MallSearchResultWindow>();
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
        // Index 0 must be the search string and index 1 an Action<MallSearchInfo>; both are
        // explicit casts, so a value of another type throws here.
        mStrSearch = (string)_params[0];
        actionSelectMallSearchInfo = (System.Action<MallSearchInfo>)_params[1];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        var listInfo = MallManager.Instance.FindMallSearchInfoByKey(mStrSearch);

        // With no matches only the empty panel is shown; the scroll view is hidden but keeps
        // whatever rows it held before.
        if (listInfo.Count == 0)
        {
            Utils.SetActive(mTrEmpty, true);
            Utils.SetActive(mTrNotEmpty, false);
        }
        else
        {
            Utils.SetActive(mTrEmpty, false);
            Utils.SetActive(mTrNotEmpty, true);

            // Clearing first keeps hits from an earlier search out of the list, and the position
            // reset starts it at the top.
            mScrollView.ClearData();
            mScrollView.AddItemList<MallSearchInfo>(listInfo);
            mScrollView.ResetPosition();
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

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<MallSearchResultWindow>();
    }
}
