/*
 * One reward slot. SetItem stores a BagObjectInfo and draws its icon, rarity frame and count.
 * OnClickItem opens a tips window chosen by the stored item's kind: equipment tips for equipment,
 * partner tips for partners and pet items, and item tips for everything else.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class HangUpShowItemUI : MonoBehaviour
{
    public UISprite mSprIcon;
    public UISprite mSprRare;
    public UILabel mLabNum;
    BagObjectInfo mBagInfo;
    void Awake()
    {

    }



    public void SetItem(BagObjectInfo _info)
    {
        // The info is stored before the null check. A null argument therefore clears the click
        // target but leaves the previous sprites and count on screen.
        mBagInfo = _info;
        if (_info == null)
        {
            return;
        }
        GameUtils.SetBagItemIcon(mSprIcon, _info);
        mSprRare.spriteName = _info.qualitySpriteName;
        mLabNum.text = _info.count + string.Empty;
        // The count label is hidden for single items, so a count of 1 shows only the icon.
        Utils.SetActive(mLabNum, _info.count > 1);
    }

    public void OnClickItem()
    {
        if(mBagInfo == null)
        {
            return;
        }
        if(mBagInfo.itemType == ItemType.equip)
        {
            EquipInfo equipInfo = (EquipInfo)mBagInfo;
            UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() { equipInfo, EquipTipsOpenType.nobtn, null }, false);     
        }
        else if (mBagInfo.itemType == ItemType.partner)
        {
            PartnerInfo partner = ((BagPartnerInfo)mBagInfo).partnerInfo;
            // unlockTime is set to -1 on the partner object before its tips open; the pet and item
            // branches below do the same.
            partner.unlockTime = -1;
            UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { partner, true }, false);     
        }
        else
        {
            // Other items are rebuilt from configID. For the pet sub-type, itemValue is used as
            // the partner config shown in partner tips.
            ItemInfo item = ItemInfo.NewItemInfo(mBagInfo.configID, 0);
            if(item.subType == ItemSubType.pet )
            {
                PartnerInfo petInfo = PartnerInfo.NewConfigPartnerInfo(item.itemValue);
                petInfo.unlockTime = -1;
                UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { petInfo, true }, false);
            }
            else
            {
                item.unLockTime = -1;
                // The count shown is the amount held in the bag for this config ID, not the count
                // in this reward slot.
                item.count = BagManager.Instance.GetItemCountByConfigID(mBagInfo.configID, Place.BAG);
                UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { item, ItemTipsOpenType.notbag, false }, false);
            }
   
        }
    }
}
