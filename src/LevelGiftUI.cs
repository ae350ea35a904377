/*
 * Shows one reward slot: an icon, a rarity frame, a count shown only above 1, and a partner
 * quality mark for partner rewards. Clicking opens the tips window for the item's type, built from
 * the stored item and count.
 */
using UnityEngine;
using DraviLix;

public class LevelGiftUI : MonoBehaviour
{
    public UISprite mSprIcon;
    public UISprite mSprRare;
    public UILabel mLabNum;
    public UISprite mSprPetQuality;
    BagObjectInfo mInfo;
    int count;
    void Awake()
    {
    }

    public void SetItem(BagObjectInfo _info , int _count)
    {
        mInfo = _info;
        count = _count;
        // A null item is an empty slot: the icon, rarity, count and pet quality are hidden.
        Utils.SetActive(mSprIcon, _info != null);
        Utils.SetActive(mSprRare, _info != null);
        if (_info == null)
        {
            Utils.SetActive(mLabNum, false);
            Utils.SetActive(mSprPetQuality, false);
            return;
        }
        GameUtils.SetBagItemIcon(mSprIcon, _info);
        mSprRare.spriteName = GameUtils.GetQualityIconName(_info.quality);
        // A count of 1 or less hides the number.
        if (count > 1)
        {
            Utils.SetActive(mLabNum,true);
            mLabNum.text = count.ToString();
        }
        else
        {
            Utils.SetActive(mLabNum, false);
        }
        // Partner rewards are cast to BagPartnerInfo to read the partner's quality icon.
        if (_info.itemType == ItemType.partner)
        {
            Utils.SetActive(mSprPetQuality, true);
            BagPartnerInfo _bagPartner = (BagPartnerInfo)_info;
            mSprPetQuality.spriteName = _bagPartner.partnerInfo.qualityIcon;
        }
        else
        {
            Utils.SetActive(mSprPetQuality, false);
        }
    }

    public void OnClickItem()
    {
        if (mInfo != null)
        {
            // Equipment and partners open their tips with their own objects after unlockTime is
            // set to -1. Every other type gets a new ItemInfo from its config id, carrying the
            // slot's count.
            if (mInfo.itemType == ItemType.equip)
            {
                EquipInfo _equipInfo = (EquipInfo)mInfo;
                _equipInfo.unlockTime = -1;
                UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new System.Collections.Generic.List<object>() { _equipInfo, EquipTipsOpenType.nobtn, null });
            }
            else if (mInfo.itemType == ItemType.partner)
            {
                PartnerInfo _partnerInfo = ((BagPartnerInfo)mInfo).partnerInfo;
                _partnerInfo.unlockTime = -1;
                UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new System.Collections.Generic.List<object>() { _partnerInfo, true });
            }
            else
            {
                ItemInfo _itemInfo =  ItemInfo.NewItemInfo(mInfo.configID, 0);
                _itemInfo.count = count;
                _itemInfo.unLockTime = -1;
                UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new System.Collections.Generic.List<object>() { _itemInfo, ItemTipsOpenType.notbag, false });
            }
        }
    }
}
