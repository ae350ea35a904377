/*
 * Renders one recharge offer in a scroll list, either as a single-purchase gift or as a monthly
 * card, switching which groups of children are visible. The gift form shows name, price, purchase
 * count, discount and reward items; the card form shows remaining days, price and claim or go-buy
 * buttons. Data comes from the list's Data through OnChange, or from a value set on
 * SingleRechargeEventInfoData by a host that then calls Refresh. Reward icons are FinalItemUI
 * prefab instances kept and reused across refreshes, with extras hidden rather than destroyed.
 * Icon clicks open tips windows, and buy buttons go to the payment SDK or the recharge page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单笔充值活动礼包
/// </summary>
public class SingleRechargeItemUI : BetterScrollObject
{
    public UISprite addBg;
    public UILabel giftName;
    public UILabel des;
    public UILabel count;
    public UIGrid diamondGrid;//钻
    public UIGrid awardItemGrid;//道具
    public UILabel price;//现价（money）
    public Transform getBuyBtn;

    public Transform buyItem;

    public Transform monthCardItem;
    public Transform getBuyMonthCardBtn;
    public Transform getBuyMonthCardBtnBk;
    public Transform getMonthCardBtn;
    public UILabel monthCardName; 
    public UILabel monthCardDes;
    public UILabel monthCardCount;
    public UILabel monthCardLastCount;
    public UILabel monthCardPrice;
    public UIGrid monthCardDiamondGrid;

    public Transform itemBg;
    public UITexture cardBg;

    /// <summary>
    /// Reused icon for the gift's first diamond reward. The two lists hold the gift's item icons
    /// and the card's daily reward icons.
    /// </summary>
    private FinalItemUI DiaFinalItemUI;
    private List<FinalItemUI> finalItemUIList = new List<FinalItemUI>();
    private List<FinalItemUI> monthCardFinalItemUIList = new List<FinalItemUI>();

    private SingleRechargeEventInfo singleRechargeEventInfo;
    private ParticleCtrl mParticleEffect;
    private UIEffect mUIEffect;
    public GameObject mGoEffect;
    private StraightAround mAroundEffect;

    protected override void OnInit()
    {
       
    }

    /// <summary>
    /// The list's Data wins whenever it is set; the stored field is read only when Data is null.
    /// </summary>
    public SingleRechargeEventInfo SingleRechargeEventInfoData
    {
        get
        {
            if (Data != null)
            {
                return (SingleRechargeEventInfo)Data;
            }          
            return singleRechargeEventInfo;
        }
        set { singleRechargeEventInfo = value; }
    }

    protected override void OnChange()
    {
        Refresh();
    }

    /// <summary>
    /// Gives any pooled particle back when the item is destroyed.
    /// </summary>
    void OnDestroy()
    {
        ReverEffect();
    }

    public void Refresh()
    {
        SingleRechargeEventInfo singleInfo = SingleRechargeEventInfoData;
        if (singleInfo == null)
        {
            return;
        }
        if (singleInfo.isMonthCard)//是月度基金
        {
            /*月度剩余天数*/
            DateTime monthDataTime = BuyGoldManager.Instance.GetMonthCardLastTime(singleInfo.Id);
            monthCardName.text = singleInfo.Name;//月度资金
            // Once bought, the text gets the whole days between the expiry and server time
            // (TimeSpan.Days truncates, so 10.5 days shows 10) plus the expiry year, month and
            // day. Unbought cards show the plain description.
            monthCardDes.text = BuyGoldManager.Instance.isBuyMonthCard(singleInfo.Id) ? LanguageManager.Instance.GetLanguage(singleInfo.mooncarddes_buy, (monthDataTime - GameTime.ServerDataTime).Days, monthDataTime.Year, monthDataTime.Month, monthDataTime.Day) : LanguageManager.Instance.GetLanguage(singleInfo.mooncarddes);
            monthCardLastCount.text = LanguageManager.Instance.GetLanguage(815);//月度基金剩余天数：
            monthCardPrice.text = LanguageManager.Instance.GetLanguage(812, BuyGoldManager.Instance.GetSingleRechargeProductPrice(singleInfo));
            //立即领取BUTTON
            getMonthCardBtn.SetActive(BuyGoldManager.Instance.HasGetMonthCard(singleInfo.Id));//送完隐藏
            //月度充值前去购买button
            getBuyMonthCardBtn.SetActive(!BuyGoldManager.Instance.isBuyMonthCard(singleInfo.Id));
            //月度基金剩余天数：
            monthCardCount.SetActive(BuyGoldManager.Instance.isBuyMonthCard(singleInfo.Id));
            // The card form hides the gift's purchase block, item background and diamond grid, and
            // shows its own card texture and reward grid.
            cardBg.LoadTexture(singleInfo.cardbg);
            //月度充值
            buyItem.SetActive(false);
            //月度
            monthCardItem.SetActive(true);
            itemBg.SetActive(false);
            cardBg.SetActive(true);
            diamondGrid.gameObject.SetActive(false);
            monthCardDiamondGrid.gameObject.SetActive(true);
            //显示月度效果
            ViewMonthCardEffect(BuyGoldManager.Instance.HasGetMonthCard(singleInfo.Id));
        }
        else//单笔
        {
            diamondGrid.gameObject.SetActive(true);
            if (monthCardDiamondGrid != null)
            {
                monthCardDiamondGrid.gameObject.SetActive(false);
            }
            //月度
            cardBg.SetActive(false);
            itemBg.SetActive(true);
            //月度充值
            buyItem.SetActive(true);
            //月度
            monthCardItem.SetActive(false);
            giftName.text = singleInfo.Name;
            price.text = BuyGoldManager.Instance.GetSingleRechargeProductPrice(singleInfo);
            int languageIndex = 0;
            // Event types 3 and 4 pick their own language entries for the count line; every other
            // type uses 816.
            if (singleInfo.EventType == 3)
            {
                languageIndex = 817;
            }
            else if (singleInfo.EventType == 4)
            {
                languageIndex = 818;
            }
            else
            {
                languageIndex = 816;
            }
            // Formats the count as bought/limit, for example 1/3.
            count.text = LanguageManager.Instance.GetLanguage(languageIndex, BuyGoldManager.Instance.GetBuySingleItemCount(singleInfo.Id) + "/" + singleInfo.RechargeTimes);
            // The buy button hides once IsBuyOver reports the limit reached.
            getBuyBtn.SetActive(!BuyGoldManager.Instance.IsBuyOver(singleInfo.Id));
            des.text = LanguageManager.Instance.GetLanguage(809) + singleInfo.DiscountRate;

            AwardInfo info = singleInfo.AwardItem;
            if (info != null)
            {
                // The copy keeps the award's own list unchanged while partner rewards are added as
                // ItemInfo entries with count 0.
                List<BagObjectInfo> bagObjectInfoList = new List<BagObjectInfo>(info.awardItemList);
                // Partner rewards are appended into a copy of the award's item list.
                for (int k = 0; k < info.awardParterList.Count; k++)
                {
                    bagObjectInfoList.Add(ItemInfo.NewItemInfo(info.awardParterList[k].itemId, 0));
                }

                int finalItemUIListCount = finalItemUIList.Count;
                // Icons are matched by index: existing ones are re-shown and refilled, and missing
                // ones are created.
                for (int i = 0; i < bagObjectInfoList.Count; i++)
                {
                    if (i < finalItemUIListCount)
                    {
                        finalItemUIList[i].gameObject.SetActive(true);
                        finalItemUIList[i].SetItem(bagObjectInfoList[i], bagObjectInfoList[i].count, false, false, false, false, false);
                    }
                    else
                    {
                        // A new icon is parented to the award grid and named by its index, and its
                        // click handler is wired once here.
                        GameObject uiObject = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
                        Utils.SetTransParent(uiObject, awardItemGrid.transform);
                        uiObject.name = "AwardListItemUI" + i;
                        FinalItemUI finalItemUI = uiObject.GetComponent<FinalItemUI>();
                        finalItemUI.actionClickItemCount = OnClickIcon;
                        finalItemUI.SetItem(bagObjectInfoList[i], bagObjectInfoList[i].count, false, false, false);
                        finalItemUIList.Add(finalItemUI);
                    }
                }

                // Hides icons left over from a longer earlier list; 5 icons before and 3 items now
                // hides indices 3 and 4.
                for (int i = bagObjectInfoList.Count; i < finalItemUIList.Count; i++)
                {
                    finalItemUIList[i].gameObject.SetActive(false);
                }

                awardItemGrid.gameObject.SetActive(true);
                // Lays out the grid again after its children changed.
                awardItemGrid.Reposition();
                addBg.SetActive(true);
 
            }
            else
            {
                awardItemGrid.gameObject.SetActive(false);
                addBg.SetActive(false);
            }
        }

        // Runs for both forms: the card uses its daily award, the gift uses its diamond item.
        AwardInfo awardDiamondInfo = null;
        if (singleInfo.isMonthCard)
        {
            awardDiamondInfo = singleInfo.MonthCardDayAward;
        }
        else
        {
            awardDiamondInfo = singleInfo.DiamondItem;
        }
        // Hidden first; it is shown again only when the gift path reuses it below.
        if (DiaFinalItemUI != null)
        {
            DiaFinalItemUI.gameObject.SetActive(false);
        }
        if (awardDiamondInfo != null)
        {
            if (awardDiamondInfo.awardItemList.Count > 0)
            {
                //*月度*//
                int itemCount = singleInfo.isMonthCard ? awardDiamondInfo.awardItemList.Count : 1;
                for (int i = 0; i < itemCount; i++)
                {
                    BagObjectInfo bagObjectInfo = awardDiamondInfo.awardItemList[i];
                    FinalItemUI diaFinalItemUI;
                    //*月度*//
                    if (singleInfo.isMonthCard)
                    {
                        // Null when the list is still shorter than i, which makes the code below
                        // create a new icon.
                        diaFinalItemUI = (monthCardFinalItemUIList.Count > i ? monthCardFinalItemUIList[i] : null);
                    }
                    else
                    {
                        diaFinalItemUI = DiaFinalItemUI;
                    }
                    if (diaFinalItemUI == null)
                    {
                        GameObject uiObject = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
                        // The new icon goes into the card grid or the gift diamond grid, depending
                        // on the form.
                        Utils.SetTransParent(uiObject, singleInfo.isMonthCard ? monthCardDiamondGrid.transform : diamondGrid.transform);
                        uiObject.name = "DimondAwardItemUI";
                        FinalItemUI finalItemUI = uiObject.GetComponent<FinalItemUI>();
                        finalItemUI.actionClickItemCount = OnClickIcon;
                        finalItemUI.SetItem(bagObjectInfo, bagObjectInfo.count, false, false, false);
                        //*月度*//
                        if (singleInfo.isMonthCard)
                        {
                            monthCardFinalItemUIList.Add(finalItemUI);
                        }
                        else
                        {
                            DiaFinalItemUI = finalItemUI;
                        }
                        
                    }
                    else
                    {
                        diaFinalItemUI.gameObject.SetActive(true);
                        diaFinalItemUI.SetItem(bagObjectInfo, bagObjectInfo.count, false, false, false);
                    }
                }
                // Runs for both forms and hides card icons past itemCount, so in gift form every
                // card icon from index 1 on is hidden.
                for (int i = itemCount; i < monthCardFinalItemUIList.Count; i++)
                {
                    monthCardFinalItemUIList[i].gameObject.SetActive(false);
                }
                if (getBuyMonthCardBtn != null)
                {
                    // Places the button 60 units right of the card grid plus one cell per icon. A
                    // grid at x 0 with 100-wide cells and 2 icons gives 260.
                    getBuyMonthCardBtn.SetLocalPositionX(monthCardDiamondGrid.transform.GetLocalPositionX() + 60 + itemCount * monthCardDiamondGrid.cellWidth);
                }
                if (getMonthCardBtn != null)
                {
                    getMonthCardBtn.SetLocalPositionX(monthCardDiamondGrid.transform.GetLocalPositionX() + 60 + itemCount * monthCardDiamondGrid.cellWidth);
                }
                diamondGrid.Reposition();
                if (monthCardDiamondGrid != null)
                {
                    monthCardDiamondGrid.Reposition();
                }
            }
        }
        else
        {
            // With no diamond reward, the add background is hidden even if the gift branch above
            // showed it.
            addBg.SetActive(false);
        }
    }

    /// <summary>
    /// Called with HasGetMonthCard: when there is something to claim, the effect circles the go-buy
    /// button background; otherwise the particle goes back to the pool.
    /// </summary>
    private void ViewMonthCardEffect(bool isShowEffect)
    {
        if (isShowEffect)
        {
            if (mUIEffect == null)
            {
                mUIEffect = GameUtils.GetUIEffect(mGoEffect);
                // The effect components are created on first use and reused after that.
                mAroundEffect = Utils.GetOrAddComponent<StraightAround>(mGoEffect);
            }
            mAroundEffect.SetTarget(getBuyMonthCardBtnBk);
            mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 509);
        }
        else
        {
            ReverEffect();
        }

        // Switched on after showing, whenever a particle is held.
        if (mParticleEffect != null)
        {
            mParticleEffect.TurnOn = true;
        }
    }

    /// <summary>
    /// Returns the particle under the same id it was shown with, clears its material and nulls the
    /// field, so repeated calls do nothing.
    /// </summary>
    public void ReverEffect()
    {
        if (mParticleEffect != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(509, mParticleEffect);
            if (mUIEffect != null)
            {
                mUIEffect.ClearMat(mParticleEffect.gameObject);
            }
            mParticleEffect = null;
        }
    }

    //单笔充值购买
    public void OnClickBuyGift()
    {
        // Passes the offer's AndroidProduct id to the platform payment call; nothing happens when
        // there is no data.
        if (SingleRechargeEventInfoData != null)
        {
            string product = string.Empty;
            product = SingleRechargeEventInfoData.AndroidProduct;
            PlatformAPI.Instance.doSdkPay(product);
        }
    }

    /*月度资金*/
    public void OnClickGOBuyMonthCard()
    {
        // Opens the auction house window on its recharge page with the buy tab selected.
        UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<System.Object>(){AuctionHousePage.recharge, BuyPage.buy});
    }

    public void OnClickGetMonthCard()
    {
        // Sends the claim request for this card's id.
        BuyGoldManager.Instance.SendUseMonthCard(SingleRechargeEventInfoData.Id);
    }

    private void OnClickIcon(BagObjectInfo _info, int count)
    {
        if (_info != null)
        {
            // Equipment is cast to EquipInfo and shown in the tips window without buttons, with
            // unlockTime set to -1.
            if (_info.itemType == DraviLix.ItemType.equip)
            {
                EquipInfo equipInfo = (EquipInfo)_info;
                equipInfo.unlockTime = -1;
                UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<System.Object>() { equipInfo, EquipTipsOpenType.nobtn, null });
            }
            else
            {
                // Any other item is rebuilt from its config id. Pet items open partner tips built
                // from itemValue; the rest open item tips outside the bag, with the clicked count
                // copied in.
                ItemInfo info = ItemInfo.NewItemInfo(_info.configID);
                if (info.subType == DraviLix.ItemSubType.pet)
                {
                    PartnerInfo pinfo = PartnerInfo.NewConfigPartnerInfo(info.itemValue);
                    pinfo.unlockTime = -1;
                    UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<System.Object>() { pinfo, true });
                }
                else
                {
                    info.count = count;
                    info.unLockTime = -1;
                    UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<System.Object>() { info, ItemTipsOpenType.notbag, false });
                }
            }
        }
    }
}
