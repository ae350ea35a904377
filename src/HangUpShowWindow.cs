/*
 * Lists every NewHangUpData config row in a BetterScrollView, one HangUpShowUI per row. When the
 * scroll view finishes building its objects, the callback set in OnInitWindow records them. While
 * the window is registered for events, each change to TaskManager's canCauseAnLei flag then
 * redraws every recorded row. Opening also opens EasyBuyWindow as a related window.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class HangUpShowWindow : MyWindow
{
    public BetterScrollView mScroll;

    List<HangUpShowUI> mListHangUpShowUI = new List<HangUpShowUI>();

    protected override void OnInitWindow()
    {
        // Replaces the cached row list each time the scroll view reports its objects built, so
        // refreshes reach the current rows.
        mScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
        {
            mListHangUpShowUI.Clear();
            foreach (BetterScrollObject item in _list)
            {
                HangUpShowUI hangUpShow = item as HangUpShowUI;
                mListHangUpShowUI.Add(hangUpShow);
            }
        };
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
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.normal, mbIndependent });
    }


    protected override void OnOpenWindow()
    {
        // ClearData runs before AddItemList, so each opening starts with only the config rows.
        // ResetPosition then scrolls back to the start.
        List<NewHangUpData> list = LoaderManager.Instance.GetAllConfigData<NewHangUpData>();

        mScroll.ClearData();
        mScroll.AddItemList<NewHangUpData>(list);
        mScroll.ResetPosition();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        TaskManager.Instance.actionCanCauseAnLei += OnCanCauseAnLeiChange;
    }

    protected override void OnUnRegister()
    {
        TaskManager.Instance.actionCanCauseAnLei -= OnCanCauseAnLeiChange;
    }


    protected override void OnUpdate()
    {

    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<HangUpShowWindow>(false);
    }

    void OnCanCauseAnLeiChange(bool _open)
    {
        // Unity's overloaded == returns true for a destroyed window, so an event that arrives
        // after destruction stops here.
        if (this == null)
        {
            return;
        }
        foreach (HangUpShowUI ui in mListHangUpShowUI)
        {
            ui.RefreshUI();
        }
    }

}
