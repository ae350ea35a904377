/*
 * Shows the current limited-time sale from BuySalesGiftManager. Gift nodes are found once at init,
 * filled on open, and filled again whenever the manager raises actionUpdateWindowUI. OnUpdate
 * redraws the time left every frame. Node i shows entry i of the info's award and price lists, and
 * its buy button sends index i with product entry i.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The limited-time sale (BuySalesGiftManager): one entry per gift with its items, price and buy
/// button, and the time left. Entries are the children "gift/0", "gift/1"... each with "grid"
/// (UIGrid), "price" (UILabel), "buy" (button) and "done" (bought mark).
/// </summary>
public class BuySalesGiftWindow : MyWindow
{
    /// <summary>
    /// Cached child references of one gift entry, plus that entry's pooled item icons.
    /// </summary>
    private class GiftNode
    {
        public Transform tr;
        public UIGrid grid;
        public UILabel price;
        public Transform buy;
        public Transform done;
        public List<FinalItemUI> items = new List<FinalItemUI>();
    }

    public Transform mTrGift;
    public UILabel mLabLeftTime;

    private List<GiftNode> mListNode = new List<GiftNode>();
    private BuySalesGiftInfo mInfo;

    protected override void OnInitWindow()
    {
        // Walks children named 0, 1, 2 and so on, stopping at the first missing one, so entries
        // must be numbered without gaps. A null mTrGift gives no nodes.
        for (int i = 0; mTrGift != null; i++)
        {
            Transform tr = mTrGift.Find(i.ToString());
            if (tr == null)
            {
                break;
            }
            GiftNode node = new GiftNode();
            node.tr = tr;
            node.grid = tr.Find("grid").GetComponent<UIGrid>();
            node.price = tr.Find("price").GetComponent<UILabel>();
            node.buy = tr.Find("buy");
            node.done = tr.Find("done");
            UIEventListener listener = UIEventListener.Get(node.buy.gameObject);
            // The entry index is stored on the button, so one click handler serves every entry.
            listener.parameter = i;
            listener.onClick = OnClickBuy;
            mListNode.Add(node);
        }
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
        RefreshUI(BuySalesGiftManager.Instance.GetCurBuySalesGiftInfo());
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        BuySalesGiftManager.Instance.actionUpdateWindowUI += RefreshUI;
    }

    protected override void OnUnRegister()
    {
        BuySalesGiftManager.Instance.actionUpdateWindowUI -= RefreshUI;
    }

    protected override void OnUpdate()
    {
        if (mInfo != null)
        {
            // The seconds left clamp at 0 once LastTime has passed, so the label never shows a
            // negative time.
            long left = mInfo.LastTime - GameTime.CurrentTime;
            mLabLeftTime.text = GameUtils.FormatSecondToTimeStr(left > 0 ? (int)left : 0);
        }
    }

    private void RefreshUI(BuySalesGiftInfo _info)
    {
        mInfo = _info;
        for (int i = 0; i < mListNode.Count; i++)
        {
            GiftNode node = mListNode[i];
            // Nodes past the gift count are hidden, and so are all nodes when there is no sale.
            bool has = mInfo != null && i < mInfo.BuyItemAwardList.Count;
            Utils.SetActive(node.tr, has);
            if (!has)
            {
                continue;
            }

            // A null award entry is shown as an empty item list.
            List<BagObjectInfo> awards = mInfo.BuyItemAwardList[i] != null ? mInfo.BuyItemAwardList[i].awardItemList : new List<BagObjectInfo>();
            for (int k = 0; k < awards.Count; k++)
            {
                FinalItemUI ui;
                if (k < node.items.Count)
                {
                    ui = node.items[k];
                }
                else
                {
                    ui = GameUtils.GetUIPrefabComponent<FinalItemUI>("FinalItemUI", node.grid.transform, string.Empty);
                    node.items.Add(ui);
                }
                ui.gameObject.SetActive(true);
                // Each icon shows its award's own count.
                ui.SetItem(awards[k], awards[k].count, false, false, false, false, false, true);
            }
            for (int k = awards.Count; k < node.items.Count; k++)
            {
                node.items[k].gameObject.SetActive(false);
            }
            node.grid.Reposition();

            // A price list shorter than the gift list leaves that entry's price blank.
            node.price.text = i < mInfo.BuyItemPriceList.Length ? mInfo.BuyItemPriceList[i] : string.Empty;
            // The bought state comes from the manager by index, not from the info.
            bool bought = BuySalesGiftManager.Instance.IsBuyThisGift(i);
            Utils.SetActive(node.buy, !bought);
            Utils.SetActive(node.done, bought);
        }
    }

    private void OnClickBuy(GameObject _go)
    {
        int index = (int)UIEventListener.Get(_go).parameter;
        // Clicks are ignored when there is no sale or the index is past the product list.
        if (mInfo == null || index >= mInfo.BuyItemAndoidProductList.Length)
        {
            return;
        }
        BuySalesGiftManager.Instance.SendBuySalesGift(0, index, mInfo.BuyItemAndoidProductList[index]);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<BuySalesGiftWindow>();
    }
}
