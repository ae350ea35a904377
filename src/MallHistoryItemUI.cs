/*
 * A history list cell for one MallItemInfo. OnInit looks up the name, count, price and icon
 * widgets under the "data" child by name, and RefreshUI fills them only when the cell has both a
 * listing and its sold item. The two click handlers pass the cell's listing to the buy or view
 * callbacks.
 */
using System;
using System.Security.Cryptography;
using DraviLix;

public class MallHistoryItemUI : BetterScrollObject
{
    public Action<MallItemInfo> actionClickBuyMallItem;
    public Action<MallItemInfo> actionClickViewMallItem;

    UILabel mLabName;
    UILabel mLabNum;
    UILabel mLabPrice;
    UISprite mSprIcon;

    protected override void OnInit()
    {
        // These Find calls assume the prefab has "data" with "name", "num", "price" and "icon"
        // children. A missing child would make GetComponent fail on null.
        var trData = transform.Find("data");
        mLabName = trData.Find("name").GetComponent<UILabel>();
        mLabNum = trData.Find("num").GetComponent<UILabel>();
        mLabPrice = trData.Find("price").GetComponent<UILabel>();
        mSprIcon = trData.Find("icon").GetComponent<UISprite>();
    }

    public MallItemInfo nowInfo
    {
        get
        {
            if (Data == null)
                return null;
            return (MallItemInfo)Data;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        MallItemInfo info = nowInfo;
        if (info != null && info.sellItemInfo!=null)
        {
            mLabName.text = info.sellItemInfo.name;
            // The count label appears only for stacks larger than one.
            if (info.sellItemInfo.count > 1)
            {
                Utils.SetActive(mLabNum, true);
                mLabNum.text = "" + info.sellItemInfo.count;
            }
            else
            {
                Utils.SetActive(mLabNum, false);
            }
            GameUtils.SetBagItemIcon(mSprIcon, info.sellItemInfo);
            mLabPrice.text = info.price.ToString();
        }
    }

    public void OnClickItem()
    {
        if (actionClickBuyMallItem != null)
        {
            // nowInfo can be null for an empty cell, so subscribers receive null in that case.
            actionClickBuyMallItem(nowInfo);
        }
    }

    public void OnClickView()
    {
        if (actionClickViewMallItem != null)
        {
            actionClickViewMallItem(nowInfo);
        }
    }
}
