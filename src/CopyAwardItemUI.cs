/*
 * Shows one award item as an icon, a quality frame and a count. On click it opens the tips window
 * that fits the item's type: equipment tips with no buttons, partner tips for a partner, and item
 * tips for anything else.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One item of a chapter's star award: icon, frame and count; clicking opens its tips.
/// </summary>
public class CopyAwardItemUI : MonoBehaviour
{
    public UISprite mSprIcon;
    public UISprite mSprRare;
    public UILabel mLabCount;

    private BagObjectInfo mInfo;

    public void Refresh(CopyInfo _copyInfo, BagObjectInfo _info)
    {
        mInfo = _info;
        // A null item clears the remembered one but leaves the previous icon and count on screen.
        if (_info == null)
        {
            return;
        }
        GameUtils.SetBagItemIcon(mSprIcon, _info);
        mSprRare.spriteName = _info.qualitySpriteName;
        mLabCount.text = _info.count.ToString();
        // The count label shows only for stacks larger than 1.
        Utils.SetActive(mLabCount, _info.count > 1);
    }

    /// <summary>
    /// Forgets the item when the award window closes.
    /// </summary>
    public void Rever()
    {
        mInfo = null;
    }

    public void OnClick()
    {
        // Clicks do nothing after Rever or before any item was set.
        if (mInfo == null)
        {
            return;
        }
        switch (mInfo.itemType)
        {
            case DraviLix.ItemType.equip:
                UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() { mInfo, EquipTipsOpenType.nobtn, null });
                break;
            case DraviLix.ItemType.partner:
                {
                    BagPartnerInfo partner = mInfo as BagPartnerInfo;
                    // A partner-type item that is not a BagPartnerInfo, or that has no partner,
                    // opens nothing.
                    if (partner != null && partner.partnerInfo != null)
                    {
                        UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { partner.partnerInfo });
                    }
                }
                break;
            default:
                UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { mInfo, ItemTipsOpenType.notbag });
                break;
        }
    }
}
