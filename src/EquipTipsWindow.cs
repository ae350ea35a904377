/*
 * Shows an equipment tooltip inside a scroll view, optionally beside a second tooltip for a
 * comparison item, plus a column of action buttons. Parameters arrive as item, open type and
 * optional comparison item. OnOpenWindow calls RefreshTips, which positions the panels, fills the
 * main tooltip, builds the buttons through SetBtn and, when a distinct comparison item exists,
 * calls RefreshCompare to lay out the second panel. The main tooltip prefab is created lazily on
 * first access, while the comparison one is created once in OnInitWindow. Button clicks reach
 * OnClickOp carrying the EquipOpType stored on each listener.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DraviLix;

public class EquipTipsWindow : MyWindow
{
    /// <summary>
    /// OnInitWindow finds each button by the member's ToString name under the button grid, so a
    /// member with no matching child simply gets no button.
    /// </summary>
    public enum EquipOpType
    {
        equip= 0,
        up = 1,
        mall = 2,
        sell = 3,
    }
    /// <summary>
    /// Holds only the buttons found in the grid; SetBtn indexes it directly for up, sell and mall.
    /// </summary>
    private Dictionary<EquipOpType, Transform> mDicOp = new Dictionary<EquipOpType, Transform>();

    private EquipTips mGoEquipTips;

    /// <summary>
    /// On first read the prefab is loaded, parented under the scroll view, and its background click
    /// is hooked to close this window; later reads reuse that instance.
    /// </summary>
    private EquipTips mEquipTips
    {
        get
        {
            if (mGoEquipTips == null)
            {
                var go = LoaderManager.Instance.GetUIPrefab("EquipTips");
                Utils.SetTransParent(go, mScroll.transform);

                mGoEquipTips = go.GetComponent<EquipTips>();

                mGoEquipTips.actionOnClickBk = OnClickBk;
            }

            return mGoEquipTips;
        }
    }

    public Transform mTrTips;

    public TweenPosition mTweenTips;

    public Transform pos;

    public Transform mTrGet;

    public UIScrollView mScroll;
    public UISprite mSprScrollBk;
    /// <summary>
    /// Authored scroll background height, captured at init before any refresh resizes the sprite;
    /// RefreshTips sizes the background relative to it.
    /// </summary>
    private float initBkHeight;

    public Transform mTrBg;
    public Transform mTrBtn;
    public UISprite mSprBtnBk;
    public UIGrid mGridBtn;
    public UILabel mLabUseBtn;
    public UISprite mEquipBtnSp;

    private EquipInfo mEquipInfo;
    private EquipTipsOpenType mType;
    private EquipInfo mCompareequip;

    protected override void OnInitWindow()
    {
        initBkHeight = mSprScrollBk.height;

        Array arrOp = System.Enum.GetValues(typeof(EquipOpType));
        // Each button found gets a listener whose parameter is its enum value, which OnClickOp
        // casts back to pick the operation.
        foreach (EquipOpType opType in arrOp)
        {
            Transform trBtnType = mGridBtn.transform.Find(opType.ToString());
            if (trBtnType != null)
            {
                UIEventListener listener = UIEventListener.Get(trBtnType.gameObject);
                listener.parameter = opType;
                listener.onClick = OnClickOp;
                mDicOp.Add(opType, trBtnType);
            }
        }

        // The comparison tooltip must exist before any RefreshTips, because RefreshCompare uses it
        // without a null check.
        OnInitCompare();
    }

    protected override List<object> OnGetWndParamList()
    {
        // Order must match OnSetWndParamList: item, open type, comparison item.
        return new List<object>() { mEquipInfo, mType, mCompareequip };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mEquipInfo = (EquipInfo)_params[0];
        mType = (EquipTipsOpenType)_params[1];
        // With only two parameters the comparison is cleared, so one left from an earlier opening
        // is not shown again.
        if (_params.Count >=3)
        {
            mCompareequip = (EquipInfo)_params[2];
        }
        else
        {
            mCompareequip = null;
        }
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // The background appears only for the hasbg open type, the action buttons only for bag.
        Utils.SetActive(mTrBg, mType == EquipTipsOpenType.hasbg);

        RefreshTips();
    }

    protected override void OnCloseWindow()
    {
        // RefreshTips shows the scroll again only after the tooltip has been filled and sized.
        Utils.SetActive(mScroll.transform, false);
    }

    protected override void OnRegisterEvent()
    {
        BagManager.Instance.actionEquipAttributeChange += OnEquipChange;
    }
    protected override void OnUnRegister()
    {
        BagManager.Instance.actionEquipAttributeChange -= OnEquipChange;
    }

    protected override void OnUpdate()
    {
    }

    /// <summary>
    /// A partner change closes the tooltip and a durability change redraws it in place; other
    /// attributes are ignored.
    /// </summary>
    private void OnEquipChange(EquipInfo _info, EquipAttribute _attr)
    {
        EquipAttribute eAttr = _attr;
        switch (eAttr)
        {
            case EquipAttribute.partner:
                {
                    OnClickClose();
                }
                break;
            case EquipAttribute.durable:
                {
                    RefreshTips();
                }
                break;
        }
    }

    private void OnClickBk()
    {
        OnClickClose();
    }

    public UIScrollView mScrollCompare;
    public UISprite mSprBkCompare;
    private float initCompareBkHeight;
    private void RefreshTips()
    {
        // With no distinct comparison item the panel is centred at x 0 and the compare panel
        // hidden; otherwise the panel moves to mTrGet's x so both fit side by side.
        if (mCompareequip == null || mEquipInfo == mCompareequip)
        {
            Utils.SetLocalPositionX(mTrTips, 0);
            Utils.SetActive(mTrCompare, false);
        }
        else
        {
            float x = Utils.GetLocalPositionX(mTrGet);
            Utils.SetLocalPositionX(mTrTips, x);
            Utils.SetActive(mTrCompare, true);
        }

        mEquipTips.transform.localPosition = Vector3.zero;

        mEquipTips.SetEquip(mEquipInfo, mCompareequip);

        SetBtn();

        // The background shrinks to content plus 50 only when that is below the authored height,
        // and the panel drops by half the removed height to stay centred. Example: authored 600,
        // content 300 gives background 350 and y -(600-350)/2 = -125; content 560 is not below
        // 550, so 600 at y 0 remains.
        if (initBkHeight - 50 > mEquipTips.height)
        {
            mSprScrollBk.height = (int)mEquipTips.height + 50;
            Utils.SetLocalPositionY(mTrTips, -(initBkHeight - mSprScrollBk.height) / 2);
        }
        else
        {
            mSprScrollBk.height = (int)initBkHeight;
            Utils.SetLocalPositionY(mTrTips, 0);
        }
        // Kept for RefreshCompare, which aligns the two panels by their background heights.
        mTrTipsHeight = mSprScrollBk.height;
        Utils.SetActive(mScroll.transform, true);
        mScroll.ResetPosition();

        if (mCompareequip == null || mEquipInfo == mCompareequip)
        {
            return;
        }
        // Recorded before RefreshCompare, which may move the tips panel relative to this y.
        tipsPosY = Utils.GetLocalPositionY(mTrTips);
        RefreshCompare();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<EquipTipsWindow>();
    }


    /// <summary>
    /// Only the bag open type shows buttons. The background height is the button count times the
    /// grid cell height plus 16; e.g. three buttons with 60-high cells give 196, and with no
    /// buttons the background is hidden.
    /// </summary>
    void SetBtn()
    {
        int opCount = 0;
        if (mType == EquipTipsOpenType.bag)
        {
            mLabUseBtn.text = LanguageManager.Instance.GetLanguage(261);
            GameUtils.SetBtnColor(BtnColor.blue, mEquipBtnSp, mLabUseBtn);
            // Every button but equip is hidden first and equip is counted, so the checks below
            // only turn buttons on.
            foreach (var dic in mDicOp)
            {
                if (dic.Key == EquipOpType.equip)
                {
                    Utils.SetActive(mDicOp[dic.Key], true);
                }
                else
                {
                    Utils.SetActive(mDicOp[dic.Key], false);
                }
                if (dic.Key == EquipOpType.equip)
                {
                    opCount++;
                }
            }
            // Up appears only for non-special items; sell and mall only when the comparison item
            // is not the shown one.
            if (!mEquipInfo.isSpecialEquip)
            {
                Utils.SetActive(mDicOp[EquipOpType.up], true);
                opCount++;
            }
            if (mCompareequip != mEquipInfo)
            {
                Utils.SetActive(mDicOp[EquipOpType.sell], true);
                opCount++;
                Utils.SetActive(mDicOp[EquipOpType.mall], true);
                opCount++;
            }
        }
        else
        {
            foreach (var dic in mDicOp)
            {
                Utils.SetActive(mDicOp[dic.Key], false);
            }
        }

        // Repositioning after the active set changes keeps hidden buttons from leaving gaps.
        mGridBtn.Reposition();
        Utils.SetActive(mSprBtnBk, opCount != 0);
        mSprBtnBk.height = (int)(opCount * mGridBtn.cellHeight) + 16;
    }

    /// <summary>
    /// Ignored without an item or when either server PK check returns true. Every branch except
    /// equip, and mall on a time-sell locked item, opens another window and then closes this one.
    /// </summary>
    void OnClickOp(GameObject _go)
    {
        if (mEquipInfo == null)
        {
            return;
        }

        if (GameUtils.IsServerPk(ServiceMapType.normal, true, 566) ||
            GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, 566))
        {
            return;
        }

        UIEventListener click = _go.GetComponent<UIEventListener>();
        EquipOpType opType = (EquipOpType)click.parameter;
        switch (opType)
        {
            case EquipOpType.equip:
                {
                    GameUtils.OnChangeEquip(mEquipInfo, MyTeamInfo.Instance.masterPartner, false);
                }
                break;
            case EquipOpType.up:
                {
                    List<object> ListParam = new List<object>() { EquipWindow.EquipWndPage.Strengthen, mEquipInfo };
                    UIManager.Instance.OpenWindowByParamList<EquipWindow>(ListParam);
                    OnClickClose();
                }
                break;

            case EquipOpType.mall:
                {
                    // A time-sell locked item shows a notice instead of opening the auction house,
                    // and the tooltip stays open.
                    if (mEquipInfo.LockType == ItemLockType.timeSell)
                    {
                        GameNotice.ShowNotice(15012);
                    }
                    else
                    {
                        List<object> ListParam = new List<object>() { AuctionHousePage.mall, MallWndPage.sell };
                        UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(ListParam);
                        OnClickClose();
                    }
                }
                break;
            case EquipOpType.sell:
                {
                    UIManager.Instance.OpenWindow<EquipSellWindow>();

                    OnClickClose();
                }
                break;
        }
    }

    /// <summary>
    /// Records the comparison background's authored height and instantiates the second tooltip
    /// under the comparison scroll view, once per window init.
    /// </summary>
    void OnInitCompare()
    {
        initCompareBkHeight = mSprBkCompare.height;
        var go = LoaderManager.Instance.GetUIPrefab("EquipTips");
        Utils.SetTransParent(go, mScrollCompare.transform);

        mCompareEquip = go.GetComponent<EquipTips>();
    }

    public Transform mTrCompare;
    private float tipsPosY;
    private int mTrTipsHeight;
    private int mCompareHeight;
    private EquipTips mCompareEquip;
    /// <summary>
    /// Fills the comparison tooltip with the comparison item measured against the shown one, the
    /// reverse of the main tooltip's arguments, sizes its background, then aligns the shorter panel
    /// by half the height difference. Example: tips 350 and compare 250 give 100, so compare rises
    /// 50; at -100 the tips panel rises 50 from tipsPosY instead.
    /// </summary>
    void RefreshCompare()
    {
        // Hidden while being resized and moved, then shown again at the end.
        Utils.SetActive(mTrCompare, false);
        EquipInfo lastEquip = mCompareequip;
        mCompareEquip.SetEquip(lastEquip,mEquipInfo);
        // The threshold here is the authored height itself, so content within 50 of it makes a
        // taller background: authored 400, content 380 gives 430 and y -(400-430)/2 = +15.
        if (mCompareEquip.height < initCompareBkHeight)
        {
            mSprBkCompare.height = (int)mCompareEquip.height + 50;

            Utils.SetLocalPositionY(mTrCompare, -(initCompareBkHeight - mSprBkCompare.height) / 2);
        }
        else
        {
            mSprBkCompare.height = (int)initCompareBkHeight;
            Utils.SetLocalPositionY(mTrCompare, 0);
        }

        float tipsPosY1 = Utils.GetLocalPositionY(mTrCompare);

        mCompareHeight = mSprBkCompare.height;
        float height = mTrTipsHeight - mCompareHeight;
        if (height > 0)
        {
            Utils.SetLocalPositionY(mTrCompare, tipsPosY1 + height / 2);
        }
        else
        {
            Utils.SetLocalPositionY(mTrTips, tipsPosY - height / 2);
        }
        Utils.SetActive(mTrCompare, true);
        mScrollCompare.ResetPosition();
    }
}
