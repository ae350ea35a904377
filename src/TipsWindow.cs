/*
 * Shows tip text with a background sized to it, placed relative to a given position according to
 * TipsShowSideType. OnInitWindow measures the padding between the background and the label once
 * from the prefab. OnOpenWindow then sets the text, positions the node and resizes the background.
 * The parameters are saved and restored in the same order: text, position, side. Any click closes
 * the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class TipsWindow : MyWindow
{
	private Transform mTrNode;
	private UILabel mLabInfo;
	private UISprite mSprBk;

	private float mSpcX;
	private float mSpcY;

	private string mStrTips;
	private Vector3 mPosition;
	private TipsShowSideType mTipsShowSideType;

	protected override void OnInitWindow ()
	{
		mTrNode = transform.Find ("data");
		mLabInfo = mTrNode.Find ("info").GetComponent<UILabel> ();
		mSprBk = mTrNode.Find ("bk").GetComponent<UISprite> ();
		// Padding example: a background of 200 and a label of 160 give 40, so a 300-wide label
		// later gets a 340-wide background.
		mSpcX = mSprBk.width - mLabInfo.width;
		mSpcY = mSprBk.height - mLabInfo.height;
	}

	protected override List<object> OnGetWndParamList ()
	{
		return new List<object> {mStrTips, mPosition, mTipsShowSideType};
	}

	protected override void OnSetWndParamList (List<object> _params)
	{
		mStrTips = (string)_params [0];
		mPosition = (Vector3)_params [1];
		// The third parameter is unboxed as int before being converted to the side type.
		mTipsShowSideType = (TipsShowSideType)((int)_params [2]);
	}

	protected override void OnOperateRelatedWindow ()
	{
	}

	protected override void OnOpenWindow ()
	{
		mLabInfo.text = mStrTips;

		// For example, a position of (100,0) with a 80-wide label gives (0,50) for topleft and
		// (60,−50) for topcenter. Side values not listed leave the node where it was.
		switch (mTipsShowSideType) {
		case TipsShowSideType.topleft:
			mTrNode.localPosition = mPosition - new Vector3 (mLabInfo.width + 20, -50);
			break;
		case TipsShowSideType.toptight:
			mTrNode.localPosition = mPosition + new Vector3 (20, -50);
			break;
		case TipsShowSideType.topcenter:
			mTrNode.localPosition = mPosition - new Vector3 (mLabInfo.width / 2, 50);
			break;
		case TipsShowSideType.topright:
			mTrNode.localPosition = mPosition + new Vector3 (mLabInfo.width, 50);
			break;
		case TipsShowSideType.center:
			mTrNode.localPosition = mPosition;
			break;
		default:
			break;
		}
		// Runs after setting the text so the label size reflects the new string.
		mSprBk.width = mLabInfo.width + (int)mSpcX;
		mSprBk.height = mLabInfo.height + (int)mSpcY;
	}

	protected override void OnCloseWindow ()
	{
	}

	protected override void OnRegisterEvent ()
	{
		UICamera.onClick += OnClickGameObject;
	}

	protected override void OnUnRegister ()
	{
		UICamera.onClick -= OnClickGameObject;
	}

	protected override void OnUpdate ()
	{
	}

	public void OnClickClose ()
	{
		UIManager.Instance.CloseWindow<TipsWindow> ();
	}

	private void OnClickGameObject (GameObject _go)
	{
		UIManager.Instance.CloseWindow<TipsWindow> ();
	}

}
