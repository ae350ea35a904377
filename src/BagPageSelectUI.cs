/*
 * List cell that shows one BagPageInfo's pageName; both click handlers report that page's pageType
 * through actionBagPage.
 */
using UnityEngine;
using System;

public class BagPageSelectUI : BetterScrollObject
{
    public Action<int> actionBagPage;

    private UILabel mLabName;
    
    protected override void OnInit()
    {
        // Expects a child named name that holds the label.
        mLabName = transform.Find("name").GetComponent<UILabel>();
    }

    BagPageInfo BagPage
    {
        get
        {
            if (Data != null)
            {
                return (BagPageInfo)Data;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        if (BagPage != null)
        {
            mLabName.text = BagPage.pageName;
        }
    }

    public void OnClickSelect()
    {
        if (actionBagPage != null)
        {
            actionBagPage(BagPage.pageType);
        }
    }

    /// <summary>
    /// Gives the same result as OnClickSelect, for buttons wired to the sort action.
    /// </summary>
    public void OnClickSort()
    {
        if (actionBagPage != null)
        {
            actionBagPage(BagPage.pageType);
        }
    }
}
