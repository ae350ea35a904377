/*
 * Renders one owned partner as a head cell in the sell window's list: name, level colored by
 * quality count, icon, quality text, and markers for time-limited or non-sellable pets. The owner
 * sets actionSelect to compare against its current choice and actionClickPartner to change it.
 * After each choice it calls RefreshSelect on every cell. A PetRareUI effect is attached lazily
 * for partners with a mall skill and reverted otherwise, and Rever releases it when the owner
 * unregisters.
 */
using UnityEngine;
using System;
using DraviLix;

public class PetShopSellHeadUI : BetterScrollObject
{
    public Action<PartnerInfo> actionClickPartner;
    public Func<PartnerInfo, bool> actionSelect;


    public Transform mTrPartner;
    public UISprite mSprIcon;
    public UILabel mLabName;
    public UILabel mLabLevel;
    public Transform mTrSelect;

    public UISprite mSprIconRare;
    public UILabel mLabQuality;
    public Transform mTrTimeLock;
    public Transform mTrLock;


    PetRareUI rareui;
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
        RefreshUI();
    }

    public void RefreshUI()
    {
        PartnerInfo info = nowPartnerInfo;
        if (info != null)
        {
            // Name, time lock and lock markers may be unassigned in the prefab; the other widgets
            // are used without null checks.
            if (mLabName != null)
            {
                mLabName.text = info.name;
            }
            mLabLevel.text = GameUtils.GetLevelString(info.level);
            mLabLevel.color = GameUtils.GetQualityColor(info.QulityCount);
            mSprIcon.spriteName = info.icon;

            if (mTrTimeLock != null)
            {
                // A timeSell lock shows only the time marker and notSell only the lock marker; any
                // other lock type hides both.
                Utils.SetActive(mTrTimeLock, info.LockType() == ItemLockType.timeSell);
            }

            if (mTrLock != null)
            {
                Utils.SetActive(mTrLock, info.LockType() == ItemLockType.notSell);
            }

            mLabQuality.text = info.qualitylevel;
            // The static rare sprite stays hidden; below it serves only as the size source for the
            // effect.
            Utils.SetActive(mSprIconRare, false);
            if (info.HasMallSkill)
            {

                if (rareui == null)
                {
                    rareui =GameUtils.GetPetRareUI(mSprIcon.transform);
                }

                // Scale comes from the rare sprite's size, e.g. 120x120 gives 1.2x1.2, while depth
                // comes from the icon.
                rareui.Refresh(mSprIconRare.width, mSprIconRare.height, mSprIcon.depth + 1);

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
        // Runs on both paths, so an empty cell always ends unselected.
        RefreshSelect();
    }

    /// <summary>
    /// Unlike the Revert methods of the other cells, this also hides the effect.
    /// </summary>
    public void Rever()
    {
        if (rareui != null)
        {
            rareui.ReverEffect();
            Utils.SetActive(rareui.transform, false);
        }
    }

    public void RefreshSelect()
    {
        PartnerInfo info = nowPartnerInfo;

        if (info != null)
        {
            // A missing callback counts as not selected.
            if (actionSelect != null && actionSelect(info))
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


    public void OnClickPartner()
    {
        // Clicks on empty cells are ignored.
        if (actionClickPartner != null && nowPartnerInfo != null)
        {
            actionClickPartner(nowPartnerInfo);
        }
    }
}
