/*
 * Fills one scroll-list cell for a pet offered in the shop. The bound PetShopInfo supplies the
 * partner's icon, name, quality sprite and price, and the owner's isNeed callback decides the need
 * flag. Partners with a mall skill get a lazily created PetRareUI under the icon. That effect is
 * reverted and hidden when the cell is rebound to a partner without the skill or to no data.
 * Clicks forward the bound info to actionClickBuy.
 */
using UnityEngine;
using System;
using DraviLix;

public class PetShopBuyUI : BetterScrollObject
{
    public Action<PetShopInfo> actionClickBuy;
    public Func<PartnerInfo, bool> isNeed;

    public UISprite mSprIcon;
    public UILabel mLabPrice;
    public UILabel mLabName;
    public Transform mTrNeedFlag;
    public UISprite mSprRare;

    PetRareUI rareui;

    protected override void OnInit()
    {
    }

    /// <summary>
    /// Null when no data is bound; Data is cast directly, so binding any other type throws
    /// InvalidCastException.
    /// </summary>
    public PetShopInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (PetShopInfo)Data;
            }

            return null;
        }
    }

    PartnerInfo mPartnerInfo
    {
        get
        {
            if (nowInfo != null)
            {
                return nowInfo.sellPartnerInfo;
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
        PartnerInfo sellpartner = mPartnerInfo;

        if (sellpartner != null)
        {

            mSprIcon.spriteName = sellpartner.icon;
            mLabName.text = sellpartner.name;
            mSprRare.spriteName = sellpartner.qualityIcon;
            // N0 gives group separators and no decimals in the current culture, e.g. 1234567 shows
            // as 1,234,567.
            mLabPrice.text = nowInfo.price.ToString("N0");
            Utils.SetActive(mTrNeedFlag, isNeed != null && isNeed(mPartnerInfo));

            if (sellpartner.HasMallSkill)
            {
                if (rareui == null)
                {
                    // Created once per cell and reused on every later rebind.
                    rareui =GameUtils.GetPetRareUI(mSprIcon.transform);
                }

                rareui.Refresh(mSprIcon.width, mSprIcon.height, mSprIcon.depth+1);
                Utils.SetActive(rareui.transform, true);
            }
            else
            {
                if (rareui != null)
                {
                    rareui.ReverEffect();
                    Utils.SetActive(rareui.transform, false);
                }
            }
        }
        else
        {

            if (rareui != null)
            {
                rareui.ReverEffect();
                Utils.SetActive(rareui.transform, false);
            }
        }
    }

    /// <summary>
    /// Returns the particle to the pool but leaves the rare UI active, unlike the rebinding paths
    /// in RefreshUI.
    /// </summary>
    public void Revert()
    {
        if (rareui != null)
        {
            rareui.ReverEffect();
        }
    }

    public void OnClickBuy()
    {
        if (actionClickBuy != null)
        {
            // Passes null when no data is bound.
            actionClickBuy(nowInfo);
        }
    }
}
