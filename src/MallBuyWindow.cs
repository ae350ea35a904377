/*
 * The buy dialog for one mall listing. OnSetWndParamList stores the listing, and OnOpenWindow runs
 * OnResetMallInfo, which calls RefreshUI and RefreshState and, for non-item goods, asks the server
 * for tips that return through OnBuyItemTipsUpdate. RefreshUI resets the quantity to 1, fills the
 * labels and picks which tips panel and rare effect are visible. RefreshState switches between a
 * show-time countdown, which OnUpdate ticks each frame, and the buy panel. The add and subtract
 * buttons step the quantity on press and auto-repeat while held. Buying sends MallBuyReq, and its
 * outcome comes back through OnMallBuyResult. The left and right arrows browse MallManager's
 * current listing list.
 */
using DraviLix;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;

public class MallBuyWindow : MyWindow
{
    public UILabel mLabTitle;

    public UILabel mLabName;
    public UILabel mLabNum;
    public UILabel mLabPrice;
    public UISprite mSprIcon;
    public UISprite mSprRare;
    public UIButton mBtnView;
    public Transform mTrShow;
    public UILabel mLabLeftTime;

    public Transform mTrBuy;
    public UILabel mLabSumNum;
    public UILabel mLabSumCost;

    public Transform mTrTips;
    public UIScrollView mScrollView;
    /// <summary>
    /// The four tips panels below are built once in OnInitWindow under the scroll view and start
    /// hidden. The refresh methods then show at most one of them.
    /// </summary>
    EquipTips mEquipTips;
    Transform mTrEquip;
    ItemTips mItemTips;
    PetCardTips mPetCardTips;
    Transform mTrPetCard;
    Transform mTrItem;
    PartnerTips mPartnerTips;
    Transform mTrPartner;

    public Transform mTrAddNum;
    public Transform mTrSubNum;

    public Transform mTrTalk;

    public UIEventListener AddLis;
    public UIEventListener SubLis;

    public Transform mTrTurnLeft;
    public Transform mTrTurnRight;

    /// <summary>
    /// Replaced by OnSetWndParamList and by the left and right arrows. Every refresh reads from it,
    /// so it must not be null once the window opens.
    /// </summary>
    MallItemInfo mMallItemInfo;
    /// <summary>
    /// True only while the listing is still in its show time. It gates the countdown in OnUpdate
    /// and is reset by RefreshState.
    /// </summary>
    bool mbShowCD = false;
    //元神
    PetRareUI rareui = null;
    
    protected override void OnInitWindow()
    {
        mbIndependent = true;

        // onPress fires on both press and release, which lets the handlers start and stop the
        // hold-to-repeat state read in OnUpdate.
        AddLis.onPress = OnClickAddOne;
        SubLis.onPress = OnClickSubOne;
        
        GameObject item = LoaderManager.Instance.GetUIPrefab("ItemTips");
        Utils.SetTransParent(item, mScrollView.transform);
        mItemTips = item.GetComponent<ItemTips>();
        mTrItem = item.transform;
        Utils.SetActive(mTrItem, false);

        GameObject petcard = LoaderManager.Instance.GetUIPrefab("PetCardTips");
        Utils.SetTransParent(petcard, mScrollView.transform);
        mPetCardTips = petcard.GetComponent<PetCardTips>();
        mTrPetCard = petcard.transform;
        Utils.SetActive(mTrPetCard, false);

        GameObject equip = LoaderManager.Instance.GetUIPrefab("EquipTips");
        Utils.SetTransParent(equip, mScrollView.transform);
        mEquipTips = equip.GetComponent<EquipTips>();
        mTrEquip = equip.transform;
        Utils.SetActive(mTrEquip, false);

        GameObject partner = LoaderManager.Instance.GetUIPrefab("PartnerTips");
        Utils.SetTransParent(partner, mScrollView.transform);
        mPartnerTips = partner.GetComponent<PartnerTips>();
        mPartnerTips.SetScrollView(mScrollView);
        mTrPartner = partner.transform;
        Utils.SetActive(mTrPartner, false);
    }
    protected override List<object> OnGetWndParamList()
    {
        return null;
    }
    protected override void OnSetWndParamList(List<object> _params)
    {
        // The caller must pass the MallItemInfo as the first parameter. The as cast gives null for
        // any other type.
        mMallItemInfo = _params[0] as MallItemInfo;
    }
    protected override void OnOperateRelatedWindow()
    {

    }
    protected override void OnOpenWindow()
    {
        OnResetMallInfo();
    }
    void OnResetMallInfo()
    {
        RefreshUI();
        // Item listings are drawn from local data by RefreshTips inside RefreshUI. Other types
        // wait for the server reply, which arrives through actionBuyItemTipsUpdate.
        if (mMallItemInfo.sellItemInfo != null)
        {
            if (mMallItemInfo.sellItemInfo.itemType != ItemType.item)
            {
                MsgManager.Instance.SendTipsQuery(TipsQueryType.mallBuy, mMallItemInfo.mallid, mMallItemInfo.sellItemInfo.itemType,
                    mMallItemInfo.sellItemInfo.id);
            }
        }
    }
    protected override void OnCloseWindow()
    {
        
    }
    protected override void OnRegisterEvent()
    {
        // Each subscription here is removed in OnUnRegister. Without that, the manager events
        // would keep calling a closed window.
        MallManager.Instance.actionMallBuyResult += OnMallBuyResult;
        MallManager.Instance.actionMallItemInfoUpdate += OnMallItemInfoUpdate;
        MallManager.Instance.actionBuyItemTipsUpdate += OnBuyItemTipsUpdate;

        MyTeamInfo.Instance.actionTeamStringAttributeChange += OnTeamStringAttributeChange;
    }
    protected override void OnUnRegister()
    {
        MallManager.Instance.actionMallBuyResult -= OnMallBuyResult;
        MallManager.Instance.actionMallItemInfoUpdate -= OnMallItemInfoUpdate;
        MallManager.Instance.actionBuyItemTipsUpdate -= OnBuyItemTipsUpdate;

        MyTeamInfo.Instance.actionTeamStringAttributeChange -= OnTeamStringAttributeChange;

        // Turns off the tips and rare effects so none are left running after the window is
        // unregistered.
        if (mItemTips != null)
        {
            mItemTips.Revert();
        }
        if (rareui != null)
        {
            rareui.ReverEffect();
        }
    }
    protected override void OnUpdate()
    {
        if (mbShowCD)
        {
            // showTime is read every frame and shown as hours:minutes. For example, 5430 gives
            // 5430/3600 = 1 and (5430%3600)/60 = 30, which displays "01:30". At zero or below,
            // RefreshState switches to the buy panel and clears mbShowCD, so this branch stops
            // running.
            int time = mMallItemInfo.showTime;
            if (time <= 0)
            {
                RefreshState();
            }
            else
            {
                mLabLeftTime.text = (time / 3600).ToString("00") + ":" + ((time % 3600) / 60).ToString("00");
            }
        }
        // While a button is held, nothing repeats for the first 0.3 seconds. After that, limitTime
        // counts down and the quantity steps once every 0.2 seconds until release sets press to
        // false.
        if (press)
        {
            pressTime += Time.deltaTime;
            if (pressTime > 0.3f)
            {
                limitTime -= Time.deltaTime;
                SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);
                if (limitTime < 0)
                {
                    limitTime = 0.2f;
                    if (isAddNum)
                    {
                        // The step is 1 below 10 and 10 from 10 upward, so holding add goes 8, 9,
                        // 10, 20, 30. Subtracting from 12 goes 2, then 1, and OnChangeNum's clamp
                        // stops it at 1.
                        if (mNowNum < 10)
                        {
                            OnChangeNum(1);
                        }
                        else
                        {
                            OnChangeNum(10);
                        }
                    }
                    else
                    {
                        if (mNowNum >= 10)
                        {
                            OnChangeNum(-10);
                        }
                        else
                        {
                            OnChangeNum(-1);
                        }
                    }
                }
            }
        }
    }
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<MallBuyWindow>();
    }

    void RefreshUI()
    {
        // If the listing is not in the current list, IndexOf gives -1. The left arrow then hides,
        // and the right arrow shows whenever the list is non-empty, leading to element 0.
        List<MallItemInfo> allinfo = MallManager.Instance.GetCurrentItemInfoList();
        int index = allinfo.IndexOf(mMallItemInfo);
        Utils.SetActive(mTrTurnLeft, index > 0);
        Utils.SetActive(mTrTurnRight, index + 1 < allinfo.Count);

        mNowNum = 1;
        // The quantity can never exceed the stack being sold. A count of 0 or 1 still allows
        // buying exactly 1.
        mMaxNum = Mathf.Max(mMallItemInfo.sellItemInfo.count, 1);
        mLabName.text = mMallItemInfo.sellItemInfo.name;
        if (mMallItemInfo.sellItemInfo.count > 1)
        {
            Utils.SetActive(mLabNum, true);
            mLabNum.text = "" + mMallItemInfo.sellItemInfo.count;
        }
        else
        {
            Utils.SetActive(mLabNum, false);
        }
        GameUtils.SetBagItemIcon(mSprIcon, mMallItemInfo.sellItemInfo);
        
        mSprRare.spriteName = GameUtils.GetQualityIconName(mMallItemInfo.quality);
        // Partners hide the quality frame. For them, the rare effect below marks quality instead.
        Utils.SetActive(mSprRare, mMallItemInfo.sellItemInfo.itemType != ItemType.partner);
        mLabPrice.text = mMallItemInfo.price.ToString("N0");
        mBtnView.normalSprite = mMallItemInfo.isViewItem ? "star_icon_1" : "star_icon_2";
        
        // Item listings get their tips right away. Partner and other types hide every tips panel
        // here, and equip and partner tips reappear later when the server reply calls RefreshTips.
        if (mMallItemInfo.sellItemInfo.itemType == ItemType.item)
        {
            RefreshTips();
            if (rareui != null)
            {
                rareui.ReverEffect();
                Utils.SetActive(rareui.transform, false);
            }
        }
        else if (mMallItemInfo.sellItemInfo.itemType == ItemType.partner)
        {
            Utils.SetActive(mTrItem, false);
            Utils.SetActive(mTrPetCard, false);
            Utils.SetActive(mTrPartner, false);
            Utils.SetActive(mTrEquip, false);


            PartnerInfo info = (mMallItemInfo.sellItemInfo as BagPartnerInfo).partnerInfo;
            if (info != null)
            {
                if (info.HasMallSkill)
                {
                    // The effect is created once under the icon and then reused. It is sized to
                    // the quality frame and drawn one depth above the icon.
                    if (rareui == null)
                        rareui = GameUtils.GetPetRareUI(mSprIcon.transform);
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
            Utils.SetActive(mTrItem, false);
            Utils.SetActive(mTrPetCard, false);
            Utils.SetActive(mTrPartner, false);
            Utils.SetActive(mTrEquip, false);
            if (rareui != null)
            {
                rareui.ReverEffect();
                Utils.SetActive(rareui.transform, false);
            }
        }
        
        // RefreshState runs last because it also writes the quantity and total labels through
        // OnRefreshPrice.
        RefreshState();
    }

    /// <summary>
    /// A positive showTime shows the countdown panel, title 2293, and hides buying. Otherwise the
    /// buy panel shows with the current total, title 2294.
    /// </summary>
    void RefreshState()
    {
        if (mMallItemInfo.showTime > 0)
        {
            mbShowCD = true;
            Utils.SetActive(mTrShow, true);
            Utils.SetActive(mTrBuy, false);

            mLabTitle.text = LanguageManager.Instance.GetLanguage(2293);
        }
        else
        {
            mbShowCD = false;
            OnRefreshPrice();
            Utils.SetActive(mTrShow, false);
            Utils.SetActive(mTrBuy, true);

            mLabTitle.text = LanguageManager.Instance.GetLanguage(2294);
        }
    }

    /// <summary>
    /// Pressing steps once at once and rearms both timers. Releasing only clears press, which ends
    /// the repeat in OnUpdate.
    /// </summary>
    public void OnClickAddOne(GameObject go, bool isPress)
    {
        press = isPress;
        isAddNum = true;
        if (isPress)
        {
            if (mNowNum < 10)
            {
                OnChangeNum(1);
            }
            else
            {
                OnChangeNum(10);
            }
        }
        limitTime = 0.2f;
        pressTime = 0;
    }
    public void OnClickSubOne(GameObject go, bool isPress)
    {
        press = isPress;
        isAddNum = false;
        if (isPress)
        {
            if (mNowNum >= 10)
            {
                OnChangeNum(-10);
            }
            else
            {
                OnChangeNum(-1);
            }
        }
        limitTime = 0.2f;
        pressTime = 0;
    }
    public void OnClickBuy()
    {
        // A player cannot buy their own listing. Notice 124 is shown and no request is sent.
        if (mMallItemInfo.ownerid == MyTeamInfo.Instance.id)
        {
            GameNotice.ShowNotice(124);
            return;
        }
        // sumCost is the unit price times mNowNum. The request carries the listed price together
        // with the count, and the reply is handled in OnMallBuyResult.
        if (GameUtils.hasEnoughMoney(ShopCostType.mallmoney, sumCost))
        {
            var req = new MallBuyReq();
            req.mallid = mMallItemInfo.mallid;
            req.count = mNowNum;
            req.price = mMallItemInfo.price;
            NetworkManager.Instance.SendMsgToServer<MallBuyReq>(req);
        }
    }
    public void OnClickTalk()
    {
        if (mMallItemInfo != null)
        {
            MsgManager.Instance.SendPlayerQueryReq(mMallItemInfo.ownerid, PlayerQueryType.chat, OperateFrom.townPlayer);
        }
    }

    void OnMallBuyResult(MallBuyType _buytype)
    {
        // Success and unknown codes close the window. The count and price codes keep it open so
        // the player can retry.
        switch(_buytype)
        {
            case MallBuyType.suc:
                GameNotice.ShowNotice(685);
                UIManager.Instance.CloseWindow<MallBuyWindow>();
                break;
            case MallBuyType.count:
                GameNotice.ShowNotice(125);
                break;
            case MallBuyType.price:
                GameNotice.ShowNotice(125);
                break;
            default:
                GameNotice.ShowNotice(125);
                UIManager.Instance.CloseWindow<MallBuyWindow>();
                break;
        }
    }

    public void OnClickView()
    {
        if (mMallItemInfo != null)
        {
            // The star icon is not changed here. It updates when the server changes
            // TeamAttribute.mall_forever, through OnTeamStringAttributeChange.
            MsgManager.Instance.SendMallForeverReq(mMallItemInfo.mallid);
        }
    }

    void OnMallItemInfoUpdate(MallItemInfo _iteminfo)
    {
        if (_iteminfo != null)
        {
            // Matching is by mallid. RefreshUI also resets the chosen quantity to 1.
            if (_iteminfo.mallid == mMallItemInfo.mallid)
            {
                RefreshUI();
            }
        }
    }

    int mNowNum = 0;
    int mMaxNum = 0;
    /// <summary>
    /// Recomputed on every read, for example price 250 and quantity 3 give 750.
    /// </summary>
    int sumCost { get { return mMallItemInfo.price * mNowNum; } }
    bool press = false;
    float pressTime = 0;
    bool isAddNum = false;
    /// <summary>
    /// The repeat interval, counted down in OnUpdate and reset to 0.2 by each press, release or
    /// step.
    /// </summary>
    float limitTime = 0.2f;

    void OnChangeNum(int _addval)
    {
        // If the new total would exceed mallMoney, the count drops to as many as the player can
        // afford, e.g. 350 money at price 100 gives 3, kept within 1 and mMaxNum.
        if ((mNowNum + _addval) * mMallItemInfo.price > MyTeamInfo.Instance.mallMoney)
        {
            mNowNum = Mathf.Clamp(MyTeamInfo.Instance.mallMoney / mMallItemInfo.price, 1, mMaxNum);
        }
        else
        {
            mNowNum = Mathf.Clamp(mNowNum + _addval, 1, mMaxNum);
        }
        OnRefreshPrice();
    }
    void OnRefreshPrice()
    {
        mLabSumNum.text = mNowNum.ToString();
        mLabSumCost.text = sumCost.ToString("N0");
    }

    void OnBuyItemTipsUpdate(TipsQueryType _type, MallItemInfo _info)
    {
        // Only a reply for the listing shown, compared with ==, and for the mallBuy query redraws
        // the tips. Replies for a listing left by the arrows are ignored.
        if (mMallItemInfo == _info && _type == TipsQueryType.mallBuy)
        {
            RefreshTips();
        }
    }
    void OnTeamStringAttributeChange(TeamAttribute _attri, string _old, string _new)
    {
        switch(_attri)
        {
            case TeamAttribute.mall_forever:
                mBtnView.normalSprite = mMallItemInfo.isViewItem ? "star_icon_1" : "star_icon_2";
                break;
        }
    }

    void RefreshTips()
    {
        // The talk button, which opens a chat with the seller, is shown only for rare goods.
        Utils.SetActive(mTrTalk, mMallItemInfo.sellItemInfo.isRare);
        if (mMallItemInfo.sellItemInfo.itemType == ItemType.equip)
        {
            Utils.SetActive(mTrItem, false);
            Utils.SetActive(mTrPetCard, false);
            Utils.SetActive(mTrPartner, false);
            
            Utils.SetActive(mTrEquip, true);
            var info = (EquipInfo)mMallItemInfo.sellItemInfo;
            mEquipTips.SetEquip(info);
        }
        else if (mMallItemInfo.sellItemInfo.itemType == ItemType.item)
        {
            Utils.SetActive(mTrEquip, false);
            Utils.SetActive(mTrPartner, false);

            var info = (ItemInfo)mMallItemInfo.sellItemInfo;
            // Pet cards use their own tips panel, and every other item subtype uses the generic
            // item tips.
            Utils.SetActive(mTrItem, info.subType != ItemSubType.petcard);
            Utils.SetActive(mTrPetCard, info.subType == ItemSubType.petcard);
            if (info.subType == ItemSubType.petcard)
            {
                mPetCardTips.SetTips(info, false);
            }
            else
            {
                mItemTips.SetItem(info);
            }
        }
        else if (mMallItemInfo.sellItemInfo.itemType == ItemType.partner)
        {
            Utils.SetActive(mTrEquip, false);
            Utils.SetActive(mTrItem, false);
            Utils.SetActive(mTrPetCard, false);

            Utils.SetActive(mTrPartner, true);
            var info = (mMallItemInfo.sellItemInfo as BagPartnerInfo).partnerInfo;
            mPartnerTips.SetPartner(info, false);
            mScrollView.ResetPosition();
        }
        mScrollView.ResetPosition();
    }

    public void OnClickLeft()
    {
        // Moving to the neighbour reruns OnResetMallInfo. That resets the quantity and may send a
        // new tips query.
        List<MallItemInfo> allinfo = MallManager.Instance.GetCurrentItemInfoList();
        int index = allinfo.IndexOf(mMallItemInfo);
        if (index - 1 >= 0)
        {
            mMallItemInfo = allinfo[index - 1];
            OnResetMallInfo();
        }
    }
    public void OnClickRight()
    {
        List<MallItemInfo> allinfo = MallManager.Instance.GetCurrentItemInfoList();
        int index = allinfo.IndexOf(mMallItemInfo);
        if (index + 1 < allinfo.Count)
        {
            mMallItemInfo = allinfo[index + 1];
            OnResetMallInfo();
        }
    }
}
