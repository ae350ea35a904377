/*
 * The mall trade-history window. Opening it sends a MallRecordReq, and MallManager's
 * actionMallHistotyUpdate returns the sold and bought lists. Each list is then shown in its own
 * BetterScrollView, or replaced by an empty placeholder when it has no entries. The view widgets
 * are found by child name under "data" in OnInitWindow.
 */
using DraviLix;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;

public class MallHistoryWindow : MyWindow
{
    Transform mTrSellEmpty;
    Transform mTrSell;
    BetterScrollView mScrollSell;

    Transform mTrBuyEmpty;
    Transform mTrBuy;
    BetterScrollView mScrollBuy;

    protected override void OnInitWindow()
    {
        var trData = transform.Find("data");
        mTrSellEmpty = trData.Find("sellempty");

        mTrSell = trData.Find("selldata");
        mScrollSell = mTrSell.Find("scroll").GetComponent<BetterScrollView>();

        mTrBuyEmpty = trData.Find("buyempty");

        mTrBuy = trData.Find("buydata");
        mScrollBuy = mTrBuy.Find("scroll").GetComponent<BetterScrollView>();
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

    }
    protected override void OnOpenWindow()
    {
        // The request has no fields set. The lists only appear after the reply raises the history
        // event.
        var req = new MallRecordReq();
        NetworkManager.Instance.SendMsgToServer<MallRecordReq>(req);
    }
    protected override void OnCloseWindow()
    {
        
    }
    protected override void OnRegisterEvent()
    {
        // Subscribed here and removed in OnUnRegister, so updates arriving after the window
        // unregisters are not applied.
        MallManager.Instance.actionMallHistotyUpdate += OnMallHistotyUpdate;
    }
    protected override void OnUnRegister()
    {
        MallManager.Instance.actionMallHistotyUpdate -= OnMallHistotyUpdate;
    }
    protected override void OnUpdate()
    {
        
    }
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<MallHistoryWindow>();
    }

    void OnMallHistotyUpdate(List<MallItemInfo> _selllist, List<MallItemInfo> _buylist)
    {
        // Both lists must be non-null, because Count is read directly. An empty list shows the
        // placeholder and leaves the old scroll contents in place but hidden.
        if (_selllist.Count == 0)
        {
            Utils.SetActive(mTrSell, false);
            Utils.SetActive(mTrSellEmpty, true);
        }
        else
        {
            Utils.SetActive(mTrSell, true);
            Utils.SetActive(mTrSellEmpty, false);

            // The scroll view is cleared before refilling so that entries from an earlier reply
            // are not kept. It is then scrolled back to its start.
            mScrollSell.ClearData();
            mScrollSell.AddItemList<MallItemInfo>(_selllist);
            mScrollSell.ResetPosition();
        }

        if (_buylist.Count == 0)
        {
            Utils.SetActive(mTrBuy, false);
            Utils.SetActive(mTrBuyEmpty, true);
        }
        else
        {
            Utils.SetActive(mTrBuy, true);
            Utils.SetActive(mTrBuyEmpty, false);

            mScrollBuy.ClearData();
            mScrollBuy.AddItemList<MallItemInfo>(_buylist);
            mScrollBuy.ResetPosition();
        }
    }
}
