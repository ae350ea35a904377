/*
 * Runs a tabbed handbook window with two scroll views: one lists race filters and the other lists
 * the partners of the selected race. Init maps each page value to a child under "page/" and sets
 * up the item callbacks of both scroll views. On open, RefreshRace fills the race list and selects
 * its first entry. RefreshUI then shows the current page, sends a server query for the book or
 * exchange page, and reloads the book list from HandBookManager. Every refresh reads two pieces of
 * state, mHandBookPage and mRaceInfo. Event handlers are attached in OnRegisterEvent and detached
 * in OnUnRegister.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Each name must match a child under "page/", because OnInitWindow finds the page transforms by
/// ToString of every value.
/// </summary>
public enum HandBookPage
{
	book,		//图鉴
	exchange,	//兑换
	collect,	//收集
}

public class HandBookWindow : MyWindow
{
	private CommonPageCtrl<HandBookPage> mCommonPageCtrl;

	/// <summary>
	/// Current tab, carried through the window param list so the window can be reopened on the same
	/// tab.
	/// </summary>
	private HandBookPage mHandBookPage;

	/// <summary>
	/// Filled once in OnInitWindow with one entry per enum value; RefreshUI and OnInitBook index it
	/// directly.
	/// </summary>
	private Dictionary<HandBookPage, Transform> mDicPageTr = new Dictionary<HandBookPage, Transform>();

	public Transform mTrBtn;

	/// <summary>
	/// Row views last built by mRaceScroll, kept so that a new selection can refresh each row's
	/// highlight.
	/// </summary>
	private List<HandBookRaceUI> mListHandBookRaceUI = new List<HandBookRaceUI>();
	public BetterScrollView mRaceScroll;
	/// <summary>
	/// Selected race; each row's actionIsSelect compares against it by reference, so only the
	/// instances made in RefreshRace can match.
	/// </summary>
	private RaceInfo mRaceInfo;

	protected override void OnInitWindow()
	{
		mbCloseCamera = true;
		mCommonPageCtrl = new CommonPageCtrl<HandBookPage>(mListCommonPageBtn, OnClickChangeHandBookPage);
		foreach (HandBookPage page in Enum.GetValues(typeof(HandBookPage)))
		{
			mDicPageTr.Add(page, transform.Find("page/" + page.ToString()));
		}

		// Runs whenever the race scroll finishes building its row objects: it rebinds every row to
		// this window's click and selection callbacks and rebuilds the row list.
		mRaceScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
		{
			mListHandBookRaceUI.Clear();
			foreach (BetterScrollObject data in _list)
			{
				HandBookRaceUI raceui = (HandBookRaceUI)data;
				raceui.actionClickRaceInfo = OnClickChooseRace;
				// The lambda reads mRaceInfo at call time, so a row's highlight follows later
				// selections without rebinding.
				raceui.actionIsSelect = delegate (RaceInfo a)
				{
					return a == mRaceInfo;
				};
				mListHandBookRaceUI.Add(raceui);
			}
		};
		// Must come after the dictionary is filled, since OnInitBook indexes mDicPageTr by the
		// book page.
		OnInitBook();
	}

	protected override List<object> OnGetWndParamList()
	{
		// Index 0 holds the page, which OnSetWndParamList casts back.
		return new List<object>()
		{
			mHandBookPage	
		};
	}

	protected override void OnSetWndParamList(List<object> _params)
	{
		// Needs at least one param, and the first must be a HandBookPage, or the cast throws.
		mHandBookPage = (HandBookPage)_params[0];
	}

	protected override void OnOperateRelatedWindow()
	{
		UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.normal, mbIndependent });
	}

	protected override void OnOpenWindow()
	{
		SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);
		// RefreshRace must run first: it sets mRaceInfo, which OnRefreshBook dereferences during
		// RefreshUI.
		RefreshRace();
		RefreshUI();
	}

	protected override void OnCloseWindow()
	{
		// Dropped on close; the next open selects the first race again through RefreshRace.
		mRaceInfo = null;
	}

	protected override void OnRegisterEvent()
	{
		MainGame.Instance.actionConnectPkServerResult += OnConnectPkServerResult;
		HandBookManager.Instance.actionGetPartnerUpdate += OnGetPartnerUpdate;
		HandBookManager.Instance.actionPartnerCollectAttrUpdate += OnPartnerCollectAttrUpdate;
		HandBookManager.Instance.actionExchangeInfoUpdate += OnExchangeUpdate;
		HandBookManager.Instance.actionExchangeInfoNumUpdate += OnExchangeInfoNumUpdate;
		MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
	}

	protected override void OnUnRegister()
	{
		MainGame.Instance.actionConnectPkServerResult -= OnConnectPkServerResult;
		HandBookManager.Instance.actionGetPartnerUpdate -= OnGetPartnerUpdate;
		HandBookManager.Instance.actionPartnerCollectAttrUpdate -= OnPartnerCollectAttrUpdate;
		HandBookManager.Instance.actionExchangeInfoUpdate -= OnExchangeUpdate;
		HandBookManager.Instance.actionExchangeInfoNumUpdate -= OnExchangeInfoNumUpdate;
		MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
	}

	private void OnConnectPkServerResult(NetworkType _result)
	{
		// A successful connect result closes this window; other results are ignored.
		if (_result == NetworkType.ConnectSucceed)
		{
			OnClickClose();
		}
	}

	protected override void OnUpdate()
	{
	}

	/// <summary>
	/// Builds the race filter list as a leading RaceInfo(null) entry followed by every rarity
	/// config with showInTuJian above zero, in config order. For example, configs with showInTuJian
	/// 1, 0 and 2 give three entries: the null one, then the first and third configs.
	/// </summary>
	private void RefreshRace()
	{
		List<RaceInfo> racelist = new List<RaceInfo>();
		racelist.Add(new RaceInfo(null));
		List<PartnerRareData> listrare = LoaderManager.Instance.GetAllConfigData<PartnerRareData>();
		foreach (PartnerRareData rare in listrare)
		{
			if (rare.showInTuJian > 0)
			{
				racelist.Add(new RaceInfo(rare));
			}
		}

		// The leading entry is selected on every rebuild, so any earlier race choice is lost.
		mRaceInfo = racelist[0];

		mRaceScroll.ClearData();
		mRaceScroll.AddItemList<RaceInfo>(racelist);
		mRaceScroll.ResetPosition();
	}

	private void OnClickChooseRace(RaceInfo _raceinfo)
	{
		// Clicking the race that is already selected does nothing; any other race updates every
		// row's highlight and reloads the page.
		if (mRaceInfo != _raceinfo)
		{
			mRaceInfo = _raceinfo;
			foreach (HandBookRaceUI ui in mListHandBookRaceUI)
			{
				ui.RefreshSelect();
			}
			RefreshCurPage();
		}
	}


	/// <summary>
	/// Shows only the current page's transform and syncs the tab buttons. It then sends a query for
	/// the book or exchange page (collect sends nothing) and refreshes the page at once from local
	/// data.
	/// </summary>
	private void RefreshUI()
	{
		foreach (HandBookPage page in Enum.GetValues(typeof(HandBookPage)))
		{
			Utils.SetActive(mDicPageTr[page], mHandBookPage == page);
		}

		mCommonPageCtrl.SetSelect(mHandBookPage);

		switch (mHandBookPage)
		{
			case HandBookPage.book:
			{
				PokedexQueryReq req = new PokedexQueryReq();
				NetworkManager.Instance.SendMsgToServer(req);
			}
			break;
			case HandBookPage.exchange:
			{
				PetExchangeQueryReq req = new PetExchangeQueryReq();
				NetworkManager.Instance.SendMsgToServer(req);
			}
			break;
		}
		RefreshCurPage();
	}

	private void RefreshCurPage()
	{
		switch (mHandBookPage)
		{
			case HandBookPage.book:
			OnRefreshBook();
			break;
			case HandBookPage.exchange:
			break;
			case HandBookPage.collect:
			break;
		}
	}

	public void OnClickClose()
	{
		SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
		UIManager.Instance.CloseWindow<HandBookWindow>();
	}

	private void OnClickChangeHandBookPage(GameObject _go)
	{
		// The target page comes from the button listener's parameter.
		UIEventListener listen = _go.GetComponent<UIEventListener>();
		HandBookPage page = (HandBookPage)listen.parameter;
		// Collect and exchange clicks only show notice 69, so the tabs can switch to the book page
		// alone.
		if (page == HandBookPage.collect || page == HandBookPage.exchange)
		{
			GameNotice.ShowNotice(69);
			return;
		}
		// Clicking the current tab does not refresh anything.
		if (mHandBookPage != page)
		{
			mHandBookPage = page;
			RefreshUI();
		}
	}

	/// <summary>
	/// Tab buttons handed to CommonPageCtrl in OnInitWindow.
	/// </summary>
	public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();

	private void OnGetPartnerUpdate()
	{
		// Existing partner rows re-check their obtained state only while the book page is showing.
		if (mHandBookPage == HandBookPage.book)
		{
			foreach (HandBookPartnerUI ui in mListHandBookPartnerUI)
			{
				ui.RefreshGetState();
			}
		}
	}

	private void OnTeamAttributeChange(TeamAttribute _attr, int _old, int _new)
	{
		// Only soul changes trigger a refresh.
		if (_attr == TeamAttribute.soul)
		{
			RefreshSoul();
		}
	}


	private List<HandBookPartnerUI> mListHandBookPartnerUI = new List<HandBookPartnerUI>();
	public BetterScrollView mScrollBook;

	private void OnInitBook()
	{
		Transform tr_book = mDicPageTr[HandBookPage.book];
		// Each time the book scroll builds its rows, every row is bound to OnClickChoosePartner
		// and the row list is rebuilt.
		mScrollBook.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
		{
			mListHandBookPartnerUI.Clear();
			foreach (BetterScrollObject data in _list)
			{
				HandBookPartnerUI partnerui = data as HandBookPartnerUI;
				partnerui.actionClickPartner = OnClickChoosePartner;
				mListHandBookPartnerUI.Add(partnerui);
			}
		};
	}

	/// <summary>
	/// Race id the book list was last built for; it is passed along when a partner is opened.
	/// </summary>
	private int raceID;
	private void OnRefreshBook()
	{
		// Fetches the partners for the selected race's id, replaces the scroll contents and
		// scrolls back to the start.
		List<PartnerInfo> listpartner = HandBookManager.Instance.GetPartnerListByQuality(mRaceInfo.raceID);
		raceID = mRaceInfo.raceID;
		mScrollBook.ClearData();
		mScrollBook.AddItemList<PartnerInfo>(listpartner);
		mScrollBook.ResetPosition();
	}

	private void OnClickChoosePartner(PartnerInfo _info)
	{
		// Params go in the order partner, race id, then the view page mode.
		UIManager.Instance.OpenWindowByParamList<HandBookPartnerWindow>(new List<object>()
		{
			_info,
			raceID,
			HandBookPartnerWindow.BookPartnerPage.view
		}, false);
	}

#region 兑换界面

	public BetterScrollView scroll_exchange;

	private void OnInitExchange()
	{

	}

	private void OnRefreshExchange()
	{
		
	}

	private void RefreshSoul()
	{

	}

	//点击兑换
	private void OnClickExchange(PartnerExchangeInfo _exinfo)
	{
		// Params go in the order partner info, then the exchange entry itself.
		UIManager.Instance.OpenWindowByParamList<PartnerExchangeWindow>(new List<object>()
		{
			_exinfo.partnerInfo,
			_exinfo
		}, false);
	}

	//点击查看
	private void OnClickViewPartner(PartnerExchangeInfo _info)
	{
		// This order differs from OnClickChoosePartner: the page mode comes second, the exchange
		// entry third, and no race id is passed.
		UIManager.Instance.OpenWindowByParamList<HandBookPartnerWindow>(new List<object>()
		{
			_info.partnerInfo,
			HandBookPartnerWindow.BookPartnerPage.exchange,
			_info
		}, false);
	}

	//兑换信息收到回包，更新信息
	private void OnExchangeUpdate()
	{
		OnRefreshExchangeList();
	}

	//刷新兑换列表
	private void OnRefreshExchangeList()
	{

	}

	//兑换次数改变
	private void OnExchangeInfoNumUpdate(PartnerExchangeInfo _info)
	{

	}

#endregion

#region 收集界面


	public BetterScrollView scrollView_collect;

	private void OnInitCollect()
	{

	}

	private void OnRefreshCollect()
	{

	}

	private void RefreshCollectNum()
	{
	}

	private void OnClickPartnerCollectAward(PartnerCollectAwardData _data)
	{

	}

	private void OnPartnerCollectAttrUpdate(PartnerCollectInfo _info, PartnerCollectAttribute _attr)
	{

	}

#endregion
}
