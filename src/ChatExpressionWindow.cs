/*
 * Is a chat attachment picker with one tab and one page per ExpressionType: faces, history, bag
 * items, equipment, pets, tasks and auctions. Window parameters list which tabs are visible, and
 * the first of them starts selected. OpenExpression opens the window with all tabs or with a
 * chosen set, then attaches the chat input and a close callback. Each page reports a pick through
 * the callbacks set in CreatePage. Those callbacks append a key, name and value to the input, and
 * a History pick first clears the input. The window closes when a press is released outside it, on
 * a free click reported by TownNoticeManager, or through its close button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChatExpressionWindow : MyWindow
{
    public enum ExpressionType
    {
        Face = 0,
        History,
        Item,
        Equip,
        Pet,
        Task,
        Auction,
        /// <summary>
        /// Count is not a real tab: it gives the number of tabs for loops and means "no tab" as the
        /// current function.
        /// </summary>
        Count,
    }

    private ExpressionType mCurFunction = ExpressionType.Count;

    private ExpressionType[] showExpressionType;
    private Action closeNotif;
    private UIInput input;

    public Transform btnTrans;
    public Transform pageTrans;
    
    private Dictionary<ExpressionType, TabBtn> tabBtn = new Dictionary<ExpressionType, TabBtn>();
    private Dictionary<ExpressionType, PageBase> page = new Dictionary<ExpressionType, PageBase>();
    

    protected override void OnInitWindow()
    {
        // Tab buttons and pages are found under child names equal to the lower-case enum names,
        // such as "face" or "auction", so the prefab names must match the enum.
        for (int i = 0; i < (int)ExpressionType.Count; i++)
        {
            ExpressionType type = (ExpressionType)i;

            Transform temp = btnTrans.Find(type.ToString().ToLower());
            UISprite icon = temp.Find("Sprite").GetComponent<UISprite>();
            UISprite select = temp.Find("select").GetComponent<UISprite>();

            UIEventListener listener = UIEventListener.Get(temp.gameObject);
            // The tab's type is stored on its listener so OnClickFunction can tell which tab was
            // clicked.
            listener.parameter = type;
            listener.onClick = OnClickFunction;

            TabBtn btn = new TabBtn(temp, icon, select);
            tabBtn[(ExpressionType)i] = btn;

            temp = pageTrans.Find(type.ToString().ToLower());
            CreatePage(type, temp);
        }
    }

    protected override void OnRegisterEvent()
    {
        UICamera.onPress += OnUICameraClick;
        TownNoticeManager.Instance.actionFreeClick += OnFreeClick;
    }

    protected override void OnUnRegister()
    {
        UICamera.onPress -= OnUICameraClick;
        TownNoticeManager.Instance.actionFreeClick -= OnFreeClick;
    }

    protected override List<object> OnGetWndParamList()
    {
        List<object> valueList = new List<object>();
        foreach (ExpressionType type in showExpressionType)
            valueList.Add(type);
        return valueList;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        showExpressionType = new ExpressionType[_params.Count];
        for (int i = 0; i < _params.Count; i++)
        {
            // Each parameter is cast back to ExpressionType through int, as produced by
            // OpenExpression or OnGetWndParamList.
            showExpressionType[i] = (ExpressionType)((int)_params[i]);
        }

        // With no tabs given, the current function becomes Count and RefreshFunction closes every
        // page.
        mCurFunction = showExpressionType.Length > 0 ? showExpressionType[0] : ExpressionType.Count;
    }

    protected override void OnOpenWindow()
    {
        ShowBtn(showExpressionType);
        RefreshFunction(mCurFunction);
    }

    protected override void OnCloseWindow()
    {
        if (closeNotif != null)
            closeNotif();
    }

    protected override void OnUpdate()
    {}

    private void OnFreeClick(int _type, Vector3 _pos)
    {
        UIManager.Instance.CloseWindow<ChatExpressionWindow>();
    }

    private void OnClickFunction(GameObject _go)
    {
        UIEventListener e = _go.transform.GetComponent<UIEventListener>();
        ExpressionType funcType = (ExpressionType)((int)e.parameter);
        // Clicking the tab that is already current does nothing, so its page is not opened again.
        if (funcType != mCurFunction)
        {
            mCurFunction = funcType;
            RefreshFunction(mCurFunction);
        }
    }

    private void ResetTab(ExpressionType _channel)
    {
        foreach (KeyValuePair<ExpressionType, TabBtn> item in tabBtn)
        {
            item.Value.SetSelect(item.Key == _channel);
        }
    }

    private void RefreshFunction(ExpressionType _expressionType)
    {
        ResetTab(_expressionType);

        // Only the matching page is opened; all others are closed, so exactly one page is visible
        // when a real type is current.
        foreach (KeyValuePair<ExpressionType, PageBase> item in page)
        {
            if (item.Key == _expressionType)
                item.Value.OpenPage();
            else
                item.Value.ClosePage();
        }
    }

    private void ShowBtn(params ExpressionType[] expressionType)
    {
        // Hides every tab first, so only the requested ones remain visible after the loop.
        foreach (KeyValuePair<ExpressionType, TabBtn> item in tabBtn)
        {
            item.Value.SetShow(false);
        }
        for (int i = 0; i < expressionType.Length; i++)
        {
            tabBtn[expressionType[i]].SetShow(true);
        }
    }

    private void OnUICameraClick(GameObject go, bool state)
    {
        // Acts only on release (state false) of a press that landed outside this window's
        // hierarchy.
        if (!state && !GameUtils.ContainsWindow(go, transform))
        {
            UIManager.Instance.CloseWindow<ChatExpressionWindow>();
        }
    }

    private void CreatePage(ExpressionType _type, Transform _trans)
    {
        PageBase temp = null;
        switch (_type)
        {
            case ExpressionType.Face:
                temp = new FacePage(_trans);
                break;
            case ExpressionType.History:
                temp = new HistoryPage(_trans);
                break;
            case ExpressionType.Item:
                temp = new ItemPage(_trans);
                break;
            case ExpressionType.Equip:
                temp = new EquipPage(_trans);
                break;
            case ExpressionType.Pet:
                temp = new PetPage(_trans);
                break;
            case ExpressionType.Task:
                temp = new TaskPage(_trans);
                break;
            case ExpressionType.Auction:
                temp = new AuctionPage(_trans);
                break;
            default:
                break;
        }
        if (temp != null)
        {
            temp.InitPage();
            // The handlers read the window's input field when a pick happens, not now, so it still
            // works that OpenExpression assigns input after the window has opened.
            temp.SetEvent((ExpressionType type) =>
                {
                    // A History pick clears the input before the follow-up add from the same page.
                    if (input != null && type == ExpressionType.History)
                    {
                        input.ClearData();
                    }
                }, (string k, string n, string v) => {
                    if (input != null)
                    {
                        input.AddInput(k, n, v);
                    }
                });
            page[_type] = temp;
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ChatExpressionWindow>();
    }

    /// <summary>
    /// Passes every real type from Face up to Count, so all tabs are shown and Face starts
    /// selected.
    /// </summary>
    public static void OpenExpression(UIInput _input, Action clostNotif)
    {
        List<object> valueList = new List<object>();
        for (int i = 0; i < (int)ExpressionType.Count; i++)
        {
            valueList.Add((ExpressionType)i);
        }
        ChatExpressionWindow window = UIManager.Instance.OpenWindowByParamList<ChatExpressionWindow>(valueList);
        // Assigned after opening, so OnOpenWindow runs with these still unset; they are used
        // later, at close or on a pick.
        window.closeNotif = clostNotif;
        window.input = _input;
    }

    public static void OpenExpression(UIInput _input, Action clostNotif, params ExpressionType[] expressionType)
    {
        List<object> valueList = new List<object>();
        for (int i = 0; i < expressionType.Length; i++)
        {
            valueList.Add(expressionType[i]);
        }
        ChatExpressionWindow window = UIManager.Instance.OpenWindowByParamList<ChatExpressionWindow>(valueList);
        window.closeNotif = clostNotif;
        window.input = _input;
    }
}

/// <summary>
/// Base for the picker's pages. Opening and closing toggle the page root. The two callbacks set by
/// SetEvent carry a pick's type and its key, name and value strings back to the window.
/// </summary>
public class PageBase
{
    protected const string defineComma = ",";
    protected Action<string, string, string> clickEvent;
    protected Action<ChatExpressionWindow.ExpressionType> clickType;

    public PageBase(Transform _pageTrans)
    {
        pageTrans = _pageTrans;
    }

    public void SetEvent(Action<ChatExpressionWindow.ExpressionType> _clickType, Action<string, string, string> _clickEvent)
    {
        clickEvent = _clickEvent;
        clickType = _clickType;
    }

    protected Transform pageTrans;

    public virtual void InitPage()
    {}

    public virtual void ClosePage()
    {
        Utils.SetActive(pageTrans, false);
    }

    public virtual void OpenPage()
    {
        Utils.SetActive(pageTrans, true);
    }

    public virtual void ClearPage()
    {}

    /// <summary>
    /// Waits one frame, then clears the horizontal clip offset, sets the clip width to the right
    /// anchor's x and moves the panel to half that x. For example, an anchor at x 400 gives a clip
    /// width of 400 centred at x 200. The callback runs last, so it sees the resized panel.
    /// </summary>
    protected void RefreshScrollView(UIPanel _panel, Transform _rightTrans, Action _backCall)
    {
        FrameCount frame = FrameCount.CreateFrameCount();
        frame.Start(1, () =>
        {
            if (this == null)
                return;
            _panel.clipOffset = new Vector2(0, _panel.clipOffset.y);
            // clipregion
            Vector4 v = _panel.baseClipRegion;
            v.z = _rightTrans.localPosition.x;
            _panel.baseClipRegion = v;
            // panel
            Vector3 v3 = _panel.transform.localPosition;
            v3.x = _rightTrans.localPosition.x / 2;
            _panel.transform.localPosition = v3;
            
            if (_backCall != null)
                _backCall();
        });
    }
}

public class FacePage : PageBase
{
    private UIScrollView scrollView;
    private UIGrid grid;
    private Transform gifObj;

    private Transform rightAnchor;

    /// <summary>
    /// Face count taken from ChatManager when the page is created.
    /// </summary>
    private readonly int smallGifCount = ChatManager.FaceCount;

    private List<GameObject> gifTrans = new List<GameObject>();
    
    public FacePage(Transform _pageTrans) : base(_pageTrans)
    {
        
    }

    public override void InitPage()
    {
        scrollView = pageTrans.Find("faceScroll").GetComponent<UIScrollView>();
        grid = pageTrans.Find("faceScroll/grid").GetComponent<UIGrid>();
        gifObj = pageTrans.Find("gif");

        rightAnchor = pageTrans.Find("right");
    }

    public override void ClosePage()
    {
        base.ClosePage();
    }

    public override void OpenPage()
    {
        base.OpenPage();

        // The face list is built only on the first open; later opens just lay out the existing
        // faces again.
        RefreshScrollView(() => { 
            if (gifTrans.Count == 0)
            {
                CreateFace();
            }
            else
            {
                grid.Reposition();
                scrollView.ResetPosition();
            }
                
        });
    }

    /// <summary>
    /// Destroys every created face and empties the list, so the next OpenPage builds the faces
    /// again.
    /// </summary>
    public override void ClearPage()
    {
        base.ClearPage();

        for (int i = 0; i < gifTrans.Count; i++)
        {
            NGUITools.DestroyImmediate(gifTrans[i]);
        }
        gifTrans.Clear();
    }

    private void CreateFace()
    {
        List<EmojiGifInfo> list = EmojiGifInfo.GetAllEmojiGifInfo();
        for (int i = 0; i < list.Count; i++)
        {
            // Only emoji of type 1 are listed as faces.
            if (list[i].Type == 1)
            {
                GameObject go = UnityEngine.Object.Instantiate(gifObj.gameObject) as GameObject;
                Utils.SetTransParent(go, grid.transform);
                go.SetActive(true);
                UIGif uigif = go.transform.Find("face").GetComponent<UIGif>();
                EmojiGifInfo info = list[i];
                if (info != null)
                {
                    go.name = info.Name;
                    uigif.spriteName = info.Name;
                    // Width and Height describe the whole frame sheet, so dividing by the frame
                    // counts gives the size of one frame. For example, a width of 256 with 4
                    // columns gives 64.
                    uigif.width = info.Width / info.HorCount;
                    uigif.height = info.Height / info.VerCount;
                    uigif.horizontalCount = info.HorCount;
                    uigif.verticalCount = info.VerCount;
                    uigif.frameTime = info.FrameTime;

                    gifTrans.Add(go);
                    UIEventListener listener = UIEventListener.Get(go);
                    // The emoji name is stored on the listener and sent as the value when the face
                    // is picked.
                    listener.parameter = info.Name;
                    listener.onClick = OnClickFace;
                }
            }
        }
        grid.Reposition();
        scrollView.ResetPosition();
    }

    private void OnClickFace(GameObject _go)
    {
        UIEventListener e = _go.transform.GetComponent<UIEventListener>();
        string e1 = e.parameter.ToString();
        if (clickType != null)
        {
            clickType(ChatExpressionWindow.ExpressionType.Face);
        }
        if (clickEvent != null)
        {
            // Faces send the key "Face", an empty name and the emoji name as the value.
            clickEvent("Face", string.Empty, e1);
        }
    }

    /// <summary>
    /// Like the base version, but it waits two frames, zeroes the whole clip offset and narrows the
    /// clip by 25. For example, an anchor at x 400 gives a width of 375, with the panel at x 200.
    /// </summary>
    private void RefreshScrollView(Action _backCall)
    {
        FrameCount frame = FrameCount.CreateFrameCount();
        frame.Start(2, () =>
        {
            if (this == null)
                return;
            UIPanel panel = scrollView.panel;
            panel.clipOffset = Vector3.zero;
            // clipregion
            Vector4 v = panel.baseClipRegion;
            v.z = rightAnchor.localPosition.x - 25;
            panel.baseClipRegion = v;
            // panel
            Vector3 v3 = scrollView.transform.localPosition;
            v3.x = rightAnchor.localPosition.x / 2;
            scrollView.transform.localPosition = v3;

            if (_backCall != null)
                _backCall();
        });
    }
}

public class ItemPage : PageBase
{
    private BetterScrollView betterScrollView;
    private Transform rightAnchor;

    public ItemPage(Transform _pageTrans) : base(_pageTrans)
    {

    }

    public override void InitPage()
    {
        betterScrollView = pageTrans.Find("itemscroll").GetComponent<BetterScrollView>();
        // Each item object the scroll builds reports its clicks to OnClickItem.
        betterScrollView.OnScrollInitFinish = (_list) =>
        {
            foreach (BetterScrollObject obj in _list)
            {
                BagItemUI ui = obj as BagItemUI;
                ui.actionClickItem = OnClickItem;
            }
        };
        rightAnchor = pageTrans.Find("right");
    }

    public override void OpenPage()
    {
        base.OpenPage();
        // Empties the list right away, so old items are not shown during the wait frame before it
        // is filled again.
        betterScrollView.ClearData();
        RefreshScrollView(betterScrollView.panel, rightAnchor, () =>
        {
            List<BagObjectInfo> list = BagManager.Instance.GetBagObjectInfoList();
            List<BagObjectInfo> newList = new List<BagObjectInfo>();
            foreach (BagObjectInfo temp in list)
            {
                // Equipment is left out of this page and only the other bag objects are listed.
                if (!(temp is EquipInfo))
                    newList.Add(temp);
            }

            betterScrollView.AddItemList<BagObjectInfo>(newList);
            betterScrollView.ResetPosition();
        });
    }

    private void OnClickItem(BagItemUI bagItemUI, BagObjectInfo _info)
    {
        if (clickType != null)
        {
            clickType(ChatExpressionWindow.ExpressionType.Item);
        }
        if (clickEvent != null)
        {
            // The value is the item type as a number, then configID, id and quality, joined by
            // commas; the name is the localized item name.
            clickEvent("Item", LanguageManager.Instance.GetLanguage(_info.nameId), (int)_info.itemType + "," + _info.configID + "," + _info.id + "," + _info.quality);
        }
    }
}
