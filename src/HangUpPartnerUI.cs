/*
 * Binds one PartnerInfo to a scroll-list row. OnChange fills the element display, name, level and
 * icon, and OnClickPartner passes the bound partner to whatever callback the owner has assigned to
 * actionClickPartner.
 */
using UnityEngine;
using System;


public class HangUpPartnerUI : BetterScrollObject
{
    public UISprite mSprIcon;
    public UILabel mLabName;
    public UILabel mLabLevel;
    public WuxingBehaviour mWuxingBh;
    public UIGrid mGrid;
    public Action<PartnerInfo> actionClickPartner;

    protected override void OnInit()
    {
     
    }


    public PartnerInfo nowPartnerInfo
    {
        get
        {
            if (Data != null)
            {
                return (PartnerInfo)Data;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        PartnerInfo partnerInfo = nowPartnerInfo;
        if (partnerInfo != null)
        {
            mWuxingBh.SetPartnerInfo(partnerInfo);
            mGrid.Reposition();
            mLabName.text = partnerInfo.name;
            mLabLevel.text = partnerInfo.showTownLevel.ToString();
            // The level text colour follows the partner's quality through
            // GameUtils.GetQualityColor.
            mLabLevel.color = GameUtils.GetQualityColor(partnerInfo.QulityCount);
            mSprIcon.spriteName = partnerInfo.icon;
        }
    }

    public void OnClickPartner()
    {
        // Nothing happens if no callback is assigned or no data is bound.
        if (actionClickPartner != null && Data != null)
        {
            actionClickPartner(nowPartnerInfo);
        }
    }

}
