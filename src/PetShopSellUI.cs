/*
 * Shows one of the player's sale slots bound as a PetShopSellInfo. An empty slot shows only the
 * empty marker. A filled slot shows the partner, the absolute price, the remaining time and
 * markers for collected or expired states. A mall-skill partner gets a lazily created PetRareUI,
 * which is reverted and hidden on every other path. Clicking the slot forwards its info to
 * actionClickSellMallItem, and clicking the icon opens PartnerTipsWindow for a filled slot with a
 * partner.
 */
using UnityEngine;
using System;
using DraviLix;

public class PetShopSellUI : BetterScrollObject
{
    public Action<PetShopSellInfo> actionClickSellMallItem;

    public Transform mTrItem;
    public UILabel mLabName;
    public UILabel mLabPrice;

    public UISprite mSprIcon;
    public UILabel mLabLeftTime;
    public Transform mTrGet;
    public Transform mTrEmpty;
    public Transform mTrOver;

    public UISprite mSprQuality;
    public UISprite mSprRare;

    PetRareUI rareui;
    protected override void OnInit()
    {
    }

    public PetShopSellInfo nowSellInfo
    {
        get
        {
            if (Data != null)
            {
                return (PetShopSellInfo)Data;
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
        PetShopSellInfo info = nowSellInfo;
        // With no bound data the previous display, including any effect, is left as it was.
        if (info == null) { return; }

        if (!info.isEmpty)
        {
            Utils.SetActive(mTrItem, true);
            Utils.SetActive(mTrEmpty, false);

            if (info.partnerInfo != null)
            {
                mLabName.text = info.partnerInfo.name;
                GameUtils.SetBagItemIcon(mSprIcon, IconType.partner, info.partnerInfo.icon);
                mSprQuality.spriteName = info.partnerInfo.qualityIcon;
                mSprRare.spriteName = GameUtils.GetQualityIconName(info.partnerInfo.quality);
                // Abs drops the sign, so a stored -5000 shows as 5,000.
                mLabPrice.text = System.Math.Abs(info.price).ToString("N0");

                if (info.partnerInfo.HasMallSkill)
                {
                    if (rareui == null)
                    {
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


            Utils.SetActive(mTrGet, !info.isGet);
            // The time text hides once the slot is expired or collected.
            Utils.SetActive(mLabLeftTime, !info.isOverTime && !info.isGet);

            // The last call on mTrGet decides its state, so the get marker shows exactly when
            // isGet is true.
            Utils.SetActive(mTrGet, info.isGet);
            Utils.SetActive(mTrOver, info.isOverTime);


            // leftTime is divided as seconds with integer division: below 3600 it shows minutes
            // (1500 gives 25m), otherwise whole hours rounded down (7300 gives 2h).
            if (info.leftTime / 60 < 60)
            {

                mLabLeftTime.text = LanguageManager.Instance.GetLanguage(351, (info.leftTime / 60).ToString() + "m");
            }
            else
            {
                mLabLeftTime.text = LanguageManager.Instance.GetLanguage(351, (info.leftTime / 3600).ToString() + "h");
            }
        }
        else
        {
            // An empty slot also drops any effect left from a previous binding.
            Utils.SetActive(mTrItem, false);
            Utils.SetActive(mTrEmpty, true);

            if (rareui != null)
            {
                rareui.ReverEffect();
                Utils.SetActive(rareui.transform, false);
            }
        }
    }


    /// <summary>
    /// Returns the particle to the pool without hiding the rare UI.
    /// </summary>
    public void Revert()
    {
        if (rareui != null)
        {
            rareui.ReverEffect();
        }
    }

    public void OnClickSellMallItem()
    {
        if (actionClickSellMallItem != null)
        {
            actionClickSellMallItem(nowSellInfo);
        }
    }

    public void OnClickIcon()
    {
        // Matches the empty-state checks, so the tips window opens only for a slot that shows a
        // partner.
        if (nowSellInfo == null || nowSellInfo.isEmpty || nowSellInfo.partnerInfo == null)
        {
            return;
        }

        UIManager.Instance.OpenWindowByParam<PartnerTipsWindow>(nowSellInfo.partnerInfo);
    }
}
