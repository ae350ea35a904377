/*
 * Shows one of the player's auction listings in a scroll list, with its name, icon and price, and
 * reports taps to whoever set actionClickSellMallItem. OnInit looks up the child label and icon
 * components once, and OnChange redraws them from Data cast to MallSellInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMallSellItemUI : BetterScrollObject
{
    public System.Action<MallSellInfo> actionClickSellMallItem;
    private Transform mTrItem;
    private UILabel mLabName;
    private UILabel mLabPrice;
    private UISprite mSprIcon;

    protected override void OnInit()
    {
        mTrItem = transform.Find("item");
        mLabName = mTrItem.Find("name").GetComponent<UILabel>();
        mLabPrice = mTrItem.Find("price").GetComponent<UILabel>();
        mSprIcon = mTrItem.Find("icon").GetComponent<UISprite>();
    }

    public MallSellInfo nowMallSellInfo
    {
        get
        {
            if (Data != null)
                return (MallSellInfo)Data;
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    /// <summary>
    /// When sellItemInfo is null, the name and icon keep whatever they showed before; the price is
    /// rewritten for every listing with data.
    /// </summary>
    public void RefreshUI()
    {
        MallSellInfo nowInfo = nowMallSellInfo;
        if (nowInfo != null)
        {
            if (nowInfo.sellItemInfo != null)
            {
                mLabName.text = nowInfo.sellItemInfo.name;
                GameUtils.SetBagItemIcon(mSprIcon, nowInfo.sellItemInfo);
            }
            mLabPrice.text = nowInfo.price.ToString();
        }
    }

    public void OnClickSellMallItem()
    {
        if (actionClickSellMallItem != null)
            actionClickSellMallItem(nowMallSellInfo);
    }
}
