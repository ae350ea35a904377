/*
 * Lets the player's master partner pick a new career and ask the server to switch to it. On open,
 * OnRefreshShowCareer builds the selectable list and OnRefreshTarInfo fills the detail panel for
 * the chosen target career, rendering a preview model of it. The selected target lives in
 * mTarCareerData, which the list items read back through a delegate to draw their highlight.
 * Clicking an icon replaces the target and re-runs the detail refresh. A server-side career change
 * closes the window, and closing clears the target and releases the preview camera.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;

public class ChangeCareerWindow : MyWindow
{
	/// <summary>
	/// Currently selected target career; it is null until the first refresh and again after close,
	/// so each opening starts on the first list entry.
	/// </summary>
	private CareerData mTarCareerData = null;
	private List<ShowChangeCareerUI> mShowChangeCareerUIList = new List<ShowChangeCareerUI>();
	public BetterScrollView mShowCareerScroll;
	private CareerData mMyCareerData = null;
	/// <summary>
	/// Careers shown in the scroll list, with the player's own career at index 0 whenever it is
	/// included.
	/// </summary>
	private List<CareerData> mShowCareerList = new List<CareerData>();
	private List<ChangeCareerSkillUI> mListChangeCareerSkillUI = new List<ChangeCareerSkillUI>();
	//tar
	public UILabel mLabTarName;
	public UISprite mSprTarIcon;
	public UILabel mLabTarDes;
	public BetterScrollView mTarBsSkill;
	public UILabel mLabBtnName;
	public Transform mTrbtn;
	public UILabel mLabBtninfo;
	public UILabel mLabYoumin;
	public UILabel mLabLab;
	public Transform mTrEquipType;
	public UIGrid mGridEquipType;
	public GameObject mGoEquipTypeUI;
	//model
	private RenderCamera mMyRenderCamera = null;
	public Transform mTrMyPreview;
	public UITexture mTexMyPreview;

	protected override void OnInitWindow()
	{
		// Only hooks callbacks and listeners; the data itself is filled in OnOpenWindow.
		InitShowCareer();
		InitTarInfo();
		InitModel();
	}

	protected override List<object> OnGetWndParamList()
	{
		return null;
	}

	protected override void OnSetWndParamList(List<object> _params)
	{
	}

	protected override void OnOperateRelatedWindow()
	{
	}

	protected override void OnOpenWindow()
	{
		// The list must be refreshed first because it sets mTarCareerData, which OnRefreshTarInfo
		// dereferences.
		OnRefreshShowCareer();
		OnRefreshTarInfo();
	}
	//初始化职业列表
	private void InitShowCareer()
	{
		// The scroll view hands over its item objects once they are built; each item is given a
		// way to read the current target and a click handler, and is kept for later refreshes.
		mShowCareerScroll.OnScrollInitFinish = (_list) =>
		{
			foreach (BetterScrollObject _item in _list)
			{
				ShowChangeCareerUI _ui = _item as ShowChangeCareerUI;
				_ui.OnGetClickCareerData = () =>
				{
					return mTarCareerData;
				};
				_ui.actionOnClickCareerIcon = OnClickCareerIcon;
				mShowChangeCareerUIList.Add(_ui);
			}
		};
	}
	//刷新职业表
	private void OnRefreshShowCareer()
	{
		// The master partner's career is looked up again on each refresh, so a changed career is
		// picked up without reopening.
		PartnerInfo _partner = MyTeamInfo.Instance.masterPartner;
		mMyCareerData = LoaderManager.Instance.GetConfigData<CareerData>(_partner.careerID);

		if (mMyCareerData == null)
		{
			Debug.LogError("Can't find careerId = " + _partner.careerID);
			return ;
		}

		List<CareerData> _careerData = LoaderManager.Instance.GetAllConfigData<CareerData>();
		mShowCareerList.Clear();
		// Keeps careers with id below 100 that have the same qualityCount as the player's,
		// excluding the player's own career and id 1.
		mShowCareerList = _careerData.FindAll((CareerData _a) =>
			{
				return (_a.id < 100 && _a.id != mMyCareerData.id && _a.id != 1)
					&& _a.qualityCount == mMyCareerData.qualityCount;
			});
		mShowCareerList.Sort(SortCareerList);
		// The player's own career goes first, ahead of the sorted entries, unless it is id 1,
		// which is never listed.
		if (mMyCareerData.id != 1)
		{
			mShowCareerList.Insert(0, mMyCareerData);
		}
		// Keeps an earlier selection across refreshes; only an unset target falls back to the
		// first entry.
		if (mTarCareerData == null)
		{
			mTarCareerData = mShowCareerList[0];
		}
		mShowCareerScroll.ClearData();
		mShowCareerScroll.AddItemList(mShowCareerList);
		mShowCareerScroll.ResetPosition();
	}

	/// <summary>
	/// Orders careers by needBreakLevel ascending; equal levels compare as 0, and since List.Sort
	/// is unstable their relative order is not guaranteed.
	/// </summary>
	private int SortCareerList(CareerData _a, CareerData _b)
	{
		int _aBreakLevel = _a.needBreakLevel;
		int _bBreakLevel = _b.needBreakLevel;
		if (_aBreakLevel != _bBreakLevel)
		{
			return _aBreakLevel.CompareTo(_bBreakLevel);
		}
		else
		{
			return _bBreakLevel.CompareTo(_aBreakLevel);
		}
	}
	//点击职业图标切换目标职业的信息
	private void OnClickCareerIcon(CareerData _data)
	{
		// Each list item reads this field through OnGetClickCareerData when it redraws its
		// selection frame.
		mTarCareerData = _data;

		//刷新选择框
		for (int i = 0 ; i < mShowChangeCareerUIList.Count; i++)
		{
			mShowChangeCareerUIList[i].OnGetClickCareerData = ()=>
			{
				return mTarCareerData;
			};
			mShowChangeCareerUIList[i].OnRefreshUI();
		}

		OnRefreshTarInfo();
	}
	//初始化目标职业信息UI
	private void InitTarInfo()
	{
		// Hidden until OnRefreshTarInfo decides whether the target career needs it.
		Utils.SetActive(mLabYoumin.transform, false);
		mListChangeCareerSkillUI.Clear();
		// Skill items are collected here so OnUnRegister can reach every one of them.
		mTarBsSkill.OnScrollInitFinish = (_list) =>
		{
			foreach (BetterScrollObject _item in _list)
			{
				ChangeCareerSkillUI _ui = _item as ChangeCareerSkillUI;
				//点击图标切换底部信息
				_ui.actionOnClickSkillIcon = OnClickSkillIcon;
				mListChangeCareerSkillUI.Add(_ui);
			}
		};
	}
	//刷新目标职业信息UI
	private void OnRefreshTarInfo()
	{
		PartnerInfo _partner = MyTeamInfo.Instance.masterPartner;
		mMyCareerData = LoaderManager.Instance.GetConfigData<CareerData>(_partner.careerID);

		mLabBtnName.text = LanguageManager.Instance.GetLanguage(3482);
		mLabLab.text = LanguageManager.Instance.GetLanguage(1156, MyTeamInfo.Instance.GetTeamAttribute(DraviLix.TeamAttribute.freechangecareercount));
		// The free-change label is shown only while at least one free change remains.
		if (MyTeamInfo.Instance.GetTeamAttribute(DraviLix.TeamAttribute.freechangecareercount) > 0)
		{
			Utils.SetActive(mLabLab,true);
		}
		else
		{
			Utils.SetActive(mLabLab, false);
		}
		//召唤技能
		List<SkillInfo> _showSkillList = new List<SkillInfo>();
		// showSpecialSkill is a comma-separated id list; each id becomes a SkillInfo entry in the
		// skill scroll.
		List<int> _showSkillId = Utils.GetIntListByComma(mTarCareerData.showSpecialSkill);


		for (int i = 0; i < _showSkillId.Count; i++)
		{
			_showSkillList.Add(SkillInfo.NewSkillInfo(_showSkillId[i]));
		}

		// The button is greyed when the target is the same CareerData object as the current
		// career, or when its needBreakLevel exceeds the player's qualityCount; for example,
		// needBreakLevel 3 against qualityCount 2 greys it and shows text 96 with the value 3.
		if (mMyCareerData == mTarCareerData
               || mTarCareerData.needBreakLevel > mMyCareerData.qualityCount)
		{
            if (mMyCareerData != mTarCareerData)
            {
                mLabBtninfo.text = LanguageManager.Instance.GetLanguage(96, mTarCareerData.needBreakLevel);
            }
            else
            {
                mLabBtninfo.text = LanguageManager.Instance.GetLanguage(3482);
            }
			GameUtils.SetGreyBtn(mTrbtn, true, true);
		}
		else
		{
			mLabBtninfo.text = LanguageManager.Instance.GetLanguage(3482);
			GameUtils.SetGreyBtn(mTrbtn, false, true);
		}

		// Careers of type 0 show the extra label with text 462.
		if (mTarCareerData.type == 0)
		{
			Utils.SetActive(mLabYoumin.transform, true);
			mLabYoumin.text = LanguageManager.Instance.GetLanguage(462);

		}
		else
		{
			Utils.SetActive(mLabYoumin.transform, false);
		}
		mLabTarName.text = LanguageManager.Instance.GetLanguage(mTarCareerData.nameLid);
		mSprTarIcon.spriteName = mTarCareerData.bigIcon;
		mLabTarDes.text = LanguageManager.Instance.GetLanguage(mTarCareerData.careerDesLid);
		mTarBsSkill.ClearData();
		mTarBsSkill.AddItemList(_showSkillList);
		mTarBsSkill.ResetPosition();

		//装备图标
		List<int> _showEquipType = Utils.GetIntListByComma(mTarCareerData.mainEquip);

		for (int i = 0; i < _showEquipType.Count; i++)
		{
			// Icons are reused by child name "ui0", "ui1" and so on, and a new one is cloned from
			// mGoEquipTypeUI only when that name is missing.
			Transform _itemTrans = mGridEquipType.transform.Find("ui" + i);
			if (_itemTrans == null)
			{
				GameObject _itemGO = Instantiate(mGoEquipTypeUI) as GameObject;
				_itemGO.name = "ui" + i;
				Utils.SetTransParent(_itemGO, mGridEquipType.transform);
				_itemTrans = _itemGO.transform;
			}
			Utils.SetActive(_itemTrans, true);
			CareerEquipTypeUI _ui = _itemTrans.GetComponent<CareerEquipTypeUI>();
			_ui.Refresh(_showEquipType[i]);
		}

		// Hides leftover icons from a previous target up to index 9 and stops at the first missing
		// name; with 2 types after an earlier 4, ui2 and ui3 are hidden and the loop ends at ui4.
		for (int i = _showEquipType.Count; i < 10; i++)
		{
			Transform _itemTrans = mGridEquipType.transform.Find("ui" + i);

			if (_itemTrans == null)
			{
				break;
			}
			Utils.SetActive(_itemTrans, false);
		}

		mGridEquipType.Reposition();

		//设置UI模型
		RefreshUIModle();
	}
	//队伍属性改变
	private void OnTeamAttributeChange(DraviLix.TeamAttribute _attr, int _old, int _new)
	{
		switch (_attr)
		{
			// A confirmed career change shows notice 175 and closes the window.
			case DraviLix.TeamAttribute.career:
				{
					GameNotice.ShowNotice(175);
					UIManager.Instance.CloseWindow<ChangeCareerWindow>();
				}
				break;
		}
	}
	//关闭窗口，重置信息
	protected override void OnCloseWindow()
	{
		mTarCareerData = null;
		if (mMyRenderCamera != null)
		{
			// The texture reference is cleared before the camera is released.
			mTexMyPreview.mainTexture = null;
			RenderCameraManager.ReleaseRenderCamera(mMyRenderCamera);
			mMyRenderCamera = null;
		}
	}

	protected override void OnRegisterEvent()
	{
		MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
	}

	protected override void OnUnRegister()
	{
		MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
		// ReverEffect runs on every skill item gathered by the scroll callback.
		foreach (ChangeCareerSkillUI _ui in mListChangeCareerSkillUI)
		{
			_ui.ReverEffect();
		}
	}

	protected override void OnUpdate()
	{
	}
	//点击技能图标
	private void OnClickSkillIcon(SkillInfo _info)
	{
		//打开技能提示界面
		UIManager.Instance.OpenWindowByParamList<SkillTipsWindow>(new List<object>()
		{
			_info,
			MyTeamInfo.Instance.masterPartner,
			true,
			mTarCareerData
		});
	}

	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<ChangeCareerWindow>();
	}

	public void OnClickChangeNormolCareer()
	{
		// A free change applies while the free count is above 0 or the current career has type 0;
		// it only asks for confirmation (notice 266) and charges nothing.
		if (MyTeamInfo.Instance.GetTeamAttribute(DraviLix.TeamAttribute.freechangecareercount) > 0
               || mMyCareerData.type == 0)
		{
			GameNotice.ShowNotice(266, (_) =>
			{
				ChangeCareerReq _freeSendData = new ChangeCareerReq();
				_freeSendData.type = 1;
				_freeSendData.careerid = mTarCareerData.id;
				NetworkManager.Instance.SendMsgToServer(_freeSendData);
			}
				, null, null, LanguageManager.Instance.GetLanguage(mTarCareerData.nameLid));
			return;
		}
		// Paid path: the money check runs inside the confirm callback, so the player sees the
		// price in notice 174 before being told the funds are short.
		GameNotice.ShowNotice(174,(_) =>
		{
			if (!GameUtils.hasEnoughMoney((ShopCostType)mTarCareerData.costType, mTarCareerData.costNum, true))
			{
				GameUtils.ShowNoEnoughMoneyNotice((ShopCostType)mTarCareerData.costType);
				return;
			}
			ChangeCareerReq _sendData = new ChangeCareerReq();
			_sendData.type = 1;
			_sendData.careerid = mTarCareerData.id;
			NetworkManager.Instance.SendMsgToServer(_sendData);
		}
			, null, null, mTarCareerData.costNum, LanguageManager.Instance.GetShopCostTypeName((ShopCostType)mTarCareerData.costType), LanguageManager.Instance.GetLanguage(mTarCareerData.nameLid));
	}

	public void OnClickShowZhushi()
	{
		UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>()
		{
			Utils.GetOffPosition(transform, this.transform),
			LanguageManager.Instance.GetLanguage(695)
		});
	}

	//初始化UI模型拖拽
	private void InitModel()
	{
		// Dragging on the preview area rotates the rendered model.
		UIEventListener _listener = UIEventListener.Get(mTrMyPreview.gameObject);
		_listener.onDrag = OnDragModlePreview;
	}

	private void RefreshUIModle()
	{
		// Nothing is rendered until a target career exists.
		if (mTarCareerData == null)
		{
			return;
		}

		if (mMyRenderCamera == null)
		{
			mMyRenderCamera = RenderCameraManager.CreateRenderCamera();
		}

		// A fresh PartnerInfo built from the team's partnerID is dressed in the target career,
		// weapon and strengthen level, so the preview shows the target career rather than the
		// current one.
		PartnerInfo _partner = PartnerInfo.NewPartnerInfo(MyTeamInfo.Instance.partnerID);
		_partner.careerID = mTarCareerData.id;
		_partner.ReSetWeaponData(mTarCareerData.showWeaponId);
		_partner.ReSetWeaponStrengthenLevel(mTarCareerData.strengthenLevel);

		// Renders into a 1024 by 1024 texture on the preview layer, looping the attack animation;
		// the magic variant is used when showMagicAni is above 0.
		mTexMyPreview.mainTexture = mMyRenderCamera.CreateTexture(1024
                                                                                 , 1024
                                                                                 , LayerManager.previewLayer
                                                                                 , _partner
                                                                                 , RenderTextureType.partner
                                                                                 , _partner.GetAttackAniName((mTarCareerData.showMagicAni > 0))
                                                                                 , WrapMode.Loop);
	}
		
	private void OnDragModlePreview(GameObject _go, Vector2 _drag)
	{
		// A drag can arrive before the first render or after close, when no camera exists.
		if (mMyRenderCamera != null)
		{
			mMyRenderCamera.Rotate(_drag);
		}
	}

}
