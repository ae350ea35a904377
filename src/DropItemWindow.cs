/*
 * Plays an animation each time an item is added to the bag, taking one queued entry at a time from
 * TownNoticeManager. Each entry gets a pooled FinalItemUI that moves toward the target widget
 * while it shrinks to zero over one second. An AsyncDoingManager callback returns the UI to the
 * pool when the animation ends. The window closes itself once no entries remain pending and every
 * UI it created is back in the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DraviLix;

public class DropItemWindow : MyWindow
{

	public Transform mTrNode;
	public UIWidget mTrTarget;
	/// <summary>
	/// Pool of idle item UIs. mNewUICount counts every UI ever created, so the pool is full when no
	/// animation is running.
	/// </summary>
	private Queue<FinalItemUI> mQuDropItemUI = new Queue<FinalItemUI> ();
	/// <summary>
	/// Minimum gap, in unscaled seconds, between two items starting their animation.
	/// </summary>
	private static readonly float waitTime = 0.3f;
	private AsyncDoingManager mAsyncDoingManager;
	private Vector3 mTargetPos;
	private float mLastShowTime;
	private int mNewUICount;

	protected override void OnInitWindow ()
	{
		mbIndependent = true;

		mbHideGuide = true;


		mAsyncDoingManager = new AsyncDoingManager ();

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

		int dir = 1;

		mTrTarget.ResetAndUpdateAnchors ();

		// With dir at 1, the target is 105 units left of the target widget. The node's position is
		// subtracted because the item UIs are children of mTrNode and move in its local space.
		mTargetPos = mTrTarget.transform.localPosition + new Vector3 (-105 * dir, 0, 0) - this.mTrNode.localPosition;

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
		// The window closes only when there is nothing left to show and no UI is still animating.
		// If nothing was ever created, both counts are 0, so only the manager flag keeps the
		// window open.
		if (!TownNoticeManager.Instance.hasShowBagAddItem && mNewUICount == this.mQuDropItemUI.Count) {
			UIManager.Instance.CloseWindow<DropItemWindow> (false);
		} else if (Time.realtimeSinceStartup - mLastShowTime > waitTime) {
			BagItemAddData data = TownNoticeManager.Instance.DequeueBagItemAddData ();

			if (data != null) {
				mLastShowTime = Time.realtimeSinceStartup;

				FinalItemUI ui = GetUI ();
				SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic (106);
				ui.SetItem (data.item, data.addcount, false, false, false, false, false, false);

				Hashtable targeMove = new Hashtable ();
				targeMove.Add ("position", mTargetPos);
				targeMove.Add ("islocal", true);
				targeMove.Add ("time", 1f);
				targeMove.Add ("easetype", "easeInOutExpo");

				iTween.MoveTo (ui.gameObject, targeMove);

				// The transform is reset because a pooled UI keeps the position and zero scale
				// from its last run.
				ui.transform.localPosition = Vector3.zero;
				ui.transform.localScale = Vector3.one;

				Hashtable targeSize = new Hashtable ();
				targeSize.Add ("scale", Vector3.zero);
				targeSize.Add ("time", 1f);
				targeSize.Add ("easetype", "easeInOutExpo");

				iTween.ScaleTo (ui.gameObject, targeSize);

				// After the 1-second tween time, the UI goes back to the pool and its tweens are
				// stopped.
				mAsyncDoingManager.AddAsyncDoing (null, null, (a) => 
				                                  {
					FinalItemUI sui = (FinalItemUI)a;
					RevertUI (sui);
					iTween.Stop (sui.gameObject);
				}, 1f, 0, ui);
			}
		}

		// This runs every frame, even on the closing frame, so the queued return-to-pool callbacks
		// still fire.
		mAsyncDoingManager.OnUpdate ();
	}

	private FinalItemUI GetUI ()
	{
		FinalItemUI ui;
		if (mQuDropItemUI.Count > 0) {
			ui = mQuDropItemUI.Dequeue ();
			ui.gameObject.SetActive (true);
		} else {
			GameObject go = LoaderManager.Instance.GetUIPrefab ("FinalItemUI");
			Utils.SetTransParent (go, mTrNode);

			ui = go.GetComponent<FinalItemUI> ();
			mNewUICount++;
		}
		return ui;
	}

	/// <summary>
	/// The UI is hidden and put back in the pool so GetUI can reuse it instead of loading a new
	/// prefab.
	/// </summary>
	private void RevertUI (FinalItemUI _ui)
	{
		_ui.gameObject.SetActive (false);
		mQuDropItemUI.Enqueue (_ui);
	}
}
