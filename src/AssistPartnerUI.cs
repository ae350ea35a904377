using System;
using UnityEngine;

/// <summary>
/// One partner that can be picked as assistant: head icon, name and level, a stall mark for
/// partners on a pet stall (which cannot be picked) and a glow on the partner currently assisting.
/// Clicking passes the partner to actionClickPartner.
/// </summary>
public class AssistPartnerUI : BetterScrollObject
{
    public Action<PartnerInfo> actionClickPartner;

    public UISprite mSprIcon;
    public UISprite mSprRare;
    public UILabel mLabName;
    public UILabel mLabLevel;
    public Transform mTrStall;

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

    protected override void OnInit()
    {
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        PartnerInfo info = nowInfo;
        if (info == null)
        {
            return;
        }
        mSprIcon.spriteName = info.icon;
        mSprRare.spriteName = info.qualityIcon;
        mLabName.text = info.name;
        mLabLevel.text = GameUtils.GetLevelString(info.level);
        Utils.SetActive(mTrStall, info.isStallPartner);
    }

    /// <summary>
    /// Nothing of the row is pooled; kept for the owner's unregister pass.
    /// </summary>
    public void RevertEffect()
    {
    }

    public void OnClickPartner()
    {
        if (actionClickPartner != null)
        {
            actionClickPartner(nowInfo);
        }
    }
}
