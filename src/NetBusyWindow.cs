using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shown while requests wait for the server (MainGame.actionNetBusy). The busy mark appears only
/// after showDelay seconds, so short waits do not flash it; the window blocks input meanwhile.
/// </summary>
public class NetBusyWindow : MyWindow
{
    private const float showDelay = 1f;

    public Transform mTrBusy;

    private float mOpenTime;

    protected override void OnInitWindow()
    {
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
        mOpenTime = Time.time;
        Utils.SetActive(mTrBusy, false);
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
        if (mTrBusy != null && !mTrBusy.gameObject.activeSelf && Time.time - mOpenTime >= showDelay)
        {
            Utils.SetActive(mTrBusy, true);
        }
    }
}
