/*
 * A window with a single label that `InVoice` and `OutVoice` switch between two fixed prompt
 * strings; its other lifecycle hooks do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class SpeechWindow : MyWindow
{
    private UILabel text;


	protected override void OnInitWindow()
	{
        // The label is found once under the child "info", so the prompt setters work only after
        // the window is initialised.
        text = transform.Find("info").GetComponent<UILabel>();
	}

    protected override List<object> OnGetWndParamList()
    {
        // Returns null, so the window saves no parameters.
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

	public void OnClickClose()
	{
	}

    public void InVoice()
    {
        text.text = "手指滑开,取消发送";
    }

    public void OutVoice()
    {
        text.text = "松开手指,取消发送";
    }
}
