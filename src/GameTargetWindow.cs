/*
 * Shows a list of game targets with their rewards, and a preview of a partner with the materials
 * needed to combine it. OnInitWindow connects the target description rows, the callbacks of the
 * target scroll and the skill scroll, and five material slots. OnOpenWindow builds the partner
 * from GameParamData.Instance.target, sends a target query, fills the target list and picks a
 * selection. mGameTargetInfo is the shared selection: item rows read it to decide their highlight,
 * RefreshCurUI draws it, and the claim button and its glow follow its CanGet state. Bag, target
 * and team-attribute events rerun the same refresh methods, and OnUnRegister returns both pooled
 * glow particles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;


public class GameTargetWindow : MyWindow {
	public UIEventListener prelis;
	public BetterScrollView mBetterScrollView;
	public UIButton mBtnGet;
	public UILabel mLabHasGet;
	public UILabel mLabAwardInfo;
	public Transform mTrAward;
	public UIGrid mGridAward;
	private GameTargetInfo mGameTargetInfo;
	private List<GameTargetUI> mListGameTargetUI = new List<GameTargetUI>();
	private List<GameTargetItemUI> mListGameTargetItemUI = new List<GameTargetItemUI>();
	private List<FinalItemUI> mListAward = new List<FinalItemUI>();
	/// <summary>
	/// Number of "info"+i child rows looked for; missing children are skipped, so mListGameTargetUI
	/// can hold fewer rows than this.
	/// </summary>
	private static int maxTargetCount = 3;
	// 精灵信息
	public UILabel mLabPartnerName;
	public UISprite mLabPartnerRace;
	public UISprite mSprPartnerQuality;
	public BetterScrollView mScroll;
	private PartnerInfo mPartnerInfo;
	private List<HandBookPetSkillUI> mListSkillUI = new List<HandBookPetSkillUI>();
	public UIGrid mGrid;
	public WuxingBehaviour mWuxingBh;
	public UIGrid mGridWuxing;
	public Transform mTrModel;
	private RenderCamera mRenderCamera;
	public UITexture mTexPreviews;
	private List<FinalItemUI> mListItemUI = new List<FinalItemUI>();
	/// <summary>
	/// Materials parsed from the combine config, padded with nulls up to the slot count so that
	/// entry i always pairs with mListItemUI[i].
	/// </summary>
	private List<ItemInfo> mListIteminfo = new List<ItemInfo>();
	private ParticleCtrl mParticleEffectCombinBtn;
	public GameObject mGoEffectCombinBtn;
	private UIEffect mUIEffectCombin;
	private StraightAround mAroundEffectCombin;           //这句是关键，让特效随着目标消失而消失
	public Transform mTrCombinBtn;
	
	private ParticleCtrl mParticleEffectTargetBtn;
	public GameObject mGoEffectTargetBtn;
	private UIEffect mUIEffectTarget;
	private StraightAround mAroundEffectTarget;           //这句是关键，让特效随着目标消失而消失
	public Transform mTrTargetBtn;
	
	protected override void OnInitWindow () {
		prelis.onDrag = OnDragModlePreview;
		
		for(int i=0; i<maxTargetCount; i++) {
			Transform tr = transform.Find("info"+i);
			if(tr != null) {
				GameTargetUI GameTarget = new GameTargetUI(tr);
				mListGameTargetUI.Add(GameTarget);
			}
		}
		
		// Runs each time the scroll builds its rows, so the list is rebuilt and OnRefreshTarget
		// touches only live rows. The select check reads mGameTargetInfo when it is called, so
		// changing the selection and refreshing the rows moves the highlight.
		mBetterScrollView.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) => {
			mListGameTargetItemUI.Clear();
			for(int i = 0; i < _list.size; i++) {
				GameTargetItemUI ui = _list[i] as GameTargetItemUI;
				if(ui != null) {
					ui.actionClickTargetInfo = OnClickTargetInfo;
					ui.actionIsSelect = (GameTargetInfo a)=>{
						return a == mGameTargetInfo;
					};
					mListGameTargetItemUI.Add(ui);
				}
			}
		};

		//------ 精灵信息 Begin
		mScroll.OnScrollInitFinish = (BetterList<BetterScrollObject> a) => {
			mListSkillUI.Clear();
			foreach( BetterScrollObject b in a ) {
				HandBookPetSkillUI c = b as HandBookPetSkillUI;
				// This closure reads mPartnerInfo when it is called, so skill rows see whatever
				// partner is current.
				c.nowPet = () => {
					return mPartnerInfo;
				};
				mListSkillUI.Add(c);
			}
		};

		OnInitCombin();
		//------ 精灵信息 End
		
		mbCloseCamera = true;
	}
	
	protected override List<object> OnGetWndParamList() {
		return null;
	}
	
	protected override void OnSetWndParamList(List<object> _params) {
		
	}
	
	protected override void OnOperateRelatedWindow() {
		UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>{EasyBuyOpType.normal, mbIndependent});
	}

	public GameTargetInfo getCurGameTargetInfo {
		get {
			return mGameTargetInfo;
		}
	}
	
	protected override void OnOpenWindow () {
		//------ 精灵信息 Begin
		mPartnerInfo = PartnerInfo.NewConfigPartnerInfo(GameParamData.Instance.target);
		mPartnerInfo.unlockTime = -1;
		// Must come after mPartnerInfo is set, because the preview texture is built from it.
		RefreshModel();
		OnRefreshPartnerData();
		//------ 精灵信息 End

		GameTargetQueryReq msg = new GameTargetQueryReq();
		NetworkManager.Instance.SendMsgToServer(msg);
		
		List<GameTargetInfo> list = GameTargetManager.Instance.GetGameTargetInfoList();
		mBetterScrollView.ClearData();
		mBetterScrollView.AddItemList(list);
		mBetterScrollView.ResetPosition();
		// The selection is kept across reopenings. When nothing is selected it takes the first
		// unclaimed target, or the last one if all are claimed. For example, with three targets
		// where the first two are claimed, the third is chosen.
		if(list.Count > 0 && mGameTargetInfo == null) {
			mGameTargetInfo = list.Find(a=>{
				return !a.hasGet;
			});
			if(mGameTargetInfo == null) {
				mGameTargetInfo = list[list.Count-1];
			}
			RefreshCurUI();
		}
		OnRefreshCombin();
		OnRefreshCombinEffect();
		OnRefreshTargetEffect();
	}

	protected override void OnCloseWindow () {
		// Clearing the texture lets RefreshModel build a new preview on the next open, since it
		// returns early while a texture is set.
		if(mRenderCamera != null) {
			mTexPreviews.mainTexture = null;
			RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
			mRenderCamera = null;
		}
	}
	
	protected override void OnRegisterEvent () {
		BagManager.Instance.actionBagChange += OnBagChange;
		GameTargetManager.Instance.actionTargetRefresh += OnRefreshTarget;
		MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeChange;
	}
	
	protected override void OnUnRegister () {
		BagManager.Instance.actionBagChange -= OnBagChange;
		GameTargetManager.Instance.actionTargetRefresh -= OnRefreshTarget;
		MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeChange;
		// Only the pooled particles are handed back here; the cached UIEffect and StraightAround
		// objects stay for reuse.
		RevrtTargetEffect();
		RevrtEffect();
	}
	
	protected override void OnUpdate () {
		
	}
	
	public void OnClickClose() {
		UIManager.Instance.CloseWindow<GameTargetWindow>(false);
	}
	
	private void RefreshCurUI() {
		if(mGameTargetInfo == null) {
			return;
		}
		
		List<TargetInfo> list = mGameTargetInfo.targetInfoList;
		for(int i = 0; i < mListGameTargetUI.Count; i++) {
			// Rows past the number of conditions get null and are hidden. For example, a target
			// with two conditions hides the third row.
			mListGameTargetUI[i].SetTargetInfo(i < list.Count ? list[i] : null);
		}
		// Either the claim button or the claimed label is shown, never both.
		Utils.SetActive(mBtnGet.transform, !mGameTargetInfo.hasGet);
		Utils.SetActive(mLabHasGet, mGameTargetInfo.hasGet);
		if(mGameTargetInfo.hasGet) {
			mLabHasGet.text = LanguageManager.Instance.GetLanguage(222);
		} else {
			mLabAwardInfo.text = LanguageManager.Instance.GetLanguage(223);
			// The button stays visible but greyed while the target cannot be claimed yet.
			GameUtils.SetGreyBtn(mBtnGet.transform, !mGameTargetInfo.CanGet());
		}
		
		AwardInfo info = mGameTargetInfo.GetAwardInfo();
		if(info != null) {
			for(int i=0; i<info.awardItemList.Count; i++) {
				FinalItemUI item = null;
				// Award slots are created on demand under mTrAward and reused on later calls. The
				// loop below hides slots past the current award count, so going from four awards
				// to two hides slots 2 and 3.
				if(i < mListAward.Count) {
					item = mListAward[i];
				} else {
					item = GameUtils.GetUIPrefabComponent<FinalItemUI>("FinalItemUI", mTrAward, string.Empty);
					mListAward.Add(item);
				}
				mListAward[i].gameObject.SetActive(true);
				if(info.awardItemList[i].itemType == DraviLix.ItemType.equip) {
					// 配置表就是整的，需要用showByItemId创建用于显示的itemInfo
					EquipInfo ar = (EquipInfo)info.awardItemList[i];
					ItemInfo ia = ItemInfo.NewItemInfo(ar.showByItemId, 0);
					ia.unLockTime = -1;
					mListAward[i].SetItem(ia, false, false, false);
				} else if (info.awardItemList[i].itemType == ItemType.item) {
					ItemInfo ur = (ItemInfo)info.awardItemList[i];
					// This writes to the award's own ItemInfo object, not to a copy.
					ur.unLockTime = -1;
					mListAward[i].SetItem(ur, false, false, false);
				}else {
					mListAward[i].SetItem(info.awardItemList[i], false, false, false);
				}
			}
			for(int i=info.awardItemList.Count; i<mListAward.Count; i++) {
				mListAward[i].gameObject.SetActive(false);
			}
			mGridAward.Reposition();
		}
	}
	
	private void OnBagChange(ItemType _type, BagObjectInfo _info) {
		// Bag changes only matter when the partner has a combine config to check materials
		// against.
		if(mPartnerInfo.combinId > 0) {
			OnRefreshCombin();
			OnRefreshCombinEffect();
		}
	}
	
	private void OnRefreshTarget() {
		for(int i=0; i<mListGameTargetItemUI.Count; i++) {
			mListGameTargetItemUI[i].RefreshUI();
		}
		RefreshCurUI();
		OnRefreshTargetEffect();
	}
	
	private void OnTeamLongAttributeChange(TeamAttribute _attr, long _old, long _new) {
		if(_attr == TeamAttribute.target_award) {
			OnRefreshTarget();
			RefreshCurUI();
		}
	}

	private void OnClickTargetInfo(GameTargetInfo _info) {
		if(mGameTargetInfo != _info) {
			// Only a change of target triggers the refresh, which also re-highlights rows through
			// actionIsSelect.
			mGameTargetInfo = _info;
			OnRefreshTarget();
		}
	}
	
	public void OnClickAward() {
		// Nothing is sent when no target is selected, when it is already claimed, or while CanGet
		// is false.
		if(mGameTargetInfo != null) {
			if(mGameTargetInfo.hasGet) {
				return;
			}
			if(mGameTargetInfo.CanGet()) {
				GameTargetAwardReq msg = new GameTargetAwardReq();
				msg.configID = mGameTargetInfo.configID;
				NetworkManager.Instance.SendMsgToServer(msg);
			}
		}
	}

	private void OnRefreshPartnerData() {
		mLabPartnerName.text = mPartnerInfo.name;
		mLabPartnerRace.spriteName = mPartnerInfo.raceIcon;
		mSprPartnerQuality.spriteName = mPartnerInfo.qualityIcon;

		// Only assist skills are listed, in the reverse of the GetAllSkillList order.
		List<SkillInfo> list = mPartnerInfo.GetAllSkillList().FindAll(a=>{
			return a.petSkillType == PetSkillType.assist;
		});
		list.Reverse();
		mScroll.ClearData();
		mScroll.AddItemList(list);
		mScroll.ResetPosition();
	}



	public void OnClickShowPartnerSkillTips() {
		UIManager.Instance.OpenWindowByParamList<SkillTipsWindow>(new List<object>{mPartnerInfo.GetAssistantSkillInfo(), mPartnerInfo, false, null });
	}
	
	public void OnClickShowPartnerTips() {
		UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>{mPartnerInfo, true });
	}

	private void OnInitCombin() {
		// Five fixed material slots. Existing item0 to item4 children are reused, and missing ones
		// are created from the FinalItemUI prefab and given the name that Find looks for.
		for(int i=0; i<5; i++) {
			Transform tr = mGrid.transform.Find("item"+i);
			if(tr == null) {
				GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
				go.name = "item"+i;
				Utils.SetTransParent(go, mGrid.transform);
				tr = go.transform;
			}
			FinalItemUI ui = tr.GetComponent<FinalItemUI>();
			ui.actionClickItem = OnClickCombinItem;
			mListItemUI.Add(ui);
		}
	}

	private void OnRefreshCombin() {
		// Each config entry yields an item id and a count. For example, two entries (1001, 2) and
		// (1002, 5) give two ItemInfos with counts 2 and 5, and the padding below adds three nulls
		// to match the five slots.
		CombinItemData data = LoaderManager.Instance.GetConfigData<CombinItemData>(mPartnerInfo.combinId);
		string[] pairs = data.needMaterial.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
		mListIteminfo.Clear();
		for(int i=0; i<pairs.Length; i++) {
			string[] fields = pairs[i].Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
			// Entries with fewer than two fields are skipped; int.Parse throws on fields that are
			// not numbers.
			if(fields.Length >= 2) {
				ItemInfo info = ItemInfo.NewItemInfo(int.Parse(fields[0]), 0);
				info.count = int.Parse(fields[1]);
				mListIteminfo.Add(info);
			}
		}
		for(int i=mListIteminfo.Count; i<mListItemUI.Count; i++) {
			mListIteminfo.Add(null);
		}
		for(int i=0; i<mListItemUI.Count; i++) {
			// Empty slots get a null item with a count of 0.
			mListItemUI[i].SetItem(mListIteminfo[i],  mListIteminfo[i] != null ? mListIteminfo[i].count : 0, true, false, true, false, false, false);
		}

		mWuxingBh.SetPartnerInfo(mPartnerInfo);
		mGridWuxing.Reposition();

		mGrid.Reposition();
	}
	
	/// <summary>
	/// Counts only items in Place.BAG. Null padding entries are skipped, so a config with no valid
	/// entries counts as combinable.
	/// </summary>
	private bool CanCombin() {
		for(int i=0; i<mListIteminfo.Count; i++) {
			if(mListIteminfo[i] == null) {
				continue;
			}
			int num = BagManager.Instance.GetItemCountByConfigID(mListIteminfo[i].configID , Place.BAG);
			if(num < mListIteminfo[i].count) {
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Reparses the config and checks bag counts directly rather than using mListIteminfo. It stops
	/// with one notice at the first shortfall, then checks the partner limit before sending the
	/// request.
	/// </summary>
	public void OnClickCombin() {
		CombinItemData data = LoaderManager.Instance.GetConfigData<CombinItemData>(mPartnerInfo.combinId);
		string[] pairs = data.needMaterial.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
		List<ItemInfo> needList = new List<ItemInfo>();
		needList.Clear();
		for(int i=0; i<pairs.Length; i++) {
			string[] fields = pairs[i].Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
			if(fields.Length >= 2) {
				if(BagManager.Instance.GetItemCountByConfigID(int.Parse(fields[0]), Place.BAG) < int.Parse(fields[1])) {
					GameNotice.ShowNotice(157);
					return;
				}
			}
		}
		if(MyTeamInfo.Instance.partnerCount >= MyTeamInfo.Instance.maxPartnerCount) {
			GameNotice.ShowNotice(304);
			return;
		}
		PetCombinReq msg = new PetCombinReq();
		msg.combinID = mPartnerInfo.combinId;
		NetworkManager.Instance.SendMsgToServer(msg);
	}
	
	private void OnClickCombinItem(BagObjectInfo _info) {
		if(_info == null) {
			return;
		}
		ItemInfo info = (ItemInfo)_info;
		UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>{info, ItemTipsOpenType.onlyget});
	}
	
	public void OnClickShowQulityTips() {
		if(mPartnerInfo == null) {
			return;
		}

		UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>{Vector3.zero, LanguageManager.Instance.GetLanguage(955)});
	}
	
	public void OnClickShowRaceTips() {
		if(mPartnerInfo == null) {
			return;
		}

		UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>{
			Utils.GetOffPosition(mLabPartnerRace.transform, transform)+new Vector3(0, -40, 0),
			mPartnerInfo.raceName,
		});
	}

	private void RefreshModel() {
		if(mTexPreviews.mainTexture != null) {
			return;
		}
		if(mRenderCamera == null) {
			mRenderCamera = RenderCameraManager.CreateRenderCamera();
		}
		mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, mPartnerInfo, RenderTextureType.npc, string.Empty, UnityEngine.WrapMode.Loop);
	}

	private void OnDragModlePreview(GameObject _go, Vector2 _drag) {
		// Drags made before a preview exists are ignored.
		if(mRenderCamera != null) {
			mRenderCamera.Rotate(_drag);
		}
	}
	
	private void OnRefreshCombinEffect() {
		// The glow GameObject is shown only while all materials are in the bag; otherwise its
		// particle goes back to the pool and the object is hidden.
		if(CanCombin()) {
			mGoEffectCombinBtn.SetActive(true);
			// UIEffect and StraightAround are created once and kept; StraightAround makes the glow
			// follow the button's transform.
			if(mUIEffectCombin == null) {
				mUIEffectCombin = GameUtils.GetUIEffect(mGoEffectCombinBtn, 100);
				mAroundEffectCombin = mGoEffectCombinBtn.GetOrAddComponent<StraightAround>();
			}
			// A particle is spawned only when none is active, so repeated refreshes do not stack
			// effects.
			if(mParticleEffectCombinBtn == null) {
				mParticleEffectCombinBtn = GameUtils.ShowUIEffect(mParticleEffectCombinBtn, mUIEffectCombin, 509);
				mAroundEffectCombin.SetTarget(mTrCombinBtn);
			}
		}else{
			RevrtEffect();
			mGoEffectCombinBtn.SetActive(false);
		}
	}
	
	private void RevrtEffect() {
		if(mParticleEffectCombinBtn != null) {
			ParticleCtrlPool.Instance.RevertParticleCtrl(509, mParticleEffectCombinBtn);
			mParticleEffectCombinBtn = null;
		}
	}

	private void OnRefreshTargetEffect() {
		// Same pattern as the combine glow, driven by whether the selected target can be claimed.
		if(mGameTargetInfo != null && mGameTargetInfo.CanGet()) {
			mGoEffectTargetBtn.SetActive(true);
			if(mUIEffectTarget == null) {
				mUIEffectTarget = GameUtils.GetUIEffect(mGoEffectTargetBtn, 100);
				mAroundEffectTarget = mGoEffectTargetBtn.GetOrAddComponent<StraightAround>();
			}
			if(mParticleEffectTargetBtn == null) {
				mParticleEffectTargetBtn = GameUtils.ShowUIEffect(mParticleEffectTargetBtn, mUIEffectTarget, 509);
				mAroundEffectTarget.SetTarget(mTrTargetBtn);
			}
		}else{
			RevrtTargetEffect();
			mGoEffectTargetBtn.SetActive(false);
		}
	}
	
	private void RevrtTargetEffect() {
		if(mParticleEffectTargetBtn != null) {
			ParticleCtrlPool.Instance.RevertParticleCtrl(509, mParticleEffectTargetBtn);
			mParticleEffectTargetBtn = null;
		}
	}
	
	/// <summary>
	/// Wraps one description row: the label on the row's own transform plus a click listener.
	/// SetTargetInfo with null hides the row.
	/// </summary>
	protected class GameTargetUI {
		public Transform tr;
		public UILabel infoLab;
		private TargetInfo mTargetInfo;
		public GameTargetUI(Transform _tr) {
			tr = _tr;
			infoLab = _tr.GetComponent<UILabel>();
			UIEventListener lis = UIEventListener.Get(_tr.gameObject);
			lis.onClick = OnClickTips;
		}
		
		public void SetTargetInfo(TargetInfo _info) {
			mTargetInfo = _info;
			if(mTargetInfo != null) {
				Utils.SetActive(tr, true);
				infoLab.text = mTargetInfo.desStr;
			}else {
				Utils.SetActive(tr, false);
			}
		}
		
		protected void OnClickTips(GameObject _go) {
			if(mTargetInfo != null) {
				
			}
		}
	}
}
