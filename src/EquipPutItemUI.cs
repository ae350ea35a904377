/*
 * One slot in a scrolling bag grid. It shows the BagObjectInfo bound as Data, or an empty, grey or
 * locked cell when there is none. RefreshUI runs on every data change and reads the current sell
 * mode through nowSellOp, so that delegate must be set before the slot is used. Clicking a filled
 * slot passes its object to actionClickChosseItem. Clicking an empty slot past the unlocked bag
 * size calls OnClickLock instead, which offers the next bag expansion.
 */
using System;
using UnityEngine;
using DraviLix;

public class EquipPutItemUI : BetterScrollObject
{
    public Action<BagObjectInfo> actionClickChosseItem;
    /// <summary>
    /// Optional. When it is null, no slot shows the selected flag.
    /// </summary>
    public Func<BagObjectInfo, bool> actionIsSelect;
    public GetCurEquipSellOpHandle nowSellOp;

    public Transform mTrItem;
    public Transform mTrEmpty;
    public Transform mTrLock;

    public UISprite mSprIcon;
    public UISprite mSprRare;
    public UILabel mLabNum;
    public Transform mTrLockType;
    public UILabel mLabStrNum;
    public Transform mTrArrow;
    public Transform mTrLimit;
    public Transform mTrFlag;
    public Transform mTrTimeLock;
    public Transform mTrEmptyGery;
    public bool isPutUI = true; //是否是装备和遗物的UI
    public BagObjectInfo nowBagObjectInfo
    {
        get
        {
            if (Data != null)
            {
                return (BagObjectInfo)Data;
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
        var op = nowSellOp();
        BagObjectInfo info = nowBagObjectInfo;
        Utils.SetActive(mTrItem, info != null);
        if (info != null)
        {
            Utils.SetActive(mTrEmptyGery, false);
            Utils.SetActive(mTrEmpty, false);
            Utils.SetActive(mTrLock, false);

            GameUtils.SetBagItemIcon(mSprIcon, info);
            mSprRare.spriteName = info.qualitySpriteName;
            if (op == EquipWindow.SellOp.sell)
            {
                // In sell mode, an item priced 0 shows the limit marker.
                Utils.SetActive(mTrLimit, info.price == 0);
            }
            else
            {
                Utils.SetActive(mTrLimit, false);
            }

            // The flag appears only when actionIsSelect accepts the item and the mode is sell.
            if (actionIsSelect != null && actionIsSelect(info))
            {
                if (op == EquipWindow.SellOp.sell)
                {
                    Utils.SetActive(mTrFlag, true);
                }
                else
                {
                    Utils.SetActive(mTrFlag, false);
                }
            }
            else
            {
                Utils.SetActive(mTrFlag, false);
            }

            if (info.itemType == ItemType.equip)
            {
                EquipInfo ei = info as EquipInfo;

                if (ei.strengthenLevel > 0)
                {
                    Utils.SetActive(mLabStrNum, true);
                    mLabStrNum.text = "+" + ei.strengthenLevel;
                }
                else
                {
                    Utils.SetActive(mLabStrNum, false);
                }

                Utils.SetActive(mTrLockType, (ei.LockType == ItemLockType.notSell));
                Utils.SetActive(mTrTimeLock, (ei.LockType == ItemLockType.timeSell));

                // Only unequipped equipment can show the arrow, and only when its id matches the
                // master partner's best bag equip for that equip type.
                if (ei.owner == null)
                {
                    EquipInfo bestEquip = BagManager.Instance.GetBestEquip(ei.equipType, MyTeamInfo.Instance.masterPartner);
                    if (bestEquip == null)
                    {
                        Utils.SetActive(mTrArrow, false);
                    }
                    else if (bestEquip.id == ei.id)
                    {
                        Utils.SetActive(mTrArrow, true);
                    }
                    else
                    {
                        Utils.SetActive(mTrArrow, false);
                    }
                }
                else
                {
                    Utils.SetActive(mTrArrow, false);
                }
            }
            else
            {
                // For non-equipment the count label is shown only when the count is above one.
                Utils.SetActive(mLabNum, (info.count > 1));
            }

            if (info.count > 1)
            {
                mLabNum.text = info.count.ToString();
            }
        }
        else
        {
            Utils.SetActive(mTrEmptyGery, op == EquipWindow.SellOp.sell);

            //这个UI作为遗物的用，因为遗物不需要显示空格子
            if (isPutUI)
            {
                // Indices start at 0. With equipBagCount 40, indices 0–39 show as empty and index
                // 40 onward shows as locked.
                Utils.SetActive(mTrLock, (CurIndex > MyTeamInfo.Instance.equipBagCount - 1));
                Utils.SetActive(mTrEmpty, (CurIndex <= MyTeamInfo.Instance.equipBagCount - 1));
            }
            else
            {
                // When isPutUI is false, every empty slot shows as empty and never as locked.
                Utils.SetActive(mTrLock, false);
                Utils.SetActive(mTrEmpty, true);
            }
        }
    }

    public void OnRefreshSelect()
    {
        BagObjectInfo info = nowBagObjectInfo;
    }

    public void OnClickEquip()
    {
        // Same test as the lock display in RefreshUI, so only slots drawn as locked open the
        // expansion prompt.
        if (isPutUI && Data == null && CurIndex > MyTeamInfo.Instance.equipBagCount - 1)
        {
            OnClickLock();
        }
        else
        {
            if (actionClickChosseItem != null && Data != null)
            {
                actionClickChosseItem(nowBagObjectInfo);
            }
        }
    }

    public void OnClickLock()
    {
        // The maximum bag size is equipBagMin plus the num of every expansion row. Base 40 with
        // rows of 10 and 20 gives 70, and at that size a click does nothing.
        var list = LoaderManager.Instance.GetAllConfigData<EquipBagData>();
        var total = GameParamData.Instance.equipBagMin;
        foreach (var item in list)
        {
            total += item.num;
        }

        if (MyTeamInfo.Instance.equipBagCount >= total)
        {
            return;
        }

        // The next expansion is the row at the current state plus one. If no such row exists, the
        // click does nothing.
        EquipBagData bagData = LoaderManager.Instance.GetConfigData<EquipBagData>(BagManager.Instance.GetNowEquipBagState()  + 1);
        if (bagData != null)
        {
            // The row's type serves as the ShopCostType for both the displayed cost name and the
            // money check.
            var costname = GameUtils.GetShopCostTypeStringNmae((ShopCostType)bagData.type);
            GameNotice.ShowNotice(498, (val) =>
              {
                  //需要判断是否有钻石
                  if (GameUtils.hasEnoughMoney((ShopCostType)(bagData.type), bagData.cost, true))
                  {
                      EnLargeBagCountReq req = new EnLargeBagCountReq();
                      req.place = 3;

                      NetworkManager.Instance.SendMsgToServer(req);
                  }
              }
             , null, null, bagData.cost, costname, bagData.num);
        }
    }
}
