/*
 * Shows one mall page entry in a scrolling list: when the scroll base hands it new data, it casts
 * that data to MallPageInfo, fills the name and icon, shows a quality frame only for partner items
 * and a rare badge only for positive quality, and passes the bound info to actionClickMallPageInfo
 * on click.
 */
using System;
using UnityEngine;

public class MallSubPageItemUI : BetterScrollObject
{
    public Action<MallPageInfo> actionClickMallPageInfo;

    public UILabel mLabName;
    public UISprite mSprIcon;
    public UISprite mSprRare;
    public UISprite mSprQuality;

    protected override void OnInit()
    {
    }

    /// <summary>
    /// Null when no data is bound; the direct cast throws if Data holds some other type.
    /// </summary>
    MallPageInfo nowInfo
    {
        get
        {
            if(Data != null)
            {
                return (MallPageInfo)Data;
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
        MallPageInfo nowInfo = this.nowInfo;
        if (nowInfo != null)
        {
            mLabName.text = nowInfo.pageName;
            GameUtils.SetBagItemIcon(mSprIcon, nowInfo.iconType, nowInfo.icon);   

            Utils.SetActive(mSprQuality, nowInfo.ItemType == DraviLix.ItemType.partner);   

            if(nowInfo.ItemType == DraviLix.ItemType.partner)
            {
                // For partners the quality value keys the PartnerRareData config, whose icon
                // becomes the quality frame.
                PartnerRareData partnerRareData = LoaderManager.Instance.GetConfigData<PartnerRareData>(nowInfo.quality);
                mSprQuality.spriteName = partnerRareData.icon;  
            }
            
            Utils.SetActive(mSprRare, nowInfo.quality > 0);
            if(nowInfo.quality > 0)
            {
                // Quality is 1-based but the icon lookup is 0-based, so quality 3 requests icon
                // index 2.
                mSprRare.spriteName = GameUtils.GetQualityIconName(nowInfo.quality - 1);    
            }
        }
    }

    public void OnClickItem()
    {
        // Does nothing unless a handler is assigned and data is bound.
        if(actionClickMallPageInfo != null)
        {
            if(Data != null)
            {
                actionClickMallPageInfo(nowInfo);
            }
        }
    }
}
