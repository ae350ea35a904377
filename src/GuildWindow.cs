/*
 * Drives a tabbed guild panel with one tab button per GuildPage value. Each tab is bound to a page
 * transform, either found under mTrPage at init or loaded from a prefab. LoadPage runs that page's
 * Init method once, and RefreshUI shows only the selected page and calls its Refresh method
 * through RefreshCurrentPage. State is shared across handlers: mSelectPage, mCurGuildInfo (the
 * guild picked in the join list), mCurSelectTeamInfo (the member picked in the member list), and
 * mCurActiveUI with mTimeNoticeInfo (the picked activity). Manager and network events subscribed
 * in OnRegisterEvent feed back into the same refresh paths, and OnUnRegister removes each of them.
 * OnCloseWindow releases the render camera behind the 3D member preview.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class GuildWindow : MyWindow
{
	//申请信息
	public UIInput mInputName;
	public BetterScrollView mScrollView;
	/// <summary>
	/// Rebuilt by the mScrollView init callback each time cells are created, so it holds only the
	/// join-list rows that currently exist.
	/// </summary>
	private List<GuildJoinUI> mListGuildJoinUI;
	/// <summary>
	/// True while search results are shown. It decides which of the back and find buttons is
	/// visible, whether the full list is re-queried, and whether the empty-result label may appear.
	/// </summary>
	private bool mbGuildSearch;
	public Transform mTrSearchBack;
	public Transform mTrSearchFind;
	
	public Transform mTrNoGuild;
	
	public Transform mTrNoGuildApply;
	public UILabel mLabNoGuildApplyName;
	
	public Transform mTrHaveGuild;
	public Transform mTrGuildListInfo;
	public UILabel mLabGuildPurpose;
	public UILabel mLabGuildListName;
	public UILabel mLabGuildNull;
	
	public Transform mTrGuildChatBtn;
	public UIButton chatbtn;
	public UIButton viewbtn;
	public UIButton applybtn;
	public UIButton onceapplybtn;
	public UIButton createbtn;
	public UIButton topbtn;
	public UIButton exitbtn;
	/// <summary>
	/// Guild selected in the join list. Rows compare against it by reference to draw their
	/// selection. A fresh list sets it to that list's first entry only when nothing is selected
	/// yet.
	/// </summary>
	private GuildInfo mCurGuildInfo;
	
	
	//管理页签
	private Dictionary<GuildPage, UISprite> mDicSelectFlag;
	/// <summary>
	/// Holds only pages whose transform exists. A key being present means that page's Init method
	/// has already run, which is what HasLoadPage tests.
	/// </summary>
	private Dictionary<GuildPage, Transform> mDicPage;
	/// <summary>
	/// Saved and restored through OnGetWndParamList and OnSetWndParamList, so the window can reopen
	/// on the same tab.
	/// </summary>
	private GuildPage mSelectPage;
	public Transform mTrNumFlag1;
	public UILabel mLabNumFlag1;
	
	public Transform btntr;
	public Transform mTrPage;
	
	//成员信息
//	1.成员列表
	public BetterScrollView mScrollGuild;
	private List<GuildNumberUI> mListGuildNumberUI;
	/// <summary>
	/// Created on first use by OnRefreshSubPagePlayer and released either on close or when no
	/// member is selected. A null value means no preview texture is live.
	/// </summary>
	private RenderCamera mRenderCamera;
	public UITexture mTexPreview;
	public UILabel mLabSubPlayerName;
	
	public Transform opBtn;
	
	public Transform checkBtn;
	
	public Transform mTrFlag;
	public UILabel mLabFlag;
	
	
	//成员排序
	public UIToggle mTgSortTypeOnLine;
	public UIToggle mTgSortTypeContr;
	/// <summary>
	/// Mirrors GameSetting.GuildMenberListSortType. A stored 0 is read as unset and replaced with
	/// offtime in InitNumber.
	/// </summary>
	private GuildInfo.SortType sortType;
	
	//成员详情
	private TeamInfo mCurSelectTeamInfo;
	/// <summary>
	/// Last member list fetched. OnFbIconChange patches icon URLs into it by player id.
	/// </summary>
	private List<TeamInfo> mListTeamInfo;
	/// <summary>
	/// Created once, from the partnerID of whichever member is selected at that time. Later
	/// selections reuse it and only reset its clothes, weapon, head wear, shield and weapon
	/// strengthen level.
	/// </summary>
	private PartnerInfo mModlePartnerInfo;
	
	//公会详情
	public UILabel mLabID;
	public UILabel mLabCreateTime;
	public UILabel mLabLevel;
	public UILabel mLabNumber;
	public UILabel mLabMaster;
	public UISlider mSliFounds;
	public UILabel mLabFounds;
	public UISprite mSprFoundFlag;
	public Transform mTrFoundTips;
	public UISprite bspr;
	/// <summary>
	/// Width of bspr captured in InitInformation, used as the full length when placing the funds
	/// threshold marker.
	/// </summary>
	private float mFoundLen;
	
	public UILabel mLabCost;
	public UILabel mLabPrestige;
	public Transform mTrPrestigeTips;
	
	public Transform mTrlevelup; // 升级按钮
	
	public Transform mTrCombin; // 合并按钮
	public UILabel mLabCombinText;
	
	public UILabel mLabLanguage;
	
	public UILabel mLabGoBtnName;
	
	public UISprite mSprCountryIcon; // 国家按钮
	
	public UILabel mLabInfoPurpose;
	
	public Transform mPurpose;
	
	public UILabel mLabmycontribution;
	
	public UILabel mLabmytrophy;
	
	public Transform mes;
	public Transform mTrGuildLanguageBtn;
	public GameObject mTrGuildUpEffect;
	public UISprite mSpGuildIcon;
	public UILabel mLabGuildName;
	public Transform mTrChangeGuildNameBtn;
	private ParticleCtrl mParticleEffect;
	private UIEffect mUIEffect;
	
	//公会活动
	public UIScrollView mScrollActive;
	public UILabel mLabActiveCost;
	public UILabel mLabTimeDes;
	public UILabel mLabActivityDes;
	public Transform mTrActiveFun;
	public UILabel mLabActiveFunName;
	public Transform mTrNode0;
	public Transform mTrActivityTip;
	
	/// <summary>
	/// One entry per GuildActivitiesData config row, in config order. RefreshActivities reads
	/// entries 0 and 1 directly.
	/// </summary>
	private List<GuildActiveUI> mListActiveUI;
	private GuildActiveUI mCurActiveUI;
	/// <summary>
	/// Timing info for mCurActiveUI. OnUpdateActivities reads it every frame to draw the countdown.
	/// </summary>
	private TimeNoticeInfo mTimeNoticeInfo;
	
	//公会历史
	public UILabel mLabNoticeDes;
	public BetterScrollView mScrollEvent;
	
	/// <summary>
	/// Collections are created here so page Init methods and event handlers can fill them before
	/// any page is shown.
	/// </summary>
	public GuildWindow()
	{
		mDicSelectFlag = new Dictionary<GuildPage, UISprite>();
		mDicPage = new Dictionary<GuildPage, Transform>();
		mListGuildNumberUI = new List<GuildNumberUI>();
		mListTeamInfo = new List<TeamInfo>();
		mListActiveUI = new List<GuildActiveUI>();
        mListGuildJoinUI = new List<GuildJoinUI>();
	}
	
	#region 工会列表相关方法
	/// <summary>
	/// Wires the join-list page once, when LoadPage binds it: the row callback, search buttons,
	/// input hint and the action buttons.
	/// </summary>
	protected void InitGuildList()
	{
		// Each time cells are built, the row list is replaced. Every row gets the click handler
		// and a predicate that tests whether its GuildInfo is mCurGuildInfo by reference.
		mScrollView.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list) {
			mListGuildJoinUI.Clear();
			foreach(var d in _list)
			{
				GuildJoinUI ui = (d as GuildJoinUI);
				ui.actionClickGuild = OnClickChooseGuild;
				ui.actionSelect = (a) => {
					return mCurGuildInfo == a;
				};
				mListGuildJoinUI.Add(d as GuildJoinUI);
			}
		};
		// The callback is assigned before ReSetCells so it is already in place when the cells are
		// built.
		mScrollView.ReSetCells();
		mLabGuildNull.text = LanguageManager.Instance.GetLanguage(2845);
		
		UIButton btnBack = mTrSearchBack.GetComponent<UIButton>();
		EventDelegate.Add(btnBack.onClick, new EventDelegate.Callback(OnClickGoBack));
		UIButton btnSearch = mTrSearchFind.GetComponent<UIButton>();
		EventDelegate.Add(btnSearch.onClick, new EventDelegate.Callback(OnClickSearch));
		
		mInputName.defaultText = LanguageManager.Instance.GetLanguage(361);
		
		EventDelegate.Add(chatbtn.onClick, new EventDelegate.Callback(OnClickChat));
		
		EventDelegate.Add(applybtn.onClick, new EventDelegate.Callback(OnClickJion));
		
		EventDelegate.Add(onceapplybtn.onClick, new EventDelegate.Callback(OnClickOnceApply));
		
		EventDelegate.Add(createbtn.onClick, new EventDelegate.Callback(OnClickCreate));
		EventDelegate.Add(topbtn.onClick, new EventDelegate.Callback(OnClickTopGuild));
		EventDelegate.Add(exitbtn.onClick, new EventDelegate.Callback(OnClickLeaveGuild));
	}
	
	protected void RefreshGuildList()
	{
		RefreshSearchState();
		// A guildId of 0 means the player has no guild. In that case the no-guild panel replaces
		// the has-guild panel.
		if (MyTeamInfo.Instance.guildId == 0)
		{
			Utils.SetActive(mTrNoGuild, true);
			Utils.SetActive(mTrHaveGuild, false);
		}
		else
		{
			Utils.SetActive(mTrNoGuild, false);
			Utils.SetActive(mTrHaveGuild, true);
		}
	}
	
	/// <summary>
	/// Outside search mode it sends SendGuildQueryReq(0) on every call to re-request the full list.
	/// Inside search mode it only swaps the button visibility.
	/// </summary>
	private void RefreshSearchState()
	{
		if (!mbGuildSearch)
		{
			MsgManager.Instance.SendGuildQueryReq(0);
			Utils.SetActive(mTrSearchBack, false);
			Utils.SetActive(mTrSearchFind, true);
		}
		else
		{
			Utils.SetActive(mTrSearchBack, true);
			Utils.SetActive(mTrSearchFind, false);
		}
	}
	
	public void OnClickSearch()
	{
		// Empty input is ignored. Otherwise a GuildSearchReq is sent with the typed key, and
		// search mode is entered so the full-list query is skipped.
		if (!string.IsNullOrEmpty(mInputName.value))
		{
			GuildSearchReq msg = new GuildSearchReq();
			msg.key = mInputName.value;
			NetworkManager.Instance.SendMsgToServer(msg);
			mbGuildSearch = true;
			RefreshSearchState();
		}
	}
	
	/// <summary>
	/// After joining, the member tab is selected and redrawn. RefreshGuildList then flips the
	/// no-guild and has-guild panels to match the new guildId.
	/// </summary>
	private void OnGuildJionSuccess(string _name)
	{
		mSelectPage = GuildPage.number;
		RefreshUI();		
		RefreshGuildList();
	}
	
	/// <summary>
	/// Orders an incoming list with topped guilds first, then guilds in the player's language, then
	/// the rest, each group keeping its original order. A topped guild goes to the first group even
	/// if its language matches. For example, [A(other language), B(leftTopTime 30), C(same
	/// language)] becomes [B, C, A].
	/// </summary>
	private void RefreshGuildList(List<GuildInfo> _list)
	{
		if (!HasLoadPage(GuildPage.guildlist))
		{
			return;
		}
		
		// The "no guild" label only appears for an empty search result, never for an empty full
		// list.
		Utils.SetActive(mLabGuildNull, _list.Count == 0 && mbGuildSearch);
		
		// The default pick comes from the list as received, before the reordering below. An
		// existing selection is kept.
		if (_list.Count > 0 && mCurGuildInfo == null)
		{
			mCurGuildInfo = _list[0];
		}
		List<GuildInfo> normal = new List<GuildInfo>();
		List<GuildInfo> glist = new List<GuildInfo>();
		List<GuildInfo> clist = new List<GuildInfo>();
		foreach(var d in _list)
		{
			if(d.leftTopTime > 0)
			{
				glist.Add(d);
				continue;
			}
			if(d.guildLanguage == MyTeamInfo.Instance.language)
			{
				clist.Add(d);
				continue;
			}
			normal.Add(d);
		}
		normal.InsertRange(0,clist);
		normal.InsertRange(0,glist);
		mScrollView.ClearData();
		mScrollView.AddItemList(normal);
		mScrollView.ResetPosition();
		
		// Re-clicks the row whose GuildInfo id matches mCurGuildInfo, so the selection carries
		// over to the new row objects. Rows without data are skipped.
		if(mListGuildJoinUI.Count > 0)
		{
			foreach(GuildJoinUI ui in mListGuildJoinUI)
			{
				if(ui.Data == null) continue;
				if((ui.Data as GuildInfo).id == mCurGuildInfo.id)
				{
					ui.OnClickJion();
					break;
				}					
			}
		}
		applybtn.gameObject.SetActive(true);
		RefreshCurGuildInfo();
	}
	
	/// <summary>
	/// Runs when the player's pending application list changes. Visible rows and the apply button
	/// text are redrawn against the new list.
	/// </summary>
	private void OnUpdateGuildJionList(List<long> _list)
	{
		if (!HasLoadPage(GuildPage.guildlist))
		{
			return;
		}
		
		foreach(var ui in mListGuildJoinUI)
		{
			if(ui.gameObject.activeSelf)
			{
				ui.RefreshUI();
			}
		}
		
		GuildManager.Instance.UpdateCurGuildInfoList();
		
		RefreshCurGuildApplyInfo();
	}
	
	private void OnGuildNoticeUpdate(GuildNoticeAck _msg)
	{
		if (!HasLoadPage(GuildPage.guildlist))
		{
			return;
		}
	}
	
	private void OnClickCreate()
	{
		UIManager.Instance.OpenWindow<GuildCreateWindow>();
	}
	
	/// <summary>
	/// With no selection, the info block is hidden. The chat button is hidden when the selected
	/// guild's master is the player.
	/// </summary>
	private void RefreshCurGuildInfo()
	{
		if (mCurGuildInfo == null)
		{
			Utils.SetActive(mTrGuildListInfo, false);
		}
		else
		{
			if (mCurGuildInfo.masterPlayerID == MyTeamInfo.Instance.id)
			{
				Utils.SetActive(mTrGuildChatBtn, false);
			}
			else
			{
				Utils.SetActive(mTrGuildChatBtn, true);
			}
			Utils.SetActive(mTrGuildListInfo, true);
			mLabGuildListName.text = mCurGuildInfo.name;
		}
		RefreshCurGuildApplyInfo();
	}
	
	/// <summary>
	/// Shows text 1026 when the selected guild's id is already in guildJionList, and 241 otherwise.
	/// The whole block is hidden without a selection.
	/// </summary>
	private void RefreshCurGuildApplyInfo()
	{
		if (mCurGuildInfo != null)
		{
			Utils.SetActive(mTrNoGuildApply, true);
			if (MyTeamInfo.Instance.guildJionList.Contains(mCurGuildInfo.id))
			{
				mLabNoGuildApplyName.text = LanguageManager.Instance.GetLanguage(1026);
			}
			else
			{
				mLabNoGuildApplyName.text = LanguageManager.Instance.GetLanguage(241);
			}
		}
		else
		{
			Utils.SetActive(mTrNoGuildApply, false);
		}
	}
	
	/// <summary>
	/// Toggles the application: it sends a cancel if the guild is already in guildJionList and an
	/// apply otherwise. The level gate comes from GetMyGuildCreateData().needLevel.
	/// </summary>
	private void OnClickJion()
	{
		if (mCurGuildInfo != null)
		{
			GuildCreateData tempGuildData = GuildManager.Instance.GetMyGuildCreateData();
			if(tempGuildData.needLevel > MyTeamInfo.Instance.level)
			{
				GameNotice.ShowNotice(22);
				return ;
			}
			GuildJoinReq msg = new GuildJoinReq();
			msg.guildid = mCurGuildInfo.id;
			msg.flag = MyTeamInfo.Instance.guildJionList.Contains(mCurGuildInfo.id) ? (int)GuildJoinType.cancel : (int)GuildJoinType.apply;
			// The limit of 10 pending applications only blocks new applies, never cancels.
			if(MyTeamInfo.Instance.guildJionList.Count>=10&&msg.flag==(int)GuildJoinType.apply)
			{
				GameNotice.ShowNotice(464);
				return ;
			}
			NetworkManager.Instance.SendMsgToServer(msg);
			// The notice follows the same Contains test made before sending: 465 after a cancel,
			// 384 after an apply.
			if (MyTeamInfo.Instance.guildJionList.Contains(mCurGuildInfo.id))
			{
				GameNotice.ShowNotice(465);
			}
			else
			{
				GameNotice.ShowNotice(384);
			}
		}
	}
	
	private void OnClickChat()
	{
		// A masterPlayerID of 0 is treated as no master to contact, so nothing is sent.
		if (mCurGuildInfo != null && mCurGuildInfo.masterPlayerID != 0)
		{
			MsgManager.Instance.SendPlayerQueryReq(mCurGuildInfo.masterPlayerID, PlayerQueryType.chat, OperateFrom.townPlayer);
		}
	}
	
	private void ViewOtherGuildPurpose(string purpose)
	{
		// "~none~" marks a guild with no purpose. The notice only shows while the list tab is
		// selected, but the label is cleared either way.
		if (purpose == "~none~")
		{
			if (mSelectPage == GuildPage.guildlist)
			{
				GameNotice.ShowNotice(522);
			}
			mLabGuildPurpose.text = string.Empty;
		}
		else
		{
			mLabGuildPurpose.text = GameUtils.ReplaceToSmallSpace(purpose);
		}
	}
		
	/// <summary>
	/// The fast-join request is sent even when 10 or more applications are pending. Only the notice
	/// differs, chosen from the local count at send time.
	/// </summary>
	private void OnClickOnceApply()
	{
		NetworkManager.Instance.SendMsgToServer(new GuildFastJoinReq());
		if(MyTeamInfo.Instance.guildJionList.Count >= 10)
		{
			GameNotice.ShowNotice(464);
		}
		else
		{
			GameNotice.ShowNotice(384);
		}
	}
	
	private void OnClickGoBack()
	{
		// Leaving search mode makes RefreshSearchState request the full list again.
		mbGuildSearch = false;
		RefreshSearchState();
	}
	
	/// <summary>
	/// Does nothing for a repeat click. On a change it redraws the info block and lets every row
	/// re-evaluate its selection.
	/// </summary>
	private void OnClickChooseGuild(GuildInfo _info)
	{
		if (mCurGuildInfo != _info)
		{
			mCurGuildInfo = _info;
			RefreshCurGuildInfo();
			foreach(var ui in mListGuildJoinUI)
			{
				ui.OnRefreshSelect();
			}
		}
	}
	
	/// <summary>
	/// Runs only when GetMyGuild is the player's own guild. The confirm callback checks gold
	/// through hasEnoughMoney before sending GuildTopReq.
	/// </summary>
	private void OnClickTopGuild()
	{
		GuildInfo tempGuildinfo = GuildManager.Instance.GetMyGuild();
		if(tempGuildinfo == null) return;
		if(tempGuildinfo.id == MyTeamInfo.Instance.guildId)
		{
			// The time arguments use integer division by 60, so a leftTopTime of 7260 becomes
			// "121".
			GameNotice.ShowNotice(425,
			(a)=>{
				// 元宝不足自动跳金币不足
				bool b = GameUtils.hasEnoughMoney(ShopCostType.money,GameParamData.Instance.needGold);
				if(!b) return;
				{
					GuildTopReq msg = new GuildTopReq();
					NetworkManager.Instance.SendMsgToServer(msg);
				}
			},null,null,
			(GuildManager.Instance.GetMyGuild().leftTopTime/60).ToString(),
			(GameParamData.Instance.duration/60).ToString(),
			GameParamData.Instance.needGold.ToString());
		}
	}
	
	/// <summary>
	/// Requires both the title config for the player's identity and the guild. The confirmation
	/// then sends a leave request with the player's own id.
	/// </summary>
	private void OnClickLeaveGuild()
	{
		GuildTitleData mitleData = LoaderManager.Instance.GetConfigData<GuildTitleData>(MyTeamInfo.Instance.guildIdentity);
		GuildInfo tempguildinfo = GuildManager.Instance.GetMyGuild();
		if (mitleData == null || tempguildinfo == null) return;
		{
			GameNotice.ShowNotice(14,
			(a)=>{
				MsgManager.Instance.SendGuildLeaveReq(MyTeamInfo.Instance.id);
			});
		}
	}
	#endregion
	
	/// <summary>
	/// For every GuildPage value, btntr must have a child named exactly as the value (for example
	/// "history") with a "select" child, or Find returns null and the lookups throw. Pages already
	/// present under mTrPage load at once.
	/// </summary>
	protected override void OnInitWindow()
	{
		mbCloseCamera = true;
		foreach(var page in Enum.GetValues(typeof(GuildPage)))
		{
			UIButton uibtn = btntr.Find(page.ToString()).GetComponent<UIButton>();
			UIEventListener uiEvent = UIEventListener.Get(uibtn.gameObject);
			// The page is stored on the listener so OnClickChangeType can read it back from the
			// clicked object.
			uiEvent.parameter = page;
			uiEvent.onClick = OnClickChangeType;
			mDicSelectFlag.Add((GuildPage)page, uibtn.transform.Find("select").GetComponent<UISprite>());
			
			Transform tr = mTrPage.Find(page.ToString());
			if (tr != null)
			{
				LoadPage((GuildPage)page, tr);
			}
		}
	}
	
	protected override List<object> OnGetWndParamList()
	{
		return new List<object>()
		{
			mSelectPage
		};
	}
	
	protected override void OnSetWndParamList(List<object> _params)
	{
		// Index 0 is the page stored by OnGetWndParamList.
		mSelectPage = (GuildPage)_params[0];
	}
	
	/// <summary>
	/// Opens EasyBuyWindow tied to this window, passing the normal op type and mbIndependent.
	/// </summary>
	protected override void OnOperateRelatedWindow()
	{
		UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>()
		{
			EasyBuyOpType.normal,
			mbIndependent
		});
	}
	
	protected override void OnOpenWindow()
	{
		// Queries the player's own guild before drawing. The tip flag reflects whether the manager
		// reports a new activity.
		MsgManager.Instance.SendGuildQueryReq(MyTeamInfo.Instance.guildId);
		SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);
		RefreshUI();
		SetGuildActivity(GuildManager.Instance.HasNewActivity());
	}
	
	/// <summary>
	/// Releases the preview camera and clears the texture reference first. Search mode is reset so
	/// the next open starts on the full list.
	/// </summary>
	protected override void OnCloseWindow()
	{
		if (mRenderCamera != null)
		{
			mTexPreview.mainTexture = null;
			RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
			mRenderCamera = null;
		}
		mbGuildSearch = false;
	}
	
	/// <summary>
	/// Every subscription here has a matching removal in OnUnRegister. A handler added without its
	/// removal would keep firing after the window unregisters.
	/// </summary>
	protected override void OnRegisterEvent()
	{
		MainGame.Instance.actionConnectPkServerResult += OnConnectPkServerResult;
		MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeUpdate;
		MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeUpdate;
		MyTeamInfo.Instance.actionGuildJionListChange += OnUpdateGuildJionList;
		GuildManager.Instance.actionGuildInfoUpdate += OnGuildInfoUpdate;
		GuildManager.Instance.actionGuildMemberUpdate += OnGuildMemberUpdate;
		GuildManager.Instance.actionGuildEventChange += OnGuildEventChange;
		GuildManager.Instance.actionMyGuildAttributeChange += OnGuildAttributeChange;
		GuildManager.Instance.actionGuildInfoListRefresh += RefreshGuildList;
		GuildManager.Instance.actionGuildJionSuccess += OnGuildJionSuccess;
		GuildManager.Instance.actionGuildNoticeUpdate += OnGuildNoticeUpdate;
		GuildManager.Instance.startRefreshGuildUI += RefreshUI;
		GuildManager.Instance.startRefreshGuildEventList += RefreshHistory;
		GuildManager.Instance.viewOtherGuildPurpose += ViewOtherGuildPurpose;
		TimeNoticeManager.Instance.actionTimeNoticeActivityUpdate += OnTimeNoticeActivityUpdate;
		RoalInfoManager.Instance.actionFbIconChange += OnFbIconChange;
	}
	
	
	protected override void OnUnRegister()
	{
		MainGame.Instance.actionConnectPkServerResult -= OnConnectPkServerResult;
		MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeUpdate;
		MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeUpdate;
		MyTeamInfo.Instance.actionGuildJionListChange -= OnUpdateGuildJionList;
		GuildManager.Instance.actionGuildInfoUpdate -= OnGuildInfoUpdate;
		GuildManager.Instance.actionGuildMemberUpdate -= OnGuildMemberUpdate;
		GuildManager.Instance.actionGuildEventChange -= OnGuildEventChange;
		GuildManager.Instance.actionMyGuildAttributeChange -= OnGuildAttributeChange;
		GuildManager.Instance.actionGuildInfoListRefresh -= RefreshGuildList;
		GuildManager.Instance.actionGuildJionSuccess -= OnGuildJionSuccess;
		GuildManager.Instance.actionGuildNoticeUpdate -= OnGuildNoticeUpdate;
		GuildManager.Instance.startRefreshGuildUI -= RefreshUI;
		GuildManager.Instance.startRefreshGuildEventList -= RefreshHistory;
		GuildManager.Instance.viewOtherGuildPurpose -= ViewOtherGuildPurpose;
		TimeNoticeManager.Instance.actionTimeNoticeActivityUpdate -= OnTimeNoticeActivityUpdate;
		RoalInfoManager.Instance.actionFbIconChange -= OnFbIconChange;
		// Each member row is also reverted after the events are removed.
		foreach (GuildNumberUI ui in mListGuildNumberUI) {ui.Revert();}
	}
	
	private void OnConnectPkServerResult(NetworkType _result)
	{
		// A failed PK server connection closes the window.
		if (_result == NetworkType.ConnectFail)
		{
			OnClickClose();
		}
	}
	
	protected override void OnUpdate()
	{
		// The per-frame countdown only runs while the activities tab is selected.
		if (mSelectPage == GuildPage.activities)
		{
			OnUpdateActivities();
		}
	}
	
	/// <summary>
	/// The page comes from the listener parameter set in OnInitWindow. Re-clicking the current tab
	/// does nothing, and choosing activities clears the new-activity tip.
	/// </summary>
	private void OnClickChangeType(GameObject _go)
	{
		UIEventListener uiEvent = _go.GetComponent<UIEventListener>();
		GuildPage page = (GuildPage)uiEvent.parameter;
		if (mSelectPage != page)
		{
			if (page == GuildPage.activities)
			{
				CloseActivityTip();
			}
			mSelectPage = page;
			RefreshUI();
		}
	}
	
	private bool HasLoadPage(GuildPage _page)
	{
		return mDicPage.ContainsKey(_page);
	}
	
	/// <summary>
	/// The transform is recorded before the Init method runs, because InitNumber, InitInformation
	/// and InitActivities read mDicPage[_page].
	/// </summary>
	private void LoadPage(GuildPage _page, Transform _tr)
	{
		mDicPage[_page] = _tr;
		switch (_page)
		{
		case GuildPage.activities:
			InitActivities();
			break;
		case GuildPage.history:
			InitHistory();
			break;
		case GuildPage.guildlist:
			InitGuildList();
			break;
		case GuildPage.information:
			InitInformation();
			break;
		case GuildPage.number:
			InitNumber();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Loads a page missing from mTrPage from a prefab named "Guild" + the enum name + "Page", e.g.
	/// "GuildhistoryPage". It is parented under mTrPage, initialised, and the panels are re-sorted.
	/// </summary>
	private void TryLoadPage(GuildPage _page)
	{
		if (!HasLoadPage(_page))
		{
			GameObject prefab = LoaderManager.Instance.GetUIPrefab("Guild" + _page.ToString() + "Page");
			if (prefab != null)
			{
				Utils.SetTransParent(prefab, mTrPage);
				LoadPage(_page, prefab.transform);
				ReSortPanel();
			}
		}
	}
	
	/// <summary>
	/// Tab buttons (the parents of the select sprites) are hidden entirely when the player has no
	/// guild. Among loaded pages, only the selected one stays active.
	/// </summary>
	private void RefreshUI()
	{
		bool bFlag = (GuildManager.Instance.GetMyGuild() != null);
		foreach (var page in Enum.GetValues(typeof(GuildPage)))
		{
			if ((GuildPage)page == mSelectPage)
			{
				Utils.SetActive(mDicSelectFlag[(GuildPage)page], true);
			}
			else
			{
				Utils.SetActive(mDicSelectFlag[(GuildPage)page], false);
			}
			Utils.SetActive(mDicSelectFlag[(GuildPage)page].transform.parent, bFlag);
		}
		foreach (var page in mDicPage)
		{
			Utils.SetActive(page.Value, page.Key == mSelectPage);
		}
		RefreshCurrentPage();
		
		RefreshHitFlag();
	}
	
	/// <summary>
	/// Shows the pending-application count on two badges. mTrFlag shows whenever the count is
	/// positive, while mTrNumFlag1 also needs guildIdentity to be numerically below
	/// GuildIdentity.master.
	/// </summary>
	private void RefreshHitFlag()
	{
		GuildInfo tempGuildInfo = GuildManager.Instance.GetMyGuild();
		if (tempGuildInfo != null)
		{
			if (tempGuildInfo.appynumber > 0)
			{
				Utils.SetActive(mTrNumFlag1, (MyTeamInfo.Instance.guildIdentity < (int)GuildIdentity.master));
				Utils.SetActive(mTrFlag, true);
				mLabNumFlag1.text = tempGuildInfo.appynumber.ToString();
				mLabFlag.text = tempGuildInfo.appynumber.ToString();
			}
			else
			{
				Utils.SetActive(mTrNumFlag1, false);
				Utils.SetActive(mTrFlag, false);
			}
		}
		else
		{
			Utils.SetActive(mTrNumFlag1, false);
			Utils.SetActive(mTrFlag, false);
		}
	}
	
	/// <summary>
	/// Unloaded pages are skipped, so events that arrive for a page that was never bound do
	/// nothing.
	/// </summary>
	private void RefreshCurrentPage()
	{
		if (!HasLoadPage(mSelectPage))
		{
			return;
		}
		switch (mSelectPage)
		{
		case GuildPage.information:
			RefreshInformation();
			break;
		case GuildPage.number:
			RefreshNumber();
			break;
		case GuildPage.activities:
			RefreshActivities();
			break;
		case GuildPage.guildlist:
			RefreshGuildList();
			break;
		case GuildPage.history:
			RefreshHistory();
			break;
		}
	}
	
	private void OnTeamLongAttributeUpdate(TeamAttribute _attr, long _old, long _now)
	{
		switch (_attr)
		{
		case TeamAttribute.guild_id:
			// Losing the guild (id becomes 0) closes the window and clears the cached event list
			// and time notices. Gaining one (0 to a positive id) opens the window.
			if (_now == 0)
			{
				GameNotice.ShowNotice(17);
				UIManager.Instance.CloseWindow<GuildWindow>();
				GuildManager.Instance.ClearEventListData();
				TimeNoticeManager.Instance.Clear();
			}
			if (_old == 0 && _now > 0)
			{
				UIManager.Instance.OpenWindow<GuildWindow>();
			}
			break;
		default:
			break;
		}
	}
	
	private void OnTeamAttributeUpdate(TeamAttribute _attr, int _old, int _now)
	{
		switch (_attr)
		{
		// A change of identity redraws the current page, because button visibility there comes
		// from GuildTitleData looked up by identity.
		case TeamAttribute.guild_identity:	
			RefreshCurrentPage();
			break;
		default:
			break;
		}
	}
	
	private void OnGuildInfoUpdate(GuildInfo _info)
	{
		RefreshCurrentPage();
	}
	
	private void OnGuildMemberUpdate(GuildInfo _info)
	{
		RefreshCurrentPage();
	}
	
	public void OnClickClose()
	{
		SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
		UIManager.Instance.CloseWindow<GuildWindow>();
	}
	
	#region 成员列表
	/// <summary>
	/// A stored sort setting of 0 is treated as unset: it defaults to offtime and is written back.
	/// The toggle objects must be named after SortType values, since OnSortTypeChange parses
	/// go.name.
	/// </summary>
	protected void InitNumber()
	{
		Transform tr = mDicPage[GuildPage.number];
		
		int type = GameSetting.GuildMenberListSortType;
		sortType = (GuildInfo.SortType)(type == 0 ? (int)GuildInfo.SortType.offtime : GameSetting.GuildMenberListSortType);
		if (type == 0)
		{
			GameSetting.GuildMenberListSortType = (int)sortType;
		}
		mTgSortTypeOnLine.value = (sortType == GuildInfo.SortType.offtime);
		mTgSortTypeContr.value = (sortType == GuildInfo.SortType.contribution);
		
		UIEventListener.Get(mTgSortTypeOnLine.gameObject).onClick = OnSortTypeChange;
		UIEventListener.Get(mTgSortTypeContr.gameObject).onClick = OnSortTypeChange;
		
		mScrollGuild.ResetPosition();
		mScrollGuild.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list) 
		{
			mListGuildNumberUI.Clear();
			foreach(var b in _list)
			{
				GuildNumberUI ui = (b as GuildNumberUI);
				ui.actionClickTeamNumber = OnClickTeamNumber;
				// Rows compare ids rather than references, so the selection holds across rebuilt
				// member lists.
				ui.isSelect = (_teaminfo) => {return mCurSelectTeamInfo.id == _teaminfo.id;};
				mListGuildNumberUI.Add(ui);
			}
		};
		
		UIEventListener texEvent = UIEventListener.Get(mTexPreview.gameObject);
		// Dragging on the preview texture rotates the render camera.
		texEvent.onDrag = OnDragModlePreview;
	}
	
	protected void RefreshNumber()
	{
		OnRefreshGuildNumber();
	}
	
	public void OnSortTypeChange(GameObject go)
	{
		try{
		// Enum.Parse throws on a name that is not a SortType value. The catch logs it and leaves
		// the sort unchanged.
		GuildInfo.SortType type = (GuildInfo.SortType)Enum.Parse( typeof(GuildInfo.SortType), go.name);
		if(type == sortType) return;
		sortType = type;
		OnRefreshGuildNumber();
		// The new sort type is saved only after the list has been redrawn with it.
		GameSetting.GuildMenberListSortType = (int)sortType;
		}catch(Exception e)
		{
			Debug.Log("GuildWindow 386" + e);
		}
	}
	
	/// <summary>
	/// Copies each new icon URL onto the member with the same id, then every row redraws. Ids not
	/// in the current list are ignored.
	/// </summary>
	private void OnFbIconChange(List<FbIconInfo> _list)
	{
		foreach(var d in _list)
		{
			FbIconInfo info = d;
			TeamInfo teamInfo = mListTeamInfo.Find(a=>a.id == info.id);
			if(teamInfo != null)
			{
				teamInfo.nowIconUrl = info.url;
			}
		}
		foreach(var d in mListGuildNumberUI)
		{			
			d.RefreshUI();
		}
	}
	
	/// <summary>
	/// Rebuilds the member list in the chosen sort order. Manage and check buttons are shown when
	/// the player's title has guildJoin == 1. The current selection is redrawn at the end.
	/// </summary>
	protected void OnRefreshGuildNumber()
	{
		GuildInfo tempGuildInfo = GuildManager.Instance.GetMyGuild();
		GuildTitleData tempTitleData = LoaderManager.Instance.GetConfigData<GuildTitleData>(MyTeamInfo.Instance.guildIdentity); 
		
		if(tempTitleData != null)
		{
			Utils.SetActive(opBtn,tempTitleData.guildJoin == 1);
			Utils.SetActive(checkBtn,tempTitleData.guildJoin == 1);
		}
		else
		{
			Debug.LogError("GuildWindow Line 357 : tempTitleData == null");
		}
		if (tempGuildInfo != null)
		{
			mScrollGuild.ClearData();
			List<TeamInfo> listData = tempGuildInfo.GetNumberList(sortType);
			// The player's own entry is overwritten with level, contribution, daily contribution
			// and country from MyTeamInfo, so that row shows the values held locally.
			TeamInfo team = listData.Find((a)=>{return a.id == MyTeamInfo.Instance.id;});
			if(team != null)
			{
				team.level = MyTeamInfo.Instance.level;
				team.SetTeamAttribute(TeamAttribute.guild_contribution, MyTeamInfo.Instance.guildContribution);
				team.SetTeamAttribute(TeamAttribute.daily_guild_contribution, MyTeamInfo.Instance.daily_guild_contribution);
				team.SetTeamAttribute(TeamAttribute.country, MyTeamInfo.Instance.countryId);
				if(mCurSelectTeamInfo == null)
				{
					mCurSelectTeamInfo = team;
				}
				// If the selection was the player, it is swapped to the fresh entry so later reads
				// see the values just copied in.
				if(mCurSelectTeamInfo.id == MyTeamInfo.Instance.id)
				{
					mCurSelectTeamInfo = team;
				}
			}
			mListTeamInfo = listData;
			if(listData != null)
			{
				// Icons are queried for every member id in the list. Null entries are skipped.
				List<long> playeridlist = new List<long>();
				foreach(var info in listData)
				{
					if(info != null)
						playeridlist.Add(info.id);
				}
				MsgManager.Instance.SendQueryIconMsg(playeridlist, QueryFigureType.cur.ToString());
			}
			mScrollGuild.AddItemList(listData);
		}
		OnRefreshSubPagePlayer();
		
		foreach (GuildNumberUI ui in mListGuildNumberUI)
		{
			ui.RefreshSelect();
		}
	}
	
	/// <summary>
	/// Creates the render camera and a 512x512 preview texture only once. After that the shared
	/// model only has its gear reset. A clotheID of 0 leaves the current model data in place.
	/// </summary>
	private void OnRefreshSubPagePlayer()
	{
		if (mCurSelectTeamInfo != null)
		{
			if(mModlePartnerInfo == null)
			{
				mModlePartnerInfo = PartnerInfo.NewPartnerInfo(mCurSelectTeamInfo.partnerID, mCurSelectTeamInfo,0);
			}
			if (mRenderCamera == null)
			{
				mRenderCamera = RenderCameraManager.CreateRenderCamera();
				mTexPreview.mainTexture = mRenderCamera.CreateTexture(512, 512, LayerManager.previewLayer, mModlePartnerInfo, RenderTextureType.partner);
			}
			if(mCurSelectTeamInfo.clotheID!=0)
			{
				mModlePartnerInfo.ReSetModelData(mCurSelectTeamInfo.clotheID);
			}				
			mModlePartnerInfo.ReSetWeaponData(mCurSelectTeamInfo.weaponID);
			mModlePartnerInfo.ReSetHeadWearData(mCurSelectTeamInfo.headWearID);
			mModlePartnerInfo.ReSetShieldidData(mCurSelectTeamInfo.shieldID);

			mModlePartnerInfo.ReSetWeaponStrengthenLevel(mCurSelectTeamInfo.weaponStrengthenLevel);
			mLabSubPlayerName.text = mCurSelectTeamInfo.name;
		}
		else
		{
			// With no selection, the preview is released, the same way as on close.
			if (mRenderCamera != null)
			{
				mTexPreview.mainTexture = null;
				RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
				mRenderCamera = null;
			}
		}
	}
	
	private void OnDragModlePreview(GameObject _go, Vector2 _drag)
	{
		if (mRenderCamera != null)
		{
			mRenderCamera.Rotate(_drag);
		}
	}
	
	/// <summary>
	/// Does nothing for a repeat click. Otherwise the preview and the highlight of every row are
	/// updated.
	/// </summary>
	private void OnClickTeamNumber(TeamInfo _teaminfo)
	{
		if (mCurSelectTeamInfo != _teaminfo)
		{
			mCurSelectTeamInfo = _teaminfo;
			OnRefreshSubPagePlayer();
			foreach (GuildNumberUI ui in mListGuildNumberUI)
			{
				ui.RefreshSelect();
			}
		}
	}
	
	
	/// <summary>
	/// Checks run in order: member offline (637), then member is the player (418). A member already
	/// in a team gets a join application, unless the player has a team, which shows 238. A member
	/// without a team is invited whether or not the player has one.
	/// </summary>
	public void OnClickGuildNumberMakeTeam()
	{		
		GuildInfo temGuildInfo = GuildManager.Instance.GetMyGuild();
		if(mCurSelectTeamInfo == null) return;
		if(!temGuildInfo.isOnLine(mCurSelectTeamInfo.id))
		{
			GameNotice.ShowNotice(637);
			return;
		}
		if (mCurSelectTeamInfo.id == MyTeamInfo.Instance.id)
		{
			GameNotice.ShowNotice(418);
			return;
		}
		if (mCurSelectTeamInfo.hasTeam)
		{
			if (MyTeamInfo.Instance.teamid > 0)
			{
				GameNotice.ShowNotice(238);
			}
			else if (MyTeamInfo.Instance.teamid == 0)
			{
				MsgManager.Instance.SendTeamApplyReq(mCurSelectTeamInfo.teamid);
			}
		}
		else
		{
			if (MyTeamInfo.Instance.teamid > 0)
			{
				MsgManager.Instance.SendTeamInviteReq(mCurSelectTeamInfo.id);
			}
			else
			{
				MsgManager.Instance.SendTeamInviteReq(mCurSelectTeamInfo.id);
			}
		}
	}
	
	public void OnClickGuildNumberChat()
	{
		if (mCurSelectTeamInfo == null) return;
		if (mCurSelectTeamInfo.id == MyTeamInfo.Instance.id)
		{
			GameNotice.ShowNotice(418);
			return;
		}
		MsgManager.Instance.SendPlayerQueryReq(mCurSelectTeamInfo.id, PlayerQueryType.chat, OperateFrom.townPlayer);
	}
	
	public void OnClickGuildNumberAppoint()
	{
		if (mCurSelectTeamInfo == null) return;
		if (mCurSelectTeamInfo.id == MyTeamInfo.Instance.id)
		{
			GameNotice.ShowNotice(418);
			return;
		}
		// Appointing is refused (519) unless the target's guildIdentity is numerically greater
		// than the player's. For example, player 2 and target 2 are refused, and player 1 and
		// target 3 are allowed.
		if (mCurSelectTeamInfo.guildIdentity <= MyTeamInfo.Instance.guildIdentity)
		{
			GameNotice.ShowNotice(519);
			return;
		}
		UIManager.Instance.OpenWindowByParam<GuildAppointWindow>(mCurSelectTeamInfo);
	}
	
	public void OnClickGuildNumberCheck()
	{
		UIManager.Instance.OpenWindow<GuildApplyWindow>();
	}
	#endregion
	
	
	#region 公会详情
	/// <summary>
	/// Only the funds bar width is captured here. The rest of the page is filled by
	/// RefreshInformation.
	/// </summary>
	protected void InitInformation()
	{
		Transform tr = mDicPage[GuildPage.information];
		Transform mInfoTR = tr.Find("info");
		if (bspr!=null)
		{
			mFoundLen = bspr.width;
		}
	}
	/// <summary>
	/// Fills the information tab from GetMyGuild and from the GuildTitleData for the player's
	/// identity. It is skipped when the player has no guild.
	/// </summary>
	private void RefreshInformation()
	{
		GuildInfo tempInfo = GuildManager.Instance.GetMyGuild();
		if (tempInfo != null)
		{
			GuildTitleData tempTitleData = LoaderManager.Instance.GetConfigData<GuildTitleData>(MyTeamInfo.Instance.guildIdentity);
			Utils.SetActive(mPurpose.FindChild("modify"), tempTitleData.updateNotice==1);
			Utils.SetActive(mes, tempTitleData.updateNotice==1);
			
			// This head-only visibility is overridden further down by the title's combin flag.
			Utils.SetActive(mTrCombin, MyTeamInfo.Instance.guildIdentity == (int)GuildIdentity.head);
			
			mLabID.text = tempInfo.id.ToString();
			mLabCreateTime.text = tempInfo.createTimeStr;
			mLabLevel.text = tempInfo.level.ToString();
			mLabNumber.text = tempInfo.numberStr;
			mLabMaster.text = tempInfo.masterName;
			mLabGuildName.text = tempInfo.name;
			{
				// 读GuildTitleData表 看能不能修改工会名字
				GuildTitleData	guildTitleData = tempInfo.GetTitleData();
				if (guildTitleData != null) {
					Utils.SetActive(mTrChangeGuildNameBtn,(guildTitleData.guildIcon > 0));
				}
				else {
					Utils.SetActive(mTrChangeGuildNameBtn,false);
				}
			}
			
			mSprCountryIcon.spriteName = tempInfo.GetCountryIcon();		
			
			mLabInfoPurpose.text = GameUtils.ReplaceToEnSymbol(tempInfo.purpose);
			mLabmytrophy.text = MyTeamInfo.Instance.trophy.ToString();
			mLabmycontribution.text = MyTeamInfo.Instance.guildContribution.ToString();
			mSpGuildIcon.spriteName = tempInfo.GuildIconName;
			Utils.SetActive(mTrGuildLanguageBtn,tempInfo.GetTitleData().guildIcon == 1);
			TeamInfo temTeamInfo = tempInfo.FindTeam(MyTeamInfo.Instance.id);
			int founds = tempInfo.founds;
			GuildLevelData	glData = tempInfo.GetLevelData();
			// With founds 300 and needFounds 1000, the slider reads 0.3 and the label "300/1000".
			mSliFounds.value = founds * 1.0f / glData.needFounds;
			mLabFounds.text = founds + "/" + glData.needFounds;
			// The threshold marker sits at the same fraction of the bar width. With mFoundLen 400,
			// downFounds 200 and needFounds 1000, it lands at x = 80.
			Utils.SetLocalPositionX(mSprFoundFlag.transform, mFoundLen * ((float)glData.downFounds / glData.needFounds));
			mLabCost.text = LanguageManager.Instance.GetLanguage(985, glData.dayCostFounds.ToString());
			mLabPrestige.text = tempInfo.prestige.ToString();
			
			// 是否可以升级
			if(glData.needFounds >  founds ){
				Utils.SetActive(mTrlevelup, false); // 不可以升级
			}else{
				GuildTitleData guildTitleData = LoaderManager.Instance.GetConfigData<GuildTitleData>(MyTeamInfo.Instance.guildIdentity);
				if(guildTitleData.levelUp > 0)
				{
					Utils.SetActive(mTrlevelup, true);
				}
				else
				{
					Utils.SetActive(mTrlevelup, false);
				}
			}
			Utils.SetGrey(mTrlevelup,tempInfo.level >=  GameParamData.Instance.guildMaxLevel); // 满级了
			
			// 是否可以合并
			if(tempTitleData.combin>0)
			{
				Utils.SetActive(mTrCombin,true);
				Utils.SetGrey(mTrCombin,tempInfo.isInProtect);
				// Text 1471 is used while a combine is in progress, 1470 otherwise. The button is
				// greyed during protection.
				mLabCombinText.text = LanguageManager.Instance.GetLanguage(tempInfo.isInCombin?1471:1470);
			}
			else
			{
				Utils.SetActive(mTrCombin,false);
			}
			
			// The go button label depends on whether the player is already in the guild scene,
			// matching the toggle in OnClickGoGuild.
			if (MainGame.Instance.isInGuild)
			{
				mLabGoBtnName.text = LanguageManager.Instance.GetLanguage(353);
			}
			else
			{
				mLabGoBtnName.text = LanguageManager.Instance.GetLanguage(354);
			}
			
			RefreshLanguage(tempInfo);			
			RefreshGuildLevelUpBtnEffect(tempInfo);
		}
	}
	
	/// <summary>
	/// Under the same funds and max-level test as the level-up button, the particle effect is
	/// fetched from the pool once, on the first time it is needed, and parented under
	/// mTrGuildUpEffect. Afterwards it is only switched on or off.
	/// </summary>
	private void RefreshGuildLevelUpBtnEffect(GuildInfo info)
	{
		bool isShowEffect = info.GetLevelData().needFounds <= info.founds && info.level < GameParamData.Instance.guildMaxLevel;
		if(mParticleEffect == null && isShowEffect)
		{
			if(mUIEffect == null)
			{
				mUIEffect = GameUtils.GetUIEffect(mTrGuildUpEffect,100);
			}	
			mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(511, true);
			if(mParticleEffect != null)
			{
				Utils.SetLayer(mParticleEffect.gameObject, LayerManager.uiLayer);
				Utils.SetTransParent(mParticleEffect.cacheTrans, mTrGuildUpEffect);
			}
		}
			
		if(mParticleEffect == null) return;
		mParticleEffect.TurnOn = true;	
		mParticleEffect.gameObject.SetActive(isShowEffect);
		
	}
	/// <summary>
	/// 打开公会icon修改界面
	/// </summary>
	public void OpenGuildIconChooseWindow()
	{
		GuildInfo tempGuildInfo = GuildManager.Instance.GetMyGuild();
		if(tempGuildInfo != null)
		{
			GuildTitleData tempTitleData = tempGuildInfo.GetTitleData();
			if(tempTitleData != null && tempTitleData.guildIcon == 0)
			{
				GameNotice.ShowNotice(143);
				return;
			}
		}			
		UIManager.Instance.OpenWindow<ChooseGuildIconWindow>();
	}
	
	private void OnGuildAttributeChange(GuildInfo _guild, GuildAttribute _attr)
	{
		// Changes to any guild other than the player's are ignored. Each attribute updates only
		// the widgets it affects.
		if(_guild == null || _guild.id != MyTeamInfo.Instance.guildId)
		{
			return ;
		}
		switch (_attr)
		{
			case GuildAttribute.appynumber:
				RefreshHitFlag();
			break;
			case GuildAttribute.level:
			case GuildAttribute.onlinelist:
				RefreshCurrentPage();
			break;
			case GuildAttribute.purpose :
				mLabInfoPurpose.text = GameUtils.ReplaceToEnSymbol(_guild.purpose);
				break;
			case GuildAttribute.notice :
				if(mLabNoticeDes != null)
				{
					mLabNoticeDes.text = _guild.notice;
				}
				break;
			case GuildAttribute.language:
				RefreshLanguage(_guild);
				break;
			case GuildAttribute.country:
				mSprCountryIcon.spriteName = _guild.GetCountryIcon();
				break;
			case GuildAttribute.topDuration:
				GuildManager.Instance.UpdateMyTopGuildTime(_guild);
				break;
			case GuildAttribute.icon:
				mSpGuildIcon.spriteName = _guild.GuildIconName;
				break;
			case GuildAttribute.needCombine:
				RefreshInformation();
				break;
			case GuildAttribute.name:				
				mLabGuildName.text = _guild.name;
				// A confirmed rename closes the rename window.
				UIManager.Instance.CloseWindow<ChangeNameWindow>();
				break;
		default:
			break;
		}
	}
	
	private void RefreshLanguage(GuildInfo _guild)
	{
		// A guildLanguage of 0 or below clears the label.
		mLabLanguage.text = _guild.guildLanguage > 0 ? LoaderManager.Instance.GetLanguageText((LanguageType)_guild.guildLanguage) : null;
	}
	
	/// <summary>
	/// At max level it shows notice 532 instead of the level-up window.
	/// </summary>
	public void OnClickLevelUp()
	{
		GuildInfo tempInfo = GuildManager.Instance.GetMyGuild();
		if(tempInfo.level >= GameParamData.Instance.guildMaxLevel)
		{
			GameNotice.ShowNotice(532);
			return ;
		}
		UIManager.Instance.OpenWindow<GuildLevelUpWindow>();
	}
	/// <summary>
	/// During protection it only shows the info box. If a combine is in progress, it sends
	/// SendGuildCombineReq(false). Otherwise it opens the combine confirmation input.
	/// </summary>
	public void OnClickCombin()
	{
		GuildInfo tempInfo = GuildManager.Instance.GetMyGuild();
		if(tempInfo.isInProtect)
		{
			string tempText = LanguageManager.Instance.GetLanguage(6025);
			UIManager.Instance.OpenWindowByParamList<InfoViewBoxWindow>(new List<object>(){tempText});
			return;
		}
		if(tempInfo.isInCombin)
		{
			MsgManager.Instance.SendGuildCombineReq(false);
		}
		else
		{
			UIManager.Instance.OpenWindowByParam<InputWindow>(InputWindow.InputType.combinOk);
		}
	}
	
	/// <summary>
	/// The tip is anchored 150 units left of the level label.
	/// </summary>
	public void OnClickGuildLevelTips()
	{
		GuildInfo tempInfo = GuildManager.Instance.GetMyGuild();
		if (tempInfo != null)
		{
			string	des = LanguageManager.Instance.GetLanguage(692,tempInfo.level.ToString(),GameParamData.Instance.guildMaxLevel.ToString());
			BoxCollider	bc	= mLabLevel.GetComponent<BoxCollider>();
			UIManager.Instance.OpenWindowByParamList<TipsWindow>(new List<object>()
				{
					des,
					Utils.GetOffPosition(mLabLevel.transform, base.transform) - new Vector3(150, 0),
					TipsShowSideType.topright
				});
		}
	}
	
	/// <summary>
	/// The tip is anchored at the label's right edge, found by adding the collider width.
	/// </summary>
	public void OnClickGuildNumberTips()
	{
		string	des = LanguageManager.Instance.GetLanguage(691);
		BoxCollider	bc	= mLabNumber.GetComponent<BoxCollider>();
		UIManager.Instance.OpenWindowByParamList<TipsWindow>(new List<object>()
		{
			des,
			new Vector3(Utils.GetOffPosition(mLabNumber.transform, base.transform).x + bc.size.x, Utils.GetOffPosition(mLabNumber.transform, base.transform).y, 0),
			TipsShowSideType.topleft
		});
	}
	
	public void OnClickMyContributionTips()
	{
		string	font = LanguageManager.Instance.GetLanguage(2841);
		UIManager.Instance.OpenWindowByParamList<InfoViewBoxWindow>(new List<object>()
		{
			font
		});
	}
	
	public void OnClickReGuildName()
	{
		GuildInfo tempGuildinfo = GuildManager.Instance.GetMyGuild();
		if(tempGuildinfo != null)
		{
			UIManager.Instance.OpenWindowByParam<ChangeNameWindow>(tempGuildinfo);
		}
	}
	
	public void OnClickMyTrophyTips()
	{
		string	font = LanguageManager.Instance.GetLanguage(2842);
		UIManager.Instance.OpenWindowByParamList<InfoViewBoxWindow>(new List<object>()
		{
			font
		});
	}
	
	/// <summary>
	/// Level 1 uses text 687 with only the threshold. Other levels use 688 with the level and the
	/// threshold. The tip is placed 250 units right of the marker.
	/// </summary>
	public void OnClickFoundsLowTips()
	{
		GuildInfo temInfo = GuildManager.Instance.GetMyGuild();
		if(temInfo != null)
		{
			GuildLevelData glData = temInfo.GetLevelData();
			string des;
			if(temInfo.level == 1)
			{
				des = LanguageManager.Instance.GetLanguage(687, glData.downFounds.ToString());
			}
			else
			{
				des = LanguageManager.Instance.GetLanguage(688, temInfo.level.ToString(), glData.downFounds.ToString());
			}
			
			UIManager.Instance.OpenWindowByParamList<TipsWindow>(new List<object>()
			{
				des,
				new Vector3(Utils.GetOffPosition(mSprFoundFlag.transform, base.transform).x + 250, Utils.GetOffPosition(mSprFoundFlag.transform, base.transform).y, 0),
				TipsShowSideType.topcenter
			});
		}
	}
	
	public void OnClickFoundsTips()
	{
		string	des = LanguageManager.Instance.GetLanguage(689);
		UIManager.Instance.OpenWindowByParamList<TipsWindow>(new List<object>()
		{
			des,
			Utils.GetOffPosition(mTrFoundTips, base.transform),
			TipsShowSideType.topright
		});
	}
	
	public void OnClickCostTips()
	{
		GuildInfo tempInfo = GuildManager.Instance.GetMyGuild();
		if(tempInfo != null)
		{
			GuildLevelData glData = tempInfo.GetLevelData();
			string	des = LanguageManager.Instance.GetLanguage(693, glData.dayCostFounds.ToString());
			UIManager.Instance.OpenWindowByParamList<TipsWindow>(new List<object>()
			{
				des,
				Utils.GetOffPosition(mLabCost.transform, base.transform),
				TipsShowSideType.topcenter
			});
		}
	}
	
	/// <summary>
	/// The tip is anchored at the cost label, like OnClickCostTips.
	/// </summary>
	public void OnClickLanguageTips()
	{
		string des = LoaderManager.Instance.GetLanguageText((LanguageType)GuildManager.Instance.GetMyGuild().guildLanguage);
		UIManager.Instance.OpenWindowByParamList<TipsWindow>(new List<object>()
		{
			des,
			Utils.GetOffPosition(mLabCost.transform, base.transform),
			TipsShowSideType.topcenter
		});
	}
	
	public void OnClickPrestigeTips()
	{
		string	des = LanguageManager.Instance.GetLanguage(690);
		UIManager.Instance.OpenWindowByParamList<TipsWindow>(new List<object>()
		{
			des,
			Utils.GetOffPosition(mTrPrestigeTips, base.transform),
			TipsShowSideType.topcenter
		});
	}
	
	public void OnClickLanuageSet()
	{
		UIManager.Instance.OpenWindowByParamList<ChangeLanguageWindow>(new List<object>()
		{
			ChangeLanguageWindow.SetLnagusgeType.guild
		});
	}
	
	public void OnClickGuildRank()
	{
		UIManager.Instance.OpenWindowByParamList<RankWindow>(new List<object>()
		{
			3
		});
	}
	
	/// <summary>
	/// Starts pathfinding to the shop NPC for the guild level and closes the window. Nothing
	/// happens without level data.
	/// </summary>
	public void OnClickGuildShop()
	{
		GuildLevelData glData = GuildManager.Instance.GetMyGuildLevelData();
		if (glData != null)
		{
			LevelManager.Instance.GoFinder(glData.shopNpcID);
			UIManager.Instance.CloseWindow<GuildWindow>();
		}
	}
	
	public void OnClickDonation()
	{
		UIManager.Instance.OpenWindow<GuildDonationWindow>();
	}
	
	/// <summary>
	/// Goes back to town from the guild scene, or to the guild scene from anywhere else.
	/// </summary>
	public void OnClickGoGuild()
	{
		UIManager.Instance.CloseWindow<GuildWindow>();
		if (MainGame.Instance.isInGuild)
		{
			MainGame.Instance.OnBackTown();
		}
		else
		{
			MainGame.Instance.OnBackGuild();
		}
	}
	
	public void OnClickGuildTalent()
	{
		GuildLevelData glData = GuildManager.Instance.GetMyGuildLevelData();
		if (glData != null)
		{
			LevelManager.Instance.GoFinder(glData.skillNpcID);
			UIManager.Instance.CloseWindow<GuildWindow>();
		}
		
	}
	
	public void OnClickGuildModifyPurpose()
	{
		UIManager.Instance.OpenWindowByParam<InputWindow>(InputWindow.InputType.modifyPurpose);
	}
	
	public void OnClickGuildSendMessage()
	{
		UIManager.Instance.OpenWindowByParam<InputWindow>(InputWindow.InputType.sendNotice);
	}
	
	/// <summary>
	/// Only the head can pick a country. The chooser's callback sends ChooseGuildCountryReq with
	/// the chosen id.
	/// </summary>
	public void OnClickChooseCounty()
	{
		if (MyTeamInfo.Instance.guildIdentity == (int)GuildIdentity.head)
		{
			System.Action<CountryData> action = (CountryData a) =>
			{
				ChooseGuildCountryReq msg = new ChooseGuildCountryReq();
				msg.id = a.id;
				NetworkManager.Instance.SendMsgToServer(msg);
			};
			UIManager.Instance.OpenWindowByParam<ChooseCountryWindow>(action);
		}
	}
	#endregion
	
	#region 公会活动
	
	/// <summary>
	/// Clones the hidden mTrNode0 template once per GuildActivitiesData row and stacks the clones
	/// downward. With a bk height of 100, rows sit at y = -5, -110, -215. Each row's bk child
	/// carries its GuildActiveUI as the click parameter.
	/// </summary>
	private void InitActivities()
	{
		Transform tr = mDicPage[GuildPage.activities];
		
		Utils.SetActive(mTrActiveFun, false);
		
		List<GuildActivitiesData> listConfig = LoaderManager.Instance.GetAllConfigData<GuildActivitiesData>();
		GameObject	mTrItem = mTrNode0.gameObject;
		UISprite	mTrItemBk = mTrItem.transform.FindChild("bk").GetComponent<UISprite>();
		
		mTrItem.SetActive(false);
		Utils.SetActive(mTrActivityTip, false);
		for (int i = 0; i < listConfig.Count; i++)
		{
			GameObject go = NGUITools.AddChild(mScrollActive.gameObject, mTrItem);
			if (go != null)
			{
				go.name = "node" + (i + 1);
				go.transform.localPosition = new Vector3(0, -(i * (mTrItemBk.height + 5)) - 5, 0);
				go.SetActive(true);
				GuildActiveUI guildActiveUI = go.GetComponent<GuildActiveUI>();
				guildActiveUI.OnInitGuildActiveUI(listConfig[i]);
				
				UIEventListener uiEvent = UIEventListener.Get(go.transform.FindChild("bk").gameObject);
				uiEvent.parameter = guildActiveUI;
				uiEvent.onClick = OnClickChooseActivities;
				mListActiveUI.Add(guildActiveUI);
			}
		}
		
		
	}
	
	/// <summary>
	/// Picks the highlighted activity. Row 0 is used while guildfire is in time and the player's
	/// bonfire count is under the configured limit. Otherwise row 1 is used while guildrobber is in
	/// time. Otherwise the previous pick is kept, or row 0 if there is none.
	/// </summary>
	private void RefreshActivities()
	{
		TimeNoticeInfo tempInfo = TimeNoticeManager.Instance.FindTimeNoticeInfo(TimeNoticeActivityType.guildfire);
		TimeNoticeInfo robInfo = TimeNoticeManager.Instance.FindTimeNoticeInfo(TimeNoticeActivityType.guildrobber);
		ActivityData tempActivityData = LoaderManager.Instance.GetConfigData<ActivityData>((int)LivenessActivityType.activity_guild_bonfire);
		if (tempInfo.inTime && MyTeamInfo.Instance.guild_BonfireExpTimes < tempActivityData.count)
		{
			mCurActiveUI = mListActiveUI[0];
		}
		else if (robInfo.inTime)
		{
			mCurActiveUI = mListActiveUI[1];
		}
		else if (mCurActiveUI == null)
		{
			mCurActiveUI = mListActiveUI[0];
		}
		
		foreach(var ui in mListActiveUI)
		{
			ui.Refresh();
		}
		RefreshCurActivities();
	}
	
	/// <summary>
	/// The cost label shows prestige against openFireNeed. Each row's end label uses text 1198:
	/// rows with openButton 1 show it when the notice count is positive, and the rest show it while
	/// the notice is in time.
	/// </summary>
	private void RefreshCurActivities()
	{
		GuildInfo tempGuildInfo = GuildManager.Instance.GetMyGuild();
		if (tempGuildInfo == null)
		{
			return;
		}
		mLabActiveCost.text = LanguageManager.Instance.GetLanguage(1197, tempGuildInfo.prestige + "/" + GuildManager.Instance.GetMyGuildLevelData().openFireNeed);
		if (mCurActiveUI != null && mCurActiveUI.activeData != null)
		{
			mLabTimeDes.text = LanguageManager.Instance.GetLanguage(mCurActiveUI.activeData.timeDes);
			mLabActivityDes.text = LanguageManager.Instance.GetLanguage(mCurActiveUI.activeData.activitiesDes);
			mTimeNoticeInfo = TimeNoticeManager.Instance.GetGuildActiveTimeNotice(mCurActiveUI.activeData.id);
		}
		foreach (GuildActiveUI ui in mListActiveUI)
		{
			Utils.SetActive(ui.selectTr, (mCurActiveUI == ui));
			if(ui.activeData.openButton == 1)
			{
				ui.endLabel.GetComponent<UILabel>().text = TimeNoticeManager.Instance.GetGuildActiveTimeNotice(ui.activeData.id).count > 0 ? LanguageManager.Instance.GetLanguage(1198) : string.Empty;
			}
			else
			{
				ui.endLabel.GetComponent<UILabel>().text = TimeNoticeManager.Instance.GetGuildActiveTimeNotice(ui.activeData.id).inTime ? LanguageManager.Instance.GetLanguage(1198) : string.Empty;
			}
		}
		// An activity in time shows the button with text 1469. An activity out of time hides it
		// when openButton is 2. Otherwise it is shown with text 1468 only if the title allows
		// activities and the count is 0.
		if (mTimeNoticeInfo != null)
		{
			if (mTimeNoticeInfo.inTime)
			{
				Utils.SetActive(mTrActiveFun, true);
				Utils.SetActive(mLabActiveCost, true);
				mLabActiveFunName.text = LanguageManager.Instance.GetLanguage(1469);
			}
			else
			{
				if (mCurActiveUI.activeData.openButton == 2)
				{
					Utils.SetActive(mTrActiveFun, false);
					Utils.SetActive(mLabActiveCost, false);
					return;
				}
				GuildTitleData tempData = tempGuildInfo.GetTitleData();
				if (tempData.activities == 1)
				{
					
					if (mTimeNoticeInfo.count > 0)
					{
						Utils.SetActive(mTrActiveFun, false);						
						Utils.SetActive(mLabActiveCost, false);
					}
					else
					{
						Utils.SetActive(mTrActiveFun, true);
						Utils.SetActive(mLabActiveCost, true);
						mLabActiveFunName.text = LanguageManager.Instance.GetLanguage(1468);
					}
				}
				else
				{
					Utils.SetActive(mTrActiveFun, false);
					Utils.SetActive(mLabActiveCost, false);
				}
			}
		}
	}
	
	private void SetGuildActivity(bool isActicityOpen)
	{
		Utils.SetActive(mTrActivityTip, isActicityOpen);
	}
	
	/// <summary>
	/// Re-selecting the same row does nothing. A new row redraws the description, the timing and
	/// the button.
	/// </summary>
	private void OnClickChooseActivities(GameObject _go)
	{
		UIEventListener uiEvent = _go.GetComponent<UIEventListener>();
		GuildActiveUI ui = (GuildActiveUI)uiEvent.parameter;
		if (ui != mCurActiveUI)
		{
			mCurActiveUI = ui;
			RefreshCurActivities();
		}
	}
	
	/// <summary>
	/// An activity in time sends the player to the NPC, or to the guild scene when npcid is 0, and
	/// closes the window. Otherwise an open request is sent if prestige reaches openFireNeed. The
	/// tip is cleared in every case except no selection.
	/// </summary>
	public void OnClickJionActivities()
	{
		if (mCurActiveUI == null) return;
		if (mTimeNoticeInfo != null && mTimeNoticeInfo.inTime)
		{
			if (mCurActiveUI.activeData.npcid == 0)
			{
				MainGame.Instance.OnBackGuild();
			}
			else
			{
				LevelManager.Instance.GoFinder(mCurActiveUI.activeData.npcid);
			}
			
			UIManager.Instance.CloseWindow<GuildWindow>();
		}
		else
		{
			GuildLevelData levelData = GuildManager.Instance.GetMyGuildLevelData();
			GuildInfo tempGuildInfo = GuildManager.Instance.GetMyGuild();
			if(tempGuildInfo == null)
			{
				return ;
			}
			if(tempGuildInfo.prestige < levelData.openFireNeed)
			{
				GameNotice.ShowNotice(553);
			}
			else
			{
				MsgManager.Instance.SendGuildActivitiesReq(mCurActiveUI.activeData.id);
			}
		}
		CloseActivityTip();
	}
	
	/// <summary>
	/// Hides the tip, stores 0 in GuildActivityIsLook, and calls the master menu flag callback when
	/// one is set.
	/// </summary>
	private void CloseActivityTip()
	{
		SetGuildActivity(false);
		GameSetting.GuildActivityIsLook = 0;
		if (GuildManager.Instance.updateMasterMenuGuildFlag != null)
		{
			GuildManager.Instance.updateMasterMenuGuildFlag();
		}
	}
	
	private void OnTimeNoticeActivityUpdate(TimeNoticeInfo _info)
	{
		RefreshCurActivities();
		SetGuildActivity(GuildManager.Instance.HasNewActivity());
	}
	
	/// <summary>
	/// Formats the remaining seconds as hh:mm:ss, so 3725 shows "01:02:05". At zero or below, the
	/// notice is closed, and this frame still writes the label.
	/// </summary>
	private void OnUpdateActivities()
	{
		if (mTimeNoticeInfo != null && mTimeNoticeInfo.inTime)
		{
			int leftTime = mTimeNoticeInfo.leftTime;
			if (leftTime <= 0)
			{
				TimeNoticeManager.Instance.CLoseTimeNoticeActivity(mTimeNoticeInfo.activityType);
			}
			mLabActiveCost.text = LanguageManager.Instance.GetLanguage(1196, (leftTime/3600).ToString("00") + ":" + (leftTime%3600/60).ToString("00") + ":" + (leftTime%60).ToString("00"));
		}
	}
	#endregion
	#region 公会历史
	
	private void InitHistory()
	{
	}
	
	/// <summary>
	/// An empty notice shows text 4107 instead. The event list is requested from the server when
	/// the cache is empty, and drawn straight away otherwise.
	/// </summary>
	private void RefreshHistory()
	{				
		GuildInfo tempGuildInfo = GuildManager.Instance.GetMyGuild();
		if (tempGuildInfo != null)
		{
			mLabNoticeDes.text = string.IsNullOrEmpty(tempGuildInfo.notice) ? LanguageManager.Instance.GetLanguage(4107) : GameUtils.ReplaceToEnSymbol(tempGuildInfo.notice);
		}
		if (GuildManager.Instance.GetEventList().Count == 0)
		{
			GuildHistoryQueryReq msg = new GuildHistoryQueryReq();
			NetworkManager.Instance.SendMsgToServer(msg);
		}
		else
		{
			OnRefreshEventList();
		}
	}
	
	private void OnRefreshEventList()
	{
		List<GuildEventItemData> listData = GuildManager.Instance.GetEventList();
		mScrollEvent.ClearData();
		mScrollEvent.AddItemList<GuildEventItemData>(listData);
		mScrollEvent.ResetPosition();
	}
	
	/// <summary>
	/// The history list is only redrawn while its tab is selected.
	/// </summary>
	private void OnGuildEventChange(List<GuildEventItemData> _list)
	{
		if (mSelectPage == GuildPage.history)
		{
			OnRefreshEventList();
		}
	}
	#endregion
}
