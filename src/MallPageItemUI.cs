/*
 * Shows one mall page as a scroll-list row: the bound Data is read as a MallPageInfo, its pageName
 * fills the "data/name" label, and a click hands that page to actionClickItem.
 */
using System;
using UnityEngine;

public class MallPageItemUI : BetterScrollObject
{
    public System.Action<MallPageInfo> actionClickItem;

    private UILabel mLabName;

    protected override void OnInit()
    {
        var transData = transform.Find("data");
        mLabName = transData.Find("name").GetComponent<UILabel>();
    }

    private MallPageInfo nowInfo
    {
        get
        {
            // Yields null while no data is bound; otherwise the cast expects the bound Data to be
            // a MallPageInfo.
            if (Data != null)
                return (MallPageInfo)Data;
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
            mLabName.text = info.pageName;
        }
    }

    public void OnClickItem()
    {
        // Nothing is raised while no page is bound or no listener is set.
        if (actionClickItem != null && Data != null)
            actionClickItem(nowInfo);
    }
}
