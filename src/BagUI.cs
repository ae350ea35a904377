/*
 * Draws one bag slot in a scroll list and handles clicks on it. OnChange calls RefreshUI, which
 * reads Data as a BagObjectInfo and asks nowBagop for the current bag operation. It then sets the
 * icon, rarity frame, lock markers, count, sell markers, selection flag and particle effect. Slots
 * with no data whose index is at or beyond MyTeamInfo.Instance.bagcount show a lock overlay.
 * Clicking such a slot offers a paid bag expansion instead of calling actionClickItem. The
 * particle and the rarity UI are taken lazily and released through ReverEffect and
 * RevertRareEffect.
 */
using System;
using UnityEngine;
using DraviLix;

public class BagUI : BetterScrollObject
{
    public Action<BagUI, BagObjectInfo> actionClickItem;
    /// <summary>
    /// Decides whether the selection flag shows, which happens only in sell mode.
    /// </summary>
    public Func<BagObjectInfo, bool> actionIsSelect;
    /// <summary>
    /// Called on every refresh of a filled slot without a null check, so it must be assigned before
    /// Data is set.
    /// </summary>
    public GetCurBagOpHandle nowBagop;
    public Transform mTrData;
    public Transform mTrItem;
    public UISprite mSprIcon;
    public UISprite mSprRare;
    public Transform mTrIsLock;
    public UILabel mLabNum;
    public Transform mTrLimit;
    public Transform mTrFlag;
    /// <summary>
    /// Created only when a slot first needs locking, then kept and toggled.
    /// </summary>
    protected Transform mTrLock;
    public Transform mTrTimeLock;
    public UISprite mSprSellFlag;

    public GameObject mGoEffect;
    UIEffect mUIEffect;
    PetRareUI ui;
    /// <summary>
    /// Taken from ParticleCtrlPool under id 1014 and held until ReverEffect returns it.
    /// </summary>
    ParticleCtrl mParticleEffect;

    protected override void OnInit()
    {
    }

    /// <summary>
    /// Null for an empty slot; the cast expects Data to hold a BagObjectInfo.
    /// </summary>
    public BagObjectInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (BagObjectInfo)Data;
            }
            else
            {
                return null;
            }
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    protected void SetLock(bool _lock)
    {
        if (_lock)
        {
            if (mTrLock == null)
            {
                // The lock prefab is parented under mTrData the first time; later calls only
                // reactivate it.
                GameObject go = LoaderManager.Instance.GetUIPrefab("BagItemLockUI", true);
                Utils.SetTransParent(go, mTrData);
                mTrLock = go.transform;
            }
            else
            {
                Utils.SetActive(mTrLock, true);
            }
        }
        else
        {
            if (mTrLock != null)
            {
                Utils.SetActive(mTrLock, false);
            }
        }
    }

    public void RefreshUI()
    {
        BagObjectInfo info = nowInfo;
        if (info != null)
        {
            // A slot holding data never shows the lock overlay.
            SetLock(false);
            BagWindow.BagOp bagop = nowBagop();
            Utils.SetActive(mTrItem, true);
            GameUtils.SetBagItemIcon(mSprIcon, info);
            // Items with changColor above 0 use a PetRareUI in place of the quality sprite, sized
            // to mSprRare's width, height and depth so it fills the same frame.
            if (info.itemType == ItemType.item && ((ItemInfo)info).changColor > 0)
            {
                if (ui == null)
                {
                    ui = GameUtils.GetPetRareUI(mSprIcon.transform);
                }
                ui.Refresh(mSprRare.width,mSprRare.height,mSprRare.depth);
                Utils.SetActive(ui.transform, true);
                Utils.SetActive(mSprRare, false);
            }
            else
            {
                // The quality sprite returns, and any PetRareUI has its effect reverted and is
                // hidden so the reused cell does not keep the old look.
                mSprRare.spriteName = info.qualitySpriteName;
                Utils.SetActive(mSprRare, true);
                if (ui != null)
                {
                    ui.ReverEffect();
                    Utils.SetActive(ui.transform, false);
                }
            }

            // Only item entries carry lock types and the bag effect flag; any other type releases
            // its particle.
            if (info.itemType == ItemType.item)
            {
                ItemInfo itemInfo = (ItemInfo)info;
                Utils.SetActive(mTrIsLock,itemInfo.LockType == ItemLockType.notSell);
                Utils.SetActive(mTrTimeLock, itemInfo.LockType == ItemLockType.timeSell);
                if (itemInfo.ShowBagEffect)
                {
                    ShowEffect();
                }
                else
                {
                    ReverEffect();
                }
            }
            else
            {
                ReverEffect();
            }
            // The count label appears only for stacks above 1.
            if (info.count > 1)
            {
                Utils.SetActive(mLabNum, true);
                mLabNum.text = info.count.ToString();
            }
            else
            {
                Utils.SetActive(mLabNum, false);
            }
            if (bagop == BagWindow.BagOp.sell)
            {
                if (info.itemType == ItemType.item)
                {
                    ItemInfo itemInfo = (ItemInfo)info;
                    // In sell mode the flag shows when any price is set and mTrLimit shows when
                    // both are zero; for example, price 0 and priceGlod 5 show the flag with
                    // s_jinbi and no limit marker.
                    Utils.SetActive(mSprSellFlag, info.price > 0 || itemInfo.priceGlod > 0);
                    Utils.SetActive(mTrLimit, info.price == 0 && itemInfo.priceGlod == 0);
                    mSprSellFlag.spriteName = itemInfo.priceGlod > 0 ? "s_jinbi" : "s_mobi";
                }
                else
                {
                    Utils.SetActive(mSprSellFlag, info.price > 0);
                    Utils.SetActive(mTrLimit, info.price == 0);
                }
            }
            else
            {
                Utils.SetActive(mSprSellFlag, false);
                Utils.SetActive(mTrLimit, false);
            }
            if (actionIsSelect != null && actionIsSelect(info))
            {
                // A selected slot shows the flag only while selling; in other modes the flag stays
                // hidden.
                if (bagop == BagWindow.BagOp.sell)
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
        }
        else
        {
            if (ui != null)
            {
                ui.ReverEffect();
                Utils.SetActive(ui.transform, false);
            }
            // Slot indexes from bagcount upward are locked; with bagcount 30, indexes 0 to 29 are
            // open and index 30 onward shows the lock.
            if (CurIndex > MyTeamInfo.Instance.bagcount - 1)
            {
                SetLock(true);
            }
            else
            {
                SetLock(false);
            }

            Utils.SetActive(mTrItem, false);
            ReverEffect();
        }
    }

    public void ShowEffect()
    {


        // The effect host is created once, and a particle is borrowed only when none is held, so
        // repeated refreshes reuse the same one.
        if (mParticleEffect == null)
        {
            if (mUIEffect == null)
            {
                mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
            }
            mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1014, true);
            if (mParticleEffect != null)
            {
                Utils.SetLayer(mParticleEffect.gameObject,LayerManager.uiLayer);
                Utils.SetTransParent(mParticleEffect.cacheTrans,mGoEffect);
            }
           
        }
        // If the pool gave no particle, the slot simply shows no effect.
        if (mParticleEffect == null)
        {
            return;
        }
        mParticleEffect.TurnOn = true;
        mParticleEffect.gameObject.SetActive(true);

    }

    public void ReverEffect()
    {
        if (mParticleEffect != null)
        {
            // It is returned under the same id it was taken with; setting the field to null stops
            // a second return and makes ShowEffect borrow again.
            ParticleCtrlPool.Instance.RevertParticleCtrl(1014, mParticleEffect);
            mParticleEffect = null;
        }
    }

    /// <summary>
    /// Only resets the rarity UI's effect; its visibility stays as it is.
    /// </summary>
    public void RevertRareEffect()
    {
        if (ui != null)
        {
            ui.ReverEffect();
        }
    }

    public void OnClickItem()
    {
        // Locked slots send the click to the expansion prompt; open but empty slots still call
        // actionClickItem, passing a null info.
        if (CurIndex > MyTeamInfo.Instance.bagcount - 1)
        {
            OnClickLock();
        }
        else
        {
            if (actionClickItem != null)
            {
                actionClickItem(this, nowInfo);
            }
        }
    }

    public void OnClickLock()
    {
        if (CurIndex > MyTeamInfo.Instance.bagcount - 1)
        {
            // The BagData row for the current bag state + 1 gives the currency type, cost and num
            // shown in notice 498. On confirm, the request is sent only if hasEnoughMoney passes
            // for that cost.
            BagData bagdata = LoaderManager.Instance.GetConfigData<BagData>(BagManager.Instance.GetNowBagState() + 1);
            if (bagdata != null)
            {
                string shopstr = GameUtils.GetShopCostTypeStringNmae((ShopCostType)bagdata.type);
                GameNotice.ShowNotice(498, (object a) => {
                    if (GameUtils.hasEnoughMoney((ShopCostType)bagdata.type,bagdata.cost, true))
                    {
                        EnLargeBagCountReq req = new EnLargeBagCountReq();
                        req.place = 0;
                        NetworkManager.Instance.SendMsgToServer(req);
                    }
                }, null, null, bagdata.cost, shopstr, bagdata.num);
            }
        }
    }
}
