/*
 * Shows a text tip at a given position, sizing the background to the text, and closes on any
 * click. The parameters are a Vector3 position followed by the string. Both labels receive the
 * same text, and the difference in their widths sets the background width and the horizontal
 * offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextTipsWindow : MyWindow
{
	public UILabel mLabInfo;
	public UILabel mLabBackInfo;
	public UISprite mSprBk;
	public Transform mTrNode = null;

	private float initBkWidth = 0;
	private float initBkHeight = 0;

	private Vector3 mPos;
	private string mStr;

	protected override void OnInitWindow ()
	{
		initBkHeight = mSprBk.height - mLabInfo.height - mLabInfo.spacingY;
		// Prefab background width, used as the base width for every tip.
		initBkWidth = mSprBk.width;

		mbIndependent = true;
	}

	protected override List<object> OnGetWndParamList ()
	{
		return null;
	}

	protected override void OnSetWndParamList (List<object> _params)
	{
		mPos = (Vector3)_params [0];
		mStr = (string)_params [1];
	}

	protected override void OnOperateRelatedWindow ()
	{
	}

	protected override void OnOpenWindow ()
	{
		mLabBackInfo.text = mStr;
		mLabInfo.text = mStr;

		// For example, with a base width of 300, an info label of 250 and a back label of 200, the
		// background becomes 300−50=250. If the back label is wider than 300, the base width is
		// kept.
		if (mLabBackInfo.width > initBkWidth) {
			mSprBk.width = (int)initBkWidth;
		} else {
			mSprBk.width = (int)initBkWidth - (mLabInfo.width - mLabBackInfo.width);
		}

		float x = 0;
		if (mLabInfo.width <= mLabBackInfo.width) {
			x = 0;
		} else {
			// Shifts right by half the width difference; for example, 250 and 200 give x=25.
			x = (mLabInfo.width - mLabBackInfo.width) / 2f;
		}
		Vector3 offvect3 = new Vector3 (x, 0, 0);
		mTrNode.localPosition = offvect3 + mPos;

		Utils.SetActive (mTrNode, true);
	}

	protected override void OnCloseWindow ()
	{
		Utils.SetActive (mTrNode, false);
	}

	protected override void OnRegisterEvent ()
	{
		// Any click anywhere closes the tip.
		UICamera.onClick += OnClickGameObject;
	}

	protected override void OnUnRegister ()
	{
		UICamera.onClick -= OnClickGameObject;
	}

	protected override void OnUpdate ()
	{
	}

	private void OnClickGameObject (GameObject _go)
	{
		UIManager.Instance.CloseWindow<TextTipsWindow> ();
	}

}
