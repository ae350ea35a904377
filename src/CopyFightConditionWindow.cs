using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the win condition of a chapter fight at the start of the battle, then closes itself
/// after showTime seconds (or on a click).
/// </summary>
public class CopyFightConditionWindow : MyWindow
{
    private const float showTime = 3f;

    public UILabel mLabCondition;

    private string mCondition = string.Empty;
    private float mOpenTime;

    protected override void OnInitWindow()
    {
        mbIndependent = true;
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mCondition };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mCondition = (string)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        mOpenTime = Time.time;
        mLabCondition.text = mCondition;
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
        if (Time.time - mOpenTime >= showTime)
        {
            UIManager.Instance.CloseWindow<CopyFightConditionWindow>();
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<CopyFightConditionWindow>();
    }
}
