/*
 * Adds press-and-hold tips to UI elements. Each TipsNode takes over its target's onPress: pressing
 * records the time, and releasing closes TipsWindow. Update polls every node each frame. After a
 * 0.5-second hold, a node opens TipsWindow with its text (from a callback or a language id), its
 * position relative to the host transform, and its side. One TipsCtrl per GameObject can hold many
 * nodes, and disabling it closes the tip.
 */
using System.Collections.Generic;
using UnityEngine;

public class TipsCtrl:MonoBehaviour
{
	public delegate string TipsStringHandle ();
	
	private class TipsNode
	{
		public TipsNode (Transform _trwnd, Transform _tr, int _lanid, TipsShowSideType _sidetype)
		{
			// Assigning onPress replaces any earlier handler, so a second node on the same target
			// is never pressed.
			UIEventListener.Get (_tr.gameObject).onPress = OnPressTips;
			
			mTrWnd = _trwnd;
			mTr = _tr;
			mLanguageID = _lanid;
			mHandleCallBack = null;
			mSideType = _sidetype;
		}
		
		public TipsNode (Transform _trwnd, Transform _tr, TipsStringHandle _call, TipsShowSideType _sidetype)
		{
			UIEventListener.Get (_tr.gameObject).onPress = OnPressTips;
			
			mTrWnd = _trwnd;
			mTr = _tr;
			mLanguageID = 0;
			mHandleCallBack = _call;
			mSideType = _sidetype;
		}
		
		private void OnPressTips (GameObject _go, bool _press)
		{
			// Releasing before the delay clears the flag, so no tip opens.
			mbHasPressTips = _press;
			mPressTipsTime = GameTime.time;
			
			if (!_press) {
				UIManager.Instance.CloseWindow<TipsWindow> ();
			}
		}
		
		public void OnUpdate ()
		{
			if (mbHasPressTips) {
				// For example, pressed at 10.0, the tip opens at 10.5 or later; clearing the flag
				// below keeps it from reopening while the press is still held.
				if (GameTime.time - mPressTipsTime >= 0.5f) {
					
					string str = string.Empty;
					// The callback takes priority; the language id is used only without one.
					if (mHandleCallBack != null) {
						str = mHandleCallBack ();
					} else {
						str = LanguageManager.Instance.GetLanguage (mLanguageID);
					}
					
					// The parameter order must match TipsWindow.OnSetWndParamList: text, position,
					// side.
					UIManager.Instance.OpenWindowByParamList<TipsWindow> (new List<object>{str, Utils.GetOffPosition (mTr, mTrWnd), mSideType}, false);
					
					mbHasPressTips = false;
				}
			}
		}
		
		private Transform mTrWnd;
		private Transform mTr;
		
		private int mLanguageID;
		private TipsStringHandle mHandleCallBack;
		private TipsShowSideType mSideType;
		
		/// <summary>
		/// 按下表示
		/// </summary>
		private bool mbHasPressTips;
		/// <summary>
		/// 按下时间
		/// </summary>
		private float mPressTipsTime;
	}
	
	
	private List<TipsNode> mList = new List<TipsNode> ();
	
	
	public static TipsCtrl InitTips (GameObject _go, Transform _tr, int _lanid, TipsShowSideType _side = TipsShowSideType.center)
	{
		// Reuses an existing component, so repeated calls add nodes to the same list.
		TipsCtrl ctrl = Utils.GetOrAddComponent<TipsCtrl> (_go);
		ctrl.AddTips (_tr, _lanid, _side);
		return ctrl;
	}

	public static TipsCtrl InitTips (GameObject _go, Transform _tr, TipsStringHandle _call, TipsShowSideType _side = TipsShowSideType.center)
	{
		TipsCtrl ctrl = Utils.GetOrAddComponent<TipsCtrl> (_go);
		ctrl.AddTips (_tr, _call, _side);
		return ctrl;
	}

	
	public void AddTips (Transform _tr, int _lanid, TipsShowSideType _side = TipsShowSideType.center)
	{
		// The host transform is the reference used to compute the tip's offset position.
		mList.Add (new TipsNode (transform, _tr, _lanid, _side));
	}
	
	public void AddTips (Transform _tr, TipsStringHandle _callback, TipsShowSideType _side = TipsShowSideType.center)
	{
		mList.Add (new TipsNode (transform, _tr, _callback, _side));
	}

	private void Update ()
	{
		
		foreach (TipsNode node in mList) {
			node.OnUpdate ();
		}
	}
	
	private void OnDisable ()
	{
		UIManager.Instance.CloseWindow<TipsWindow> ();
	}
}
