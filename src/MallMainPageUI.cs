/*
 * A tab cell for one MallMainPageInfo in the mall's page list. It shows the page name, with a star
 * when mainPageID is 0 or an open arrow otherwise. Selection is decided by the actionIsSelect
 * callback, and a click reports the page through actionClickMallMainPage.
 */
using System;
using System.Security.Cryptography;
using DraviLix;
using UnityEngine;

public class MallMainPageUI : BetterScrollObject
{
    public Action<MallMainPageInfo> actionClickMallMainPage;
    public Func<MallMainPageInfo, bool> actionIsSelect;
    public UILabel mLabName;
    public Transform mTrStar;
    public Transform mTrSelect;
    public Transform mTrOpen;

    protected override void OnInit()
    {
    }
    public MallMainPageInfo nowInfo
    {
        get
        {
            if (Data == null)
                return null;
            return (MallMainPageInfo)Data;
        }
    }
    protected override void OnChange()
    {
        RefreshUI();
    }
    public void RefreshUI()
    {
        MallMainPageInfo info = nowInfo;
        if (info != null)
        {
            mLabName.text = info.pageName;
            // Page 0 gets the star instead of the arrow, so only non-zero pages show the arrow
            // that RefreshSelect rotates.
            Utils.SetActive(mTrStar, info.mainPageID==0);
            Utils.SetActive(mTrOpen, info.mainPageID != 0);
        }
        RefreshSelect();
    }

    public void RefreshSelect()
    {
        // If no selector is set, the cell always draws as unselected.
        if (actionIsSelect != null && actionIsSelect(nowInfo))
        {
            Utils.SetActive(mTrSelect, true);
            // The arrow turns 180 degrees when its page is selected and returns to 0 otherwise.
            // The rotation is set even when the arrow is hidden.
            mTrOpen.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
        }
        else
        {
            Utils.SetActive(mTrSelect, false);
            mTrOpen.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
    }

    public void OnClickMallMainPage()
    {
        if (actionClickMallMainPage != null)
        {
            actionClickMallMainPage(nowInfo);
        }
    }
}
