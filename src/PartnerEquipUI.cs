/*
 * Draws one equipment slot of a partner and reports clicks on it. SetInfo must be called first: it
 * reads the partner's equipment for the given type, stores it with the type and the lock flag, and
 * then draws either an empty slot or the equipped item. OnRefreshSelect, RefreshLimit and
 * OnClickEquip later reuse that stored state, so they show whatever the last SetInfo call set. The
 * owner supplies actionIsSelect, nowSellOp and actionClickEquip.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;
using DraviLix;

public class PartnerEquipUI : MonoBehaviour
{
    //触发选中
    public Action<BagObjectInfo> actionClickEquip;
    //刷新选中状态
    public Func<BagObjectInfo, bool> actionIsSelect;
    public GetCurEquipSellOpHandle nowSellOp;

    public Transform mTrEquip;          //装备组合
    public UISprite mSprIcon;           //装备展示
    public UISprite mSprRare;           //稀有度
    public Transform mTrEmpty;          //装备栏，空的时候显示的 + 号
    public UISprite mSprType;           //装备类型
    public Transform mTrSelect;         //选择框
    public Transform mTrLock;           //绑定状态
    public UILabel mLabStrNum;          //强化数字
    public UILabel mLabOpLevel;         //开放等级
    public Transform mTrTimeLock;       //时效锁
    public Transform mTrLimit;          //限制

    /// <summary>
    /// Set by SetInfo; mEquipInfo stays null for an empty slot, so OnClickEquip then passes null.
    /// </summary>
    private EquipType mEquipType;
    private EquipInfo mEquipInfo;
    //是否显示锁头
    private bool canShowLock;

    void Awake()
    {

    }

    public void SetInfo(PartnerInfo _p, EquipType _type, bool isShowLock = true)
    {
        mEquipType = _type;
        canShowLock = isShowLock;

        EquipInfo equip = _p.GetEqip(_type);
        mEquipInfo = equip;
        if (equip == null)
        {
            Utils.SetActive(mTrEquip, false);
            Utils.SetActive(mTrEmpty, true);
            Utils.SetActive(mTrSelect, false);

            mSprType.spriteName = GameUtils.GetEquipTypeIcon(_type);

            if (canShowLock)
            {
                // equipNeedLv is a comma list indexed by equip type. With "1,10,20", type 2 and
                // team level 15, the required level 20 is above 15, so the open level label shows.
                List<int> idxList = Utils.GetIntListByComma(GameParamData.Instance.equipNeedLv);
                Utils.SetActive(mLabOpLevel, (idxList[(int)mEquipType] > MyTeamInfo.Instance.level));
                mLabOpLevel.text = GameUtils.GetLevelString(GameUtils.GetLevelUpShowLevel(idxList[(int)mEquipType]));
            }
            else { 
                Utils.SetActive(mLabOpLevel, false);
            }
        }
        else
        {
            Utils.SetActive(mTrEquip, true);
            Utils.SetActive(mTrEmpty, false);

            // RefreshLimit calls nowSellOp without a null check, so it must be assigned before
            // SetInfo draws an equipped slot.
            RefreshLimit();

            if (actionIsSelect != null && actionIsSelect(equip))
            {
                Utils.SetActive(mTrSelect, true);
            }
            else
            {
                Utils.SetActive(mTrSelect, false);
            }

            GameUtils.SetBagItemIcon(mSprIcon, equip);
            mSprRare.spriteName = equip.qualitySpriteName;
            if (equip.strengthenLevel > 0)
            {
                Utils.SetActive(mLabStrNum, true);
                mLabStrNum.text = "+" + equip.strengthenLevel;
            }
            else
            {
                Utils.SetActive(mLabStrNum, false);
            }

            // Both lock icons depend on isShowLock as well as on the item's lock type, so a caller
            // passing false hides them whatever the item's state.
            Utils.SetActive(mTrLock, isShowLock && equip.LockType == ItemLockType.notSell);
            Utils.SetActive(mTrTimeLock, isShowLock && equip.LockType == ItemLockType.timeSell);
        }
    }

    //刷新选中状态
    public void OnRefreshSelect()
    {
        if (mEquipInfo != null && actionIsSelect != null && actionIsSelect(mEquipInfo))
        {
            Utils.SetActive(mTrSelect, true);
        }
        else
        {
            Utils.SetActive(mTrSelect, false);
        }
    }

    public void RefreshLimit()
    {
        // The limit mark shows only in sell mode and only when locks may show.
        EquipWindow.SellOp sell = nowSellOp();
        Utils.SetActive(mTrLimit, (canShowLock && sell == EquipWindow.SellOp.sell));
    }

    public void OnClickEquip()
    {
        if(actionClickEquip != null)
        {
            actionClickEquip(mEquipInfo);
        }
    }
}
