/*
 * Displays one language row of a scrolling list, taking its GuildLanguageSetData from the list's
 * Data. It asks the owner through isSelect whether to show the selected marker. A click reports
 * the row through actionClickItem and then rechecks only its own marker.
 */
using System;
using UnityEngine;
using DraviLix;

public class LanguageSelectItemUI : BetterScrollObject
{
    private Transform mTrSelect;
    private UILabel mLabLanuage;
    /// <summary>
    /// Called without a null check in RefreshSelect, so the owner must set it before the row is
    /// shown.
    /// </summary>
    public Func<GuildLanguageSetData, bool> isSelect;
    public Action<GuildLanguageSetData> actionClickItem;
    protected override void OnInit()
    {
        mTrSelect = transform.Find("choose/select");
        mLabLanuage = transform.Find("name").GetComponent<UILabel>();
    }

    public GuildLanguageSetData LanSetData
    {
        get
        {
            if (Data != null)
            {
                return (GuildLanguageSetData)Data;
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
        if (LanSetData != null)
        {
            mLabLanuage.text = LanSetData.name;
            RefreshSelect();
        }
    }

    public void RefreshSelect()
    {
        Utils.SetActive(mTrSelect, isSelect(LanSetData));
    }



    public void OnClickChoose()
    {
        if (actionClickItem != null)
        {
            actionClickItem(LanSetData);
        }
        RefreshSelect();
    }


}
