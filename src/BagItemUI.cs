/*
 * Draws one recyclable bag cell from its bound BagObjectInfo: icon, quality frame, count, lock and
 * selection marks, plus strengthen level, best-equipment mark and in-use mark for equipment. The
 * owner supplies actionIsSelect to decide the highlight and actionClickItem to receive clicks.
 * OnChange redraws the cell whenever its bound data changes.
 */
using UnityEngine;
using System;

public class BagItemUI : BetterScrollObject
{
    public Action<BagItemUI,BagObjectInfo> actionClickItem;
    public Func<BagObjectInfo, bool> actionIsSelect; 

    public Transform mTrItem;
    public UISprite mSprIcon;
    public UISprite mSprRare;
    public Transform mTrStrengthen;
    public UILabel mLabStrengthen;
    public Transform mTrIsLock;
    public UISprite mSprIsLock;
    public Transform mTrIsBest;
    public UILabel mLabNum;
    public Transform mTrSelect;

    public UISprite mSprBk;

    public UISprite mSpEquipUse;

    protected override void OnInit()
    {

    }

    /// <summary>
    /// Null when the cell has no data, which RefreshUI shows as a hidden slot.
    /// </summary>
    public BagObjectInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (BagObjectInfo)Data;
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
        BagObjectInfo info = nowInfo;
        if (info != null)
        {
            Utils.SetActive(mTrItem, true);
       
            GameUtils.SetBagItemIcon(mSprIcon, info);
            
            mSprRare.spriteName = info.qualitySpriteName;
            // Only equipment shows strengthen level, the best-equip mark and in-use state. Plain
            // items hide all three.
            if (info.itemType == DraviLix.ItemType.equip)
            {
                EquipInfo eqInfo = (EquipInfo)info;

                // Level 0 hides the badge, though the label text is still written, as "+0".
                Utils.SetActive(mTrStrengthen, eqInfo.strengthenLevel > 0);
                mLabStrengthen.text = "+" + eqInfo.strengthenLevel;
                Utils.SetActive (mTrIsLock, eqInfo.LockType == DraviLix.ItemLockType.notSell);
				// The mark shows only if this object is the same instance BagManager returns as
				// best for its equip type on the master partner, and IsShowBest is also true.
				Utils.SetActive(mTrIsBest, eqInfo == BagManager.Instance.GetBestEquip(eqInfo.equipType, MyTeamInfo.Instance.masterPartner) && eqInfo.IsShowBest);
                // mSpEquipUse is optional; cells without it skip the in-use mark.
                if (mSpEquipUse != null)
                {
                    Utils.SetActive(mSpEquipUse, eqInfo.IsUsing);
                }
                
            }
            else if (info.itemType == DraviLix.ItemType.item)
            {
                ItemInfo itemInfo = (ItemInfo)info;
                Utils.SetActive(mTrStrengthen, false);
                Utils.SetActive(mTrIsBest, false);
                if (mSpEquipUse != null)
                {
                    Utils.SetActive(mSpEquipUse, false);
                }
                Utils.SetActive (mTrIsLock, itemInfo.LockType == DraviLix.ItemLockType.notSell);
            }

            // A count of 1 or less hides the number.
            if (info.count > 1)
            {
                Utils.SetActive(mLabNum, true);
                mLabNum.text = info.count.ToString();
            }
            else
            {
                Utils.SetActive(mLabNum, false);
            }

            // Without an actionIsSelect, the cell is never highlighted.
            if (actionIsSelect != null && actionIsSelect(info))
            {
                Utils.SetActive(mTrSelect, true);
            }
            else
            {
                Utils.SetActive(mTrSelect, false);
            }

        }
        else
        {
            Utils.SetActive(mTrItem, false);
            Utils.SetActive(mTrSelect, false);
        }
    }

    public void OnClickItem()
    {
        if (actionClickItem != null)
        {
            // Passes the cell itself along with its data, which is null for an empty cell.
            actionClickItem(this, nowInfo);
        }
    }

}
