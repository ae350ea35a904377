// Stands in for NGUI's UIProgressBar and UISlider: a 0..1 value with steps and onChange, shown as the foreground's fill.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public delegate void OnDragFinished();

    public static UIProgressBar current;

    public OnDragFinished onDragFinished;
    public Transform thumb;

    [HideInInspector] [SerializeField] protected UIWidget mBG;
    [HideInInspector] [SerializeField] protected UIWidget mFG;
    [HideInInspector] [SerializeField] protected float mValue = 1f;
    [HideInInspector] [SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

    protected bool mStarted = false;

    public int numberOfSteps = 0;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    public UIWidget foregroundWidget { get { return mFG; } set { if (mFG != value) { mFG = value; ForceUpdate(); } } }
    public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }

    public FillDirection fillDirection
    {
        get { return mFill; }
        set { if (mFill != value) { mFill = value; if (mStarted) ForceUpdate(); } }
    }

    /// The value, snapped to numberOfSteps when there are more than one.
    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set { Set(value, true); }
    }

    public float alpha
    {
        get
        {
            if (mFG != null) return mFG.alpha;
            if (mBG != null) return mBG.alpha;
            return 1f;
        }
        set
        {
            if (mFG != null) mFG.alpha = value;
            if (mBG != null) mBG.alpha = value;
        }
    }

    /// Changing the value after Start runs onChange (while the bar is active) with current set.
    protected void Set(float val, bool notify)
    {
        val = Mathf.Clamp01(val);
        if (mValue == val) return;
        float before = value;
        mValue = val;
        if (mStarted && before != value)
        {
            if (notify && NGUITools.GetActive(this) && EventDelegate.IsValid(onChange))
            {
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = null; }
            }
            ForceUpdate();
        }
    }

    protected virtual void Start()
    {
        mStarted = true;
        if (current == null && onChange != null && onChange.Count > 0)
        {
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
        ForceUpdate();
    }

    /// Shows the value on a filled foreground sprite.
    public virtual void ForceUpdate()
    {
        // Only a foreground that is a Filled UIBasicSprite changes here, and its fill direction is
        // left as it was set. NGUI's bar also resizes the draw region of any other foreground
        // widget and moves the thumb, which this stub never touches.
        UIBasicSprite sprite = mFG as UIBasicSprite;
        if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
        {
            bool inverted = mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom;
            sprite.fillAmount = value;
            sprite.invert = inverted;
        }
    }
}

public class UISlider : UIProgressBar
{
    public float sliderValue { get { return value; } set { this.value = value; } }
}
