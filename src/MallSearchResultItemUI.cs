/*
 * Shows one search hit as a list row: bound Data is read as a MallSearchInfo, its showStr fills
 * the "select/name" label, and a click hands the hit to actionSelectMallSearchInfo, which
 * MallSearchResultWindow assigns.
 */
using UnityEngine;
using System;

public class MallSearchResultItemUI : BetterScrollObject
{
    public System.Action<MallSearchInfo> actionSelectMallSearchInfo;

    private UILabel mLabName;

    protected override void OnInit()
    {
        mLabName = transform.Find("select/name").GetComponent<UILabel>();
    }

    private MallSearchInfo nowInfo
    {
        get
        {
            // Yields null while no data is bound; otherwise the cast expects the bound Data to be
            // a MallSearchInfo.
            if (Data != null)
                return (MallSearchInfo)Data;
            else
                return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        var info = nowInfo;

        if (info != null)
        {
            mLabName.text = info.showStr;
        }
    }

    public void OnClickSelect()
    {
        if (actionSelectMallSearchInfo != null)
            actionSelectMallSearchInfo(nowInfo);
    }
}
