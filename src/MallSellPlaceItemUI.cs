/*
 * Draws one booth slot on the mall sell page from a bound MallSellInfo. When the prefab has a lock
 * node, the slot index CurIndex is matched against the comma-separated booth levels in
 * GameParamData, and a slot above the team level shows a lock panel with its required level. An
 * unlocked slot shows either an empty panel or the item with name, count, price, a partner or
 * equipment level badge, and status widgets driven by isGet, isOverTime, isShow and the show and
 * left times. The partner rare effect is created once and reused, so each path that doesn't show
 * it reverts and hides it.
 */
using System;
using UnityEngine;

public class MallSellPlaceItemUI : BetterScrollObject
{
    public System.Action<MallSellInfo> actionClickSellMallItem;
    public System.Action<MallSellInfo> actionClickSellIcon;

    public Transform mTrItem;
    public UILabel mLabName;
    public UILabel mLabNum;
    public UILabel mLabPrice;
    public UISprite mSprIcon;

    public UILabel mLabLeftTime;
    public Transform mTrOvertime;
    public Transform mTrGet;

    public Transform mTrEmpty;

    public Transform mTrShow;
    public UILabel mLabShow;

    public Transform partner;
    public UISprite mSprQuality;
    public UISprite mSprRare;
    public UILabel mLabStrengthenLevel;
    public UILabel mLabLevel;

    // 解锁
    public Transform mTrLock;
    public UILabel mLabLock; // 开启等级

    private PetRareUI rareui;

    protected override void OnInit()
    {
    }

    public MallSellInfo nowMallSellInfo
    {
        get
        {
            if (Data != null)
                return (MallSellInfo)Data;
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
        // Lock handling applies only to prefabs that have a lock node; without one the slot is
        // always drawn from its data.
        if (mTrLock != null)
        {
            // Entry i of the list is the team level the slot at index i needs; with levels
            // 1,10,20, for example, the slot at CurIndex 2 opens at team level 20.
            var levels = Utils.GetIntListByComma(GameParamData.Instance.boothsLevel);

            // An index outside the list leaves every widget as it was and only hides the rare
            // effect; with three levels, CurIndex 3 fails because 3 + 1 > 3.
            if (CurIndex < 0 || CurIndex + 1 > levels.Count)
            {
                if (rareui != null)
                {
                    rareui.ReverEffect();
                    Utils.SetActive(rareui.transform, false);
                }

                return;
            }

            // A team below the slot's level sees only the lock panel, whose text is formatted with
            // the required level.
            if (MyTeamInfo.Instance.level < levels[CurIndex])
            {
                Utils.SetActive(mTrItem, false);
                Utils.SetActive(mTrEmpty, false);
                Utils.SetActive(mTrLock, true);

                mLabLock.text = LanguageManager.Instance.GetLanguage(4987, levels[CurIndex]);

                if (rareui != null)
                {
                    rareui.ReverEffect();
                    Utils.SetActive(rareui.transform, false);
                }

                return;
            }
        }

        var info = nowMallSellInfo;

        if (info != null)
        {
            // The lock panel is hidden for any bound slot that got past the level check.
            Utils.SetActive(mTrLock, false);

            if (info.isEmpty)
            {
                Utils.SetActive(mTrItem, false);
                Utils.SetActive(mTrEmpty, true);

                if (rareui != null)
                {
                    rareui.ReverEffect();
                    Utils.SetActive(rareui.transform, false);
                }
            }
            else
            {
                Utils.SetActive(mTrItem, true);
                Utils.SetActive(mTrEmpty, false);

                if (info.sellItemInfo != null)
                {
                    // Partner names are coloured by quality; other items show the plain name.
                    if (info.sellItemInfo.itemType == DraviLix.ItemType.partner)
                        mLabName.text = GameUtils.GetColorFormatStringByQuality(info.sellItemInfo.name, info.sellItemInfo.quality);
                    else
                        mLabName.text = info.sellItemInfo.name;

                    // The count label appears only for stacks above one, though its text is set
                    // either way.
                    Utils.SetActive(mLabNum,info.sellItemInfo.count > 1);
                    mLabNum.text = info.sellItemInfo.count.ToString();
                    GameUtils.SetBagItemIcon(mSprIcon, info.sellItemInfo);
                    // The frame sprite is hidden for partners because their frame comes from
                    // mSprQuality in the partner branch; its name is still set from the sell
                    // entry's quality.
                    Utils.SetActive(mSprRare, !(info.sellItemInfo.itemType == DraviLix.ItemType.partner)); // 伙伴的qualityIcon在下面的代码中设置
                    mSprRare.spriteName = GameUtils.GetQualityIconName(info.quality);//黑色镶边

                    // N0 adds group separators and drops decimals, so 1234567 shows as 1,234,567
                    // under a comma-grouping culture.
                    mLabPrice.text = info.price.ToString("N0");

                    Utils.SetActive(partner, info.sellItemInfo.itemType == DraviLix.ItemType.partner);

                    if (info.sellItemInfo.itemType == DraviLix.ItemType.partner)
                    {
                        Utils.SetActive(mLabLevel, true);
                        Utils.SetActive(mLabStrengthenLevel, false);
                        // A partner entry is cast to BagPartnerInfo; its PartnerInfo supplies the
                        // quality frame, the town level and that level's colour.
                        PartnerInfo partnerInfo = ((BagPartnerInfo)info.sellItemInfo).partnerInfo;
                        mSprQuality.spriteName = partnerInfo.qualityIcon;
                        mLabLevel.text = partnerInfo.showTownLevel.ToString();
                        mLabLevel.color = GameUtils.GetQualityColor(partnerInfo.townLevelQulityCount);

                        if (partnerInfo.HasMallSkill)
                        {
                            if (rareui == null)
                            {
                                rareui = GameUtils.GetPetRareUI(mSprIcon.transform);
                            }

                            // Sized to the frame sprite and drawn one depth above the icon so the
                            // effect overlays it.
                            rareui.Refresh(mSprRare.width, mSprRare.height, mSprIcon.depth + 1);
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
                    else if (info.sellItemInfo.itemType == DraviLix.ItemType.equip)
                    {
                        Utils.SetActive(mLabLevel, false);
                        Utils.SetActive(mLabStrengthenLevel, true);
                        // An equip entry is cast to EquipInfo; the "+" strengthen label is then
                        // shown only when strengthenLevel is above zero, overriding the activation
                        // just above.
                        EquipInfo equipInfo = (EquipInfo)info.sellItemInfo;
                        mLabStrengthenLevel.text = "+" + equipInfo.strengthenLevelStr;
                        Utils.SetActive(mLabStrengthenLevel, equipInfo.strengthenLevel > 0);
                        if (rareui != null)
                        {
                            rareui.ReverEffect();
                            Utils.SetActive(rareui.transform, false);
                        }
                    }
                    else
                    {
                        Utils.SetActive(mLabLevel, false);
                        Utils.SetActive(mLabStrengthenLevel, false);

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



                // isGet takes priority: only the get marker shows, and the overtime, show and
                // left-time widgets are hidden.
                if (info.isGet)
                {
                    Utils.SetActive(mTrGet, true);
                    Utils.SetActive(mTrOvertime, false);
                    Utils.SetActive(mTrShow, false);
                    Utils.SetActive(mLabLeftTime, false);
                }
                else
                {
                    Utils.SetActive(mTrGet, false);

                    if (info.isOverTime)
                    {
                        Utils.SetActive(mTrOvertime, true);
                    }
                    else
                    {
                        Utils.SetActive(mTrOvertime, false);
                    }

                    Utils.SetActive(mTrShow, info.isShow);


                    // showTime is treated as seconds: below 3600 it is shown divided by 60 with an
                    // "m" suffix, otherwise divided by 3600 with "h"; for example 1800 gives 30m
                    // and 7200 gives 2h.
                    if (info.showTime / 60 < 60)
                    {
                        mLabShow.text = LanguageManager.Instance.GetLanguage(2291, (info.showTime / 60).ToString() + "m");
                    }
                    else
                    {
                        mLabShow.text = LanguageManager.Instance.GetLanguage(2291, (info.showTime / 3600).ToString() + "h");
                    }

                    // The left time hides while the entry is shown, expired or its count is zero
                    // or below; otherwise leftTime is formatted with the same minute and hour rule
                    // as showTime.
                    if (info.isGet || info.isShow || info.isOverTime || (info.sellItemInfo != null && info.sellItemInfo.count <= 0))
                    {
                        Utils.SetActive(mLabLeftTime, false);
                    }
                    else
                    {
                        Utils.SetActive(mLabLeftTime, true);

                        if (info.leftTime / 60 < 60)
                        {
                            mLabLeftTime.text = LanguageManager.Instance.GetLanguage(351, (info.leftTime / 60).ToString() + "m");
                        }
                        else
                        {
                            mLabLeftTime.text = LanguageManager.Instance.GetLanguage(351, (info.leftTime / 3600).ToString() + "h");
                        }
                    }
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
    /// Unlike the other reset paths, this reverts the effect but leaves its object active.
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
        {
            // Same index and team-level checks as RefreshUI, so clicks on out-of-range or locked
            // slots are dropped.
            if (mTrLock != null)
            {
                var levels = Utils.GetIntListByComma(GameParamData.Instance.boothsLevel);

                if (CurIndex < 0 || CurIndex + 1 > levels.Count)
                {
                    return;
                }

                if (MyTeamInfo.Instance.level < levels[CurIndex])
                {
                    return;
                }
            }
           
        }

        if (actionClickSellMallItem != null)
        {
            // Passes nowMallSellInfo, which is null while no data is bound.
            actionClickSellMallItem(nowMallSellInfo);
        }
    }

    public void OnClickIcon()
    {
        // Icon clicks skip the lock check and are forwarded even for locked slots.
        if (actionClickSellIcon != null)
        {
            actionClickSellIcon(nowMallSellInfo);
        }
    }


    


}
