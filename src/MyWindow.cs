using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every UI window. A window is a prefab named after its class; UIManager instantiates it,
/// feeds it parameters and opens or closes it. The lifecycle runs in this order:
/// OnInitWindow once (from Awake, at instantiation), OnSetWndParamList before each open,
/// then OnRegisterEvent, OnOpenWindow and OnOperateRelatedWindow on open, OnUpdate every frame
/// while open, and OnUnRegister and OnCloseWindow on close.
/// </summary>
public class MyWindow : MonoBehaviour
{
    /// <summary>
    /// Fired after the window has opened; UIManager takes it off its destroy queue.
    /// </summary>
    public Action<MyWindow> actionOpen;

    /// <summary>
    /// Fired after the window has closed; UIManager queues it for destruction.
    /// </summary>
    public Action<MyWindow> actionClose;

    /// <summary>
    /// An independent window is not closed by full-screen windows and is left out of the screen
    /// history.
    /// </summary>
    protected bool mbIndependent = false;

    /// <summary>
    /// While such a window is open the scene's follow camera is switched off.
    /// </summary>
    protected bool mbCloseCamera = false;

    /// <summary>
    /// A locked window keeps its depth: later depth assignments are ignored, and it does not count
    /// when UIManager looks for the highest depth.
    /// </summary>
    protected bool mbLockDepth = false;

    /// <summary>
    /// The window is open but never recorded in a screen-history node.
    /// </summary>
    protected bool mbLimitRecord = false;

    /// <summary>
    /// Opening a full-screen window closes every other open window that is neither independent
    /// nor related to it.
    /// </summary>
    protected bool mbFullScreen = false;

    /// <summary>
    /// The guide arrow is not shown over this window.
    /// </summary>
    protected bool mbHideGuide = false;

    /// <summary>
    /// Every UIPanel of the window in drawing order. The key is the panel's depth relative to the
    /// window depth; panel i is drawn at depth + i.
    /// </summary>
    protected List<KeyValuePair<int, UIPanel>> mListOrderPanel = new List<KeyValuePair<int, UIPanel>>();

    private bool mHasInit = false;
    private bool mHasOpen = false;
    private int mDepth = 0;
    private int mOpenCount = 0;

    public bool hasOpen { get { return mHasOpen; } }

    /// <summary>
    /// The type name, which is also the prefab name and UIManager's cache key.
    /// </summary>
    public string wndName { get { return GetType().ToString(); } }

    public bool IsIndependent { get { return mbIndependent; } }
    public bool IsFullScreen { get { return mbFullScreen; } }
    public bool IsLockDepth { get { return mbLockDepth; } }
    public bool IsCloseCamera { get { return mbCloseCamera; } }
    public bool IsLimitRecord { get { return mbLimitRecord; } }

    /// <summary>
    /// True while the window is in (or was last in) its first opening.
    /// </summary>
    protected bool IsFirstOpen { get { return mOpenCount <= 1; } }

    /// <summary>
    /// The depth of the window's lowest panel. Setting it re-stacks every panel above it; a
    /// locked window ignores the change.
    /// </summary>
    public int depth
    {
        get
        {
            InitWindow();
            return mDepth;
        }
        set
        {
            InitWindow();
            if (mbLockDepth)
            {
                return;
            }
            mDepth = value;
            ApplyPanelDepth();
        }
    }

    /// <summary>
    /// The highest panel depth the window uses; the next window opens two above it.
    /// </summary>
    public virtual int maxDepth
    {
        get
        {
            int max = mDepth;
            for (int i = 0; i < mListOrderPanel.Count; i++)
            {
                UIPanel panel = mListOrderPanel[i].Value;
                if (panel != null && panel.depth > max)
                {
                    max = panel.depth;
                }
            }
            return max;
        }
    }

    /// <summary>
    /// Fades the window through its root panel (child panels follow their parent's alpha).
    /// </summary>
    public virtual float alpha
    {
        set
        {
            UIPanel root = GetComponent<UIPanel>();
            if (root != null)
            {
                root.alpha = value;
                return;
            }
            for (int i = 0; i < mListOrderPanel.Count; i++)
            {
                if (mListOrderPanel[i].Value != null)
                {
                    mListOrderPanel[i].Value.alpha = value;
                }
            }
        }
    }

    void Awake()
    {
        InitWindow();
    }

    void Update()
    {
        if (mHasOpen)
        {
            OnUpdate();
        }
    }

    private void InitWindow()
    {
        if (mHasInit)
        {
            return;
        }
        mHasInit = true;

        // The prefab's own panel depths give the starting order; the lowest one becomes the
        // window depth, so a locked window keeps the depth it was authored with.
        CollectPanels();
        mDepth = mListOrderPanel.Count > 0 ? mListOrderPanel[0].Value.depth : 0;

        OnInitWindow();
    }

    /// <summary>
    /// Collects the window's panels again (pages and sub-windows may have been added) and stacks
    /// them above the window depth in their current order. A panel whose depth was set relative
    /// to the window (at or above it) keeps that place; a newly added panel still at its authored
    /// depth is ordered by that depth.
    /// </summary>
    protected void ReSortPanel()
    {
        InitWindow();
        CollectPanels();
        ApplyPanelDepth();
    }

    private void CollectPanels()
    {
        UIPanel[] panels = GetComponentsInChildren<UIPanel>(true);
        List<KeyValuePair<int, UIPanel>> list = new List<KeyValuePair<int, UIPanel>>();
        for (int i = 0; i < panels.Length; i++)
        {
            int d = panels[i].depth;
            int key = d >= mDepth ? d - mDepth : d;
            list.Add(new KeyValuePair<int, UIPanel>(key, panels[i]));
        }

        // Stable: panels with the same key keep their hierarchy order.
        List<KeyValuePair<int, UIPanel>> sorted = new List<KeyValuePair<int, UIPanel>>();
        for (int i = 0; i < list.Count; i++)
        {
            int pos = sorted.Count;
            while (pos > 0 && sorted[pos - 1].Key > list[i].Key)
            {
                pos--;
            }
            sorted.Insert(pos, list[i]);
        }

        mListOrderPanel.Clear();
        for (int i = 0; i < sorted.Count; i++)
        {
            mListOrderPanel.Add(new KeyValuePair<int, UIPanel>(i, sorted[i].Value));
        }
    }

    private void ApplyPanelDepth()
    {
        for (int i = 0; i < mListOrderPanel.Count; i++)
        {
            UIPanel panel = mListOrderPanel[i].Value;
            if (panel != null)
            {
                panel.depth = mDepth + mListOrderPanel[i].Key;
            }
        }
    }

    /// <summary>
    /// Parameters arrive before the window opens. A null list (OpenWindow without parameters)
    /// leaves the window's previous state as it is.
    /// </summary>
    public void SetWndParamList(List<object> _params)
    {
        InitWindow();
        if (_params != null)
        {
            OnSetWndParamList(_params);
        }
    }

    /// <summary>
    /// What the window needs to be reopened in the same state (saved in screen-history nodes).
    /// </summary>
    public List<object> GetWndParamList()
    {
        return OnGetWndParamList();
    }

    /// <summary>
    /// Opens (or refreshes, when already open) the window. Events are registered only on the
    /// transition from closed to open. Its related windows open with it, also when it is restored
    /// from a history node (_recovery): the node keeps no independent window (ChatSmallWindow).
    /// </summary>
    public void OpenWindow(bool _recovery = false)
    {
        InitWindow();
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if (!mHasOpen)
        {
            mHasOpen = true;
            mOpenCount++;
            OnRegisterEvent();
        }

        OnOpenWindow();

        if (actionOpen != null)
        {
            actionOpen(this);
        }

        if (mHasOpen)
        {
            OnOperateRelatedWindow();
        }
    }

    /// <summary>
    /// A window destroyed while open (the town stage destroys its UI root on leaving) lets go of its
    /// events, so the managers no longer call back into it.
    /// </summary>
    void OnDestroy()
    {
        if (mHasOpen)
        {
            mHasOpen = false;
            OnUnRegister();
        }
    }

    public void CloseWindow()
    {
        if (!mHasOpen)
        {
            return;
        }
        // Cleared first, so a close requested again from inside the hooks does nothing.
        mHasOpen = false;

        OnUnRegister();
        OnCloseWindow();

        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }

        if (actionClose != null)
        {
            actionClose(this);
        }
    }

    protected virtual void OnInitWindow()
    {
    }

    protected virtual List<object> OnGetWndParamList()
    {
        return null;
    }

    protected virtual void OnSetWndParamList(List<object> _params)
    {
    }

    protected virtual void OnOperateRelatedWindow()
    {
    }

    protected virtual void OnOpenWindow()
    {
    }

    protected virtual void OnCloseWindow()
    {
    }

    protected virtual void OnRegisterEvent()
    {
    }

    protected virtual void OnUnRegister()
    {
    }

    protected virtual void OnUpdate()
    {
    }
}
