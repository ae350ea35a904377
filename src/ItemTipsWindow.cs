/*
 * Hosts the item tooltip window, showing either a plain item tooltip or a pet card tooltip, with
 * an optional acquisition panel beside it. OnInitWindow loads the ItemTips and ItemGetTips prefabs
 * once and records their layout positions. OnSetWndParamList then stores the item and options, and
 * OnOpenWindow lays everything out through SetOpType. Clicking an entry in the acquisition panel
 * runs the caller's callback and closes the window. Unregistering reverts the tooltip's rarity
 * effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemTipsWindow : MyWindow
{
    public enum ItemOpType
    {
        use,
        combin,
        mall,
        make,
        sell,
        get
    }

    private ItemTips mItemTips;
    private ItemGetTips mItemGetTips;
    public Transform mTrTips;
    public Transform mTrItemTips;
    public Transform mTrPetCardTips;
    public Transform pos;
    public Transform mTrGet;
    public UISprite mSprBk;
    public Transform mTrOnlyGetPos;
    public Transform mTrOnlyGetTipsPos;
    /// <summary>
    /// This is the authored position of mTrGet, restored whenever the window opens in a mode other
    /// than onlyget.
    /// </summary>
    private Vector3 initGetPos;
    private Vector3 onlyGetPos;
    private Vector3 onlyGetTipsPos;
    private ItemInfo mItem;
    private ItemTipsOpenType mItemTipsOpenType;
    private bool noCount;
    private bool noTime;

    private Action OnActionClickGetTips;

    private PetCardTips mPetCardTips;

    protected override void OnInitWindow()
    {
        mbIndependent = true;
        GameObject pf = LoaderManager.Instance.GetUIPrefab("ItemTips", true);
        Utils.SetTransParent(pf, mTrItemTips);
        mItemTips = pf.GetComponent<ItemTips>();

        // The position is captured before any layout moves so later opens can restore it.
        initGetPos = mTrGet.localPosition;
        pf = LoaderManager.Instance.GetUIPrefab("ItemGetTips", true);
        Utils.SetTransParent(pf, mTrGet);
        mItemGetTips = pf.GetComponent<ItemGetTips>();
        // Clicks in the acquisition panel are routed through OnClickTips.
        mItemGetTips.actionClick = OnClickTips;
        Utils.SetActive(mTrGet, false);
        onlyGetPos = mTrOnlyGetPos.localPosition;
        onlyGetTipsPos = mTrOnlyGetTipsPos.localPosition;
    }

    protected override List<object> OnGetWndParamList()
    {
        // The entries follow the index layout that OnSetWndParamList reads: item, open type, count
        // flag, then callback.
        return new List<object>() {
			mItem,
			mItemTipsOpenType,
			noCount,
			OnActionClickGetTips,
		};
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // Indices 0 and 1 are required, while 2, 3 and 4 are optional. A missing trailing entry
        // falls back to false or null, so a two-entry list opens with counts and times shown and
        // no callback.
        mItem = (ItemInfo)_params[0];
        mItemTipsOpenType = (ItemTipsOpenType)_params[1];
        if (_params.Count > 2)
            noCount = (bool)_params[2];
        else
            noCount = false;
        if (_params.Count > 3)
            OnActionClickGetTips = (Action)_params[3];
        else
            OnActionClickGetTips = null;
        if (_params.Count > 4)
            noTime = (bool)_params[4];
        else
            noTime = false;
    }

    protected override void OnOperateRelatedWindow()
    {
    }


    protected override void OnOpenWindow()
    {
        SetOpType();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {

    }


    protected override void OnUnRegister()
    {
        if (mItemTips != null)
        {
            mItemTips.Revert();
        }
    }

    protected override void OnUpdate()
    {
     
    }

    private void SetOpType()
    {
        // An item whose getType is 0 is shown in bag mode whatever open type the caller passed.
        // The acquisition panel therefore appears only for items with a nonzero getType that are
        // opened as onlyget.
        if (mItem.getType == 0)
        {
            mItemTipsOpenType = ItemTipsOpenType.bag;
        }
        switch (mItemTipsOpenType)
        {
            case ItemTipsOpenType.onlyget:
                {
                    // The tooltip and acquisition panel move to the positions recorded from
                    // mTrOnlyGetTipsPos and mTrOnlyGetPos. The acquisition panel's own UIPanel
                    // depth is passed to SetTips before the panels are re-sorted and shown.
                    mTrTips.localPosition = onlyGetTipsPos;
                    mTrGet.localPosition = onlyGetPos;
                    Utils.SetActive(mTrPetCardTips, mItem.subType == DraviLix.ItemSubType.petcard);
                    Utils.SetActive(mTrItemTips, mItem.subType != DraviLix.ItemSubType.petcard);
                    if (mItem.subType == DraviLix.ItemSubType.petcard)
                    {
                        SetPetCardTips();
                    }
                    else
                    {
                        mItemTips.SetItem(mItem, noCount, noTime);
                        // The background height follows whichever tooltip was filled, truncated to
                        // an int.
                        mSprBk.height = (int)(mItemTips.height);
                    }
                    mItemGetTips.SetTips(mItem, mTrGet.GetComponent<UIPanel>().depth);
                    ReSortPanel();
                    Utils.SetActive(mTrGet, true);
                }
                break;
            default:
                {
                    // The tooltip and acquisition panel are reset to their default positions,
                    // which undoes any earlier onlyget layout before the acquisition panel is
                    // hidden.
                    mTrTips.transform.localPosition = Vector3.zero;
                    mTrGet.localPosition = initGetPos;
                    Utils.SetActive(mTrPetCardTips, mItem.subType == DraviLix.ItemSubType.petcard);
                    Utils.SetActive(mTrItemTips, mItem.subType != DraviLix.ItemSubType.petcard);
                    if (mItem.subType == DraviLix.ItemSubType.petcard)
                    {
                        SetPetCardTips();
                    }
                    else
                    {
                        mItemTips.SetItem(mItem, noCount, noTime);
                        mSprBk.height = (int)(mItemTips.height);
                    }
                    Utils.SetActive(mTrGet, false);
                }
                break;
        }
    }

    private void SetPetCardTips()
    {
        // The pet card tooltip prefab is loaded on first use and reused afterwards; only noCount
        // is passed on to it.
        if (mPetCardTips == null)
        {
            var cardtips = LoaderManager.Instance.GetUIPrefab("PetCardTips", true);
            Utils.SetTransParent(cardtips, mTrPetCardTips);
            mPetCardTips = cardtips.GetComponent<PetCardTips>();
        }
        mPetCardTips.SetTips(mItem, noCount);
        mSprBk.height = (int)(mPetCardTips.Height);
    }

    #region 点击回调
    /// <summary>
    /// The info and type arguments are not used; the caller's callback, when set, runs before the
    /// window is closed.
    /// </summary>
    private void OnClickTips(BagObjectInfo _info, ItemGetType _type)
    {
        if (OnActionClickGetTips != null)
        {
            OnActionClickGetTips();
        }
        OnClickClose();
    }
    #endregion


    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ItemTipsWindow>(false);
    }
}
