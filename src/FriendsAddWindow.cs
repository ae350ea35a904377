/*
 * Window for adding friends with three pages (apply, recommend and search), one of which is shown
 * at a time over a shared scroll list of FriendAddItemUI rows. On opening, the window picks the
 * apply page when applications are pending; otherwise it requests recommendations from the server
 * and shows the recommend page. Each page refresh stores its list in mListFriendInfo, queries the
 * server for the players' icons and refills the scroll list. Server answers arrive through
 * actionFriendListChange and icon updates through actionFbIconChange; both are subscribed in
 * OnRegisterEvent and removed in OnUnRegister.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FriendsAddWindow : MyWindow
{
    public enum WndPage
    {
        search,     //搜索
        recommend,  //推荐
        apply,      //申请
    }
	
	private BetterScrollView mScrollList;
	private UILabel mLabApplyCount;
	private UIInput mInputSearch;

	private Transform mTrNoneFriend ; 

	private Dictionary<WndPage, Transform> mDicPageTrans = new Dictionary<WndPage, Transform>();//所有页面集合
	/// <summary>
	/// RefreshWndPage activates only this page's node, and OnFriendListChange ignores list updates
	/// meant for other pages.
	/// </summary>
	private WndPage mNowWndPage = WndPage.apply;//默认

	private List<FriendAddItemUI> mListFriendAddItemUI = new List<FriendAddItemUI>();//指示list里面的list
	/// <summary>
	/// Kept so that icon updates can patch each player's teamInfo; it is null after a page is
	/// refreshed with no list.
	/// </summary>
	private List<FriendInfo> mListFriendInfo = new List<FriendInfo>();//临时缓存的好友列表
	protected override void OnInitWindow()
	{
		Transform tr = this.transform.Find("firendsPanel");
		Transform trPage = tr.Find("page");

		mTrNoneFriend = tr.Find("NoneFriend");
        Utils.SetActive(mTrNoneFriend, false);
		// Each enum value's name must match a child of the page node, because the lookup uses
		// page.ToString().
		foreach (WndPage page in Enum.GetValues(typeof(WndPage)))
		{
			Transform trP = trPage.Find(page.ToString());
			mDicPageTrans.Add(page, trP);
		}
		mScrollList = tr.Find("scroll").GetComponent<BetterScrollView>();
		mLabApplyCount = mDicPageTrans[WndPage.apply].Find("applycount").GetComponent<UILabel>();
		mInputSearch = tr.Find("input").GetComponent<UIInput>();
		
		// Rows are collected when the scroll view finishes creating them. Each row gets a
		// predicate that reads mNowWndPage when called, so it follows later page switches.
		mScrollList.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list) {
			mListFriendAddItemUI.Clear();
			foreach (BetterScrollObject _obj in _list)
			{
				FriendAddItemUI _item = _obj as FriendAddItemUI;
				_item.actionIsApply = delegate {
					return mNowWndPage == WndPage.apply;
				};
				mListFriendAddItemUI.Add(_item);
			}
		};
	}
	
	protected override List<object> OnGetWndParamList()
	{
		return new List<object>();
	}
	
	protected override void OnSetWndParamList(List<object> _params)
	{

	}
	
	protected override void OnOperateRelatedWindow()
	{
		
	}
	
	protected override void OnOpenWindow()
	{
		// The search text is cleared and the empty-result node hidden before the page is chosen.
		mInputSearch.value = null;
        Utils.SetActive(mTrNoneFriend, false);
		selectPage();
		RefreshWndPage();
	}

	//打开窗口时 选择合适的页面
	private void selectPage()
	{
		List<FriendInfo> applyList = FriendsManager.Instance.GetFriendList(DraviLix.FriendListType.apply);
		// With no pending applications the window falls back to recommendations. The refresh then
		// passes null to the recommend page until the recommend list arrives through
		// OnFriendListChange.
		if(applyList == null || applyList.Count == 0)
		{
			mNowWndPage = WndPage.recommend;
			FriendRecommendReq recommendReq = new FriendRecommendReq();
			NetworkManager.Instance.SendMsgToServer(recommendReq);
		}
		else
		{
			mNowWndPage = WndPage.apply;
		}
	}
	
	protected override void OnCloseWindow()
	{
	}
	
	protected override void OnRegisterEvent()
	{
		FriendsManager.Instance.actionFriendListChange += OnFriendListChange;
		RoalInfoManager.Instance.actionFbIconChange += OnFbIconChange;
	}
	
	protected override void OnUnRegister()
	{
		FriendsManager.Instance.actionFriendListChange -= OnFriendListChange;
		RoalInfoManager.Instance.actionFbIconChange -= OnFbIconChange;
		
		// Icon textures loaded by the rows are released together with the event unsubscription.
		foreach (FriendAddItemUI _item in mListFriendAddItemUI)
		{
			_item.Revert();
		}
	}
	
	protected override void OnUpdate()
	{
		
	}

	private void OnFbIconChange(List<FbIconInfo> _list)
	{
		if (mListFriendInfo == null)
		{
			return;
		}
		
		foreach(FbIconInfo _finfo in _list)
		{
			FbIconInfo _finfo1 = _finfo;
			// Icon updates are matched to cached players by team id with List.Find, so only the
			// first player with that id gets the new url.
			FriendInfo _info = mListFriendInfo.Find(a => (a.teamInfo != null && a.teamInfo.id == _finfo1.id));
			if (_info != null)
			{
				_info.teamInfo.nowIconUrl = _finfo.url;
			}
		}
		
		foreach (FriendAddItemUI _item in mListFriendAddItemUI)
		{
			_item.RefreshUI();
		}
	}

	#region
	private void RefreshWndPage()
	{
		foreach (WndPage page in Enum.GetValues(typeof(WndPage)))
		{
			if (page == mNowWndPage)
			{
				Utils.SetActive(mDicPageTrans[page], true);
			}
			else
			{
				Utils.SetActive(mDicPageTrans[page], false);
			}
		}
		RefreshCurPage();
	}
	
	private void RefreshCurPage()
	{
		switch (mNowWndPage)
		{
		case WndPage.apply:
			RefreshApplyPlayerList();
			break;
		case WndPage.recommend:
			// The recommend and search pages are redrawn with null here; their data comes from the
			// server callback.
			RefreshRecommendFriendPage(null);
			break;
		case WndPage.search:
			RefreshSearchList(null);
			break;
		}
	}

	private void RefreshRecommendFriendPage(List<FriendInfo> _list)
	{
		mListFriendInfo = _list;
		#region 单独获取推荐好友的头像信息
		if (_list != null)
		{
			// Entries without info or teamInfo are skipped, and a single icon query covers the
			// whole list.
			List<long> tempIconList = new List<long>();
			foreach (FriendInfo _info in _list)
			{
				if(_info != null && _info.teamInfo!=null)
				{	
					tempIconList.Add(_info.teamInfo.id);
				}
			}
			MsgManager.Instance.SendQueryIconMsg(tempIconList, DraviLix.QueryFigureType.cur.ToString());
		}
		#endregion
		
		mInputSearch.gameObject.SetActive(true);
		mScrollList.ClearData();
		mScrollList.AddItemList(_list);
		mScrollList.ResetPosition();
	}
	
	private void RefreshSearchList(List<FriendInfo> _list)
	{
		mListFriendInfo = _list;
		#region 单独获取查询好友的头像信息
		if (_list != null)
		{
			List<long> tempIconList = new List<long>();
			foreach (FriendInfo _info in _list)
			{
				if(_info != null && _info.teamInfo!=null)
				{	
					tempIconList.Add(_info.teamInfo.id);
				}
			}
			MsgManager.Instance.SendQueryIconMsg(tempIconList, DraviLix.QueryFigureType.cur.ToString());
		}
		#endregion
		mInputSearch.gameObject.SetActive(true);
		mScrollList.ClearData();
		mScrollList.AddItemList(_list);
		mScrollList.ResetPosition();
	}
	
	private void RefreshApplyPlayerList()
	{
		mInputSearch.gameObject.SetActive(false);

		List<FriendInfo> _list = FriendsManager.Instance.GetFriendList(DraviLix.FriendListType.apply);
		mListFriendInfo = _list;

		#region 单独获取添加好友列表的头像信息
		if (_list != null)
		{
			List<long> tempIconList = new List<long>();
			foreach (FriendInfo _info in _list)
			{
				if(_info != null && _info.teamInfo!=null)
				{	
					tempIconList.Add(_info.teamInfo.id);
				}
			}
			MsgManager.Instance.SendQueryIconMsg(tempIconList, DraviLix.QueryFigureType.cur.ToString());
		}
		#endregion

		mScrollList.ClearData();
		mScrollList.AddItemList(_list);
		mScrollList.ResetPosition();
		// The count text takes the list size as its argument; for example, three pending
		// applications pass "3".
		mLabApplyCount.text = LanguageManager.Instance.GetLanguage("Friend13", _list.Count.ToString());
	}
	#endregion

	#region
	//查询
	public void OnClickSearch()
	{
		string _searchName = mInputSearch.value;
		// A search request is sent only for non-empty text, but the window switches to the search
		// page either way.
		if (!string.IsNullOrEmpty(_searchName) && _searchName.Length > 0)
		{
			FriendSearchReq _req = new FriendSearchReq();
			_req.key = _searchName;
			NetworkManager.Instance.SendMsgToServer(_req);
		}
		mNowWndPage = WndPage.search;
		RefreshWndPage();
	}
	
	//好友列表变化
	private void OnFriendListChange(DraviLix.FriendListType _type, List<FriendInfo> _list)
	{
		switch (_type){
		case DraviLix.FriendListType.search:
			// Results are drawn only while the search page is current, and the none-found node
			// shows for a null or empty list.
			if(mNowWndPage == WndPage.search)
			{
				mInputSearch.gameObject.SetActive(true);
				Utils.SetActive(mTrNoneFriend,_list == null || _list.Count == 0);
				RefreshSearchList(_list);
			}
			break;
		case DraviLix.FriendListType.apply:
			if (mNowWndPage == WndPage.apply)
			{
                Utils.SetActive(mTrNoneFriend, false);
				mInputSearch.gameObject.SetActive(false);
				// A change to the apply list re-runs the page choice, so the window moves to
				// recommend once the last application is handled.
				selectPage();
				RefreshWndPage();
			}
			break;
		case DraviLix.FriendListType.recommend:
			if(mNowWndPage == WndPage.recommend)
			{
				Utils.SetActive(mTrNoneFriend,_list == null||_list.Count == 0);
				mInputSearch.gameObject.SetActive(true);
				RefreshRecommendFriendPage(_list);
			}
			break;
		default:
			break;
		}	
	}

	//全部拒绝
	public void OnClickCancelAll()
	{
		FriendDisposeReq _req = new FriendDisposeReq();
		_req.type = 0;
		NetworkManager.Instance.SendMsgToServer(_req);
	}
	
	//全部同意
	public void OnClickAgreeAll()
	{
		List<FriendInfo> _farr = FriendsManager.Instance.GetFriendList(DraviLix.FriendListType.friend);
		// Accepting all stops with a notice when the friend list is at or above friendLimitNum
		// (for example, 50 friends with a limit of 50), and no request is sent.
		if (_farr.Count >= GameParamData.Instance.friendLimitNum)
		{
			GameNotice.ShowNotice("Friend16");
			return;
		}
		
		FriendDisposeReq _req = new FriendDisposeReq();
		_req.type = 1;
		NetworkManager.Instance.SendMsgToServer(_req);
	}

	//查询返回到申请
	public void OnClickSeachBack()
	{
		Utils.SetActive(mTrNoneFriend,false);
		// Going back repeats the page choice made on opening, which lands on either apply or
		// recommend.
		selectPage();
		RefreshWndPage();
	}

	//关闭面板
	public void OnClickCloceWindow()
	{
		UIManager.Instance.CloseWindow<FriendsAddWindow>();
	}
	
	#endregion
}
