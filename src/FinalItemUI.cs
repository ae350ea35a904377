using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// The standard item slot (prefab "FinalItemUI"): icon, quality frame, count and name of a bag
/// object. Clicking it calls actionClickItemCount or actionClickItem when set, and otherwise opens
/// the tips window that fits the object.
/// </summary>
public class FinalItemUI : MonoBehaviour
{
    public Action<BagObjectInfo> actionClickItem;

    /// <summary>
    /// Click handler that also gets the count the slot shows.
    /// </summary>
    public Action<BagObjectInfo, int> actionClickItemCount;

    public Transform mTrItem;
    public UISprite mSprIcon;
    public UISprite mSprRare;
    public UILabel mLabCount;
    public UILabel mLabName;
    /// <summary>
    /// "+" mark telling the player more can be obtained.
    /// </summary>
    public Transform mTrAdd;

    private BagObjectInfo mInfo;
    private int mCount;

    public BagObjectInfo nowInfo { get { return mInfo; } }

    /// <summary>
    /// Shows the object with its own count.
    /// </summary>
    public void SetItem(BagObjectInfo _info, bool isName, bool isaddspr = false, bool isactive = false)
    {
        SetItem(_info, _info != null ? _info.count : 0, isName, isaddspr, isactive);
    }

    /// <summary>
    /// Shows _info with _count.
    /// isName: show the name; isaddspr: show the "+" mark while the bag holds fewer than _count;
    /// isactive: grey the icon while the bag holds fewer than _count; ismyself: the count reads
    /// "held/_count" from the bag; ismagname: colour the name by quality; iscount: show the count
    /// (a count of one is not shown).
    /// </summary>
    public void SetItem(BagObjectInfo _info, int _count, bool isName = true, bool isaddspr = false, bool isactive = false,
        bool ismyself = false, bool ismagname = false, bool iscount = true)
    {
        mInfo = _info;
        mCount = _count;

        if (_info == null)
        {
            Utils.SetActive(mTrItem, false);
            Utils.SetActive(mLabCount, false);
            Utils.SetActive(mLabName, false);
            Utils.SetActive(mTrAdd, false);
            return;
        }

        Utils.SetActive(mTrItem, true);
        GameUtils.SetBagItemIcon(mSprIcon, _info);
        if (mSprRare != null)
        {
            mSprRare.spriteName = _info.qualitySpriteName;
        }

        bool needOwned = ismyself || isaddspr || isactive;
        int owned = needOwned ? BagManager.Instance.GetItemCountByConfigID(_info.configID) : 0;
        bool enough = owned >= _count;

        if (mLabCount != null)
        {
            if (ismyself)
            {
                mLabCount.text = owned + "/" + _count;
                Utils.SetActive(mLabCount, true);
            }
            else
            {
                mLabCount.text = _count.ToString();
                Utils.SetActive(mLabCount, iscount && _count > 1);
            }
        }

        if (mLabName != null)
        {
            Utils.SetActive(mLabName, isName);
            mLabName.text = _info.name;
            mLabName.color = ismagname ? _info.qualityColor : Color.white;
        }

        Utils.SetActive(mTrAdd, isaddspr && !enough);
        if (mSprIcon != null)
        {
            mSprIcon.color = (isactive && !enough) ? Color.gray : Color.white;
        }
    }

    public void OnClickItem()
    {
        if (mInfo == null)
        {
            return;
        }
        if (actionClickItemCount != null)
        {
            actionClickItemCount(mInfo, mCount);
            return;
        }
        if (actionClickItem != null)
        {
            actionClickItem(mInfo);
            return;
        }

        switch (mInfo.itemType)
        {
            case ItemType.equip:
                UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() { mInfo, EquipTipsOpenType.nobtn, null });
                break;
            case ItemType.partner:
                {
                    BagPartnerInfo partner = mInfo as BagPartnerInfo;
                    if (partner != null && partner.partnerInfo != null)
                    {
                        UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { partner.partnerInfo });
                    }
                }
                break;
            default:
                UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { mInfo, ItemTipsOpenType.notbag, false });
                break;
        }
    }
}
