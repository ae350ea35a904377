/*
 * Draws one partner in a scroll list: icon, name, career stage, level coloured by quality, rarity
 * icon, a marker when tameTime is positive, and a selection highlight decided by the owner through
 * actionSelect. OnChange redraws the cell when the scroll assigns new Data. Clicking the item
 * calls actionClickPartner, and clicking the icon opens a partner tips window.
 */
using UnityEngine;
using DraviLix;
using System;
using System.Collections.Generic;

public class PetTameUI : BetterScrollObject
{
    /// <summary>
    /// Owner-supplied test for whether this partner counts as selected; when it is unset, the
    /// highlight stays hidden.
    /// </summary>
    public Func<PartnerInfo, bool> actionSelect;
    public System.Action<PartnerInfo> actionClickPartner;

    public UISprite icon;
    public UILabel mLabName;
    public UILabel mLabStagelevel;
    public UILabel mLablevel;
    public Transform isUp;
    public Transform mTrSelect;
    public UISprite mSprRare;

    protected override void OnInit()
    {
    }

    /// <summary>
    /// Data cast to PartnerInfo, or null when unset; the cast expects the scroll to hold partners.
    /// </summary>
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
        if (nowInfo == null) return;
        
        icon.spriteName = nowInfo.icon;
        mLabName.text = nowInfo.name;

        // The stage text comes from the career config's qualityCount, while the level colour uses
        // the partner's own QulityCount.
        CareerData careerData = LoaderManager.Instance.GetConfigData<CareerData>(nowInfo.careerID);
        mLabStagelevel.text = LanguageManager.Instance.GetLanguage(4, careerData.qualityCount);
        
        mLablevel.text = nowInfo.townLevel.ToString();
        mLablevel.color = GameUtils.GetQualityColor(nowInfo.QulityCount);
        mSprRare.spriteName = nowInfo.qualityIcon;
        Utils.SetActive(isUp, nowInfo.tameTime > 0);
        RefreshSelect();
    }

    /// <summary>
    /// Can be called alone after the owner's selection changes, without redrawing the rest of the
    /// cell.
    /// </summary>
    public void RefreshSelect()
    {
        PartnerInfo partner = nowInfo;
        if(partner != null)
        {
            if(actionSelect != null && actionSelect(partner))
            {
                Utils.SetActive(mTrSelect, true);
            }
            else
            {
                Utils.SetActive(mTrSelect, false);
            }
        }
        else
        {
            Utils.SetActive(mTrSelect, false);
        }
    }
    
    public void OnClickItem()
    {
        if (nowInfo != null && actionClickPartner != null)
        {
            actionClickPartner(nowInfo);
        }
    }

    public void OnClickIcon()
    {
        if (nowInfo == null)
        {
            return;
        }
        UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { nowInfo }, false);
    }
}
