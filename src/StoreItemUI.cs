/*
 * Displays one shop entry inside a recycled scroll list: the scroll base class assigns Data,
 * OnChange redraws the row from it, and a buy click hands the current ShopItemInfo to whichever
 * window set actionBuyShop. Child widgets are looked up once in OnInit, so RefreshUI relies on
 * OnInit having run first.
 */
using UnityEngine;

/// <summary>
/// 商店item
/// </summary>
public class StoreItemUI : BetterScrollObject
{
    /// <summary>
    /// Set by the owning list; while it is null, buy clicks do nothing.
    /// </summary>
    public System.Action<ShopItemInfo> actionBuyShop;

    private UISprite mSprIcon;
    private UISprite mSprRare;
    private UISprite mSprCostType;
    private UILabel mLabNum;
    private UILabel mLabCostValue;
    private UILabel mLabName;
    private UILabel mLabDes;
    private UILabel mLabType;//类型

    private UISprite mSprCareerFlag;
    private UISprite mSprCareer;

    private Transform mTrLimit;
    private UILabel mLabLimitType;
    private UILabel mLabLeftCount;

    private Transform mTrCanBuy;
    private Transform mTrLimitBuy;

    private UILabel mLabLimitBuyInfo;

    protected override void OnInit ()
    {
        // Children are found by fixed paths under this row, so the prefab must keep these names.
        // If Find returns null, the GetComponent call on it throws.
        mSprIcon = transform.Find("icon").GetComponent<UISprite>();
        mSprRare = transform.Find("icon/rare").GetComponent<UISprite>();
        mLabNum = transform.Find("num").GetComponent<UILabel>();

        mLabName = transform.Find("name").GetComponent<UILabel>();
        mLabDes = transform.Find("des").GetComponent<UILabel>();

        mSprCareerFlag = transform.Find("icon/career").GetComponent<UISprite>();
        mSprCareer = transform.Find("icon/career/value").GetComponent<UISprite>();

        mLabType = transform.Find("icon/type").GetComponent<UILabel>();

        // The cost widgets live under canBuy, so they are found relative to it rather than to the
        // row root.
        mTrCanBuy = transform.Find("canBuy");
        mSprCostType = mTrCanBuy.Find("costtype").GetComponent<UISprite>();
        mLabCostValue = mTrCanBuy.Find("costvalue").GetComponent<UILabel>();
        mTrLimit = mTrCanBuy.Find("limitype");
        mLabLimitType = mTrLimit.Find("type").GetComponent<UILabel>();
        mLabLeftCount = mTrLimit.Find("count").GetComponent<UILabel>();

        mTrLimitBuy = transform.Find("limitBuy");
        mLabLimitBuyInfo = mTrLimitBuy.Find("info").GetComponent<UILabel>();

    }

    public ShopItemInfo nowShopItem
    {
        get
        {
            // Unfilled rows have null Data. Any other payload is cast, so it must be a
            // ShopItemInfo or the cast throws.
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
        ShopItemInfo info = nowShopItem;
        if (info != null)
        {
            GameUtils.SetBagItemIcon(mSprIcon, info.item);
            mSprRare.spriteName = info.item.qualitySpriteName;
            // The stack count is shown only when it is above one. For example, 5 shows "5", while
            // 1 leaves the label empty.
            mLabNum.text = info.item.count > 1 ? info.item.count.ToString() : string.Empty;

            mLabCostValue.text = info.costValue.ToString();

            mLabName.text = info.item.name;
            mLabName.color = info.item.qualityColor;
            mLabDes.text = info.item.des;

            // The price turns red when the player's balance in that cost type is below the price,
            // for example a balance of 80 against a cost of 100.
            mLabCostValue.color = (MyTeamInfo.Instance.GetShopCostValue(info.costType)
                < info.costValue) ? Color.red : Color.white;

            GameUtils.SetShopCostTypeIcon(mSprCostType, info.costType);

            //职业原型
            Utils.SetActive(mSprCareerFlag, false);

            //类型
            mLabType.text = string.Empty;
        }
    }

    public void OnClickBuy()
    {
        // A click is ignored when there is no Data or no listener.
        if (nowShopItem != null && actionBuyShop != null)
        {
            actionBuyShop(nowShopItem);
        }
    }
}
