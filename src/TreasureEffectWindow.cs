/*
 * Plays the reveal sequence for using a lottery item one or more times in a row. Opening the
 * window resets the counters into the idle phase, where OnUpdate sends the first use request. When
 * BagManager raises actionLotteryChange, OnLotteryChange loads the first lottery result, fills the
 * attribute rows, starts the treasure-type particle and switches to the reveal phase. In that
 * phase a timer shows the quality particle, then the item and one attribute row per interval, and
 * then returns to idle. Idle waits UseNextItemTime before sending the next request, until useCount
 * requests have gone out. Particles are taken from ParticleCtrlPool and returned under ids chosen
 * by quality and treasure type.
 */
using Utage;
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class TreasureEffectWindow : MyWindow
{
    /// <summary>
    /// Parent object for both pooled particles and for the UI effect wrapper.
    /// </summary>
    public GameObject mGoEffect;
    /// <summary>
    /// Created lazily by GetUIEffect(mGoEffect, 2) in whichever of ShowEffect or ShowTreasureEffect
    /// runs first; ReverEffect uses it to clear the particle material.
    /// </summary>
    UIEffect mEffect;
    /// <summary>
    /// Seconds after a result arrives before the item and attribute rows appear; with the defaults,
    /// the quality particle appears at 0.5 s and the item at 0.9 s.
    /// </summary>
    public float ShowItemTime = 0.9f;
    public float ShowEffectTime = 0.5f;
    public Transform mTrItem;
    public UISprite mSprIcon;
    public UISprite mSprRare;
    public Transform mTrAttr;
    public UIGrid mGridAttr;
    public UILabel mLabCount;
    /// <summary>
    /// Set from the item's config id in OnOpenWindow; it selects which treasure particle id is
    /// taken and returned.
    /// </summary>
    enum lotteryType
    {
        bracelet,
        earrings,
        necklace,
        ring,
    }
    private lotteryType mType;

    /// <summary>
    /// Row 0 holds the equipment name and rows 1 onward hold nonzero attributes; OnUpdate reveals
    /// them in index order.
    /// </summary>
    public List<TreasureEffectAttrUI> mListAttr = new List<TreasureEffectAttrUI>();
    /// <summary>
    /// True means the idle phase, which waits to send a request; false means the reveal phase for
    /// the current result.
    /// </summary>
    private bool show = true;
    private int initAttrBkHeight;

    private ItemInfo mItem;
    /// <summary>
    /// Number of single-item use requests to send, with one result revealed per request.
    /// </summary>
    private int useCount;
    private bool canClose = false;
    private float timer = 0f;
    private float nextItemTimer = 0f;
    /// <summary>
    /// Idle seconds after a reveal ends before the next request is sent.
    /// </summary>
    public float UseNextItemTime = 2f;
    /// <summary>
    /// Passed to each row as its tween duration, so a smaller value means faster movement.
    /// </summary>
    public float moveSpeed = 0.13f;
    /// <summary>
    /// Interval between revealing consecutive attribute rows.
    /// </summary>
    public float ShowAttrCurTime = 0.2f;
    private float showAttrTimer = 0f;
    private int showAttrCount = 0;
    /// <summary>
    /// Cleared by SendMsg and set again by OnLotteryChange, so no new request goes out until the
    /// previous result has arrived.
    /// </summary>
    private bool canSendMsg = true;
    private BagObjectInfo NowInfo;
    /// <summary>
    /// Rows filled by SetAttr, including the name row; it can exceed mListAttr.Count.
    /// </summary>
    private int attrcount;
    private int sendCount = 0;

    private ParticleCtrl mParticleEffect;

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        // The order must match what OnSetWndParamList reads: the item, then the use count.
        return new List<object>() { mItem,useCount };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mItem = (ItemInfo)_params[0];
        useCount = (int)_params[1];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // Config ids 67 to 70 select a type; any other id keeps the previous value, which is
        // bracelet on a first open because that is the enum default.
        switch (mItem.configID)
        {
            case 67:
                mType = lotteryType.necklace;
                break;
            case 68:
                mType = lotteryType.earrings;
                break;
            case 69:
                mType = lotteryType.ring;
                break;
            case 70:
                mType = lotteryType.bracelet;
                break;
        }
        RefreshNum();
        // Puts the window into the idle phase with canSendMsg set, so the first OnUpdate frame
        // sends the first request.
        ClearTimer();
    }
    protected override void OnCloseWindow()
    {
         // Rewinds every row tween so the rows start from their beginning on the next open.
         foreach (var item in mListAttr)
         {
            item.ResetTweens();
         }
    }

    protected override void OnRegisterEvent()
    {
        // Town notices stay paused while this window is registered; OnUnRegister resumes them.
        TownNoticeManager.Instance.PauseShowNotice(true);
        BagManager.Instance.actionLotteryChange += OnLotteryChange;
    }
    protected override void OnUnRegister()
    {
        // Returns any live pooled particles before the window stops listening for results.
        ReverEffect();
        TownNoticeManager.Instance.PauseShowNotice(false);
        BagManager.Instance.actionLotteryChange -= OnLotteryChange;
    }

    protected override void OnUpdate()
    {
        if (!show)
        {
            timer += Time.deltaTime;
            // ShowItemEffectFlag is set per result and cleared by ShowEffect, so the quality
            // particle spawns once per result.
            if (timer >= ShowEffectTime && ShowItemEffectFlag)
            {
                ShowEffect();
            }

            if (timer >= ShowItemTime)
            {
                // Closing is allowed only once the last request's result has reached its item
                // reveal.
                if (sendCount == useCount)
                {
                    canClose = true;
                }

                Utils.SetActive(mTrItem, true);
                Utils.SetActive(mTrAttr, true);
                showAttrTimer += Time.deltaTime;
                if (showAttrTimer >= ShowAttrCurTime && mListAttr.Count > showAttrCount)
                {
                    // Subtracting the interval instead of zeroing keeps the leftover time, so the
                    // cadence stays even; 0.25 s accumulated against 0.2 leaves 0.05 toward the
                    // next row.
                    showAttrTimer -= ShowAttrCurTime;

                    // Rows at or beyond attrcount are passed false, so they stay hidden even
                    // though their tween still plays.
                    mListAttr[showAttrCount].Show(showAttrCount < attrcount);
                    mListAttr[showAttrCount].ShowTweens(moveSpeed);
                    showAttrCount++;
                }
                // The reveal ends when every filled row is shown, or when rows run out because
                // more attributes were counted than there are rows; for a non-equipment item
                // attrcount is 0, so it ends on the first frame after ShowItemTime.
                if (showAttrCount >= attrcount || showAttrCount >= mListAttr.Count)
                {
                    show = true;
                }
            }
        }
        else
        {
            // Sends the first request right after opening, before any result exists.
            if (sendCount == 0 && canSendMsg)
            {
                SendMsg();
            }

            // This timer only runs in idle and is zeroed by OnLotteryChange, so the wait counts
            // from the end of the reveal.
            nextItemTimer += Time.deltaTime;
            if (sendCount < useCount && nextItemTimer >= UseNextItemTime && canSendMsg)
            {
                // Hides the previous result and rewinds its row tweens before asking for the next
                // one.
                Utils.SetActive(mTrItem,false);
                Utils.SetActive(mTrAttr, false);
                for (int i = 0; i < mListAttr.Count; i++)
                {
                    mListAttr[i].ResetTweens();
                }
                SendMsg();
             }
        }
    }

    private void Refresh()
    {
        // Only the first entry of the lottery result list is displayed.
        List<BagObjectInfo> mlist = BagManager.Instance.GetLotteryItemList();
        if (mlist.Count >= 1)
        {
            NowInfo = mlist[0];
            GameUtils.SetBagItemIcon(mSprIcon, mlist[0]);
            mSprRare.spriteName = GameUtils.GetQualityIconName(mlist[0].quality);
            SetAttr();
            ShowTreasureEffect();
        }
    }

    private void RefreshNum()
    {
        // The count label appears only for multi-use and shows the requests not yet sent.
        Utils.SetActive(mLabCount, useCount > 1);
        mLabCount.text = (useCount - sendCount) + "";
    }

    private void SetAttr()
    {
        // Only equipment has attribute lines; other items show none.
        if (NowInfo == null || NowInfo.itemType != DraviLix.ItemType.equip)
        {
            attrcount = 0;
            for (int i = 0; i < mListAttr.Count; i++)
            {
                mListAttr[i].Show(false);
            }
            return;
        }
        EquipInfo mEquip = (EquipInfo)NowInfo;
        // The name row is filled but hidden; OnUpdate reveals it as the first row.
        mListAttr[0].Show(false);
        mListAttr[0].SetAttribute(mEquip.name, "");
        
        // Starts at 1 because row 0 is taken by the name.
        int count = 1;
        if (mEquip.isSpecialEquip)
        {
            foreach (var attributeSet in mEquip.specialEquipAttributeSetList)
            {
                foreach (var item in attributeSet)
                {

                    // Zero-valued attributes get no row and are not counted.
                    if (item.Value == 0)
                        continue;
                    // Attributes past the last row are still counted; with 5 rows and 6 nonzero
                    // attributes, count ends at 7 and only rows 1 to 4 are filled.
                    if (count < mListAttr.Count)
                    {
                        mListAttr[count].Show(false);
                        string attributeName = LanguageManager.Instance.GetAttribueName(item.Key);
                        string valueStr = GameUtils.GetAttributeStringValue(item.Key, item.Value);
                        mListAttr[count].SetAttribute(attributeName, valueStr);
                    }
                    count++;
                }
            }
        }
        else
        {
            foreach (var item in mEquip.strengthenAttributeSet)
            {
                if (item.Value == 0)
                    continue;

                if (count < mListAttr.Count)
                {
                    mListAttr[count].Show(false);
                    string attributeName = LanguageManager.Instance.GetAttribueName(item.Key);
                    string valueStr = GameUtils.GetAttributeStringValue(item.Key, item.Value);
                    mListAttr[count].SetAttribute(attributeName, valueStr);
                }
                count++;
            }
        }

        
        attrcount = count;

        // Hides rows left over from a previous result that had more attributes.
        for (int i = count; i < mListAttr.Count; i++)
        {
            mListAttr[i].Show(false);
        }

        // Re-lays out the grid after rows were hidden or shown.
        mGridAttr.Reposition();
    }
    private void SendMsg()
    {
        // When the equipment count equals equipBagCount, notice 2031 is shown, sending stops for
        // this window, and canClose lets the close button work.
        if (MyTeamInfo.Instance.equipBagCount == BagManager.Instance.GetAllEquipCount(false))
        {
            GameNotice.ShowNotice(2031);
            canClose = true;
            canSendMsg = false;
            return;
        }

        if (!canSendMsg || sendCount > useCount)
            return;
        // Returns the previous result's particles while NowInfo still describes it, because
        // ReverEffect picks the pool ids from NowInfo's quality.
        ReverEffect();
        // Resets the row reveal for the coming result.
        showAttrCount = 0;
        showAttrTimer = 0f;
        canSendMsg = false;
        // Uses one item per request; the result comes back through actionLotteryChange.
        MsgManager.Instance.SendUseItemReq(mItem, 1);
        // Incremented before RefreshNum so the label shows what remains.
        sendCount++;
        RefreshNum();
    }

    private void ReverEffect()
    {
        // Does nothing unless a quality particle is held; otherwise both particles are returned
        // under the same ids they were taken with.
        if (NowInfo == null || mParticleEffect == null)
            return;
        if (mParticleEffect != null)
        {
            // Quality below 3 maps to 1019, 3 to 1020, 4 to 1018 and 5 to 1021, mirroring
            // ShowEffect.
            if (NowInfo.quality < 3)
            {
                ParticleCtrlPool.Instance.RevertParticleCtrl(1019, mParticleEffect);
            }
            else if (NowInfo.quality == 3)
            {
                ParticleCtrlPool.Instance.RevertParticleCtrl(1020, mParticleEffect);
            }
            else if (NowInfo.quality == 4)
            {
                ParticleCtrlPool.Instance.RevertParticleCtrl(1018, mParticleEffect);
            }
            else if (NowInfo.quality == 5)
            {
                ParticleCtrlPool.Instance.RevertParticleCtrl(1021, mParticleEffect);
            }
            switch (mType)
            {
                case lotteryType.bracelet:
                    ParticleCtrlPool.Instance.RevertParticleCtrl(1024, mTreasureParticleEffect);
                    break;
                case lotteryType.earrings:
                    ParticleCtrlPool.Instance.RevertParticleCtrl(1025, mTreasureParticleEffect);
                    break;
                case lotteryType.necklace:
                    ParticleCtrlPool.Instance.RevertParticleCtrl(1023, mTreasureParticleEffect);
                    break;
                case lotteryType.ring:
                    ParticleCtrlPool.Instance.RevertParticleCtrl(1022, mTreasureParticleEffect);
                    break;
            }

            if (mEffect != null)
            {
                mEffect.ClearMat(mParticleEffect.gameObject);
            }
            // Clearing both references makes the next ShowEffect and ShowTreasureEffect take fresh
            // particles from the pool.
            mParticleEffect = null;
            mTreasureParticleEffect = null;
        }
    }
    bool ShowItemEffectFlag = false;

    private void ShowEffect()
    {
        if (!ShowItemEffectFlag)
            return;
        ShowItemEffectFlag = false;
        // A particle still held from before is reused instead of being taken again.
        if (mParticleEffect == null)
        {
            if (mEffect == null)
            {
                mEffect = GameUtils.GetUIEffect(mGoEffect, 2);
            }

            // Quality above 5 gets no particle, so the method returns at the later null check.
            if (NowInfo.quality < 3)
            {
                mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1019);
            }
            else if (NowInfo.quality == 3)
            {
                mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1020);
            }
            else if (NowInfo.quality == 4)
            {
                mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1018);
            }
            else if (NowInfo.quality == 5)
            {
                mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1021);
            }
            if (mParticleEffect != null)
            {
                // Moves the particle onto the UI layer under mGoEffect so the UI camera renders
                // it.
                Utils.SetLayer(mParticleEffect.gameObject, LayerManager.uiLayer);
                Utils.SetTransParent(mParticleEffect.gameObject, mGoEffect);
            }
        }

        if (mParticleEffect == null)
            return;
        mParticleEffect.TurnOn = true;
        mParticleEffect.gameObject.SetActive(true);
        // Refreshes the UI effect wrapper after the particle is switched on.
        mEffect.UpdateUIEffect();
    }
    private ParticleCtrl mTreasureParticleEffect;

    /// <summary>
    /// 品质特效之外的特效
    /// </summary>
    private void ShowTreasureEffect()
    {
        // Called from Refresh as soon as a result arrives, unlike the quality particle, which
        // waits for ShowEffectTime.
        if (mTreasureParticleEffect == null)
        {
            if (mEffect == null)
            {
                mEffect = GameUtils.GetUIEffect(mGoEffect, 2);
            }

            // Bracelet maps to 1024, earrings to 1025, necklace to 1023 and ring to 1022,
            // mirroring ReverEffect.
            switch (mType)
            {
                case lotteryType.bracelet:
                    mTreasureParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1024);
                    break;
                case lotteryType.earrings:
                    mTreasureParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1025);
                    break;
                case lotteryType.necklace:
                    mTreasureParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1023);
                    break;
                case lotteryType.ring:
                    mTreasureParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1022);
                    break;
            }

            if (mTreasureParticleEffect != null)
            {
                Utils.SetLayer(mTreasureParticleEffect.gameObject, LayerManager.uiLayer);
                // Parents through cacheTrans, where ShowEffect uses the game object.
                Utils.SetTransParent(mTreasureParticleEffect.cacheTrans, mGoEffect);
            }
        }

        if (mTreasureParticleEffect == null)
            return;
        mTreasureParticleEffect.TurnOn = true;
        mTreasureParticleEffect.gameObject.SetActive(true);
        mEffect.UpdateUIEffect();
    }

    private void ClearTimer()
    {
        // Restores the opening state: nothing sent, idle phase, sending allowed, and item and rows
        // hidden.
        sendCount = 0;
        timer = 0f;
        nextItemTimer = 0f;
        showAttrCount = 0;
        showAttrTimer = 0f;
        canClose = false;
        show = true;
        canSendMsg = true;
        Utils.SetActive(mTrItem,false);
        Utils.SetActive(mTrAttr, false);
    }

    private void OnLotteryChange()
    {
        // Refresh runs first so NowInfo and the rows are set before OnUpdate starts the reveal.
        Refresh();
        // Re-enabling sending here lets idle send the next request once this reveal has finished.
        ShowItemEffectFlag = true;
        showAttrTimer = 0f;
        show = false;
        canSendMsg = true;
        timer = 0;
        nextItemTimer = 0f;
    }

    public void OnClickIcon()
    {
        if (NowInfo == null)
            return;
        // Opens the tip window by item type; any type other than equipment or item is looked up as
        // a partner by id.
        if (NowInfo.itemType == DraviLix.ItemType.equip)
        {
            UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() { (EquipInfo)NowInfo, EquipTipsOpenType.nobtn}, false);
        }
        else if(NowInfo.itemType == DraviLix.ItemType.item)
        {
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { (ItemInfo)NowInfo, ItemTipsOpenType.notbag}, false);
        }
        else
        {
            PartnerInfo mpartner =  MyTeamInfo.Instance.GetPartnerInfo(NowInfo.id);
            UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { mpartner}, false);
        }
    }
    public void OnClickClose()
    {
        if (useCount > 1)
        {
            // For multi-use before the sequence finishes, notice 593 is shown, and its callback
            // closes the window.
            if (canClose)
            {
                UIManager.Instance.CloseWindow<TreasureEffectWindow>(false);
            }
            else
            {
                GameNotice.ShowNotice(593, (a) =>
                {
                    UIManager.Instance.CloseWindow<TreasureEffectWindow>(false);
                });
            }
        }
        else
        {
            // With a single use, clicks are ignored until the result has been revealed.
            if (canClose)
                UIManager.Instance.CloseWindow<TreasureEffectWindow>(false);
        }
    }
}
