// Stands in for NGUI's UIEventListener (with this game's onLongPress and parameter) and UICamera's static event state; no real input.
using System.Collections.Generic;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

    /// The game's per-listener payload (a page, an index, an element...).
    public object parameter;

    public VoidDelegate onSubmit;
    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public BoolDelegate onHover;
    public BoolDelegate onPress;
    public BoolDelegate onSelect;
    public FloatDelegate onScroll;
    public VoidDelegate onDragStart;
    public VectorDelegate onDrag;
    public VoidDelegate onDragOver;
    public VoidDelegate onDragOut;
    public VoidDelegate onDragEnd;
    public ObjectDelegate onDrop;
    public KeyCodeDelegate onKey;

    /// The game's long press: fired once when a press is held for longPressTime seconds; the
    /// click at the release of that press is then not reported.
    public VoidDelegate onLongPress;
    public float longPressTime = 1f;

    // A disabled listener reports nothing (the game disables it together with the collider that
    // would otherwise catch the touches).
    bool mPressed;
    bool mLongPressed;
    float mPressTime;

    /// <summary>
    /// Each handler here tests the component's enabled flag; NGUI's listener does not, since Unity
    /// sends these messages to disabled components too, and instead checks that the object's
    /// collider is enabled.
    /// </summary>
    void OnSubmit() { if (enabled && onSubmit != null) onSubmit(gameObject); }

    void OnClick()
    {
        if (mLongPressed) { mLongPressed = false; return; }
        if (enabled && onClick != null) onClick(gameObject);
    }

    void OnDoubleClick() { if (enabled && onDoubleClick != null) onDoubleClick(gameObject); }
    void OnHover(bool isOver) { if (enabled && onHover != null) onHover(gameObject, isOver); }

    void OnPress(bool isPressed)
    {
        if (isPressed) { mPressed = true; mLongPressed = false; mPressTime = RealTime.time; }
        else mPressed = false;
        if (enabled && onPress != null) onPress(gameObject, isPressed);
    }

    void OnSelect(bool selected) { if (enabled && onSelect != null) onSelect(gameObject, selected); }
    void OnScroll(float delta) { if (enabled && onScroll != null) onScroll(gameObject, delta); }
    void OnDragStart() { if (enabled && onDragStart != null) onDragStart(gameObject); }
    void OnDrag(Vector2 delta) { if (enabled && onDrag != null) onDrag(gameObject, delta); }
    void OnDragOver() { if (enabled && onDragOver != null) onDragOver(gameObject); }
    void OnDragOut() { if (enabled && onDragOut != null) onDragOut(gameObject); }
    void OnDragEnd() { if (enabled && onDragEnd != null) onDragEnd(gameObject); }
    void OnDrop(GameObject go) { if (enabled && onDrop != null) onDrop(gameObject, go); }
    void OnKey(KeyCode key) { if (enabled && onKey != null) onKey(gameObject, key); }

    void Update()
    {
        if (mPressed && !mLongPressed && RealTime.time - mPressTime >= longPressTime)
        {
            mLongPressed = true;
            if (onLongPress != null) onLongPress(gameObject);
        }
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Touch, Controller }
    public enum ClickNotification { None, Always, BasedOnDelta }
    public enum EventType { World_3D, UI_3D, World_2D, UI_2D }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public Camera pressedCam;
        public GameObject last;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float pressTime = 0f;
        public float clickTime = 0f;
        public ClickNotification clickNotification = ClickNotification.Always;
        public bool touchBegan = true;
        public bool pressStarted = false;
        public bool dragStarted = false;

        public float deltaTime { get { return RealTime.time - pressTime; } }
        public bool isOverUI { get { return current != null && current != fallThrough && NGUITools.FindInParents<UIRoot>(current) != null; } }
    }

    public delegate void OnScreenResize();
    public delegate void MoveDelegate(Vector2 delta);
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);

    public static BetterList<UICamera> list = new BetterList<UICamera>();

    public static OnScreenResize onScreenResize;
    public static VoidDelegate onClick;
    public static VoidDelegate onDoubleClick;
    public static BoolDelegate onHover;
    public static BoolDelegate onPress;
    public static BoolDelegate onSelect;
    public static FloatDelegate onScroll;
    public static VectorDelegate onDrag;
    public static VoidDelegate onDragStart;
    public static VoidDelegate onDragEnd;
    public static ObjectDelegate onDrop;
    public static MoveDelegate onMouseMove;

    public static Vector2 lastTouchPosition = Vector2.zero;
    public static Vector3 lastWorldPosition = Vector3.zero;
    public static RaycastHit lastHit;
    public static UICamera current = null;
    public static Camera currentCamera = null;
    public static ControlScheme currentScheme = ControlScheme.Mouse;
    public static int currentTouchID = -100;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static Ray currentRay = new Ray();
    public static bool inputHasFocus = false;
    public static GameObject fallThrough;
    public static GameObject hoveredObject;
    public static GameObject selectedObject;

    public EventType eventType = EventType.UI_3D;
    public bool useMouse = true;
    public bool useTouch = true;
    public bool useKeyboard = true;
    public bool useController = true;

    public static bool isOverUI
    {
        get { return hoveredObject != null && hoveredObject != fallThrough && NGUITools.FindInParents<UIRoot>(hoveredObject) != null; }
    }

    /// The first enabled UICamera.
    public static UICamera eventHandler
    {
        get
        {
            for (int i = 0; i < list.size; ++i)
            {
                UICamera cam = list.buffer[i];
                if (cam == null || !cam.enabled || !NGUITools.GetActive(cam.gameObject)) continue;
                return cam;
            }
            return null;
        }
    }

    public static Camera mainCamera
    {
        get
        {
            UICamera mouse = eventHandler;
            return mouse != null ? mouse.cachedCamera : null;
        }
    }

    public Camera cachedCamera { get { return NGUITools.Peek<Camera>(gameObject); } }

    /// Whether a UI object is under the screen position. No input or physics here: the object the
    /// host marked as hovered (if any) is the hit.
    public static bool Raycast(Vector3 inPos)
    {
        return hoveredObject != null && NGUITools.GetActive(hoveredObject);
    }

    /// <summary>
    /// The camera is only appended, so eventHandler returns the first enabled camera in enabling
    /// order; NGUI sorts this list by camera depth on enable, so there the highest-depth camera
    /// handles events.
    /// </summary>
    protected virtual void OnEnable() { NGUITools.Prune(list); if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }
}
