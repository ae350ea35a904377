/*
 * Draws one partner cell in the mall sell picker from a bound PartnerInfo: name, quality-coloured
 * town level, icon, quality frame, a time-lock marker and a rare effect for partners with a mall
 * skill. The owner supplies nowOpType for the list mode, actionSelect to decide the selected
 * marker, and actionClickPartner to receive clicks that pass the lock and growth checks. The rare
 * effect object is created on first need and reused, so it is reverted and hidden whenever the
 * cell shows a partner without a mall skill or shows none.
 */
using System;
using UnityEngine;

public class MallSellPartnerUI : BetterScrollObject
{
    public System.Action<PartnerInfo> actionClickPartner;
    public System.Func<PartnerInfo, bool> actionSelect;

    /// <summary>
    /// Invoked on every refresh; in sell mode, icons of locked or non-growth partners are dimmed.
    /// </summary>
    public GetCurMallSellOpType nowOpType;

    public Transform mTrPartner;
    public UISprite mSprIcon;
    public UILabel mLabName;
    public UILabel mLabLevel;//等级（伙伴等级或者装备强化）
    public Transform mTrSelect;
    public UISprite mSprIconRare;
    public UISprite mSprQuality;
    public Transform mTrTimeLock;

    private PetRareUI rareui;

    protected override void OnInit()
    {

    }

    public PartnerInfo nowPartnerInfo
    {
        get
        {
            if (Data != null)
                return (PartnerInfo)Data;
            else
                return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        var info = nowPartnerInfo;

        if (info != null)
        {
            // The name label may be left unassigned in the prefab; the other widgets used below
            // have no null checks and must be set.
            if(mLabName != null)
            {
                mLabName.text = info.name;
            }

            mLabLevel.text = info.showTownLevel.ToString();
            mLabLevel.color = GameUtils.GetQualityColor(info.townLevelQulityCount);

            mSprIcon.spriteName = info.icon;

            Utils.SetActive(mTrTimeLock, info.LockType() == DraviLix.ItemLockType.timeSell);

            // In sell mode a partner that is time-locked for sale or has isSellGrowth false gets
            // the lock tint, the same two cases OnClickPartner refuses; other modes show the icon
            // in plain white.
            if(nowOpType() == MallSellOpenType.sell)
            {
                mSprIcon.color = info.LockType() == DraviLix.ItemLockType.timeSell || info.isSellGrowth == false ? GameUtils.timeLockColor : new Color(255, 255, 255, 255);
            }
            else
            {
                mSprIcon.color = Color.white;
            }

            mSprQuality.spriteName = info.qualityIcon;

            Utils.SetActive(mSprIconRare, false);


            if (info.HasMallSkill)
            {
                if (rareui == null)
                {
                    rareui = GameUtils.GetPetRareUI(mSprIcon.transform);
                }

                // The effect is sized to the rare sprite's bounds and drawn one depth above the
                // icon so it sits over it.
                rareui.Refresh(mSprIconRare.width, mSprIconRare.height,mSprIcon.depth + 1);
                Utils.SetActive(rareui.transform, true);
            }
            else
            {
                if(rareui!=null)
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

        // The selected marker is redrawn on every refresh, including when no partner is bound, so
        // it never keeps the state of earlier data.
        RefreshSelect();
    }



    public void Revert()
    {
        if (rareui != null)
        {
            rareui.ReverEffect();
            Utils.SetActive(rareui.transform, false);
        }
    }


    public void RefreshSelect()
    {
        var info = nowPartnerInfo;

        if (info != null)
        {
            // Without an actionSelect callback the marker stays hidden.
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
        if (nowPartnerInfo == null)
            return;

        // The time lock is checked before growth, and each of the two cases shows its own notice
        // and stops the click from reaching actionClickPartner.
        if (nowPartnerInfo.LockType() == DraviLix.ItemLockType.timeSell)
        {
            GameNotice.ShowNotice(466);
            return;
        }

        if(nowPartnerInfo.isSellGrowth == false)
        {
            GameNotice.ShowNotice(569);
            return;
        }

        if (actionClickPartner != null && nowPartnerInfo != null)
            actionClickPartner(nowPartnerInfo);
    }

}
