using UnityEngine;

/// <summary>
/// The arrows at the two ends of a scroll view: the start arrow (top, or left for a horizontal
/// view) shows while content lies before the visible area, the end arrow while content lies after
/// it. RefreshArrow measures again (call it after refilling the list); scrolling refreshes it by
/// itself.
/// </summary>
public class UIScrollViewArrow : MonoBehaviour
{
    public UIScrollView mScrollView;
    public GameObject mGoArrowStart;
    public GameObject mGoArrowEnd;

    /// <summary>
    /// Overhang in pixels below which content counts as fully shown.
    /// </summary>
    private const float Tolerance = 1f;

    private Vector2 mLastClipOffset;

    void Start()
    {
        if (mScrollView == null)
        {
            mScrollView = GetComponent<UIScrollView>();
        }
        RefreshArrow();
    }

    void LateUpdate()
    {
        if (mScrollView != null && mScrollView.panel != null && mScrollView.panel.clipOffset != mLastClipOffset)
        {
            RefreshArrow();
        }
    }

    public void RefreshArrow()
    {
        if (mScrollView == null)
        {
            mScrollView = GetComponent<UIScrollView>();
        }
        if (mScrollView == null || mScrollView.panel == null)
        {
            SetArrow(false, false);
            return;
        }

        UIPanel panel = mScrollView.panel;
        mLastClipOffset = panel.clipOffset;

        Vector4 clip = panel.finalClipRegion;
        Bounds bounds = mScrollView.bounds;

        bool before;
        bool after;
        if (mScrollView.movement == UIScrollView.Movement.Vertical)
        {
            float top = clip.y + clip.w * 0.5f;
            float bottom = clip.y - clip.w * 0.5f;
            before = bounds.max.y > top + Tolerance;
            after = bounds.min.y < bottom - Tolerance;
        }
        else
        {
            float left = clip.x - clip.z * 0.5f;
            float right = clip.x + clip.z * 0.5f;
            before = bounds.min.x < left - Tolerance;
            after = bounds.max.x > right + Tolerance;
        }
        SetArrow(before, after);
    }

    private void SetArrow(bool _start, bool _end)
    {
        if (mGoArrowStart != null && mGoArrowStart.activeSelf != _start)
        {
            mGoArrowStart.SetActive(_start);
        }
        if (mGoArrowEnd != null && mGoArrowEnd.activeSelf != _end)
        {
            mGoArrowEnd.SetActive(_end);
        }
    }
}
