using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Busy overlay shown while a login, server list or reconnect is in progress. It opens above the
/// other windows and swallows input until the caller closes it.
/// </summary>
public class WaitForLoadingWindow : MyWindow
{
    protected override void OnInitWindow()
    {
        // Stays open across full-screen windows and is never part of the screen history.
        mbIndependent = true;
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

    protected override void OnUpdate()
    {
    }
}
