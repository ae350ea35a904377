using System;
using UnityEngine;

/// <summary>
/// One goods cell of a shop list (ShopItemInfo): the item's icon, frame and name, the price with
/// its currency, the buy limit, the selection frame and a mark for goods a task needs.
/// </summary>
public class ShopItemUI : BetterScrollObject
{
    public Action<ShopItemInfo> actionSelect;
    public Func<ShopItemInfo, bool> isSelect;
    public Func<ShopItemInfo, bool> isNeed;

    public UISprite mSprIcon;
    public UISprite mSprRare;
    public UILabel mLabName;
    public UILabel mLabCost;
    public UISprite mSprCost;
    public UILabel mLabLimit;
    public Transform mTrSelect;
    public Transform mTrNeed;

    public ShopItemInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (ShopItemInfo)Data;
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
        ShopItemInfo info = nowInfo;
        if (info == null)
        {
            return;
        }
        BagObjectInfo item = info.item;
        if (item != null)
        {
            GameUtils.SetBagItemIcon(mSprIcon, item);
            mSprRare.spriteName = item.qualitySpriteName;
            mLabName.text = item.name;
            mLabName.color = item.qualityColor;
        }
        mLabCost.text = info.costValue.ToString();
        GameUtils.SetShopCostTypeIcon(mSprCost, info.costType);
        mLabLimit.text = info.buyLimitStr;
        Utils.SetActive(mTrNeed, isNeed != null && isNeed(info));
        RefreshSelect();
    }

    public void RefreshSelect()
    {
        Utils.SetActive(mTrSelect, nowInfo != null && isSelect != null && isSelect(nowInfo));
    }

    /// <summary>
    /// Called when the page is torn down: the cell shows no selection until it is drawn again.
    /// </summary>
    public void Rever()
    {
        Utils.SetActive(mTrSelect, false);
    }

    public void OnClickItem()
    {
        if (nowInfo != null && actionSelect != null)
        {
            actionSelect(nowInfo);
        }
    }
}
