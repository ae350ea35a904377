/*
 * Opens, stacks, snapshots and destroys UI windows under a UIRoot prefab, through a lazily created
 * singleton that persists across scene loads. Windows are cached in mDicWnd by type name; a
 * missing one is created from the prefab of that name, and each open gets a depth two above the
 * highest other window. mDicRelatedWnd links a window opened through OpenRelatedWindow to the
 * windows it was opened from, and CloseWindow closes it once all of those are gone. A static stack
 * of OpNode snapshots records which windows were visible, so RecoveryCurrentNode can restore them.
 * Closed windows queue in mListRemoveWnd and Update destroys them in batches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0414, 0219

public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Snapshot of one visible window: name, parameters, depth, and the names of its related
	/// windows that were open when recorded.
	/// </summary>
	public class WndSaveData
	{
		public string wndName;
		public List<object> paramList;
		public int depth;
		public List<string> relatedWnd;

		public WndSaveData(string _name, List<object> _params, int _depth)
		{
			wndName = _name;
			paramList = _params;
			depth = _depth;
		}
	}

	/// <summary>
	/// Stack entry: mainGui is the name passed to RecordCurrentNode; forceClose makes recovery also
	/// close independent windows missing from the snapshot.
	/// </summary>
	public class OpNode
	{
		public string mainGui;
		public bool forceClose;
		public List<WndSaveData> visibleList = new List<WndSaveData>();

		public bool Contains(string _name)
		{
			return visibleList.Find(a => a.wndName == _name) != null;
		}
	}

	/// <summary>
	/// Computed by RefreshSceneSize from UIRoot's activeHeight and the screen aspect.
	/// </summary>
	public static float width;
	public static float height;

	public System.Action actionRecoveryEvent;

	/// <summary>
	/// Static, so the navigation history is shared by all UIManager instances and outlives any one
	/// of them.
	/// </summary>
	private static Stack<OpNode> sOpStack = new Stack<OpNode>();

	// 保存减少window
    private Dictionary<string, MyWindow> mDicWnd = new Dictionary<string, MyWindow>();
    // 存储待清除window
    private List<MyWindow> mListRemoveWnd = new List<MyWindow>();
	// 关联window
	private Dictionary<MyWindow, List<MyWindow>> mDicRelatedWnd = new Dictionary<MyWindow, List<MyWindow>>();
	/// <summary>
	/// Keys collected during enumeration of mDicRelatedWnd and removed afterwards, since the
	/// dictionary cannot change while it is enumerated.
	/// </summary>
	private List<MyWindow> mListRemoveRelatedWnd = new List<MyWindow>();

	private Camera mCamera;
	public Camera uiCamera	{ get { return mCamera; } }

	private static UIManager sInstance;
	/// <summary>
	/// First access loads the UIRoot prefab and marks it DontDestroyOnLoad.
	/// </summary>
	public static UIManager Instance 
	{
		get
		{
			if (sInstance == null) 
			{
				sInstance = NewUIManager();
				DontDestroyOnLoad(sInstance.gameObject);
			}

			return sInstance;
		}
	}

	/// <summary>
	/// Returns null when no instance exists, without creating one.
	/// </summary>
	public static UIManager TryGetInstance()
	{
		return sInstance;
	}

	public static UIManager NewUIManager()
	{
		GameObject obj = LoaderManager.Instance.GetUIPrefab("UIRoot", true);
		obj.transform.position = new Vector3(50f, 50f, 50f);

		UIManager ui = obj.GetComponent<UIManager>();

		return ui;
	}

	//-------------------------------------------------------

	#region MonoBehavior
	// Use this for initialization
	void Awake () 
	{
		// Requires a child named "Camera" with a Camera component.
		mCamera = transform.Find("Camera").GetComponent<Camera>();

		UICamera.onScreenResize += ScreenSizeChanged;
	}

	void Start()
	{
		ScreenSizeChanged();
	}

	void OnDestroy()
	{
		mDicWnd.Clear();
		mListRemoveWnd.Clear();
		mDicRelatedWnd.Clear();
		mListRemoveRelatedWnd.Clear();

		if (this == sInstance) 
		{
			sInstance = null;	
		}
		
		UICamera.onScreenResize -= ScreenSizeChanged;
	}
	#endregion

	#region UIRoot
	void ScreenSizeChanged()
	{
		// Measurement is deferred one frame through FramesTimer.
		StartCoroutine(FramesTimer.Start(new FramesTimer(), null,
			new FramesTimer.WaitForFrames(1), () =>
			{
				UIRoot root = GetComponent<UIRoot>();

				RefreshSceneSize(root);
			}
		));
	}

	void RefreshSceneSize(UIRoot _root)
	{
		if (_root != null) 
		{
			UIPanel panel = _root.GetComponent<UIPanel>();
			if (panel != null) 
			{
				Transform camTrans = _root.transform.Find("Camera");
				// The corner-based width and height are overwritten below: with activeHeight 720
				// on a 1920x1080 screen, height is 720 and width 1280.
				Vector3[] corners = panel.worldCorners;
				for (int i = 0; i < 4; i++) {
					corners[i] = camTrans.transform.InverseTransformPoint(corners[i]);
				}
				Vector3 pos = (corners[2] - corners[0]);
				width = pos.x;
				height = pos.y;

				height = _root.activeHeight;
				width = height * Screen.width / Screen.height;
			}
		}
	}
	#endregion

	#region MyWindow
	//返回除_exceptWnd以外的最大的层级
	public int GetTheHighestDepth(MyWindow _exceptWnd = null)
	{
		// Skips _exceptWnd, closed windows and lock-depth windows; returns 0 when none qualify.
		int depth = 0;

        foreach (MyWindow wnd in mDicWnd.Values) 
		{
			if (_exceptWnd != wnd && wnd.hasOpen && !wnd.IsLockDepth && wnd.maxDepth > depth)
			{
                depth = wnd.maxDepth;
			}
		}

		return depth;
	}

	protected bool HasCloseCameraWnd()
	{
        foreach (MyWindow wnd in mDicWnd.Values) 
		{
			if (wnd.hasOpen && wnd.IsCloseCamera)
			{
				return true;
			}
		}

		return false;
	}
	
    public T CloseWindow<T>(bool _usenode = false) where T : MyWindow 
	{
        T wnd = FindWindow<T>();

        if (wnd != null) 
		{
            CloseWindow(wnd, _usenode);
		}

        return wnd;
	}

	public void CloseWindow(MyWindow gui, bool _usenode = false) 
	{
		if (gui.hasOpen) 
		{
			gui.CloseWindow();
		}

		foreach (var pair in mDicRelatedWnd) {

			// Prunes null and closed entries except gui itself, so the Remove below can still find
			// gui; when removing gui empties a list, its key window closes too.
			pair.Value.RemoveAll(a => (a == null || (!a.hasOpen && a != gui)));

			if (pair.Key != null && pair.Key.hasOpen) {

				if (pair.Value.Remove(gui) && pair.Value.Count <= 0) {

					pair.Key.CloseWindow();

					mListRemoveRelatedWnd.Add(pair.Key);
				}

			} else {

				// Keys that are null or already closed are dropped from the map.
				mListRemoveRelatedWnd.Add(pair.Key);
			}
		}

		if (mListRemoveRelatedWnd.Count > 0) {

			foreach (var wnd in mListRemoveRelatedWnd) {

				mDicRelatedWnd.Remove(wnd);
			}

			mListRemoveRelatedWnd.Clear();
		}

		if (_usenode)
			RecoveryCurrentNode();	
		
		if (FollowCamera.Instance != null) {

			// The follow camera stays enabled only while no open window has IsCloseCamera.
			FollowCamera.Instance.followCamera.enabled = !HasCloseCameraWnd();
		}
		if (GuideManager.Instance != null && GuideManager.Instance.actionClickWindowClose != null) {

			GuideManager.Instance.actionClickWindowClose(gui);
		}
	}

	public T FindWindow<T>() where T : MyWindow 
	{
		// The full type name is both the cache key and the prefab name CreateWindow loads.
		string wndname = typeof(T).ToString();			// 类型名
        //寻找已有窗口
		MyWindow wnd = null;
        mDicWnd.TryGetValue(wndname, out wnd);
		if (wnd != null) 
		{
            return wnd as T;
		}

		return null;
	}

	public MyWindow FindWindow(string _winName)
	{
		MyWindow wnd = null;
		mDicWnd.TryGetValue(_winName, out wnd);
		if (wnd != null) 
		{
			return wnd;
		}

		return null;
	}

    //创建窗口
    private MyWindow CreateWindow(string _winName) 
	{
		//加载窗口
		GameObject obj = LoaderManager.Instance.GetUIPrefab(_winName, true);

		if (obj == null) 
		{
			Debug.LogError("Can not find the path = " + _winName);
			return null;
		}

		// Parents the new window under this UIRoot.
		Utils.SetTransParent(obj, transform);

		var wnd = obj.GetComponent<MyWindow>();

        if (wnd == null) 
		{
			Debug.LogError("Can not find the Component = " + _winName);
			return null;
		}

		// These events keep mListRemoveWnd in sync with open and close.
		wnd.actionOpen += OnWndOpen;
		wnd.actionClose += OnWndClose;

        mDicWnd[_winName] = wnd;

		return wnd;
	}

    // 通过泛型 创建窗口
    private T CreateWindow<T>() where T : MyWindow
	{
		string wndname = typeof(T).ToString();

        return CreateWindow(wndname) as T;
	}

    // 传窗口类型，是否需筛查已存在窗口中
    private T GetWindow<T>() where T : MyWindow
	{
        T wnd = FindWindow<T>();

		if (wnd == null)
		{
            wnd = CreateWindow<T>();
		}

        return wnd;
    }

    private void OnOpenWndow<T>(T _wnd) where T : MyWindow
    {
        if (_wnd == null)
            return;

        // Deferred one frame through FrameCount; a full-screen window then closes every other
        // open, non-independent window not in its related list.
        if (_wnd.IsFullScreen || _wnd.IsCloseCamera) {

			FrameCount fc = FrameCount.CreateFrameCount();
			fc.Start(1, () => {

				// Unity's null check, true once this manager has been destroyed during the wait.
				if (this == null) {

					return;
				}

				if (_wnd.hasOpen && _wnd.IsFullScreen) {

					List<MyWindow> relatedWin;
					mDicRelatedWnd.TryGetValue(_wnd, out relatedWin);

					foreach (var wndTemp in mDicWnd.Values)
					{
						if (wndTemp.hasOpen && wndTemp != _wnd && wndTemp.IsIndependent == false)
						{
							if (relatedWin == null || !relatedWin.Contains(wndTemp)) {

								wndTemp.CloseWindow();

							}
						}
					}
				}

				if (FollowCamera.Instance != null) {

					FollowCamera.Instance.followCamera.enabled = !HasCloseCameraWnd();
				}
			});
		}

		// With the highest other depth at 10, this window gets 12.
		int depth = GetTheHighestDepth(_wnd);

		// 保证比除自己外的最高层级至少高2级
		_wnd.depth = depth + 2;
		
        _wnd.OpenWindow();
    }

	//打开和之前窗口有关联的窗口
	public T OpenRelatedWindow<T>(MyWindow _mWnd) where T : MyWindow
	{
		return OpenRelatedWindowByParamList<T>(_mWnd, null);
	}

	//打开和之前窗口有关联的窗口
	public T OpenRelatedWindowByParam<T>(MyWindow _mWnd, object _param) where T : MyWindow
	{
		return OpenRelatedWindowByParamList<T>(_mWnd, new List<object>() { _param });
	}

	//打开和之前窗口有关联的窗口
	public T OpenRelatedWindowByParamList<T>(MyWindow _mWnd, List<object> _param) where T : MyWindow
	{
        // Returns null without opening anything if the source window is closed.
        if (_mWnd.hasOpen == false)
        {
            return null;
        }

        T wnd = OpenWindowByParamList<T>(_param, false);

		List<MyWindow> list;
		// The new window is the key; the source window is added to its list once.
		if (mDicRelatedWnd.TryGetValue(wnd, out list) == false) {

			list = new List<MyWindow>();
			mDicRelatedWnd.Add(wnd, list);
		}

		if (list.Contains(_mWnd) == false) {

			list.Add(_mWnd);
		}

		return wnd;
	}

	public T OpenWindow<T>(bool _usenode = false) where T : MyWindow
	{
		return OpenWindowByParamList<T>(null, _usenode);
	}

	public T OpenWindowByParam<T>(object _param, bool _usenode = false) where T : MyWindow
	{
        return OpenWindowByParamList<T>(new List<object>() { _param }, _usenode);
    }

	public T OpenWindowByParamList<T>(List<object> _param, bool _usenode = false) where T : MyWindow
	{
		// Only the singleton records, and it does so before opening, so the snapshot holds the
		// windows visible before this one.
		if (_usenode && this == Instance) 
		{
			RecordCurrentNode(typeof(T).ToString());
		}
		
		//寻找已有窗口
        T wnd = GetWindow<T>();
        // Parameters are set before OnOpenWndow opens the window.
        wnd.SetWndParamList(_param);
		//打开窗口
        OnOpenWndow<T>(wnd);

		return wnd;
	}

	//初始化窗口，窗口会打开又马上关闭
    public T InitWindow<T>() where T : MyWindow
    {
        T wnd = GetWindow<T>();
	    // Creates or finds the window and deactivates it without calling OpenWindow, leaving it
	    // cached.
	    wnd.gameObject.SetActive(false);
		return wnd;
    }

	public void ClearOpStack()
	{
		sOpStack.Clear();
	}

	//记录当前打开的窗口并入栈
	public string RecordCurrentNode(string _name)
	{
		OpNode node = new OpNode();
		node.mainGui = _name;

		// Returns an empty string when the top node already has this name; otherwise it pushes and
		// returns _name.
		if (sOpStack.Count > 0 && sOpStack.Peek().mainGui == node.mainGui) {

			// 避免重复打开window时，入栈多个相同node
			return string.Empty;
		}

		foreach (MyWindow wnd in mDicWnd.Values) 
		{
			// Only open, non-independent, non-limit-record windows are saved, with related names
			// limited to windows open now.
			if (wnd != null && wnd.hasOpen && wnd.IsIndependent == false && wnd.IsLimitRecord == false) {

				WndSaveData save = new WndSaveData(wnd.wndName, wnd.GetWndParamList(), wnd.depth);

				List<MyWindow> related;
				if (mDicRelatedWnd.TryGetValue(wnd, out related)) {

					save.relatedWnd = new List<string>();

					foreach (var item in related) {

						if (item.hasOpen) {

							save.relatedWnd.Add(item.wndName);
						}
					}
				}

				node.visibleList.Add(save);
			}
		}		
		
		sOpStack.Push(node);
		return _name;
	}

	//根据传入的名字查找
	public void RecoveryNode(string _name)
	{
		// Pops until a node named _name is on top; if none exists the stack empties and recovery
		// fires actionRecoveryEvent.
		while (sOpStack.Count > 0 && sOpStack.Peek().mainGui != _name) {

			sOpStack.Pop();

		}

		RecoveryCurrentNode();
	}

	public string RecoveryLastNode(string _name)
	{
		bool b = false;

		while (sOpStack.Count > 0)
		{
			if (sOpStack.Peek().mainGui != _name)
			{
				sOpStack.Pop();
			}
			else 
			{
				b = true;
				break;
			}
		}
			
		RecoveryCurrentNode();

		return _name;
	}

	public void RecoveryCurrentNode()
	{
		// Snapshots with no visible windows are skipped.
		while (sOpStack.Count > 0) {

			if (sOpStack.Peek().visibleList.Count <= 0) {

				sOpStack.Pop();

			} else {

				break;
			}

		}

		// With nothing to restore, only actionRecoveryEvent runs.
		if (sOpStack.Count <= 0) {

			if (actionRecoveryEvent != null)
				actionRecoveryEvent();
			
			return;
		}

		OpNode node = sOpStack.Pop();

		if (node == null)
		{
			if (actionRecoveryEvent != null)
				actionRecoveryEvent();

			return;
		}

		List<MyWindow> all = new List<MyWindow>(mDicWnd.Values);

		// Closes each open window missing from the snapshot; independent ones survive unless
		// forceClose is set.
		foreach (MyWindow wnd in all)
		{
			if (wnd.hasOpen && !node.Contains(wnd.wndName)) 
			{
				if (node.forceClose || wnd.IsIndependent == false) {

					wnd.CloseWindow();
				}
			}
		}
			
		foreach (WndSaveData save in node.visibleList)
		{
			MyWindow wnd;
			bool need;
			if (!mDicWnd.TryGetValue(save.wndName, out wnd)) 
			{
				wnd = CreateWindow(save.wndName);
				need = true;
			}
			else
			{
				need = false;
			}
			
			// Reopens missing or closed windows with saved parameters through OpenWindow(true),
			// skipping OnOpenWndow, so no depth recompute or full-screen closing happens.
			if (need || !wnd.hasOpen)
			{
				wnd.SetWndParamList(save.paramList);
				wnd.OpenWindow(true);
			}

			// The saved depth is reapplied even to windows that were already open.
			wnd.depth = save.depth;
		}

		foreach (var save in node.visibleList)
		{			
			if (save.relatedWnd != null) {

				MyWindow keyWnd = mDicWnd[save.wndName];
				List<MyWindow> list = new List<MyWindow>();
				// Replaces any existing related list with one rebuilt from the saved names found
				// in the cache.
				mDicRelatedWnd[keyWnd] = list;

				foreach (var item in save.relatedWnd) {

					MyWindow valueWnd;

					if (mDicWnd.TryGetValue(item, out valueWnd)) {

						list.Add(valueWnd);
					}
				}
			}
		}

		if (FollowCamera.Instance != null) {

			FollowCamera.Instance.followCamera.enabled = !HasCloseCameraWnd();
		}

	}

	public void DistoryWindow<T>() where T : MyWindow
    {
        var wnd = FindWindow<T>();
        string wndname = typeof(T).ToString();
        if (wnd != null)
        {
            // Destroys at once and drops the window from both the cache and the removal queue.
            GameObject.Destroy(wnd.gameObject);
            mDicWnd.Remove(wndname);
            mListRemoveWnd.Remove(wnd);
        }
    }

	#region 射线检测
	
	// 通过UICamera屏幕射线检测方法来检测场景中有没有碰撞(找UICamera中最近的相机的屏幕射线)
	public static bool RaycastUI(Vector2 _pos)
	{
		// Casts at most 10 units on all layers.
		return UICamera.mainCamera != null && 
			Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(_pos), 10f);
	}

	// 射线检测的位置
	public static Vector3 GetRaycastPosition(Vector2 _pos)
	{
		if (UICamera.mainCamera == null)
		{
			return Vector3.zero;
		}

		Ray ray = UICamera.mainCamera.ScreenPointToRay(_pos);
		RaycastHit hit;
		// Up to 1000 units on uiLayerMask; Vector3.zero is also returned on a miss.
		if (Physics.Raycast(ray, out hit, 1000.0f, LayerManager.uiLayerMask))
		{
			Vector3 posHit = hit.point;
			return posHit;
		}
		return Vector3.zero;
	}

	#endregion // 射线检测

	#endregion //MyWindow

	#region 窗口事件
	void OnWndClose(MyWindow _wnd)
	{
        // Removing then re-adding moves the window to the end, so the list runs from oldest close
        // to newest.
        if (this.mListRemoveWnd.Contains(_wnd))
        {
            this.mListRemoveWnd.Remove(_wnd);
        }
        this.mListRemoveWnd.Add(_wnd);
	}

	void OnWndOpen(MyWindow _wnd)
	{
        this.mListRemoveWnd.Remove(_wnd);
	}
	#endregion 窗口事件

	/// <summary>
	/// 关闭所有窗口
	/// </summary>
	public void CloseAllWnd()
	{
        foreach (MyWindow wnd in mDicWnd.Values)
		{
			if (wnd.hasOpen)
			{
                wnd.CloseWindow();
			}
		}

		if (FollowCamera.Instance != null) {

			FollowCamera.Instance.followCamera.enabled = true;
		}

        // Clearing the queue keeps these closed windows from being destroyed by Update.
        mListRemoveWnd.Clear(); 
    }

	//关闭最上层非锁定层级的窗口
	public bool CloseTopWindow()
	{
		bool b = false;

		// b is true if any open window without IsLockDepth existed before the reset.
		foreach (var wnd in mDicWnd.Values)
		{
			if (wnd != null && wnd.hasOpen && !wnd.IsLockDepth)
			{
				b = true;
				break;
			}
		}
		
		// History is replaced by one forced node: TownWindow at depth -1 with ChatSmallWindow
		// related, then ChatSmallWindow at depth 0, so recovery closes everything else.
		sOpStack.Clear();
		OpNode node = new OpNode();
		node.mainGui = "top";
		node.forceClose = true;
		WndSaveData save = new WndSaveData("TownWindow", null, -1);
		save.relatedWnd = new List<string>();
		save.relatedWnd.Add("ChatSmallWindow");
		node.visibleList.Add(save);
		WndSaveData save2 = new WndSaveData("ChatSmallWindow", null, 0);
		node.visibleList.Add(save2);
		sOpStack.Push(node);

		RecoveryCurrentNode();

		return b;
	}

    //删除所有窗口
    public void DestoryWnds()
    {
        // A copy: closing a window may open or drop another one.
        foreach (MyWindow wnd in new List<MyWindow>(mDicWnd.Values))
        {
            if (wnd.hasOpen)
            {
                wnd.CloseWindow();
            }
            // Every window is destroyed, open or not, and all maps are emptied after the loop.
            GameObject.Destroy(wnd.gameObject);
        }
        mDicWnd.Clear();
        mListRemoveWnd.Clear();
		mDicRelatedWnd.Clear();
		mListRemoveRelatedWnd.Clear();
    }

    // 窗口不显示时，会调update直接删除窗口
    void Update()
    {
		// On frames where GameFunCallFrame is true and more than 10 are queued, the 8 oldest are
		// destroyed, e.g. 11 leaves 3.
		if (MainGame.Instance.GameFunCallFrame() && this.mListRemoveWnd.Count > 10) 
        {
            for (int i = 0; i < 8; i++) 
            {
                GameObject.Destroy(mListRemoveWnd[i].gameObject);

                // Relies on wndName matching the key the window was cached under.
                mDicWnd.Remove(mListRemoveWnd[i].wndName);
            }
            mListRemoveWnd.RemoveRange(0, 8);
        }
    }
}
