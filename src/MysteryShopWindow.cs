/*
 * Lists the goods from MysteryShopManager in a scroll view, redrawn in full on open and on every
 * actionMysteryShopChange, with an empty marker when there are none. Opening it also opens an
 * EasyBuyWindow as a related window, passing the normal op type and this window's mbIndependent
 * flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mystery shop: the goods the server currently offers (MysteryShopManager), refreshed
/// whenever the offer changes.
/// </summary>
public class MysteryShopWindow : MyWindow
{
    public BetterScrollView mScrollView;
    public Transform mTrEmpty;

    protected override void OnInitWindow()
    {
        mbCloseCamera = true;
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
    }

    protected override void OnOperateRelatedWindow()
    {
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object> { EasyBuyOpType.normal, mbIndependent });
    }

    protected override void OnOpenWindow()
    {
        RefreshShop();
        // Scrolls back to the start only on open; refreshes driven by the change event keep the
        // current scroll position.
        mScrollView.ResetPosition();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        MysteryShopManager.Instance.actionMysteryShopChange += RefreshShop;
    }

    protected override void OnUnRegister()
    {
        MysteryShopManager.Instance.actionMysteryShopChange -= RefreshShop;
    }

    protected override void OnUpdate()
    {
    }

    private void RefreshShop()
    {
        List<MysteryShopInfo> list = MysteryShopManager.Instance.GetShopInfo();
        // Cleared first so that each refresh replaces the items instead of appending to them.
        mScrollView.ClearData();
        mScrollView.AddItemList(list);
        // The marker follows the same list the scroll view received and is shown only when there
        // are zero goods.
        Utils.SetActive(mTrEmpty, list.Count == 0);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<MysteryShopWindow>();
    }
}
