/*
 * Draws one jewel row in a selection list, showing icon, quality frame, name, level, short
 * description and count. Clicks pass the bound BagObjectInfo to actionClickChosseItem, and
 * actionIsSelect decides the highlight.
 */
using UnityEngine;
using System;
using DraviLix;

public class BagObjectSelectItemUI : BetterScrollObject
{
   
    public Action<BagObjectInfo> actionClickChosseItem;
    public Func<BagObjectInfo, bool> actionIsSelect;

    public Transform mTrItem;
    public UISprite mSprIcon;
    public UISprite mSprRare;
    public UILabel mLabNum;
    public UILabel mLabLevel;
    public UILabel mLabDes;
    public UILabel mLabName;
    public Transform mTrSelect;

   


    protected override void OnInit()
    {

    }

    BagObjectInfo nowBagObjectInfo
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
        BagObjectInfo info = nowBagObjectInfo;
        if (info != null)
        {
            mSprIcon.spriteName = info.icon;
            mLabNum.text = info.count + string.Empty;
            mSprRare.spriteName = info.qualitySpriteName;
            // Cast with as, so the description needs the bound object to be an ItemInfo.
            mLabDes.text = (info as ItemInfo).simpleDes;
            mLabName.text = info.name;

            mLabLevel.text = "Lv." + info.showLevel;

            // A count of 1 or less hides the number label.
            if (info.count <= 1)
            {
                Utils.SetActive(mLabNum.transform, false);
            }
            else
            {
                Utils.SetActive(mLabNum.transform, true);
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
    }

    public void OnClickChoosItem()
    {
        if (actionClickChosseItem != null)
        {
            // Sends null if the row has no data.
            actionClickChosseItem(nowBagObjectInfo);
        }
    }
}
