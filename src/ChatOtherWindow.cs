/*
 * Defines the tabs of a chat attachment picker, where the player chooses equipment, an earlier
 * message, a task, a title, a partner or one of their own auction listings. Each page follows the
 * PageBase lifecycle: InitPage finds its controls and wires a click handler, and OpenPage refills
 * the content. For the scroll pages, the handler is attached to each scroll item once the scroll
 * view creates them, and the list is cleared and rebuilt through RefreshScrollView. Selections go
 * to clickEvent as a key, a display name and a value whose fields are joined by defineComma.
 * ChatItemUI's OnUIGroupEvent reads the same keys in the same field order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DraviLix;

public class EquipPage : PageBase
{

    private BetterScrollView betterScrollView;
    private Transform rightAnchor;
    /// <summary>
    /// An equipment piece counts as worn when it has an owner.
    /// </summary>
    static BagManager.EquipJudgeHandle judgeWearing = (equip) => { return equip.owner != null; };
    public EquipPage(Transform _pageTrans)
        : base(_pageTrans)
    {
        
    }

    public override void InitPage()
    {
        betterScrollView = pageTrans.Find("equipscroll").GetComponent<BetterScrollView>();
        betterScrollView.OnScrollInitFinish = (_list) => {
            foreach (BetterScrollObject scrollTemp in _list)
            {
                BagItemUI bagitem = scrollTemp as BagItemUI;
                bagitem.actionClickItem = OnClickItem;
            }
        };
        rightAnchor = pageTrans.Find("right");
    }
    public override void OpenPage()
    {
        base.OpenPage();
        betterScrollView.ClearData();
        RefreshScrollView(betterScrollView.panel, rightAnchor, () => {
            List<BagObjectInfo> showList = new List<BagObjectInfo>();
            List<BagObjectInfo> allBag = BagManager.Instance.GetBagObjectInfoList();
            List<EquipInfo> wearingList = BagManager.Instance.GetEquipList(judgeWearing, true);
            // Worn pieces are flagged IsUsing and inserted at the head one at a time. They
            // therefore come before bag items, in the reverse of wearingList's order.
            foreach (EquipInfo tempInfo in wearingList)
            {
                tempInfo.IsUsing = true;
                allBag.Insert(0, tempInfo);
            }
            // Only EquipInfo entries are shown, and each has IsShowBest cleared.
            foreach (BagObjectInfo tempInfo in allBag)
            {
                if (tempInfo is EquipInfo)
                {
                    (tempInfo as EquipInfo).IsShowBest = false;
                    showList.Add(tempInfo);
                }
            }
            betterScrollView.AddItemList(showList);
            betterScrollView.ResetPosition();
        });
    }
    private void OnClickItem(BagItemUI bagItemUI, BagObjectInfo _info)
    {
        if (clickType != null)
        {
            clickType(ChatExpressionWindow.ExpressionType.Item);
        }
        if (clickEvent != null)
        {
            // The value holds item type as an int, config id, instance id and quality.
            clickEvent("Item",LanguageManager.Instance.GetLanguage(_info.nameId),((int)_info.itemType) + defineComma + _info.configID + defineComma + _info.id + defineComma + _info.quality);
        }
    }

}
public class HistoryPage : PageBase
{

    List<Transform> btnTransList = new List<Transform>();
    List<UIGroup> groupList = new List<UIGroup>();

    public HistoryPage(Transform _pageTrans)
        : base(_pageTrans)
    {

    }

    public override void InitPage()
    {
        // There are nine fixed history slots, history1 to history9. Each button stores its 1-based
        // index as the listener parameter, which OnClickHistory passes to GetChatHistory.
        for (int i = 1; i <= 9; i++)
        {
            Transform btnTrans = pageTrans.Find("historyscroll/Grid/history" + i);
            btnTransList.Add(btnTrans);
            UIEventListener listener = UIEventListener.Get(btnTrans.gameObject);
            listener.onClick = OnClickHistory;
            listener.parameter = i;
            UIGroup ugrop = btnTrans.Find("Scroll View").Find("group").GetComponent<UIGroup>();
            groupList.Add(ugrop);
        }
    }
    public override void OpenPage()
    {
        base.OpenPage();
        for (int i = 1; i <= 9; i++)
        {
            string history = ChatManager.Instance.GetChatHistory(i);
            // Empty slots are skipped, so they keep whatever their group showed before.
            if (string.IsNullOrEmpty(history) == false)
            {
                groupList[i - 1].ClearData();
                GameUtils.ChatInfoGround(groupList[i - 1], GameUtils.ResolveJson(history), null, ChatColorType.History);
                groupList[i - 1].RefeshElement();
            }
        }
    }
    private void OnClickHistory(GameObject _go)
    {
        UIEventListener listener = _go.GetComponent<UIEventListener>();
        if (listener != null)
        {
            int index = (int)listener.parameter;
            if (clickType != null)
            {
                clickType(ChatExpressionWindow.ExpressionType.History);
            }
            // The stored history JSON is turned back into clickEvent calls by
            // GameUtils.JsonToText, instead of a single event.
            GameUtils.JsonToText(ChatManager.Instance.GetChatHistory(index), clickEvent);
        }
    }
}
public class TaskPage : PageBase
{

    private BetterScrollView betterScrollView;
    private Transform rightAnchor;
    public TaskPage(Transform _pageTrans)
        : base(_pageTrans)
    {

    }

    public override void InitPage()
    {
        betterScrollView = pageTrans.Find("taskscroll").GetComponent<BetterScrollView>();
        betterScrollView.OnScrollInitFinish = (_list) =>
        {
            foreach (BetterScrollObject scrollTemp in _list)
            {
                ChatTaskUI chatTask = scrollTemp as ChatTaskUI;
                chatTask.clickTaskItem = OnClickTask;
            }
        };
        rightAnchor = pageTrans.Find("right");
    }


    public override void OpenPage()
    {
        base.OpenPage();
        betterScrollView.ClearData();
        RefreshScrollView(betterScrollView.panel, rightAnchor, () => {
            List<TaskInfo> list = TaskManager.Instance.GetTaskList();
            betterScrollView.AddItemList(list);
            betterScrollView.ResetPosition();
        });
    }

    private void OnClickTask(TaskInfo _task)
    {
        if (clickType != null)
        {
            clickType(ChatExpressionWindow.ExpressionType.Task);
        }
        if (clickEvent != null)
        {
            // The value is taskID, then id, in the order the Task case in OnUIGroupEvent parses
            // them.
            clickEvent("Task", _task.taskName, _task.taskID + defineComma + _task.id);
        }
    }
}
public class TitlePage : PageBase
{
    private BetterScrollView betterScrollView;
    private Transform rightAnchor;
    public TitlePage(Transform _pageTrans)
        : base(_pageTrans)
    {

    }

    public override void InitPage()
    {
        betterScrollView = pageTrans.Find("titlescroll").GetComponent<BetterScrollView>();
        betterScrollView.OnScrollInitFinish = (_list) =>
        {
            foreach (BetterScrollObject scrollTemp in _list)
            {
                ChatTitleUI chatTask = scrollTemp as ChatTitleUI;
                chatTask.clickTitleItem = OnClickTitle;
            }
        };
        rightAnchor = pageTrans.Find("right");
    }


    public override void OpenPage()
    {
        base.OpenPage();
        betterScrollView.ClearData();
        RefreshScrollView(betterScrollView.panel, rightAnchor, () =>
        {
            List<TitleInfo> list = TitleManager.Instance.GetOwnerTitleInfoList();
            betterScrollView.AddItemList(list);
            betterScrollView.ResetPosition();
        });
    }

    private void OnClickTitle(TitleInfo _title)
    {
        if (clickType != null)
        {
        }
        if (clickEvent != null)
        {
            // The value is the title id alone, which OnUIGroupEvent parses as one int.
            clickEvent("Title", _title.name, _title.titleID.ToString());
        }
    }
}
public class PetPage : PageBase
{

    private BetterScrollView betterScrollView;
    private Transform rightAnchor;
    public PetPage(Transform _pageTrans)
        : base(_pageTrans)
    {

    }

    public override void InitPage()
    {
        betterScrollView = pageTrans.Find("petscroll").GetComponent<BetterScrollView>();
        betterScrollView.OnScrollInitFinish = (_list) =>
        {
            foreach (BetterScrollObject scrollTemp in _list)
            {
                PartnerHeadUI chatPartner = scrollTemp as PartnerHeadUI;
                chatPartner.actionClickPartner = OnClickPet;
            }
        };
        rightAnchor = pageTrans.Find("right");
    }

    public override void OpenPage()
    {
        base.OpenPage();
        betterScrollView.ClearData();
        RefreshScrollView(betterScrollView.panel, rightAnchor, () => {
            List<PartnerInfo> list = MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define);
            betterScrollView.ClearData();
            betterScrollView.AddItemList(list);
            betterScrollView.ResetPosition();
        });
    }

    private void OnClickPet(PartnerInfo _partnerInfo)
    {
        if (clickType != null)
        {
            clickType(ChatExpressionWindow.ExpressionType.Pet);
        }
        if (clickEvent != null)
        {
            // The value is configID, id and quality. The Pet case reads the first two.
            clickEvent("Pet", _partnerInfo.configName, _partnerInfo.configID + defineComma + _partnerInfo.id+defineComma+_partnerInfo.quality);
        }
    }
}
public class AuctionPage : PageBase
{

    private BetterScrollView betterScrollView;
    private Transform rightAnchor;
    private List<MallSellInfo> selllist;
    public AuctionPage(Transform _pageTrans)
        : base(_pageTrans)
    {

    }
    public override void InitPage()
    {
        selllist = new List<MallSellInfo>();
        betterScrollView = pageTrans.Find("auctionscroll").GetComponent<BetterScrollView>();
        betterScrollView.OnScrollInitFinish = (_list) =>
        {
            foreach (BetterScrollObject scrollTemp in _list)
            {
                ChatMallSellItemUI chatTask = scrollTemp as ChatMallSellItemUI;
                chatTask.actionClickSellMallItem = OnClickMallSell;
            }
        };
        rightAnchor = pageTrans.Find("right");
    }
    public override void OpenPage()
    {
        base.OpenPage();
        betterScrollView.ClearData();
        MallManager.Instance.actionMallSaleRefresh += OnMallSaleUpdate;

        // The view is hidden and the player's listings are requested from the server.
        // OnMallSaleUpdate, subscribed above and removed in ClosePage, fills the view and shows it
        // when the reply arrives.
        Utils.SetActive(betterScrollView.transform, false);
        RefreshScrollView(betterScrollView.panel, rightAnchor, null);
        MallSelfReq req = new MallSelfReq();
        NetworkManager.Instance.SendMsgToServer(req);
        // Adds whatever selllist held from the last update, which is visible only once
        // OnMallSaleUpdate runs.
        RefreshScrollView(betterScrollView.panel, rightAnchor, () =>
        {
            betterScrollView.AddItemList(selllist);
            betterScrollView.ResetPosition();
        });
    }
    public override void ClosePage()
    {
        base.ClosePage();
        MallManager.Instance.actionMallSaleRefresh -= OnMallSaleUpdate;
    }

    private void OnMallSaleUpdate()
    {
        selllist.Clear();
        // FindAll returns a new list holding only non-empty listings, so the Clear above empties
        // the previous list object.
        selllist = MallManager.Instance.mallSellInfoList.FindAll(a=>!a.isEmpty);
        betterScrollView.ClearData();
        Utils.SetActive(betterScrollView.transform, true);
        betterScrollView.AddItemList(selllist);
        betterScrollView.ResetPosition();
    }
    private void OnClickMallSell(MallSellInfo _mallSellInfo)
    {
        if (clickType != null)
        {
            clickType(ChatExpressionWindow.ExpressionType.Auction);
        }
        if (clickEvent != null)
        {
            BagObjectInfo bagInfo = _mallSellInfo.sellItemInfo;
            // The third field is the listing's mallid. ChatItemUI's OnClickAuction receives it as
            // _id and passes it when opening the buy tab.
            clickEvent("Auction", LanguageManager.Instance.GetLanguage(bagInfo.nameId), ((int)bagInfo.itemType) + defineComma + bagInfo.configID + defineComma + _mallSellInfo.mallid + defineComma + bagInfo.quality);
        }
    }
}
