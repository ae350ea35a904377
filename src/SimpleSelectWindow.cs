/*
 * Shows a pop-up list of options at a given position and reports the chosen one. The opener passes
 * a position, a callback, the option list and a title, in that order. OnInitWindow finds the child
 * nodes by path and wires each scroll cell so that a click calls the callback and then closes the
 * window. OnOpenWindow places the node, fills the scroll list and sizes the background to the
 * content.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class SimpleSelectWindow : MyWindow {
	private Transform mTrNode;
	private Transform mTrScroll;
	private BetterScrollView mScrollView;
	private UIPanel mPanel;
	private UILabel mLabTitle;
	private UISprite mSprBk;

	private Vector3 mNodePosition;
	private List<SimpleSelectInfo> mListSelectInfo;
	private System.Action<SimpleSelectInfo> actionSelect;

	private string title;
	protected override void OnInitWindow ()
	{
		mbIndependent = true;
		// The lookups depend on the prefab path node/offset/{title, scroll/scroll, bk}; a missing
		// child throws here.
		mTrNode = transform.Find ("node");
		Transform offset = mTrNode.Find("offset");
		mLabTitle = offset.Find("title").GetComponent<UILabel>();
		mTrScroll = offset.Find ("scroll");
		mScrollView = mTrScroll.Find("scroll").GetComponent<BetterScrollView> ();
		mPanel = mTrScroll.Find ("scroll").GetComponent<UIPanel> ();
		mSprBk = offset.Find ("bk").GetComponent<UISprite> ();
		Utils.SetActive (mTrNode, false);
		// The selection callback runs before the window closes.
		mScrollView.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list) {
			foreach(var info in _list)
			{
				SimpleSelectItemUI ui = info as SimpleSelectItemUI;
				ui.actionClickSelect = delegate(SimpleSelectInfo _selectInfo) {
					if(actionSelect != null)
					{
						actionSelect(_selectInfo);
					}
					UIManager.Instance.CloseWindow<SimpleSelectWindow>();
				};
			}
		};
	}

	protected override List<object> OnGetWndParamList ()
	{
		// Same order OnSetWndParamList reads: position, callback, list, title.
		return new List<object>(){mNodePosition,actionSelect,mListSelectInfo,title};
	}

	protected override void OnSetWndParamList (List<object> _params)
	{
		mNodePosition = (Vector3)_params [0];
		actionSelect = (System.Action<SimpleSelectInfo>)_params [1];
		mListSelectInfo = (List<SimpleSelectInfo>)_params [2];
		// The title entry must be non-null, because ToString is called on it.
		title = _params [3].ToString ();
	}

	protected override void OnOperateRelatedWindow ()
	{
	}

	protected override void OnOpenWindow ()
	{
		// A null list leaves the node hidden.
		if (mListSelectInfo == null)
			return;

		if (!string.IsNullOrEmpty(title)) {
			// A title moves the scroll area down 50 units, and the background below grows by the
			// same 50.
			Utils.SetLocalPositionY(mTrScroll.transform,-50);
			Utils.SetActive(mLabTitle,true);
			mLabTitle.text = title;
		} else {
			Utils.SetLocalPositionY(mTrScroll.transform,0);
			Utils.SetActive(mLabTitle,false);
		}

		Utils.SetActive (mTrNode, true);
		mTrNode.localPosition = mNodePosition;
		mScrollView.ClearData ();
		mScrollView.AddItemList (mListSelectInfo);
		mScrollView.ResetPosition ();

		// The height is capped at the panel's height, plus a 26-unit margin: 4 cells of 60 give
		// 240; with a panel height of 200 the result is 226, or 276 with a title.
		float height = mListSelectInfo.Count * mScrollView.CellHeight;
		if (!string.IsNullOrEmpty (title)) {
			mSprBk.height = (int)Mathf.Min (height, mPanel.height) + 50 + 26;
		} else {
			mSprBk.height = (int)Mathf.Min (height, mPanel.height) + 26;
		}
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

	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<SimpleSelectWindow> ();
	}
}
