/*
 * Shows one gift purchase tier as a reusable scroll-list row: the bound GiftBuyInfo supplies the
 * cost and rewards, and the player's recharge spending drives a progress bar and the claim
 * button's state. OnChange refreshes the whole row whenever the row is rebound to new data. Reward
 * icons are created lazily and kept in finalItemUIList, so rows that are reused keep and recycle
 * their icons. Tapping an icon opens the matching equip, partner or item tips window, and the get
 * button sends a purchase request for the tier's Id.
 */
using UnityEngine;
using System;
using DraviLix;
using System.Collections.Generic;

public class AddBuyItemUI : BetterScrollObject
{
    public UILabel needDiamondLabel;
    public Transform getBtn;
    public BetterScrollView scroll;
    public UIGrid iconGrid;
    public UILabel tip;
    public UISprite costMoneySlider;
    public UISprite itemBg;
    public List<FinalItemUI> finalItemUIList;
    /// <summary>
    /// Captured once in OnInit so that a reused row can drop the special-award tint when it is
    /// rebound to a tier without one.
    /// </summary>
    Color oldBgColor;

    protected override void OnInit()
    {
        finalItemUIList = new List<FinalItemUI>();
        oldBgColor = itemBg.color;
        UIEventListener.Get(getBtn.gameObject).onClick = OnGetClick;
    }

    /// <summary>
    /// Null until the scroll view assigns Data; RefreshUI does nothing in that case.
    /// </summary>
    public GiftBuyInfo nowAddBuyItem
    {
        get
        {
            if (Data != null)
            {
                return (GiftBuyInfo)Data;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    void RefreshUI()
    {
        GiftBuyInfo info = nowAddBuyItem;
        if (info != null)
        {
            needDiamondLabel.text = info.CostMoney.ToString("N0");

            long bitValue = MyTeamInfo.Instance.recharge_award_bit;

            itemBg.color = info.hasSpecialAward?new Color(1,202/255.0f,144/255.0f) : oldBgColor;

            // Spending so far is compared with the tier cost. For example, 250 spent against a
            // cost of 1000 gives a tip of "250/1000" and a fill of 0.25.
            float nowCost = MyTeamInfo.Instance.recharge_buy_gold;
            tip.text = nowCost + "/" + info.CostMoney;
            // Fill is clamped so that overspending (1500 of 1000) shows a full bar and never a
            // value above 1.
            costMoneySlider.fillAmount = nowCost > info.CostMoney ? 1 : nowCost / info.CostMoney;
            // The unmet type-2 check comes first, so such a tier keeps showing its progress text
            // even if its bit is already set.
            if (info.Type == 2 && info.CostMoney > MyTeamInfo.Instance.recharge_buy_gold)
            {
                Utils.SetActive(getBtn, false);
                Utils.SetActive(tip, true);
            }
            else if (Utils.HasBitFlag(bitValue, info.Id))
            {
                Utils.SetActive(getBtn, false);
                Utils.SetActive(tip, true);
                tip.text = LanguageManager.Instance.GetLanguage(222);
            }
            else
            {
                Utils.SetActive(getBtn, true);
                Utils.SetActive(tip, false);
            }

            if (info.Award != null)
            {
                // Copied into a new list so that appending partner rewards leaves
                // info.Award.awardItemList unchanged.
                List<BagObjectInfo> items = new List<BagObjectInfo>(info.Award.awardItemList);
                for (int i = 0; i < info.Award.awardParterList.Count; i++)
                {
                    // Partner rewards are shown as plain items built from their itemId.
                    items.Add(ItemInfo.NewItemInfo(info.Award.awardParterList[i].itemId));
                }
                // Icons are pooled across refreshes: existing ones are reused by index and only
                // the shortfall is created. Surplus icons from a longer earlier list are hidden.
                int oldCount = finalItemUIList.Count;
                for (int i = 0; i < items.Count; i++)
                {
                    if (i < oldCount)
                    {
                        finalItemUIList[i].gameObject.SetActive(true);
                        // Only pet icons react to a tap on the icon itself; pets and mount cards
                        // both raise the click event.
                        bool isClickIcon = (items[i] as ItemInfo).subType == ItemSubType.pet;
                        bool isClickEvent = (items[i] as ItemInfo).subType == ItemSubType.pet || (items[i] as ItemInfo).subType == ItemSubType.mountscard;
                        finalItemUIList[i].SetItem(items[i], items[i].count,
                                    false, false, false, false,
                                    isClickIcon, isClickEvent);
                    }
                    else
                    {
                        GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI", 1 == 1);
                        Utils.SetTransParent(go, iconGrid.transform);
                        go.name = "MonthBuyAwardItemUI" + i;
                        FinalItemUI itemUI = go.GetComponent<FinalItemUI>();

                        // Points the icon's "bk" drag handler at this row's scroll view, so
                        // dragging on an icon still scrolls the list.
                        UIDragBetterScrollView dragUI = go.transform.FindChild("bk").GetComponent<UIDragBetterScrollView>();
                        dragUI.scrollView = scroll;

                        // Set only when the icon is created; reused icons keep this handler from
                        // their first creation.
                        itemUI.actionClickItemCount = OnClickIcon;
                        bool isClickIcon = (items[i] as ItemInfo).subType == ItemSubType.pet;
                        bool isClickEvent = (items[i] as ItemInfo).subType == ItemSubType.pet || (items[i] as ItemInfo).subType == ItemSubType.mountscard;
                        itemUI.SetItem(items[i], items[i].count,
                                        false, false, false, false,
                                        isClickIcon, isClickEvent);
                        finalItemUIList.Add(itemUI);
                    }
                }
                for (int i = items.Count; i < finalItemUIList.Count; i++)
                {
                    finalItemUIList[i].gameObject.SetActive(false);
                }
                // Called after icons are shown or hidden so the grid lays out only the active
                // ones.
                iconGrid.Reposition();
            }
        }
    }

    public void SetScrollDepth(int _depth)
    {

    }
    /// <summary>
    /// Equipment opens the equip tips window with no buttons. Other items are rebuilt from
    /// configID: pet items open partner tips for the partner in itemValue, and the rest open item
    /// tips in not-bag mode showing the tapped count. Each path sets an unlock time of -1 before
    /// opening its window.
    /// </summary>
    void OnClickIcon(BagObjectInfo _info, int count)
    {
        if (_info != null)
        {
            if (_info.itemType == DraviLix.ItemType.equip)
            {
                EquipInfo equipInfo = _info as EquipInfo;
                equipInfo.unlockTime = -1;
                List<object> openParams = new List<object>()
                {
                    equipInfo, EquipTipsOpenType.nobtn,null
                };
                UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(openParams, false);
            }
            else
            {
                ItemInfo itemInfo = ItemInfo.NewItemInfo(_info.configID);
                if (itemInfo.subType == ItemSubType.pet)
                {
                    PartnerInfo partnerInfo = PartnerInfo.NewConfigPartnerInfo(itemInfo.itemValue);
                    partnerInfo.unlockTime = -1;
                    List<object> openParams = new List<object>() { partnerInfo, true };
                    UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(openParams, false);
                }
                else
                {
                    itemInfo.count = count;
                    itemInfo.unLockTime = -1;
                    List<object> openParams = new List<object>() { itemInfo, ItemTipsOpenType.notbag, false };
                    UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(openParams, false);
                }
            }
        }
    }

    public void OnGetClick(GameObject go)
    {
        // Only sends the request. The row changes only after a later rebind refreshes it.
        BuyGoldManager.Instance.SendGiftBuy(nowAddBuyItem.Id);
    }
}
