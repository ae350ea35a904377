/*
 * Shows one sub-page choice in the page picker: bound Data is read as a MallSubPageInfo, its
 * subPageName fills the "select/name" label, and a click passes it to actionSelectPageInfo, which
 * MallPageSelectWindow assigns to each row.
 */
using System;
using UnityEngine;

public class MallPageSelectItemUI : BetterScrollObject
{
    public System.Action<MallSubPageInfo> actionSelectPageInfo;

    private UILabel mLabName;

    protected override void OnInit()
    {
        var transData = transform.Find("select");
        mLabName = transData.Find("name").GetComponent<UILabel>();
    }

    private MallSubPageInfo nowInfo
    {
        get
        {
            // Yields null while no data is bound; otherwise the cast expects the bound Data to be
            // a MallSubPageInfo.
            if (Data != null)
                return (MallSubPageInfo)Data;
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
            mLabName.text = info.subPageName;
        }
    }

    public void OnClickSelect()
    {
        if (actionSelectPageInfo != null)
            actionSelectPageInfo(nowInfo);
    }
}
