/*
 * Scroll row for a BagObjectInfo. It shows the icon, a count only above 1, the type name and the
 * rarity sprite, plus a highlight decided by an owner-supplied predicate. Clicking opens the tip
 * window that matches the item's kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class TreasureMapUI : BetterScrollObject
{
    public System.Action<BagObjectInfo> actionClickItem;
    /// <summary>
    /// Decides whether this row's data is highlighted; when it is null, the row is never
    /// highlighted.
    /// </summary>
    public System.Func<BagObjectInfo, bool> actionIsSelect;
    public Transform mTrData;
    public UISprite mSprIcon;
    public Transform mTrSelect;
    public UILabel mLabNum;
    public UILabel mLabName;
    public UISprite mSprRare;

    protected override void OnInit()
    {
    }

    public BagObjectInfo nowInfo
    {
        get
        {
            if (Data != null)
                return (BagObjectInfo)Data;
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        if (nowInfo != null)
        {
            GameUtils.SetBagItemIcon(mSprIcon, nowInfo);
            Utils.SetActive(mLabNum, nowInfo.count > 1);
            mLabNum.text = nowInfo.count.ToString();
            mLabName.text = nowInfo.showTypeName;
            mSprRare.spriteName = nowInfo.qualitySpriteName;
        }
        // The highlight is refreshed on every call, so an owner can call RefreshUI each frame to
        // move it.
        RefreshSelect();
    }

    private void RefreshSelect()
    {
        if (nowInfo == null)
            return;
        if (actionIsSelect != null && actionIsSelect(nowInfo))
            Utils.SetActive(mTrSelect, true);
        else
            Utils.SetActive(mTrSelect, false);
    }

    public void OnClickItem()
    {
        if (nowInfo != null)
        {
            if (nowInfo.itemType == DraviLix.ItemType.item)
            {
                // A fresh ItemInfo is built from configID to read its subType; pet items show a
                // partner tip built from itemValue.
                ItemInfo temp = ItemInfo.NewItemInfo(nowInfo.configID, 0);
                if (temp.subType == DraviLix.ItemSubType.pet)
                {
                    PartnerInfo playerdetailInfo = PartnerInfo.NewConfigPartnerInfo(temp.itemValue);
                    UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { playerdetailInfo });
                }
                else
                {
                    UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { nowInfo, ItemTipsOpenType.notbag, false});
                }
            }
            else
            {
                // Every non-item type opens the equipment tip without buttons.
                UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() { nowInfo, EquipTipsOpenType.nobtn, null });
            }
        }
    }

}
