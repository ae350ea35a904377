/*
 * Independent popup showing a title's name in its quality colour, plus its description and notice
 * text. The title arrives as the first parameter in OnSetWndParamList, and OnOpenWindow relies on
 * it having been set. The popup closes only through OnClickClose.
 */
using System.Collections.Generic;
using UnityEngine;

public class TitleTipsWindow : MyWindow
{
	private UILabel mLabName;
	private UILabel mLabDes;
	private UILabel mLabNotice;

	private TitleInfo mTitleInfo;

	protected override void OnInitWindow ()
	{
		mbIndependent = true;
		
		Transform trans = transform.Find ("data");
		mLabName = trans.Find ("name").GetComponent<UILabel> ();
		mLabDes = trans.Find ("des").GetComponent<UILabel> ();
		mLabNotice = trans.Find ("notice").GetComponent<UILabel> ();
	}

	protected override List<object> OnGetWndParamList ()
	{
		return null;
	}

	protected override void OnSetWndParamList (List<object> _params)
	{
		mTitleInfo = (TitleInfo)_params [0];
	}

	protected override void OnOperateRelatedWindow ()
	{

	}

	protected override void OnOpenWindow ()
	{
		mLabName.text = mTitleInfo.name;
		mLabName.color = mTitleInfo.qualityColor;
		mLabDes.text = mTitleInfo.desStr;
		mLabNotice.text = mTitleInfo.noticeStr;
	}

	protected override void OnCloseWindow ()
	{
	}

	protected override void OnRegisterEvent ()
	{
	}

	protected override void OnUnRegister ()
	{
	}

	protected override void OnUpdate ()
	{
	}

	public void OnClickClose ()
	{
		UIManager.Instance.CloseWindow<TitleTipsWindow> ();
	}
}
