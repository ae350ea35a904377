/*
 * Draws one bag slot in a submit-item grid. It fills the slot from BagObjectInfo Data, or hides
 * the item when the slot is a null padding entry. Selection is not stored here: RefreshSelect asks
 * the owner through actionIsSelect, so the owner can re-run it on every slot after changing its
 * choice.
 */
using System;
using UnityEngine;
using DraviLix;

/// <summary>
/// 提交物品ui
/// </summary>
public class SumbitItemUI : BetterScrollObject
{
    public System.Action<BagObjectInfo> actionClickItem;
    /// <summary>
    /// Predicate supplied by the owner. While it is null, no slot ever shows as selected.
    /// </summary>
    public System.Func<BagObjectInfo, bool> actionIsSelect;
    public Transform mTrItem;
    public UISprite mSprIcon;
    public UILabel mLabNum;
    public Transform mTrSelect;
    public UISprite mSprRare;
    public Transform mTrTimeLock;
    public Transform mTrLock;

    protected override void OnInit()
    {
    }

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

            // Each lock marker is shown only for its own lock type, so an item with neither lock
            // type shows no marker.
            Utils.SetActive(mTrTimeLock, info.LockType == ItemLockType.timeSell);
            Utils.SetActive(mTrLock, info.LockType == ItemLockType.notSell);

            if (info.count > 1)
            {
                Utils.SetActive(mLabNum, true);
                mLabNum.text = info.count.ToString();
            }
            else
            {
                Utils.SetActive(mLabNum, false);
            }
        }
        else
        {
            Utils.SetActive(mTrItem, false);
        }

        // Runs for null slots too, so a reused slot drops a stale highlight.
        RefreshSelect();
    }

    /// <summary>
    /// 刷新是否被选中
    /// </summary>
    public void RefreshSelect()
    {
        BagObjectInfo info = nowInfo;
        if (info == null)
        {
            Utils.SetActive(mTrSelect, false);
            return;
        }

        if (actionIsSelect != null && actionIsSelect(info))
        {
            Utils.SetActive(mTrSelect, true);
        }
        else
        {
            Utils.SetActive(mTrSelect, false);
        }
    }

    public void OnClickItem()
    {
        // Padding slots carry null Data and ignore clicks.
        if (actionClickItem != null && Data != null)
        {
            actionClickItem(nowInfo);
        }
    }
}
