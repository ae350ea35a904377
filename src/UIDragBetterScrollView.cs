using UnityEngine;

/// <summary>
/// Allows dragging of the attached UIScrollView. You typically attach this script to a child of the scroll view.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Drag BetterScroll View")]
public class UIDragBetterScrollView : MonoBehaviour
{
	public BetterScrollView scrollView;

	Transform mTrans;
	BetterScrollView mScroll;
	bool mAutoFind = false;

	void OnEnable ()
	{
		mTrans = transform;
		FindScrollView();
	}

	/// <summary>
	/// Find the scroll view automatically.
	/// </summary>

	void FindScrollView ()
	{
		if(scrollView == null)
		{
			scrollView = NGUITools.FindInParents<BetterScrollView>(mTrans);
		}
		
		mScroll = scrollView;
	}

	public void OnPress (bool pressed)
	{
		// mAutoFind starts false and nothing here sets it true, so this block and the re-search
		// after release do not run unless it is changed elsewhere.
		if (mAutoFind && mScroll != scrollView)
		{
			mScroll = scrollView;
			mAutoFind = false;
		}
		
		// Press is forwarded only while this component is enabled and its GameObject is active.
		if (scrollView && enabled && NGUITools.GetActive(gameObject))
		{
			scrollView.Press(pressed);

			if (!pressed && mAutoFind)
			{
				scrollView = NGUITools.FindInParents<BetterScrollView>(mTrans);
				mScroll = scrollView;
			}
		}
	}

	public void OnDrag (Vector2 delta)
	{
		// Drag is called with no arguments; the scroll view works out the movement itself.
		if (scrollView && NGUITools.GetActive(this))
			scrollView.Drag();
	}

	void OnScroll (float delta)
	{
		if (scrollView && NGUITools.GetActive(this)){
			scrollView.Scroll(delta);
		} 
	}
}
