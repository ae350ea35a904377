/*
 * Shows a text-only load progress. SetLoadProgress turns a 0-to-1 fraction into a percentage, and
 * the other window hooks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageWindow : MyWindow
{
    UILabel progress;

    protected override void OnInitWindow()
    {
        progress = transform.Find("bk/Progress").GetComponent<UILabel>();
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
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
    }

    public  void SetLoadProgress(float _progress)
    {
        // The cast truncates: 0.456 shows 45%, and 0.999 shows 99%, so 100% appears only at 1 or
        // above.
        progress.text = (int)(_progress * 100) + "%";
    }
}
