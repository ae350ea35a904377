/*
 * A scroll-list cell for one gem exchange type. It shows the icon and name of the item made by the
 * type's first recipe and marks the cell when it is selected. The owning list sets actionSelect to
 * decide the mark and actionOnClickMpType to receive clicks. OnChange redraws the cell each time
 * it is given new data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One gem exchange type in the recycle window (MpSoulExchangeData): shown by the target item of
/// its first recipe, with the selection frame. Clicking selects the type.
/// </summary>
public class MpTypeUI : BetterScrollObject
{
    public Action<MpSoulExchangeData> actionOnClickMpType;
    public Func<MpSoulExchangeData, bool> actionSelect;

    public UISprite mSprIcon;
    public UILabel mLabName;
    public Transform mTrSelect;

    public MpSoulExchangeData nowData
    {
        get
        {
            // Data is cast without a type check, so the cell must only hold MpSoulExchangeData.
            if (Data != null)
            {
                return (MpSoulExchangeData)Data;
            }
            return null;
        }
    }

    protected override void OnInit()
    {
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        MpSoulExchangeData data = nowData;
        if (data == null)
        {
            return;
        }
        List<int> recipes = Utils.GetIntListByComma(data.combinitems);
        // Only the first comma-separated recipe id is used. With no recipe, or no target item, the
        // icon and name keep whatever the cell showed before.
        CombinItemInfo first = recipes.Count > 0 ? CombinItemInfo.NewCombinItemInfo(recipes[0]) : null;
        BagObjectInfo target = first != null ? first.GetTargetItem() : null;
        if (target != null)
        {
            GameUtils.SetBagItemIcon(mSprIcon, target);
            mLabName.text = target.name;
        }
        // With no actionSelect set, the selection frame is always hidden.
        Utils.SetActive(mTrSelect, actionSelect != null && actionSelect(data));
    }

    public void OnClickType()
    {
        if (nowData != null && actionOnClickMpType != null)
        {
            actionOnClickMpType(nowData);
        }
    }
}
