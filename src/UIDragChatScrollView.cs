using UnityEngine;

/// <summary>
/// Allows dragging of the attached UIScrollView. You typically attach this script to a child of the scroll view.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Drag Chat Scroll View")]
public class UIDragChatScrollView : MonoBehaviour
{
	public UIChatScrollView scrollView;

	[HideInInspector][SerializeField] UIChatScrollView draggablePanel;

	Transform mTrans;
	UIChatScrollView mScroll;
	bool mAutoFind = false;
	bool mStarted = false;

	void OnEnable ()
	{
		mTrans = transform;

		// Moves a value from the older serialized field into scrollView once, then clears it so it
		// is not applied again.
		if (scrollView == null && draggablePanel != null)
		{
			scrollView = draggablePanel;
			draggablePanel = null;
		}

		// Before Start has run, the search waits for Start; after that it repeats on re-enable
		// only when the view was found automatically or is still missing.
		if (mStarted && (mAutoFind || mScroll == null))
			FindScrollView();
	}

	void Start ()
	{
		mStarted = true;
		FindScrollView();
	}

	/// <summary>
	/// Find the scroll view automatically.
	/// </summary>

	void FindScrollView ()
	{
		// If the scroll view is on the parent, don't try to remember it (as we want it to be dynamic in case of re-parenting)
		UIChatScrollView sv = NGUITools.FindInParents<UIChatScrollView>(mTrans);

		// A view found in the parents replaces an empty field, or a previously auto-found one that
		// no longer matches. An assigned view that is also the nearest parent counts as
		// auto-found.
		if (scrollView == null || (mAutoFind && scrollView != sv))
		{
			scrollView = sv;
			mAutoFind = true;
		}
		else if (scrollView == sv)
		{
			mAutoFind = true;
		}
		mScroll = scrollView;
	}

	public void OnPress (bool pressed)
	{
		// When scrollView was swapped from outside since the last search, that choice is kept and
		// automatic searching stops.
		if (mAutoFind && mScroll != scrollView)
		{
			mScroll = scrollView;
			mAutoFind = false;
		}

		if (scrollView && enabled && NGUITools.GetActive(gameObject))
		{
			scrollView.Press(pressed);

			// On release, searching again picks up a new parent scroll view if this object was
			// re-parented during the drag.
			if (!pressed && mAutoFind)
			{
				scrollView = NGUITools.FindInParents<UIChatScrollView>(mTrans);
				mScroll = scrollView;
			}
		}
	}

	public void OnDrag (Vector2 delta)
	{
		if (scrollView && NGUITools.GetActive(this))
			scrollView.Drag();
	}

	/// <summary>
	/// Scroll wheel input is ignored on purpose for chat views.
	/// </summary>
	void OnScroll (float delta)
	{
		
	}
}
