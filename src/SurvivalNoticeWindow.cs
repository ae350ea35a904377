/*
 * Shows a timed text notice whose string arrives as the first window parameter. While the notice
 * is open, the survival state on TownNoticeManager is off. It is turned back on when a timer
 * matching the info tween's duration ends, or when the player clicks close.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class SurvivalNoticeWindow : MyWindow
{
    public UILabel mLabInfo;
    public TweenAlpha mTwbk;
    public TweenAlpha mTwinfo;
    string mstrinfo;

    protected override void OnInitWindow()
    { 
    }
    protected override List<object> OnGetWndParamList()
    {
        return null;
    }
    protected override void OnSetWndParamList(List<object> _params)
    {
        mstrinfo = (string)_params[0];
    }
    protected override void OnOperateRelatedWindow()
    {

    }
    protected override void OnOpenWindow()
    {
        TownNoticeManager.Instance.SetSurvivalState(false);
        // Both tweens restart from the beginning so a reopened notice plays its fade again.
        mTwbk.ResetToBeginning();
        mTwinfo.ResetToBeginning();
        mLabInfo.text = mstrinfo;
        Timer timer = Timer.CreateTimer();
        // The timer lasts mTwinfo.duration, so the window closes just as the text tween finishes.
        timer.Start(mTwinfo.duration, () =>
        {
            TownNoticeManager.Instance.SetSurvivalState(true);
            UIManager.Instance.CloseWindow<SurvivalNoticeWindow>();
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

    public void OnClickCloseWindow()
    {
        TownNoticeManager.Instance.SetSurvivalState(true);
        UIManager.Instance.CloseWindow<SurvivalNoticeWindow>();
    }
}
