/*
 * Scroll-list row that shows one bag object's icon, name and description and passes a learn click
 * to its owner. OnInit places an item icon widget under mTrItem, and each data change from the
 * scroll view redraws the row from Data through OnChange.
 */
using UnityEngine;
using System;

public class PetSoulLearnUI : BetterScrollObject {
    public Transform mTrItem;
    private FinalItemUI ui;
    public UILabel mLabName;
    public UILabel mLabDes;

    public Action<BagObjectInfo> actionOnClickInfo;

    protected override void OnInit()
    {
        GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
        Utils.SetTransParent(go, mTrItem);
        ui = go.GetComponent<FinalItemUI>();
    }

    public BagObjectInfo nowBagObjectInfo
    {
        get
        {
            if (Data != null)
            {
                return (BagObjectInfo)Data;
            }
            else
            {
                return null;
            }
        }
    }

    protected override void OnChange()
    {
        OnRefreshUI();
    }

    public void OnRefreshUI()
    {
        if(nowBagObjectInfo != null)
        {
            ui.SetItem(nowBagObjectInfo, true, false, false);
            // Entries of item type show the short description from ItemInfo; any other type shows
            // the generic des.
            if(nowBagObjectInfo.itemType == DraviLix.ItemType.item)
            {
                mLabDes.text = ((ItemInfo)nowBagObjectInfo).simpleDes;
            }
            else
            {
                mLabDes.text = nowBagObjectInfo.des;
            }
            
            mLabName.text = nowBagObjectInfo.name;
        }
    }

    public void OnClickLearn()
    {

        // Passes the current Data, which may be null, to the owner's callback when one is set.
        if(actionOnClickInfo != null)
        {
            actionOnClickInfo(nowBagObjectInfo);
        }
    }
}
