// Stands in for NGUI's UIButtonColor, UIButton, UIButtonScale and UIToggle: state and click/change delegates, no tweening visuals.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    /// The object whose widget shows the button's state (the button itself when not set).
    public GameObject tweenTarget { get; set; }

    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    protected Color mDefaultColor = Color.white;
    protected bool mInitDone = false;
    protected UIWidget mWidget;
    protected State mState = State.Normal;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    public Color defaultColor
    {
        get { if (!mInitDone) OnInit(); return mDefaultColor; }
        set { if (!mInitDone) OnInit(); mDefaultColor = value; }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    protected virtual void Awake() { if (!mInitDone) OnInit(); }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = NGUITools.Peek<UIWidget>(tweenTarget);
        if (mWidget != null) mDefaultColor = mWidget.color;
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) OnInit();
        if (mState == state) return;
        mState = state;
        // The colour is set at once, so instant and duration are ignored here; NGUI's
        // UIButtonColor tweens it over duration with TweenColor and is immediate only when instant
        // is asked for.
        if (mWidget != null)
        {
            switch (state)
            {
                case State.Hover: mWidget.color = hover; break;
                case State.Pressed: mWidget.color = pressed; break;
                case State.Disabled: mWidget.color = disabledColor; break;
                default: mWidget.color = mDefaultColor; break;
            }
        }
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public bool dragHighlight = false;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public bool pixelSnap = false;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    [System.NonSerialized] UISprite mSprite;
    [HideInInspector] [SerializeField] string mNormalSprite;
    bool mGrey;

    /// Sprite shown in the normal state; setting it updates the button's sprite.
    public string normalSprite
    {
        get { if (!mInitDone) OnInit(); return mNormalSprite; }
        set
        {
            if (!mInitDone) OnInit();
            mNormalSprite = value;
            if (mSprite != null && mState == State.Normal) mSprite.spriteName = value;
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        mSprite = mWidget as UISprite;
        if (mSprite != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = mSprite.spriteName;
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        if (mSprite == null) return;
        switch (state)
        {
            case State.Normal: mSprite.spriteName = mNormalSprite; break;
            case State.Hover: if (!string.IsNullOrEmpty(hoverSprite)) mSprite.spriteName = hoverSprite; break;
            case State.Pressed: if (!string.IsNullOrEmpty(pressedSprite)) mSprite.spriteName = pressedSprite; break;
            case State.Disabled: if (!string.IsNullOrEmpty(disabledSprite)) mSprite.spriteName = disabledSprite; break;
        }
    }

    /// The game's grey (disabled-look) switch.
    public bool isGrey { get { return mGrey; } }
    public void SetGrey(bool grey) { mGrey = grey; }

    /// NGUI's click: runs onClick with current set to this button.
    protected virtual void OnClick()
    {
        // isEnabled here is only the component's enabled flag, since UIButton does not override
        // it; NGUI's UIButton also requires an enabled collider for isEnabled.
        if (current == null && isEnabled)
        {
            current = this;
            try { EventDelegate.Execute(onClick); }
            finally { current = null; }
        }
    }
}

/// <summary>
/// Fields only: NGUI's UIButtonScale tweens tweenTarget's scale on hover and press, which this stub
/// never does.
/// </summary>
public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget { get; set; }
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;
}

public class UIToggle : UIWidgetContainer
{
    public static BetterList<UIToggle> list = new BetterList<UIToggle>();
    public static UIToggle current;

    public delegate bool Validate(bool choice);

    public int group = 0;
    public UIWidget activeSprite;
    public bool startsActive = false;
    public bool instantTween = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public Validate validator;

    bool mIsActive = true;
    bool mStarted = false;

    /// Before Start the value is only remembered (startsActive); from Start on, changing it runs
    /// onChange, and turning a grouped toggle on turns the others of its group off.
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    public bool isChecked { get { return value; } set { this.value = value; } }

    public static UIToggle GetActiveToggle(int group)
    {
        for (int i = 0; i < list.size; ++i)
        {
            UIToggle toggle = list[i];
            if (toggle != null && toggle.group == group && toggle.mIsActive) return toggle;
        }
        return null;
    }

    protected virtual void OnEnable() { NGUITools.Prune(list); if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }

    protected virtual void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        bool instant = instantTween;
        instantTween = true;
        Set(startsActive);
        instantTween = instant;
    }

    protected virtual void OnClick()
    {
        if (enabled) value = !value;
    }

    public void Set(bool state) { Set(state, true); }

    public void Set(bool state, bool notify)
    {
        if (validator != null && !validator(state)) return;
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        }
        else if (mIsActive != state)
        {
            if (group != 0 && state)
            {
                for (int i = 0; i < list.size; )
                {
                    UIToggle cb = list[i];
                    if (cb != this && cb != null && cb.group == group) cb.Set(false);
                    if (list.size != 0 && list[i] != cb) continue;
                    ++i;
                }
            }
            mIsActive = state;
            // Alpha jumps straight to 1 or 0; NGUI tweens the active sprite's alpha with
            // TweenAlpha unless instantTween is set, and can also play an active animation.
            if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
            if (notify && current == null)
            {
                UIToggle tog = current;
                current = this;
                try { if (EventDelegate.IsValid(onChange)) EventDelegate.Execute(onChange); }
                finally { current = tog; }
            }
        }
    }
}
