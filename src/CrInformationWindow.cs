/*
 * Runs the cr information panel, with four pages: challenge status, season award browsing, a full
 * rank list, and a local rank list filtered by the player's id modulo 10000. Opening sends a
 * window request, counts the rows of both award tables, then shows the stored page through
 * OnRefreshCurPage. Two events registered in OnRegisterEvent push data in: rank lists from
 * RankManager and status updates from PvpActivityManager. awardindex is one index over both award
 * tables. The page refreshes set it to the player's own group, and the arrow buttons step it
 * through the tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrInformationWindow : MyWindow {
	public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
	/// <summary>
	/// Holds one transform per CrPage value, found as page/&lt;enum name&gt;; OnRefreshCurPage
	/// indexes it by every enum value, so each page object must exist.
	/// </summary>
	private Dictionary<CrPage, Transform> mDicPageTr = new Dictionary<CrPage, Transform>();
	private CrPage mCrPage;
	private CommonPageCtrl<CrPage> mCommonPageCtrl;

	/// <summary>
	/// normalcount and groupcount are the row counts of PvPGroupAwardData and PvPRankGroupAwardData
	/// taken in OnOpenWindow; sumGroup is their sum and is the upper bound for awardindex.
	/// </summary>
	private int sumGroup;
	private int normalcount;
	private int groupcount;

	public UISprite mSprChallengeIcon;
	public UISprite mSprChallengeCareer;
	public UILabel mLabChallengeLevel;
	public UILabel mLabChallengeGuild;
	public UILabel mLabChallengeName;
	public UILabel mLabChallengeserver;
	public UILabel mLabChallengeRemainTime;
	public UILabel mLabChallengeWinTimes;
	public UILabel mLabChallengeWinRate;
	public UILabel mLabChallengeRank;
	public UILabel mLabChallengeCrown;
	private int myRankId;
	private int myGroudRankId;
	private PvPGroupAwardData mPvPGroupAwardData;
	private PvPRankGroupAwardData mPvPRankGroupAwardData;
	/// <summary>
	/// Seconds left, copied from MyTeamInfo.crRemainTime on each refresh and counted down locally
	/// in OnUpdate.
	/// </summary>
	private float remaintime;


	public List<FinalItemUI> mListFinalItemUIList = new List<FinalItemUI>();
	private List<BagObjectInfo> mListItemAward = new List<BagObjectInfo>();
	private List<CrRankUI> mCrRankUIList = new List<CrRankUI>();
	private List<RankInfo> mRankInfoList = new List<RankInfo>();
	private List<CrRankUI> mCrLocalRankUIList = new List<CrRankUI>();

	public UISprite mSprAwardIcon;
	public UISprite mSprAwardCareer;
	public UILabel mLabAwardName;
	public UILabel mLabAwardServer;
	public UILabel mLabAwardLevel;
	public UILabel mLabAwardGuild;
	public UILabel mLabAwardRemainTime;
	public UILabel mLabAwardRank;
	public UILabel mLabAwardCrown;

	public UILabel mLabAwardInfoLabel;
	public UIGrid mAwardGrid;
	/// <summary>
	/// Values 1..normalcount are PvPGroupAwardData ids; larger values are PvPRankGroupAwardData ids
	/// plus normalcount. With normalcount 10 and groupcount 3, index 12 reads rank group row 2.
	/// </summary>
	private int awardindex;

	public BetterScrollView mRankScroll;
	public BetterScrollView mLocalRankScroll;
	public Transform mTrModel;
	private RenderCamera mRenderCamera;
	public UITexture mTexPreviews;
	public UILabel mModelText;
	

	protected override void OnInitWindow ()
	{
		foreach(CrPage _indexType in System.Enum.GetValues(typeof(CrPage))){
			Transform _trPage = transform.Find("page/" + _indexType.ToString());
			mDicPageTr.Add(_indexType,  _trPage);
		}

		mCommonPageCtrl = new CommonPageCtrl<CrPage>(mListCommonPageBtn, OnClickChangePage);
		
		InItChallenge();
  		InItAward();
		InItRank();
		InItLocaolRank();
	}

	protected override List<object> OnGetWndParamList ()
	{
		// Returns the current page as the single value OnSetWndParamList reads back.
		return new List<object>(){mCrPage};
	}

	protected override void OnSetWndParamList (List<object> _params)
	{
		mCrPage = (CrPage)_params[0];
	}

	protected override void OnOperateRelatedWindow (){}

	protected override void OnOpenWindow ()
	{
		// The request is sent with isentry 0; OnCrWndUpdate refreshes labels only when its event
		// flag is false.
		CrWndReq req = new CrWndReq();
		req.isentry = 0;
		NetworkManager.Instance.SendMsgToServer<CrWndReq>(req);

		LevelInfo levelInfo = MainGame.Instance.GetCurLevelInfo();
		// Stops the master only outside combat levels, then cancels the level finder and clears
		// both task flags before the page is shown.
		if(levelInfo != null && levelInfo.isCombat == false){
			MasterBehaviour.Instance.StopMove();
		}
		LevelManager.Instance.CancelFinder();
		TaskManager.Instance.SetCauseAnLei(false);
		TaskManager.Instance.SetCauseNextLevel(false);
		// Counts are taken again on every opening, so the award browsing range follows the loaded
		// table sizes.
		List<PvPGroupAwardData> _groupcount = LoaderManager.Instance.GetAllConfigData<PvPGroupAwardData>();
		normalcount = _groupcount.Count;
		List<PvPRankGroupAwardData> _ranckgroupcount = LoaderManager.Instance.GetAllConfigData<PvPRankGroupAwardData>();
		groupcount = _ranckgroupcount.Count;
		sumGroup = normalcount + groupcount;
		OnRefreshCurPage();
	}
	
	protected override void OnCloseWindow ()
	{

	}
	
	protected override void OnRegisterEvent (){
		RankManager.Instance.actionRankUpdate += OnRankUpdate;
		PvpActivityManager.Instance.actionCrWndUpdate += OnCrWndUpdate;
	}
	
	protected override void OnUnRegister (){
		RankManager.Instance.actionRankUpdate -= OnRankUpdate;
		PvpActivityManager.Instance.actionCrWndUpdate -= OnCrWndUpdate;
	}

	protected override void OnUpdate (){
		// While the team value is positive, the local counter drops by GameTime.fixDeltaTime and
		// the shown time adds 60 seconds; e.g. remaintime 125.7 shows GetOverTimeToStr(185). Once
		// the team value reaches zero, both labels show zero.
		if(MyTeamInfo.Instance.crRemainTime > 0){
			remaintime -= GameTime.fixDeltaTime;
			mLabChallengeRemainTime.text = GameUtils.GetOverTimeToStr((int)remaintime + 60);
			mLabAwardRemainTime.text = GameUtils.GetOverTimeToStr((int)remaintime + 60);
		}else{
			mLabChallengeRemainTime.text = GameUtils.GetOverTimeToStr(0);
			mLabAwardRemainTime.text = GameUtils.GetOverTimeToStr(0);
		}

	}
	
	
	private void OnClickChangePage(GameObject _go){
		UIEventListener _listener = _go.GetComponent<UIEventListener>();
		// The button listener's parameter holds the page as an int; picking the page already shown
		// does nothing.
		CrPage _newPage = (CrPage)(int)_listener.parameter;
		if(mCrPage != _newPage){
			mCrPage = _newPage;
			OnRefreshCurPage();
		}
	}
	
	private void OnRefreshCurPage(){
		foreach(CrPage _indexType in System.Enum.GetValues(typeof(CrPage))){
			Utils.SetActive(mDicPageTr[_indexType], _indexType == mCrPage);
		}
		
		mCommonPageCtrl.SetSelect(mCrPage);
		// The challenge and award pages hide the model view. Both rank pages send a request, and
		// OnRankUpdate fills their lists later.
		switch(mCrPage){
		case CrPage.challenge:
			Utils.SetActive(mTrModel, false);
			OnRefreshChallenge();
			break;
		case CrPage.award:
			Utils.SetActive(mTrModel, false);
			OnRefreshAward();
			break;
		case CrPage.rank:
			RefreshCurRank();
			break;
		case CrPage.localrank:
			RefreshCurRank();
			break;
		default:
			break;
		}

	}

	private void InItChallenge(){

	}

	private void OnRefreshChallenge(){
		mLabChallengeName.text = MyTeamInfo.Instance.masterPartner.name;
		int id = (int)(MyTeamInfo.Instance.id % 10000);
		mLabChallengeserver.text = "[S" + id + "]";
		mSprChallengeIcon.spriteName = MyTeamInfo.Instance.masterPartner.icon;
		mSprChallengeCareer.spriteName = MyTeamInfo.Instance.masterPartner.careerIcon;
		mLabChallengeLevel.text = MyTeamInfo.Instance.masterPartner.townLevel + "";
		mLabChallengeLevel.color = GameUtils.GetQualityColor(GameUtils.GetLevelQuality(MyTeamInfo.Instance.masterPartner.careerID));
		// With guildId 0, language entry 320 is shown in place of the guild name.
		mLabChallengeGuild.text = MyTeamInfo.Instance.guildId == 0 ? LanguageManager.Instance.GetLanguage(320) : MyTeamInfo.Instance.guildName;
		
		remaintime = MyTeamInfo.Instance.crRemainTime;
		mLabChallengeRemainTime.text = GameUtils.GetOverTimeToStr((int)remaintime + 60);
		mLabChallengeWinTimes.text = MyTeamInfo.Instance.crWinFight + "";
		mLabChallengeWinRate.text = MyTeamInfo.Instance.crWinRate + "";
		mLabChallengeCrown.text = MyTeamInfo.Instance.crCrown + "";
		// A crCrownRank of 0 picks the crown-based rank row and its rating name. Any other value
		// picks the rank group row, formats text 33033 with the rank number, and points awardindex
		// past the normal rows.
		myRankId = PvpActivityManager.Instance.GetCrRankIdByCrown(MyTeamInfo.Instance.crCrown);
		myGroudRankId = PvpActivityManager.Instance.GetCrSGroupRankIdByRank(MyTeamInfo.Instance.crCrownRank);
		if(MyTeamInfo.Instance.crCrownRank == 0){
			awardindex = myRankId;
			mPvPGroupAwardData = LoaderManager.Instance.GetConfigData<PvPGroupAwardData>(myRankId);
			mLabChallengeRank.text = LanguageManager.Instance.GetLanguage(mPvPGroupAwardData.ratingName);
		}else{
			awardindex = myGroudRankId+normalcount;
			mPvPRankGroupAwardData = LoaderManager.Instance.GetConfigData<PvPRankGroupAwardData>(myGroudRankId);
			mLabChallengeRank.text = LanguageManager.Instance.GetLanguage(33033, MyTeamInfo.Instance.crCrownRank);
		}
	}
	
	public void OnClickShowRankTips(){
		string tips = LanguageManager.Instance.GetLanguage(33009);
		if(tips == null) return;
		UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>(){Vector3.zero, tips});
	}
	
	public void OnClickShowCrownTips(){
		string tips = LanguageManager.Instance.GetLanguage(33010);
		if(tips == null) return;
		UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>(){Vector3.zero, tips});
	}
	
	public void OnClickSeek(){
		// While isCaiJi or isHangUp is set, a notice is shown whose callback stops that activity
		// and closes its window. The server change is skipped in that call, so the button must be
		// pressed again.
		if(MyTeamInfo.Instance.isCaiJi){
			GameNotice.ShowNotice(160, (object a)=>{
				MsgManager.Instance.SendLiveSkillCaijiReq(false, 0, 0);
				UIManager.Instance.CloseWindow<LiveSkillWindow>();
			});
			return;
		}else if(MyTeamInfo.Instance.isHangUp){
			GameNotice.ShowNotice(503, (object a)=>{
				MsgManager.Instance.SendHangBeginReq(0, false);
				UIManager.Instance.CloseWindow<HangUpWindow>();
			});
			return;
		}
		MainGame.Instance.StartChangeServer(DraviLix.ServiceMapType.cr);
	}

	private void InItAward(){

	}

	/// <summary>
	/// Fills the same player fields as the challenge page, resets awardindex to the player's own
	/// group, then lists that group's awards.
	/// </summary>
	private void OnRefreshAward(){
		mLabAwardName.text = MyTeamInfo.Instance.masterPartner.name;
		int id = (int)(MyTeamInfo.Instance.id % 10000);
		mLabAwardServer.text = "[S" + id + "]";
		mSprAwardIcon.spriteName = MyTeamInfo.Instance.masterPartner.icon;
		mSprAwardCareer.spriteName = MyTeamInfo.Instance.masterPartner.careerIcon;
		mLabAwardLevel.text = MyTeamInfo.Instance.masterPartner.townLevel + "";
		mLabAwardLevel.color = GameUtils.GetQualityColor(GameUtils.GetLevelQuality(MyTeamInfo.Instance.masterPartner.careerID));
		mLabAwardGuild.text = MyTeamInfo.Instance.guildId == 0 ? LanguageManager.Instance.GetLanguage(320) : MyTeamInfo.Instance.guildName;
		mAwardGrid.Reposition();

		remaintime = MyTeamInfo.Instance.crRemainTime;
		myRankId = PvpActivityManager.Instance.GetCrRankIdByCrown(MyTeamInfo.Instance.crCrown);
		myGroudRankId = PvpActivityManager.Instance.GetCrSGroupRankIdByRank(MyTeamInfo.Instance.crCrownRank);
		if(MyTeamInfo.Instance.crCrownRank == 0){
			awardindex = myRankId;
			mPvPGroupAwardData = LoaderManager.Instance.GetConfigData<PvPGroupAwardData>(myRankId);
			mLabAwardRank.text = LanguageManager.Instance.GetLanguage(mPvPGroupAwardData.ratingName);
		}else{
			awardindex = myGroudRankId+normalcount;
			mPvPRankGroupAwardData = LoaderManager.Instance.GetConfigData<PvPRankGroupAwardData>(myGroudRankId);
			mLabAwardRank.text = LanguageManager.Instance.GetLanguage(33033, MyTeamInfo.Instance.crCrownRank);
		}

		mLabAwardRemainTime.text = GameUtils.GetOverTimeToStr((int)remaintime + 60);
		mLabAwardCrown.text = MyTeamInfo.Instance.crCrown + "";
		OnRefreshAwardList();
	}


	private void OnRefreshAwardList(){
		AwardInfo awardInfo = null;
		PvPGroupAwardData data = null;
		PvPRankGroupAwardData _data = null;
		// With normalcount 10, index 10 still reads PvPGroupAwardData row 10, and index 11 reads
		// PvPRankGroupAwardData row 1.
		if(awardindex <= normalcount){
			data = LoaderManager.Instance.GetConfigData<PvPGroupAwardData>(awardindex);
			mLabAwardInfoLabel.text = LanguageManager.Instance.GetLanguage(data.groupName);
			awardInfo = AwardInfo.NewAwardInfo(data.seasonAward);
		}else{
			_data = LoaderManager.Instance.GetConfigData<PvPRankGroupAwardData>(awardindex-normalcount);
			mLabAwardInfoLabel.text = LanguageManager.Instance.GetLanguage(_data.groupName);
			awardInfo = AwardInfo.NewAwardInfo(_data.awardid);
		}
		mListItemAward = awardInfo.awardItemList;
		// Only as many slots as mListFinalItemUIList holds are used; extra award items are not
		// shown and unused slots are hidden.
		for(int i = 0;i != mListFinalItemUIList.Count; i++){
			if(i < mListItemAward.Count){
				Utils.SetActive(mListFinalItemUIList[i].transform, true);
				mListFinalItemUIList[i].SetItem(mListItemAward[i], mListItemAward[i].count, false, false, false, false, false, false);
			}else{
				Utils.SetActive(mListFinalItemUIList[i].transform, false);
			}
					
		}
		mAwardGrid.Reposition();
	}

	public void OnClickLeftBtn(){
		// Wraps below 1 to sumGroup, e.g. to 13 when the tables hold 10 and 3 rows.
		awardindex--;
		if(awardindex <= 0){
			awardindex = sumGroup;
		}
		OnRefreshAwardList();
	}

	public void OnClickRightBtn(){
		// Wraps past sumGroup back to 1.
		awardindex++;
		if(awardindex > sumGroup){
			awardindex = 1;
		}
		OnRefreshAwardList();
	}

	private void InItRank(){
		// When the scroll view invokes OnScrollInitFinish with its items, each item is cast to
		// CrRankUI and given a callback returning false, marking it as a full-list row.
		mRankScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> list) {
			mCrRankUIList.Clear();
			foreach(BetterScrollObject item in list){
				CrRankUI crRankUI = (item as CrRankUI);
				crRankUI.OnIsLocalCrRank = () => {return false;};
				mCrRankUIList.Add(crRankUI);
			}
		};
	}

	private void OnRankUpdate(int _type, int _subtype, int _myrank, List<RankInfo> _list){
		// Only pvp rank pushes are used. The list is stored for both rank pages, and only the page
		// now shown is rebuilt.
		if(_type == (int)DraviLix.RankType.pvp){
			mRankInfoList = _list;
			if(mCrPage == CrPage.rank){
				OnRefreshRank();
			}else if(mCrPage == CrPage.localrank){
				OnRefreshLocalRank();
			}
		}

	}

	/// <summary>
	/// Updates both the challenge and award labels even when neither page is shown. It also resets
	/// awardindex, so a group browsed with the arrows jumps back to the player's own.
	/// </summary>
	private void OnCrWndUpdate(bool isentry){
		if(isentry == false){
			remaintime = MyTeamInfo.Instance.crRemainTime;
			mLabChallengeRemainTime.text = GameUtils.GetOverTimeToStr((int)remaintime + 60);
			mLabChallengeWinTimes.text = MyTeamInfo.Instance.crWinFight + "";
			mLabChallengeWinRate.text = MyTeamInfo.Instance.crWinRate + "";
			mLabChallengeCrown.text = MyTeamInfo.Instance.crCrown + "";
			myRankId = PvpActivityManager.Instance.GetCrRankIdByCrown(MyTeamInfo.Instance.crCrown);
			myGroudRankId = PvpActivityManager.Instance.GetCrSGroupRankIdByRank(MyTeamInfo.Instance.crCrownRank);
			if(MyTeamInfo.Instance.crCrownRank == 0){
				awardindex = myRankId;
				mPvPGroupAwardData = LoaderManager.Instance.GetConfigData<PvPGroupAwardData>(myRankId);
				mLabChallengeRank.text = LanguageManager.Instance.GetLanguage(mPvPGroupAwardData.ratingName);
				mLabAwardRank.text = LanguageManager.Instance.GetLanguage(mPvPGroupAwardData.ratingName);
			}else{
				awardindex = myGroudRankId+normalcount;
				mPvPRankGroupAwardData = LoaderManager.Instance.GetConfigData<PvPRankGroupAwardData>(myGroudRankId);
				mLabAwardRank.text = LanguageManager.Instance.GetLanguage(33033, MyTeamInfo.Instance.crCrownRank);
				mLabChallengeRank.text = LanguageManager.Instance.GetLanguage(33033, MyTeamInfo.Instance.crCrownRank);
			}

			mLabAwardRemainTime.text = GameUtils.GetOverTimeToStr((int)remaintime + 60);
			mLabAwardCrown.text = MyTeamInfo.Instance.crCrown + "";
			OnRefreshAwardList();
		}
	}

	private void OnRefreshRank(){
		// An empty list shows the preview model with text 182; the scroll is still cleared and
		// refilled, so it ends empty.
		if(mRankInfoList.Count == 0){
			RefreshModel();
			mModelText.text = LanguageManager.Instance.GetLanguage(182);
		}else{
			Utils.SetActive(mTrModel, false);
		}
		mRankScroll.ClearData();
		mRankScroll.AddItemList(mRankInfoList);
		mRankScroll.ResetPosition();
	}

	private void InItLocaolRank(){
		// Same as InItRank, except the callback returns true, marking items as local rank rows.
		mLocalRankScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> list) {
			mCrLocalRankUIList.Clear();
			foreach(BetterScrollObject item in list){
				CrRankUI crRankUI = (item as CrRankUI);
				crRankUI.OnIsLocalCrRank = () => {return true;};
				mCrLocalRankUIList.Add(crRankUI);
			}
		};
	}
	
	private void RefreshCurRank(){
		RankReq req = new RankReq();
		// Both rank pages send the same request, and the local page filters the reply itself.
		// Until a reply arrives, the model view shows language text 8525.
		req.type = (int)DraviLix.RankType.pvp;
		req.subtype = (int)PvPRankType.cr;
		NetworkManager.Instance.SendMsgToServer<RankReq>(req);
		GamePing.StartPingSampling(PingSampling.Rank);

        mModelText.text = LanguageManager.Instance.GetLanguage(8525);
		Utils.SetActive(mTrModel, true);
	}
	
	private void OnRefreshLocalRank(){
		List<RankInfo> rankList = new List<RankInfo>();
		for(int i = 0; i < mRankInfoList.Count; i++){
			// The last page entry of each row is parsed as an int and compared with the player's
			// id % 10000; e.g. id 1230045 keeps rows whose entry is "45". int.Parse throws on a
			// non-numeric entry.
			int id = int.Parse(mRankInfoList[i].GetPageInfo(mRankInfoList[i].dataList.Count - 1));
			if(id == MyTeamInfo.Instance.id % 10000){
				rankList.Add(mRankInfoList[i]);
			}
		}
		// When no row matches, the local scroll is not cleared and only the model view is shown
		// over it.
		if(rankList.Count == 0){
			mModelText.text = LanguageManager.Instance.GetLanguage(182);
			RefreshModel();
		}else{
			Utils.SetActive(mTrModel, false);
			mLocalRankScroll.ClearData();
			mLocalRankScroll.AddItemList(rankList);
			mLocalRankScroll.ResetPosition();
		}
	}
	
	private void RefreshModel(){
		// Returns early once a preview texture exists, so the NPC model from
		// GameParamData.showModelID is rendered once per window instance; the render camera is
		// also created only once.
		if(mTexPreviews.mainTexture != null) return;
		if(mRenderCamera == null){
			mRenderCamera = RenderCameraManager.CreateRenderCamera();
		}
		NpcInfo info = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID, 0);
		mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, info, RenderTextureType.npc, string.Empty, WrapMode.Repeat, Vector3.zero);
	}

	public void OnClickCloseWindow(){
		UIManager.Instance.CloseWindow<CrInformationWindow>();
	}
}
