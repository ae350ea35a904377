/*
 * Detail window for one partner in the handbook. It opens with a parameter list of the partner, a
 * race id, a page and optional exchange info. RefreshPage picks the visible panel. The exchange
 * page shows only the exchange panel. The view page shows the view panel, or the combine panel
 * when the partner has a combine recipe and no challenge source. Every refresh then redraws the
 * shared attribute section: a rotatable preview from a render camera, quality, race, soul cap,
 * growth range and assist skills. The left and right buttons step through the list that
 * HandBookManager returns for the race id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HandBookPartnerWindow : MyWindow
{
	/// <summary>
	/// Selects which panel RefreshPage shows.
	/// </summary>
	public enum BookPartnerPage
	{
		view,
		exchange
	}

	public PartnerInfo mPartnerInfo;

	private HandBookPartnerWindow.BookPartnerPage mBookPartnerPage;

	private PartnerExchangeInfo mPartnerExchangeInfo;

	public Transform mTrView;

	public Transform mTrExchange;

	public Transform mTrCombin;

	public Transform mTrData;

	public Transform mTrTurnLeft;

	public Transform mTrTurnRight;

	/// <summary>
	/// Race id used to fetch the partner list for paging; it is set only from the window
	/// parameters.
	/// </summary>
	private int raceid;

	public Transform mTrModle;

	private RenderCamera mRenderCamera;

	public UITexture mTexPreviews;

	public UIEventListener prelis;

	public UILabel mLabName;

	public UISprite mSprQuality;

	public UISprite mSprRace;

	public UILabel mLabSkillNum;

	public UILabel mLabSoulNum;

	public UILabel mLabGrowth;

	public WuxingBehaviour mWuxingBh;

	public UIGrid mGridWuxing;

	public BetterScrollView mScroll;

	public UILabel mLabSkillLab;

	public Transform mTrChallenge;

	public Transform mTrChallengeBtn;

	public Transform mTrGet;

	public Transform mTrGetOp;

	public UILabel mLabGetOp;

	public UILabel mLabGetDes;

	public Transform mTrBuyBtn;

	public Transform mTrBuy;

	public UIEventListener lisChallengeBtn;

	public UIEventListener lisBuyBtn;

	public UILabel mLabCanGrapLevel;

	public UIGrid mGrid;

	public UILabel mLabSoul;

	public UILabel mLabCount;

	/// <summary>
	/// Skill rows collected each time the scroll view finishes building, kept so that their
	/// particle effects can be returned to the pool on unregister.
	/// </summary>
	private List<HandBookPetSkillUI> mListSkillUI = new List<HandBookPetSkillUI>();

	public List<SetHandBookAttr> mListSetAttr = new List<SetHandBookAttr>();

	/// <summary>
	/// The five combine material slots made in OnInitCombin, in grid order.
	/// </summary>
	private List<FinalItemUI> mListItemUI = new List<FinalItemUI>();

	/// <summary>
	/// Wires the listeners and builds the combine slots; the data is drawn later, in OnOpenWindow.
	/// </summary>
	protected override void OnInitWindow()
	{
		OnInitView();
		OnInitCombin();
		OnInitExchange();
		OnInitData();
	}

	/// <summary>
	/// The order here must match the indexes read back in OnSetWndParamList.
	/// </summary>
	protected override List<object> OnGetWndParamList()
	{
		return new List<object>
		{
			mPartnerInfo,
			raceid,
			mBookPartnerPage,
			mPartnerExchangeInfo
		};
	}

	protected override void OnSetWndParamList(List<object> _params)
	{
		mPartnerInfo = (PartnerInfo)_params[0];
		raceid = (int)_params[1];
		mBookPartnerPage = (HandBookPartnerWindow.BookPartnerPage)((int)_params[2]);
		// The exchange info is optional. With only three entries it is cleared, and the exchange
		// labels are then not written.
		if (_params.Count > 3)
		{
			mPartnerExchangeInfo = (PartnerExchangeInfo)_params[3];
		}
		else
		{
			mPartnerExchangeInfo = null;
		}
	}

	protected override void OnOperateRelatedWindow()
	{
	}

	protected override void OnOpenWindow()
	{
		List<int> getPetAssistantSkillIdList = mPartnerInfo.GetPetAssistantSkillIdList;
		RefreshPage();
	}

	protected override void OnCloseWindow()
	{
	}

	protected override void OnRegisterEvent()
	{
		// Added here and removed in OnUnRegister with a new delegate for the same method;
		// Delegate.Remove matches on target and method, so that removal works.
		BagManager.Instance.actionBagChange = (Action<DraviLix.ItemType, BagObjectInfo>)Delegate.Combine(BagManager.Instance.actionBagChange, new Action<DraviLix.ItemType, BagObjectInfo>(OnBagChange));
	}

	protected override void OnUnRegister()
	{
		BagManager.Instance.actionBagChange = (Action<DraviLix.ItemType, BagObjectInfo>)Delegate.Remove(BagManager.Instance.actionBagChange, new Action<DraviLix.ItemType, BagObjectInfo>(OnBagChange));
		// Hands each skill row's pooled particle effect back as the window stops listening.
		foreach (HandBookPetSkillUI current in this.mListSkillUI)
		{
			current.ReverEffect();
		}
	}

	protected override void OnUpdate()
	{
	}

	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<HandBookPartnerWindow>(false);
	}

	private void RefreshPage()
	{
		// A challenge partner always gets the view panel, even if it also has a combine recipe.
		// The combine panel needs a non-zero combinId.
		switch (this.mBookPartnerPage)
		{
		case HandBookPartnerWindow.BookPartnerPage.view:
			if (this.mPartnerInfo.IsVaildPlace(DraviLix.PartnerGetPlace.challenge))
			{
				Utils.SetActive(this.mTrCombin, false);
				Utils.SetActive(this.mTrView, true);
			}
			else if (this.mPartnerInfo.combinId != 0)
			{
				Utils.SetActive(this.mTrView, false);
				Utils.SetActive(this.mTrCombin, true);
				this.OnRefreshCombin();
			}
			else
			{
				Utils.SetActive(this.mTrView, true);
				Utils.SetActive(this.mTrCombin, false);
			}
			Utils.SetActive(this.mTrExchange, false);
			this.OnRefreshView();
			break;
		case HandBookPartnerWindow.BookPartnerPage.exchange:
			Utils.SetActive(this.mTrView, false);
			Utils.SetActive(this.mTrCombin, false);
			Utils.SetActive(this.mTrExchange, true);
			this.OnRefreshExchange();
			break;
		}
		// Runs for both pages, so the preview and attributes are redrawn on every page change and
		// every step left or right.
		this.OnRefreshAttribute();
	}

	private void OnClickChallengeGrap(GameObject _go)
	{
		if (this.mPartnerInfo.IsVaildPlace(DraviLix.PartnerGetPlace.challenge))
		{
			// Closes the detail, handbook and partner windows before pathing to the challenge NPC.
			UIManager.Instance.CloseWindow<HandBookPartnerWindow>(false);
			UIManager.Instance.CloseWindow<HandBookWindow>(false);
			UIManager.Instance.CloseWindow<PartnerWindow>(false);
			LevelManager.Instance.GoFinder(this.mPartnerInfo.challengeNpc, null, null, string.Empty);
		}
	}

	private void OnInitData()
	{
		this.prelis.onDrag = new UIEventListener.VectorDelegate(this.OnDragModlePreview);
		// Each time the skill scroll finishes building, the row list is rebuilt. Each row gets a
		// delegate that reads mPartnerInfo when it is called, so the rows see the current partner
		// after paging without being rebound.
		this.mScroll.OnScrollInitFinish = new BetterScrollView.BetterScrollCallBack(delegate(BetterList<BetterScrollObject> scrollObjects)
		{
			this.mListSkillUI.Clear();
			foreach (BetterScrollObject current in scrollObjects)
			{
				HandBookPetSkillUI handBookPetSkillUI = current as HandBookPetSkillUI;
				handBookPetSkillUI.nowPet = (() => this.mPartnerInfo);
				this.mListSkillUI.Add(handBookPetSkillUI);
			}
		});
	}

	protected PartnerInfo GetPartnerInfo()
	{
		return this.mPartnerInfo;
	}

	private void OnDragModlePreview(GameObject _go, Vector2 _drag)
	{
		if (this.mRenderCamera != null)
		{
			this.mRenderCamera.Rotate(_drag);
		}
	}

	private void OnRefreshAttribute()
	{
		List<PartnerInfo> partnerListByQuality = HandBookManager.Instance.GetPartnerListByQuality(this.raceid);
		// The arrows hide at the ends. At index 0 the left arrow is off, and for a list of 5 the
		// right arrow is off at index 4. A partner missing from the list gives -1, which hides the
		// left arrow and shows the right one.
		int num = partnerListByQuality.IndexOf(this.mPartnerInfo);
		Utils.SetActive(this.mTrTurnLeft, num > 0);
		Utils.SetActive(this.mTrTurnRight, num + 1 < partnerListByQuality.Count);
		// The render camera is made once and reused; each refresh asks it for a new 768 by 768
		// preview texture for the current partner.
		if (this.mRenderCamera == null)
		{
			this.mRenderCamera = RenderCameraManager.CreateRenderCamera();
		}
		this.mTexPreviews.mainTexture = this.mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, this.mPartnerInfo, RenderTextureType.partner, string.Empty, WrapMode.Loop, default(Vector3));
		this.mLabName.text = this.mPartnerInfo.name;
		this.mSprRace.spriteName = this.mPartnerInfo.raceIcon;
		this.mSprQuality.spriteName = this.mPartnerInfo.qualityIcon;
		this.mLabSkillNum.text = this.mPartnerInfo.AllSkillNum.ToString();
		// Rare config ids are the quality plus one, so quality 2 reads entry 3. A missing entry
		// shows 0.
		PartnerRareData configData = LoaderManager.Instance.GetConfigData<PartnerRareData>(this.mPartnerInfo.quality + 1);
		this.mLabSoulNum.text = ((configData == null) ? 0.ToString() : configData.maxBeastSoulNum.ToString());
		// Only assist skills are listed. The label key depends on whether more than one was found,
		// and the list is reversed before it fills the scroll.
		List<SkillInfo> list = this.mPartnerInfo.GetAllSkillList().FindAll((SkillInfo skill) => skill.petSkillType == DraviLix.PetSkillType.assist);
		this.mLabSkillLab.text = LanguageManager.Instance.GetLanguage((list.Count > 1) ? 100093 : 100092, new object[0]);
		list.Reverse();
		this.mScroll.ClearData();
		this.mScroll.AddItemList<SkillInfo>(list);
		this.mScroll.ResetPosition();
		List<PartnerGrowthData> allConfigData = LoaderManager.Instance.GetAllConfigData<PartnerGrowthData>();
		// Without growth config the method returns here, leaving the growth text, set attributes
		// and element display from the previous partner.
		if (allConfigData == null)
		{
			return;
		}
		// Gathers each growth id whose type equals the partner's base growth pool. The smallest id
		// gives the low end of the range and maxGrow gives the high end, joined with a tilde.
		List<int> growthIdList = new List<int>();
		growthIdList.Clear();
		foreach (PartnerGrowthData growthData in allConfigData)
		{
			if (growthData.type == this.mPartnerInfo.baseGrowthPool)
			{
				growthIdList.Add(growthData.id);
			}
		}
		this.mLabGrowth.text = string.Concat(new object[]
		{
			this.mPartnerInfo.GetGrowByBaseGrowth(growthIdList.Min()),
			"~",
			this.mPartnerInfo.maxGrow
		});
		foreach (SetHandBookAttr setAttr in this.mListSetAttr)
		{
			setAttr.RefreshUI(this.mPartnerInfo);
		}
		this.mWuxingBh.SetPartnerInfo(this.mPartnerInfo);
		this.mGridWuxing.Reposition();
	}

	public void OnClickShowQulityTips()
	{
		if (this.mPartnerInfo == null)
		{
			return;
		}
		UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>
		{
			Vector3.zero,
			LanguageManager.Instance.GetLanguage(955, new object[0])
		}, false);
	}

	public void OnClickShowRaceTips()
	{
		if (this.mPartnerInfo == null)
		{
			return;
		}
		// Places the race tooltip 40 units below the race icon, measured in this window's
		// coordinates.
		UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>
		{
			Utils.GetOffPosition(this.mSprRace.transform, base.transform) + new Vector3(0f, -40f, 0f),
			this.mPartnerInfo.raceName
		}, false);
	}

	public void OnClickRight()
	{
		List<PartnerInfo> partnerListByQuality = HandBookManager.Instance.GetPartnerListByQuality(this.raceid);
		int num = partnerListByQuality.IndexOf(this.mPartnerInfo);
		// Stepping reassigns mPartnerInfo and redraws the whole page; at the last index it does
		// nothing, and OnClickLeft likewise does nothing at index 0.
		if (num + 1 < partnerListByQuality.Count)
		{
			this.mPartnerInfo = partnerListByQuality[num + 1];
			this.RefreshPage();
		}
	}

	public void OnClickLeft()
	{
		List<PartnerInfo> partnerListByQuality = HandBookManager.Instance.GetPartnerListByQuality(this.raceid);
		int num = partnerListByQuality.IndexOf(this.mPartnerInfo);
		if (num - 1 >= 0)
		{
			this.mPartnerInfo = partnerListByQuality[num - 1];
			this.RefreshPage();
		}
	}

	private void OnInitView()
	{
		this.lisChallengeBtn.onClick = new UIEventListener.VoidDelegate(this.OnClickChallengeGrap);
		this.lisBuyBtn.onClick = new UIEventListener.VoidDelegate(this.OnClickBuy);
	}

	private void OnRefreshView()
	{
		// Buy shows only for partners sold by purchase whose handbook get type is none.
		Utils.SetActive(this.mTrBuy, this.mPartnerInfo.IsVaildPlace(DraviLix.PartnerGetPlace.buy) && this.mPartnerInfo.HandBookCanGet() == PetGetType.none);
		Utils.SetActive(this.mTrGet, this.mPartnerInfo.IsVaildPlace(DraviLix.PartnerGetPlace.get));
		Utils.SetActive(this.mTrGetOp, this.mPartnerInfo.IsVaildPlace(DraviLix.PartnerGetPlace.get));
		switch (this.mPartnerInfo.HandBookCanGet())
		{
		case PetGetType.costGet:
			this.mLabGetOp.text = LanguageManager.Instance.GetLanguage(3818, new object[0]);
			break;
		case PetGetType.activityGet:
			this.mLabGetOp.text = LanguageManager.Instance.GetLanguage(14000, new object[0]);
			break;
		case PetGetType.petpk:
			this.mLabGetOp.text = LanguageManager.Instance.GetLanguage(6100, new object[0]);
			break;
		default:
			this.mLabGetOp.text = string.Empty;
			break;
		}
		this.mLabGetDes.text = this.mPartnerInfo.HandBookGetDes();
		Utils.SetActive(this.mTrChallenge, this.mPartnerInfo.IsVaildPlace(DraviLix.PartnerGetPlace.challenge));
		Utils.SetActive(this.mTrChallengeBtn, this.mPartnerInfo.IsVaildPlace(DraviLix.PartnerGetPlace.challenge));
		// The grab-level hint shows only for non-challenge partners while the team level is below
		// canGrapLevel. Its text is written either way.
		Utils.SetActive(this.mLabCanGrapLevel, !this.mPartnerInfo.IsVaildPlace(DraviLix.PartnerGetPlace.challenge) && MyTeamInfo.Instance.level < this.mPartnerInfo.canGrapLevel);
		this.mLabCanGrapLevel.text = LanguageManager.Instance.GetLanguage(3888, new object[]
		{
			GameUtils.GetLevelUpShowLevel(this.mPartnerInfo.canGrapLevel)
		});
	}

	private void OnBagChange(DraviLix.ItemType _type, BagObjectInfo _info)
	{
		// Only partners with a combine recipe redraw their materials when the bag changes, which
		// keeps the slot counts current while the window is open.
		if (this.mPartnerInfo.combinId > 0)
		{
			this.OnRefreshCombin();
		}
	}

	private void OnClickChallengeItem(BagObjectInfo _info)
	{
		if (_info == null)
		{
			return;
		}
		ItemInfo info = (ItemInfo)_info;
		UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>
		{
			info,
			ItemTipsOpenType.onlyget
		}, false);
	}

	private void OnClickBuy(GameObject _go)
	{
		UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>
		{
			AuctionHousePage.mall,
			MallWndPage.buy,
			this.mPartnerInfo.mallPage,
			this.mPartnerInfo.mallPageSubType
		}, false);
	}

	public void OnClickGet()
	{
		// costGet opens the recharge page. activityGet opens the target window only while the
		// store function is not yet open. petpk and all other types do nothing.
		switch (this.mPartnerInfo.HandBookCanGet())
		{
		case PetGetType.costGet:
			UIManager.Instance.OpenWindowByParam<AuctionHouseWindow>(AuctionHousePage.recharge, false);
			break;
		case PetGetType.activityGet:
			if (!FuncManager.Instance.HasOpen(DraviLix.GuideFunType.auctionhouse_store))
			{
				UIManager.Instance.OpenWindow<GameTargetWindow>(false);
			}
			break;
		case PetGetType.petpk:
			break;
		}
	}

	private void OnInitCombin()
	{
		// Reuses any existing item0 to item4 children and creates the missing ones from the
		// FinalItemUI prefab, so the grid holds five slots.
		for (int i = 0; i < 5; i++)
		{
			Transform transform = this.mGrid.transform.Find("item" + i);
			if (transform == null)
			{
				GameObject uIPrefab = LoaderManager.Instance.GetUIPrefab("FinalItemUI", true);
				uIPrefab.name = "item" + i;
				Utils.SetTransParent(uIPrefab, this.mGrid.transform);
				transform = uIPrefab.transform;
			}
			FinalItemUI component = transform.GetComponent<FinalItemUI>();
			component.actionClickItem = new Action<BagObjectInfo>(this.OnClickCombinItem);
			this.mListItemUI.Add(component);
		}
	}

	private void OnRefreshCombin()
	{
		// needMaterial holds semicolon-separated pairs of config id and count joined by a comma.
		// For example, "1001,3;1002,1" gives 3 of item 1001 and 1 of item 1002. Pairs with fewer
		// than two fields are skipped, and a non-numeric field makes int.Parse throw.
		CombinItemData configData = LoaderManager.Instance.GetConfigData<CombinItemData>(this.mPartnerInfo.combinId);
		string needMaterial = configData.needMaterial;
		char[] pairSeparator = DraviLix.WinUtils.defineSemicolonSplitChar;
		string[] pairs = needMaterial.Split(pairSeparator, StringSplitOptions.RemoveEmptyEntries);
		List<ItemInfo> list = new List<ItemInfo>();
		list.Clear();
		for (int i = 0; i < pairs.Length; i++)
		{
			char[] fieldSeparator = DraviLix.WinUtils.defineCommaSplitChar;
			string[] fields = pairs[i].Split(fieldSeparator, StringSplitOptions.RemoveEmptyEntries);
			if (fields.Length >= 2)
			{
				ItemInfo itemInfo = ItemInfo.NewItemInfo(int.Parse(fields[0]), 0L);
				itemInfo.count = int.Parse(fields[1]);
				list.Add(itemInfo);
			}
		}
		// Pads the list with nulls so that each slot gets a value. A two-material recipe leaves
		// three slots empty with count 0, and materials beyond the fifth are not shown.
		for (int j = list.Count; j < this.mListItemUI.Count; j++)
		{
			list.Add(null);
		}
		for (int k = 0; k < this.mListItemUI.Count; k++)
		{
			this.mListItemUI[k].SetItem(list[k], (list[k] != null) ? list[k].count : 0, true, false, true, false, false, false);
		}
		this.mGrid.Reposition();
	}

	public void OnClickCombin()
	{
		// A full partner roster blocks combining before any materials are checked.
		if (MyTeamInfo.Instance.partnerCount >= MyTeamInfo.Instance.maxPartnerCount)
		{
			GameNotice.ShowNotice(304, null, null, null, new object[0]);
			return;
		}
		CombinItemData configData = LoaderManager.Instance.GetConfigData<CombinItemData>(this.mPartnerInfo.combinId);
		string needMaterial = configData.needMaterial;
		char[] pairSeparator = DraviLix.WinUtils.defineSemicolonSplitChar;
		string[] pairs = needMaterial.Split(pairSeparator, StringSplitOptions.RemoveEmptyEntries);
		List<ItemInfo> list = new List<ItemInfo>();
		list.Clear();
		for (int i = 0; i < pairs.Length; i++)
		{
			char[] fieldSeparator = DraviLix.WinUtils.defineCommaSplitChar;
			string[] fields = pairs[i].Split(fieldSeparator, StringSplitOptions.RemoveEmptyEntries);
			// Stops at the first material whose bag count is below its required count; the request
			// is sent only when every pair passes.
			if (fields.Length >= 2 && BagManager.Instance.GetItemCountByConfigID(int.Parse(fields[0]), DraviLix.Place.BAG) < int.Parse(fields[1]))
			{
				GameNotice.ShowNotice(157, null, null, null, new object[0]);
				return;
			}
		}
		PetCombinReq petCombinReq = new PetCombinReq();
		petCombinReq.combinID = this.mPartnerInfo.combinId;
		NetworkManager.Instance.SendMsgToServer<PetCombinReq>(petCombinReq);
	}

	private void OnClickCombinItem(BagObjectInfo _info)
	{
		if (_info == null)
		{
			return;
		}
		ItemInfo info = (ItemInfo)_info;
		UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>
		{
			info,
			ItemTipsOpenType.onlyget
		}, false);
	}

	private void OnInitExchange()
	{
	}

	private void OnRefreshExchange()
	{
		// Without exchange info, the soul and count labels keep their previous text.
		if (this.mPartnerExchangeInfo != null)
		{
			this.mLabSoul.text = this.mPartnerExchangeInfo.needSoul.ToString();
			this.mLabCount.text = this.mPartnerExchangeInfo.leftCountStr;
		}
	}

	public void OnClickExchange()
	{
		// Reads mPartnerExchangeInfo, which is set only when the window parameters had a fourth
		// entry.
		UIManager.Instance.OpenWindowByParamList<PartnerExchangeWindow>(new List<object>
		{
			this.mPartnerExchangeInfo.partnerInfo,
			this.mPartnerExchangeInfo
		}, false);
	}
}
