/*
 * Lists the player's colosseum battle history. Opening the window sends a PABattleHistoryReq. The
 * reply reaches OnHistoryInfoUpdate through ColosseumManager.actionHistoryInfoUpdate, which is
 * subscribed and unsubscribed along with the window's event registration.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColosseumHistoryWindow : MyWindow {
    public BetterScrollView mScroll;
    List<HistoryInfoUI> mListHangUpShowUI = new System.Collections.Generic.List<HistoryInfoUI>();

    protected override void OnInitWindow() {
        // The cached row list is emptied each time the scroll view finishes building its items.
        mScroll.OnScrollInitFinish = (list) => {
            mListHangUpShowUI.Clear();
        };
    }
    protected override List<object> OnGetWndParamList() {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params) {
    }
    protected override void OnOperateRelatedWindow() {
    }

    protected override void OnOpenWindow() {
        PABattleHistoryReq panel = new PABattleHistoryReq();
        NetworkManager.Instance.SendMsgToServer<PABattleHistoryReq>(panel);
    }
    protected override void OnCloseWindow() {
    }

    protected override void OnRegisterEvent() {
        ColosseumManager.Instance.actionHistoryInfoUpdate += OnHistoryInfoUpdate;
    }
    protected override void OnUnRegister() {
        ColosseumManager.Instance.actionHistoryInfoUpdate -= OnHistoryInfoUpdate;
    }
    protected override void OnUpdate() {
    }

    public void OnClickClose() {
        UIManager.Instance.CloseWindow<ColosseumHistoryWindow>();
    }

    /// <summary>
    /// Replaces the list content, then jumps to the end when there are five or more entries, so the
    /// last ones are in view.
    /// </summary>
    void OnHistoryInfoUpdate(List<HistoryInfo> list) {
        mScroll.ClearData();
        mScroll.AddItemList<HistoryInfo>(list);
        mScroll.ResetPosition();
        if (list.Count >= 5) {
            mScroll.ToEnd();
        }
    }
}
