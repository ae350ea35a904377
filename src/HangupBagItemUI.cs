/*
 * Renders one cell of the hang-up bag scroll. When the bound data is a bag object it shows the
 * icon, the quality frame and any count above one; otherwise it hides the item. Clicks on a filled
 * cell go to actionClickItem.
 */
using System;
using UnityEngine;
using DraviLix;

public class HangupBagItemUI : BetterScrollObject
{
    public Action<BagObjectInfo> actionClickItem;
    public Transform mTrItem;
    public UISprite mSprIcon;
    public UISprite mSprRare;
    public UILabel mLabNum;
    protected override void OnInit()
    {

    }

    /// <summary>
    /// Null for empty padding cells; otherwise Data cast to BagObjectInfo.
    /// </summary>
    public BagObjectInfo nowInfo
    {
        get
        {
            if (Data == null)
            {
                return null;
            }
            return (BagObjectInfo)Data;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        BagObjectInfo nowInfo = this.nowInfo;
        if (nowInfo != null)
        {
            Utils.SetActive(mTrItem, true);

            GameUtils.SetBagItemIcon(mSprIcon, nowInfo);

            mSprRare.spriteName = nowInfo.qualitySpriteName;
            // A count of 1 hides the number label.
            if(nowInfo.count > 1)
            {
                Utils.SetActive(mLabNum, true);
                mLabNum.text = nowInfo.count.ToString();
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
    }

    public void OnClickItem()
    {
        // Empty cells ignore clicks, and so do cells with no handler assigned.
        if (actionClickItem != null && Data != null)
        {
            actionClickItem(nowInfo);
        }
    }
}
