/*
 * A mall listing cell. RefreshUI reads the MallItemInfo held in Data and fills the name, count,
 * icon, price, watch star and type-specific extras. Partners get a quality icon, a level and an
 * optional rare effect, and equipment gets its strengthen level. The cell also shows timers for
 * remaining sale time, pre-sale show time and expiry. The click handlers pass the listing to the
 * buy, view or icon callbacks set by the owner.
 */
using System;
using DraviLix;
using System.Security.Cryptography;
using UnityEngine;

public class MallItemUI : BetterScrollObject
{
    public Action<MallItemInfo> actionClickBuyMallItem;
    public Action<MallItemInfo> actionClickViewMallItem;

    public Action<UISprite, MallItemInfo> actionClickIcon;

    public UILabel mLabName;
    public UILabel mLabNum;
    public UILabel mLabPrice;
    public UISprite mSprIcon;
    public UIButton mBtnView;
    public UISprite mSprView;
    public UISprite mSprRareFlag;

    public Transform mTrTime;
    public Transform mTrLeftTime;
    public UILabel mLabLeftTime;
    public Transform mTrShowTime;
    public UILabel mLabShowTime;
    public Transform mTrOverTime;

    public Transform mTrPartner;
    public UISprite mSprQuality;
    public UILabel mLabStrengthen;
    public UILabel mLabLevel;

    PetRareUI rareui = null;
    protected override void OnInit()
    {
    }

    public MallItemInfo nowInfo
    {
        get
        {
            if (Data == null)
                return null;
            return (MallItemInfo)Data;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        MallItemInfo info = nowInfo;
        if (info != null)
        {
            if (info.sellItemInfo != null)
            {
                if (info.sellItemInfo.itemType == ItemType.partner)
                {
                    // Only partner names are coloured by quality. The other types show the plain
                    // name.
                    mLabName.text = GameUtils.GetColorFormatStringByQuality(info.sellItemInfo.name, info.sellItemInfo.quality);
                }
                else
                {
                    mLabName.text = info.sellItemInfo.name;
                }
                if (info.sellItemInfo.count > 1)
                {
                    Utils.SetActive(mLabNum, true);
                    mLabNum.text = info.sellItemInfo.count.ToString();
                }
                else
                {
                    Utils.SetActive(mLabNum, false);
                }
                GameUtils.SetBagItemIcon(mSprIcon, info.sellItemInfo);

                // Partners hide the quality flag and show their own quality icon and rare effect
                // inside mTrPartner instead.
                Utils.SetActive(mSprRareFlag, info.sellItemInfo.itemType != ItemType.partner);
                mSprRareFlag.spriteName = GameUtils.GetQualityIconName(info.quality);

                mLabPrice.text = info.price.ToString("N0");
                mSprView.spriteName = info.isViewItem ? "star_icon_1" : "star_icon_2";
                
                Utils.SetActive(mTrPartner, info.sellItemInfo.itemType == ItemType.partner);
                if (info.sellItemInfo.itemType == ItemType.partner)
                {
                    Utils.SetActive(mLabLevel, true);
                    Utils.SetActive(mLabStrengthen, false);

                    // This assumes every partner-type sold item is a BagPartnerInfo with a
                    // partnerInfo, because both are dereferenced without a check.
                    PartnerInfo partnerinfo = (info.sellItemInfo as BagPartnerInfo).partnerInfo;
                    mSprQuality.spriteName = partnerinfo.qualityIcon;
                    mLabLevel.text = partnerinfo.showTownLevel.ToString();
                    mLabLevel.color = GameUtils.GetQualityColor(partnerinfo.townLevelQulityCount);
                    
                    //播放元神
                    if (partnerinfo.HasMallSkill)
                    {
                        // The effect is created once under the icon and reused. It is sized to the
                        // quality flag and drawn one depth above the icon.
                        if (rareui == null)
                            rareui = GameUtils.GetPetRareUI(mSprIcon.transform);
                        rareui.Refresh(mSprRareFlag.width, mSprRareFlag.height, mSprIcon.depth + 1);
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
                    if (info.sellItemInfo.itemType == ItemType.equip)
                    {
                        Utils.SetActive(mLabLevel, false);

                        var equipInfo = (EquipInfo)info.sellItemInfo;
                        // The strengthen label shows only above +0, although its text is set in
                        // every case.
                        Utils.SetActive(mLabStrengthen, equipInfo.strengthenLevel > 0);
                        mLabStrengthen.text = "+" + equipInfo.strengthenLevel;

                        if (rareui != null)
                        {
                            rareui.ReverEffect();
                            Utils.SetActive(rareui.transform, false);
                        }
                    }
                    else
                    {
                        Utils.SetActive(mLabLevel, false);
                        Utils.SetActive(mLabStrengthen, false);
                        if (rareui != null)
                        {
                            rareui.ReverEffect();
                            Utils.SetActive(rareui.transform, false);
                        }
                    }
                }
                // The remaining-time label shows only when sale time is left and the listing is no
                // longer in show time (showTime below 0).
                Utils.SetActive(mTrLeftTime, info.showEndTime > 0 && info.showTime<0);
                // Values under an hour show whole minutes, and the rest show whole hours. For
                // example, 1800 gives "30m" and 5400 gives 5400/60 = 90, so it shows 5400/3600 =
                // "1h".
                if (info.showEndTime / 60 < 60)
                {
                    mLabLeftTime.text = LanguageManager.Instance.GetLanguage(351, (info.showEndTime / 60) + "m");
                }
                else
                {
                    mLabLeftTime.text = LanguageManager.Instance.GetLanguage(351, (info.showEndTime / 3600) + "h");
                }

                // The expired marker depends only on showEndTime, so it can appear alongside the
                // show-time marker.
                Utils.SetActive(mTrOverTime, info.showEndTime <= 0);
                
                // A showTime of exactly 0 still shows the marker, reading "0m".
                Utils.SetActive(mTrShowTime, info.showTime >= 0);
                if (info.showTime / 60 < 60)
                {
                    mLabShowTime.text = LanguageManager.Instance.GetLanguage(2291, (info.showTime / 60) + "m");
                }
                else
                {
                    mLabShowTime.text = LanguageManager.Instance.GetLanguage(2291, (info.showTime / 3600) + "h");
                }
            }
            else
            {
                // Hiding the effect whenever data is missing keeps the cell from showing the rare
                // effect of the entry it displayed before.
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
    /// Stops the rare effect without hiding it. The owner can call this when the list is torn down.
    /// </summary>
    public void Revert()
    {
        if (rareui != null)
        {
            rareui.ReverEffect();
        }
    }
    public void OnClickItem()
    {
        if (actionClickBuyMallItem != null)
        {
            actionClickBuyMallItem(nowInfo);
        }
    }

    public void OnClickView()
    {
        if (actionClickViewMallItem != null)
        {
            actionClickViewMallItem(nowInfo);
        }
    }

    public void OnClickIcon()
    {
        // The icon callback receives the icon sprite as well as the listing and is skipped for
        // empty cells. The other two callbacks may receive null.
        if (actionClickIcon != null && Data != null)
        {
            actionClickIcon(mSprIcon, nowInfo);
        }
    }
}
