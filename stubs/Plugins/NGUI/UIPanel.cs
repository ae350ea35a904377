// Stands in for NGUI's UIPanel, UIRoot, UIScrollView and UIDragScrollView: clip region, depth and scroll position as plain state.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    public static List<UIPanel> list = new List<UIPanel>();

    [HideInInspector] [SerializeField] float mAlpha = 1f;
    [HideInInspector] [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [HideInInspector] [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [HideInInspector] [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [HideInInspector] [SerializeField] int mDepth = 0;
    [HideInInspector] [SerializeField] int mSortingOrder = 0;
    [HideInInspector] [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public bool softBorderPadding = true;

    /// Widgets drawn by this panel (those below it that found it as their panel).
    [System.NonSerialized] public List<UIWidget> widgets = new List<UIWidget>();

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public override float CalculateFinalAlpha(int frameID)
    {
        UIRect p = parent;
        return p != null ? p.CalculateFinalAlpha(frameID) * mAlpha : mAlpha;
    }

    public int depth
    {
        get { return mDepth; }
        set { if (mDepth != value) { mDepth = value; SortList(); } }
    }

    public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    public bool hasClipping { get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask; } }

    public UIPanel parentPanel
    {
        get { return transform.parent != null ? NGUITools.FindInParents<UIPanel>(transform.parent) : null; }
    }

    public int clipCount
    {
        get
        {
            int count = 0;
            for (UIPanel p = this; p != null; p = p.parentPanel) if (p.hasClipping) ++count;
            return count;
        }
    }

    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

    /// Clip rectangle: centre (x, y) and size (z, w) in the panel's local space, before clipOffset.
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector4 finalClipRegion
    {
        get
        {
            Vector2 size = GetViewSize();
            if (mClipping != UIDrawCall.Clipping.None)
                return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
            return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
        }
    }

    /// Clip range as the draw calls get it: centre and half size.
    public Vector4 drawCallClipRange
    {
        get
        {
            Vector4 cr = finalClipRegion;
            cr.z *= 0.5f;
            cr.w *= 0.5f;
            return cr;
        }
    }

    public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

    public float width { get { return GetViewSize().x; } }
    public float height { get { return GetViewSize().y; } }

    public Vector2 GetViewSize()
    {
        if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
        Vector2 size = NGUITools.screenSize;
        UIRoot rt = root;
        if (rt != null) size *= rt.GetPixelSizeAdjustment(Mathf.RoundToInt(size.y));
        return size;
    }

    public override Vector3[] localCorners
    {
        get
        {
            Vector4 cr = finalClipRegion;
            float x0 = cr.x - 0.5f * cr.z;
            float y0 = cr.y - 0.5f * cr.w;
            float x1 = x0 + cr.z;
            float y1 = y0 + cr.w;
            return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            Transform t = transform;
            for (int i = 0; i < 4; ++i) c[i] = t.TransformPoint(c[i]);
            return c;
        }
    }

    /// Centre at (x, y), size width x height (rounded down to even numbers, at least 2).
    public override void SetRect(float x, float y, float width, float height)
    {
        int finalWidth = Mathf.FloorToInt(width + 0.5f);
        int finalHeight = Mathf.FloorToInt(height + 0.5f);
        finalWidth = ((finalWidth >> 1) << 1);
        finalHeight = ((finalHeight >> 1) << 1);
        if (finalWidth < 2) finalWidth = 2;
        if (finalHeight < 2) finalHeight = 2;
        baseClipRegion = new Vector4(Mathf.Floor(x + 0.5f), Mathf.Floor(y + 0.5f), finalWidth, finalHeight);
    }

    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        float offsetX = cr.z * 0.5f;
        float offsetY = cr.w * 0.5f;
        Vector2 minArea = new Vector2(cr.x - offsetX, cr.y - offsetY);
        Vector2 maxArea = new Vector2(cr.x + offsetX, cr.y + offsetY);
        if (softBorderPadding && mClipping == UIDrawCall.Clipping.SoftClip)
        {
            minArea += mClipSoftness;
            maxArea -= mClipSoftness;
        }
        return NGUIMath.ConstrainRect(min, max, minArea, maxArea);
    }

    /// Asks for a redraw; nothing is drawn here, so the widgets are only marked changed.
    public void Refresh()
    {
        for (int i = 0; i < widgets.Count; ++i) if (widgets[i] != null) widgets[i].mChanged = true;
    }

    public void AddWidget(UIWidget w)
    {
        if (w != null && !widgets.Contains(w)) widgets.Add(w);
    }

    public void RemoveWidget(UIWidget w)
    {
        widgets.Remove(w);
    }

    static void SortList()
    {
        // stable: equal depths keep the order they were enabled in
        for (int i = 1; i < list.Count; ++i)
        {
            UIPanel p = list[i];
            int j = i - 1;
            while (j >= 0 && list[j].mDepth > p.mDepth) { list[j + 1] = list[j]; --j; }
            list[j + 1] = p;
        }
    }

    protected override void OnEnable()
    {
        list.RemoveAll(p => p == null);
        if (!list.Contains(this)) list.Add(this);
        SortList();
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        list.Remove(this);
        base.OnDisable();
    }
}

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }
    public enum Constraint { Fit, Fill, FitWidth, FitHeight }

    /// Constrained to 1280x720 fitting the height unless a prefab says otherwise.
    public Scaling scalingStyle = Scaling.Constrained;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool fitWidth = false;
    public bool fitHeight = true;
    public bool shrinkPortraitUI = false;

    public Constraint constraint
    {
        get
        {
            if (fitWidth) return fitHeight ? Constraint.Fit : Constraint.FitWidth;
            return fitHeight ? Constraint.FitHeight : Constraint.Fill;
        }
    }

    public Scaling activeScaling
    {
        // ConstrainedOnMobiles always acts as Flexible in this stub. NGUI picks Constrained on
        // mobile platforms and Flexible elsewhere.
        get { return scalingStyle == Scaling.ConstrainedOnMobiles ? Scaling.Flexible : scalingStyle; }
    }

    public int activeHeight
    {
        get
        {
            Vector2 screen = NGUITools.screenSize;
            if (screen.y <= 0f) return manualHeight;
            float aspect = screen.x / screen.y;
            if (activeScaling == Scaling.Flexible)
            {
                if (screen.y < minimumHeight) { screen.y = minimumHeight; screen.x = screen.y * aspect; }
                else if (screen.y > maximumHeight) { screen.y = maximumHeight; screen.x = screen.y * aspect; }
                return Mathf.RoundToInt((shrinkPortraitUI && screen.y > screen.x) ? screen.y / aspect : screen.y);
            }
            float initialAspect = (float)manualWidth / manualHeight;
            switch (constraint)
            {
                case Constraint.FitWidth: return Mathf.RoundToInt(manualWidth / aspect);
                case Constraint.Fit: return (initialAspect > aspect) ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
                case Constraint.Fill: return (initialAspect < aspect) ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
            }
            return manualHeight;
        }
    }

    public float pixelSizeAdjustment
    {
        get { return GetPixelSizeAdjustment(Mathf.RoundToInt(NGUITools.screenSize.y)); }
    }

    public float GetPixelSizeAdjustment(int height)
    {
        height = Mathf.Max(2, height);
        if (activeScaling == Scaling.Constrained) return (float)activeHeight / height;
        if (height < minimumHeight) return (float)minimumHeight / height;
        if (height > maximumHeight) return (float)maximumHeight / height;
        return 1f;
    }

    protected virtual void OnEnable() { list.RemoveAll(r => r == null); if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }
    protected virtual void Start() { UpdateScale(); }
    protected virtual void Update() { UpdateScale(); }

    /// The root scales its content so that activeHeight pixels span two world units.
    public void UpdateScale()
    {
        float h = activeHeight;
        if (h > 0f)
        {
            float size = 2f / h;
            Vector3 ls = transform.localScale;
            if (Mathf.Abs(ls.x - size) > float.Epsilon || Mathf.Abs(ls.y - size) > float.Epsilon || Mathf.Abs(ls.z - size) > float.Epsilon)
                transform.localScale = new Vector3(size, size, size);
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public enum DragEffect { None, Momentum, MomentumAndSpring }
    public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }

    public delegate void OnDragNotification();

    public static BetterList<UIScrollView> list = new BetterList<UIScrollView>();

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits = false;
    public bool smoothDragStart = true;
    public bool iOSDragEmulation = true;
    public float scrollWheelFactor = 0.25f;
    public float momentumAmount = 35f;
    public float dampenStrength = 9f;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public Vector2 customMovement = new Vector2(1f, 0f);

    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onMomentumMove;
    public OnDragNotification onStoppedMoving;

    UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) InitPanel();
            return mPanel;
        }
    }

    void InitPanel()
    {
        mPanel = GetComponent<UIPanel>();
        if (mPanel != null && mPanel.clipping == UIDrawCall.Clipping.None)
            mPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
    }

    protected virtual void Awake() { InitPanel(); }
    protected virtual void OnEnable() { NGUITools.Prune(list); if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }

    /// Bounds of the widgets below the scroll view, in its own space.
    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    /// Moves the content back to its start: its contentPivot corner at the same corner of the view.
    public void ResetPosition()
    {
        if (!NGUITools.GetActive(this)) return;
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y, false);
    }

    /// x, y in 0..1: how far the content is scrolled from its left/top edge to its right/bottom edge.
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 clip = p.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;
        if (p.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= p.clipSoftness.x;
            right += p.clipSoftness.x;
            bottom -= p.clipSoftness.y;
            top += p.clipSoftness.y;
        }
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);
        if (!updateScrollbars)
        {
            Vector3 pos = transform.localPosition;
            if (canMoveHorizontally) pos.x += clip.x - ox;
            if (canMoveVertically) pos.y += clip.y - oy;
            transform.localPosition = pos;
        }
        if (canMoveHorizontally) clip.x = ox;
        if (canMoveVertically) clip.y = oy;
        Vector4 cr = p.baseClipRegion;
        p.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
    }

    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            p.clipOffset = co;
        }
    }

    public void MoveAbsolute(Vector3 absolute)
    {
        Vector3 a = transform.InverseTransformPoint(absolute);
        Vector3 b = transform.InverseTransformPoint(Vector3.zero);
        MoveRelative(a - b);
    }

    /// Moves the content back inside the view at once; true when it had to move.
    public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

    /// <summary>
    /// The instant flag is ignored: the content is always moved at once. NGUI moves it at once only
    /// when instant is true or dragEffect is not MomentumAndSpring, and otherwise springs it back
    /// over several frames.
    /// </summary>
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        UIPanel p = panel;
        if (p == null) return false;
        Bounds b = bounds;
        Vector3 constraint = p.CalculateConstrainOffset(b.min, b.max);
        if (!horizontal) constraint.x = 0f;
        if (!vertical) constraint.y = 0f;
        if (constraint.sqrMagnitude > 0.1f)
        {
            MoveRelative(constraint);
            return true;
        }
        return false;
    }

    /// <summary>
    /// These four do nothing here, because the stub has no cached bounds and no scrollbars; bounds
    /// is measured anew on every read. In NGUI, InvalidateBounds forces the cached bounds to be
    /// recalculated, and the UpdateScrollbars calls move the attached scrollbars to the current
    /// scroll position.
    /// </summary>
    public void InvalidateBounds() { }
    public void UpdatePosition() { }
    public void UpdateScrollbars() { }
    public void UpdateScrollbars(bool recalculateBounds) { }
}

/// <summary>
/// This only holds the scroll view reference. NGUI's component passes press, drag and scroll-wheel
/// events on to that scroll view.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
