/*
 * A shop row that looks up its icon and labels by child path in OnInit. Whenever the bound
 * ShopItemInfo changes, it fills them with the item's name and icon, the cost, the limit text and
 * the remaining count. Rows with no data keep whatever they showed before.
 */
using UnityEngine;
using DraviLix;

public class GuildShopUI : BetterScrollObject
{
    
    private UISprite mSprIcon;
    private UILabel mLabName;
    private UILabel mLabCost;
    private UILabel mLabLimitType;
    private UILabel mLabLimitNum;

    protected override void OnInit()
    {
        mSprIcon = transform.Find("icon").GetComponent<UISprite>();
        mLabName = transform.Find("name").GetComponent<UILabel>();
        mLabCost = transform.Find("cost/value").GetComponent<UILabel>();
        // The limit-type label is the num node itself and the count is its value child, so both
        // paths must exist under the row.
        mLabLimitType = transform.Find("num").GetComponent<UILabel>();
        mLabLimitNum = transform.Find("num/value").GetComponent<UILabel>();
    }

    public ShopItemInfo nowShopItemInfo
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

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        ShopItemInfo itemInfo = nowShopItemInfo;
        if (itemInfo != null)
        {
            mLabName.text = itemInfo.item.name;
            mSprIcon.spriteName = itemInfo.item.icon;
            mLabCost.text = itemInfo.costValue.ToString();
            mLabLimitType.text = itemInfo.buyLimitStr;
            mLabLimitNum.text = itemInfo.leftCount.ToString();
        }
    }

    public void OnClickBuyItem()
    {
    }
}
