// Stands in for NGUI's UIRect, UIWidget, UIWidgetContainer and UIDrawCall: widget state (size, pivot, depth, colour, alpha), no rendering.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    protected bool mStarted = false;

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }

    /// The nearest UIRect above this one.
    public UIRect parent
    {
        get { return transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent) : null; }
    }

    public UIRoot root
    {
        get { return NGUITools.FindInParents<UIRoot>(transform); }
    }

    public abstract float alpha { get; set; }

    public abstract float CalculateFinalAlpha(int frameID);

    public abstract Vector3[] localCorners { get; }
    public abstract Vector3[] worldCorners { get; }

    public virtual void SetRect(float x, float y, float width, float height) { }

    /// <summary>
    /// Anchors are never applied here, because both calls do nothing, where NGUI positions the
    /// rectangle from the anchor targets. Anchor fields set on a widget therefore leave it where it
    /// is.
    /// </summary>
    public void ResetAnchors() { }
    public void UpdateAnchors() { }
    public virtual void ResetAndUpdateAnchors() { ResetAnchors(); UpdateAnchors(); }

    public virtual void Invalidate(bool includeChildren) { }

    protected virtual void Awake() { }
    protected virtual void OnEnable() { OnInit(); }
    protected virtual void OnDisable() { }
    protected virtual void Start() { mStarted = true; OnStart(); }
    protected virtual void Update() { OnUpdate(); }

    protected virtual void OnInit() { }
    protected virtual void OnStart() { }
    protected virtual void OnUpdate() { }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public delegate void OnDimensionsChanged();
    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    public OnDimensionsChanged onChange;
    public OnPostFillCallback onPostFill;
    public UIDrawCall.OnRenderCallback onRender;

    /// Set by the game's UIGroup: the widget counts as visible whatever its panel says.
    public bool alwaysVisiable = false;

    [System.NonSerialized] public bool mChanged = true;

    UIPanel mPanel;
    UIDrawCall mDrawCall;
    bool mGrey;

    /// The draw call this widget belongs to; no rendering happens here, so it stays null.
    public UIDrawCall drawCall { get { return mDrawCall; } set { mDrawCall = value; } }

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) CreatePanel();
            return mPanel;
        }
        set { mPanel = value; }
    }

    public UIPanel CreatePanel()
    {
        if (mPanel == null && enabled && gameObject.activeInHierarchy)
        {
            mPanel = NGUITools.FindInParents<UIPanel>(transform);
            if (mPanel != null) mPanel.AddWidget(this);
        }
        return mPanel;
    }

    void RemoveFromPanel()
    {
        if (mPanel != null) { mPanel.RemoveWidget(this); mPanel = null; }
    }

    public Color color
    {
        get { return mColor; }
        set { if (mColor != value) { mColor = value; mChanged = true; } }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { if (mColor.a != value) { mColor.a = value; mChanged = true; } }
    }

    public float finalAlpha { get { return CalculateFinalAlpha(0); } }

    /// <summary>
    /// The frame number is ignored and nothing is cached, so every call walks up the parents again.
    /// NGUI keeps the result for the frame it was worked out in.
    /// </summary>
    public override float CalculateFinalAlpha(int frameID)
    {
        UIRect p = parent;
        return p != null ? p.CalculateFinalAlpha(frameID) * mColor.a : mColor.a;
    }

    public bool isVisible
    {
        // Panel clipping plays no part here, unlike NGUI, where a widget outside its panel's clip
        // area is not visible. Only the enabled state, the active state and alpha count.
        get { return enabled && gameObject.activeInHierarchy && (alwaysVisiable || finalAlpha > 0.001f); }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { if (mPivot != value) { mPivot = value; mChanged = true; } }
    }

    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    public int depth
    {
        get { return mDepth; }
        set { if (mDepth != value) { mDepth = value; mChanged = true; } }
    }

    public virtual int minWidth { get { return 2; } }
    public virtual int minHeight { get { return 2; } }

    public int width
    {
        get { return mWidth; }
        set { SetDimensions(value, mHeight); }
    }

    public int height
    {
        get { return mHeight; }
        set { SetDimensions(mWidth, value); }
    }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public void SetDimensions(int w, int h)
    {
        if (w < minWidth) w = minWidth;
        if (h < minHeight) h = minHeight;
        if (mWidth != w || mHeight != h)
        {
            mWidth = w;
            mHeight = h;
            mChanged = true;
            OnDimensionsSet();
            if (onChange != null) onChange();
        }
    }

    protected virtual void OnDimensionsSet() { }

    /// Places the widget so that its rectangle has the given bottom-left corner and size.
    public override void SetRect(float x, float y, float w, float h)
    {
        Vector2 po = pivotOffset;
        float fx = Mathf.Lerp(x, x + w, po.x);
        float fy = Mathf.Lerp(y, y + h, po.y);
        int finalWidth = Mathf.FloorToInt(w + 0.5f);
        int finalHeight = Mathf.FloorToInt(h + 0.5f);
        if (po.x == 0.5f) finalWidth = ((finalWidth >> 1) << 1);
        if (po.y == 0.5f) finalHeight = ((finalHeight >> 1) << 1);
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Floor(fx + 0.5f);
        pos.y = Mathf.Floor(fy + 0.5f);
        transform.localPosition = pos;
        SetDimensions(finalWidth, finalHeight);
    }

    public virtual Vector4 drawingDimensions
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
        }
    }

    public virtual Vector4 border { get { return Vector4.zero; } set { } }

    public override Vector3[] localCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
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

    /// <summary>
    /// Setting material, mainTexture or shader on a widget that does not override them is silently
    /// ignored here, where NGUI throws NotImplementedException.
    /// </summary>
    public virtual Material material { get { return null; } set { } }
    public virtual Texture mainTexture { get { Material mat = material; return mat != null ? mat.mainTexture : null; } set { } }
    public virtual Shader shader { get { Material mat = material; return mat != null ? mat.shader : null; } set { } }

    /// The game's grey (disabled-look) switch.
    public bool isGrey { get { return mGrey; } }
    public virtual void SetGrey(bool grey) { if (mGrey != grey) { mGrey = grey; mChanged = true; } }

    public virtual void MarkAsChanged() { mChanged = true; }

    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        pos.z = Mathf.Round(pos.z);
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        transform.localPosition = pos;
        Vector3 ls = transform.localScale;
        transform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
    }

    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

    protected override void OnInit()
    {
        base.OnInit();
        RemoveFromPanel();
        mChanged = true;
        CreatePanel();
    }

    protected override void OnDisable()
    {
        RemoveFromPanel();
        base.OnDisable();
    }

    protected virtual void OnDestroy() { RemoveFromPanel(); }
}

public abstract class UIWidgetContainer : MonoBehaviour { }

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping : int { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }

    public delegate void OnRenderCallback(Material mat);

    public int renderQueue = 3000;
    public OnRenderCallback onRender;
}
