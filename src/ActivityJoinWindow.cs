using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shown for an activity that has no NPC to walk to: its name and the notice text telling how to
/// take part. Parameter: { ActivityInfo activity }.
/// </summary>
public class ActivityJoinWindow : MyWindow
{
    public UILabel mLabName;
    public UILabel mLabInfo;

    private ActivityInfo mActivityInfo;

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mActivityInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mActivityInfo = (ActivityInfo)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        if (mActivityInfo == null)
        {
            return;
        }
        mLabName.text = mActivityInfo.name;
        mLabInfo.text = mActivityInfo.ShowNoticesId > 0 ? LanguageManager.Instance.GetLanguage(mActivityInfo.ShowNoticesId) : string.Empty;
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

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ActivityJoinWindow>();
    }
}
