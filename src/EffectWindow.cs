/*
 * Plays one UI effect chosen by id and closes itself after a timer. The id arrives as the first
 * window parameter, and init marks the window independent with a locked depth. OnOpenWindow starts
 * the effect and a timer whose callback closes the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectWindow : MyWindow
{
    public UIEffect mUIEffect;

    //属性
    private int mEffectId;

    protected override void OnInitWindow()
    {
        this.mbIndependent = true;
        mbLockDepth = true;
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object> { mEffectId };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mEffectId = (int)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {

    }

    protected override void OnOpenWindow()
    {
        GameUtils.ShowUIEffect(null, mUIEffect, mEffectId);

        Timer timer = Timer.CreateTimer();
        // The callback closes the window by type, so it closes whichever EffectWindow is open.
        timer.Start(2, delegate ()
        {
            // Unity's overloaded equality treats a destroyed window as null, so the callback does
            // nothing once this window object is gone.
            if (this == null)
            {
                return;
            }

            UIManager.Instance.CloseWindow<EffectWindow>();
        });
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
