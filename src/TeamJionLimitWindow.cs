/*
 * Lets the player pick a join limit mode, free or level, each shown as a button with a selection
 * marker. The limit input is enabled only in level mode. OnInitWindow binds one button per enum
 * value and stores that value on the button's listener, so the shared OnClickChange can read back
 * which mode was clicked. The chosen mode lives in mLimitType, and OnRefreshInfo mirrors it onto
 * the markers and the input.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class TeamJionLimitWindow : MyWindow
{
	public enum LimitType:int
	{
		free = 0,
		level = 1,
	}

	private LimitType mLimitType = LimitType.free;

	private Dictionary<LimitType, UISprite> mDicSelect = new Dictionary<LimitType, UISprite> ();

	private UIInput mInput;
	private BoxCollider mBoxCollider;

	protected override void OnInitWindow ()
	{
		Transform trans = transform.Find ("data");

		// Button nodes must be named after the enum members ("btn/free", "btn/level"), so a new
		// enum value needs a matching child node.
		foreach (LimitType limittype in Enum.GetValues (typeof(LimitType))) {
			Transform tr = trans.Find ("btn/" + limittype.ToString ());
			UIEventListener listener = UIEventListener.Get (tr.gameObject);
			listener.parameter = limittype;
			listener.onClick = OnClickChange;
			mDicSelect.Add (limittype, tr.Find ("select").GetComponent<UISprite> ());
		}

		mInput = trans.Find ("limit").GetComponent<UIInput> ();
		// Toggling this collider is how the input is made clickable only in level mode.
		mBoxCollider = mInput.transform.GetComponent<BoxCollider> ();
	}

	protected override List<object> OnGetWndParamList ()
	{
		return null;
	}

	protected override void OnSetWndParamList (List<object> _params)
	{
		
	}

	protected override void OnOperateRelatedWindow ()
	{
		
	}

	protected override void OnOpenWindow ()
	{
		OnRefreshInfo ();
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
		UIManager.Instance.CloseWindow<TeamJionLimitWindow> ();
	}

	private void OnRefreshInfo ()
	{
		foreach (LimitType limittype in Enum.GetValues (typeof(LimitType))) {
			// Exactly one marker is shown, the one for the current mode.
			Utils.SetActive (mDicSelect [limittype], mLimitType == limittype);
		}

		mBoxCollider.enabled = mLimitType == LimitType.level;
	}

	private void OnClickChange (GameObject _go)
	{
		UIEventListener _es = _go.GetComponent<UIEventListener> ();
		// Reads back the boxed enum value stored in OnInitWindow.
		LimitType clicktype = (LimitType)_es.parameter;

		// Re-clicking the active mode skips the refresh.
		if (mLimitType != clicktype) {
			mLimitType = clicktype;
			OnRefreshInfo ();
		}
	}

	private int nowValue {
		get {
			if (string.IsNullOrEmpty (mInput.value)) {
				return 0;
			}
			return int.Parse (mInput.value);
		}
	}
	
	public void OnClickInputChange ()
	{
	
	}
}
