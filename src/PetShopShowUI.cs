/*
 * Draws one partner cell for a choosing list: icon, quality sprite, a need flag decided by isNeed
 * on the partner's configID, and a level label shown only while canGrapLevel is above the team
 * level. The owner's isSelect callback decides selection, and clicks forward the bound partner to
 * actionClickChoose.
 */
using UnityEngine;
using System;
using DraviLix;

public class PetShopShowUI : BetterScrollObject
{
    public Action<PartnerInfo> actionClickChoose;
    public Func<PartnerInfo, bool> isSelect;
    public Func<int, bool> isNeed;

    public UISprite mSprIcon;
    public Transform mTrSelect;
    public Transform mTrNeedFlag;

    public UISprite mSprQuality;
    public UILabel mLabGrapLevel;

    protected override void OnInit()
    {
    }

    public PartnerInfo nowInfo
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
        RefreshUI();
    }

    public void RefreshUI()
    {
        PartnerInfo myteam  = nowInfo;
        if (myteam != null)
        {

            mSprIcon.spriteName = myteam.icon;
            Utils.SetActive(mTrNeedFlag, isNeed != null && isNeed(nowInfo.configID));
            mSprQuality.spriteName = myteam.qualityIcon;
            // With canGrapLevel 30 and team level 25 the label shows; the text is set even while
            // hidden.
            Utils.SetActive(mLabGrapLevel, myteam.canGrapLevel > MyTeamInfo.Instance.level);
            mLabGrapLevel.text = string.Empty + GameUtils.GetLevelUpShowLevel(myteam.canGrapLevel);
        }
        // Runs even with no data, so isSelect is then called with null.
        RefreshSelect();
    }


    public void RefreshSelect()
    {
        // A missing callback counts as not selected.
        if (isSelect != null && isSelect(nowInfo))
        {
            Utils.SetActive(mTrSelect, true);
        }
        else
        {
            Utils.SetActive(mTrSelect, false);
        }
    }


    public void OnClickChoose()
    {
        // Passes null for a cell with no data.
        if (actionClickChoose != null )
        {
            actionClickChoose(nowInfo);
        }
    }
}
