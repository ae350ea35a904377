/*
 * Runs a chapter window with easy and hard tabs. One scroll lists the chapters of the current
 * type, a second lists the stage entries of the selected chapter, and a header shows the chapter
 * name, the type's total stars and the reward boxes. OnSetWndParamList fixes the starting chapter
 * and its type. OnOpenWindow halts movement and pathing, then RefreshCopy fills the chapter list
 * and calls RefreshFight and RefreshInfo. mCopyType and mCopyInfo are shared state read by every
 * refresh and by each row's select callback. A chapter with no stage entries shows a rendered
 * preview model instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The numeric value is sent as the request type in OnClickFight. Each name must match a child of
/// pagetr, because OnInitWindow looks up every value.
/// </summary>
public enum CopyType
{
	easy = 1,		//简单
	hard = 2,		//困难
	CT_DAILY = 3,
}

public class HangUpChapterWindow : MyWindow
{
	public System.Action actionOnCloseWindow;

	public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
	private CommonPageCtrl<CopyType> mCommonPageCtrl;
	/// <summary>
	/// The default is easy until OnSetWndParamList overrides it with the chapter's own type.
	/// </summary>
	private CopyType mCopyType = CopyType.easy;
	private Dictionary<CopyType, Transform> mDicTranPage = new Dictionary<CopyType, Transform>();
	public Transform mTrGetFlag;
	public Transform mTrGetFlagHard;
	public Transform pagetr;

	public BetterScrollView mCopyScroll;

	public BetterScrollView mFightScroll;

	public UILabel mLabChapter;
	public UILabel mLabChapterName;
	public UIGrid mGridAward;
	public GameObject mGoAward;

	public List<UISprite> mListStarSpr = new List<UISprite>();
	public UILabel mLabAllStarCount;

	private CopyInfo mCopyInfo;
	public CopyType getCurCopyType
	{
		get { return mCopyType; }
	}
	public Transform mTrModel;
	/// <summary>
	/// Created lazily in RefreshModel and released in OnCloseWindow.
	/// </summary>
	private RenderCamera mRenderCamera;
	public UITexture mTexPreviews;
	private List<ChapterUI> mCopyUI = new List<ChapterUI>();
	private List<CopyFightUI> mCopyFightUI = new List<CopyFightUI>();
	private List<CopyChapterAwardUI> mListAwardUI = new List<CopyChapterAwardUI>();

	protected override void OnInitWindow()
	{
		foreach (CopyType type in Enum.GetValues(typeof(CopyType)))
		{
			// Transform.Find returns null for a missing name, and that null is stored as the page.
			Transform page = pagetr.Find(type.ToString());
			mDicTranPage.Add(type, page);
		}
		mCommonPageCtrl = new CommonPageCtrl<CopyType>(mListCommonPageBtn, OnClickChangePage);
		mCopyScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
		{
			mCopyUI.Clear();
			foreach (BetterScrollObject data in _list)
			{
				ChapterUI copyui = data as ChapterUI;
				// The lambda reads mCopyInfo at call time, so row highlights follow later
				// selections after RefreshSelect.
				copyui.actionSelect = delegate (CopyInfo a)
				{
					return a == mCopyInfo;
				};
				copyui.actionClickCopy = OnClickCopy;
				mCopyUI.Add(copyui);
			}
		};

		mFightScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list)
		{
			mCopyFightUI.Clear();
			foreach (BetterScrollObject data in _list)
			{
				CopyFightUI fightui = data as CopyFightUI;
				fightui.actionClickFight = OnClickFight;
				mCopyFightUI.Add(fightui);
			}
		};
	}

	protected override List<object> OnGetWndParamList()
	{
		return new List<object>()
		{
			mCopyInfo
		};
	}

	protected override void OnSetWndParamList(List<object> _params)
	{
		// Without params, the chapter id is the easy fight id divided by 1000 using integer
		// division; for example, 12005 gives chapter 12.
		if (_params.Count > 0)
		{
			mCopyInfo = (CopyInfo)_params[0];
		}
		else
		{
			mCopyInfo = HangUpManager.Instance.GetCopyInfo(HangUpManager.Instance.GetCopyFightId(CopyType.easy)/ 1000);
		}
		// The tab follows the chosen chapter's type, so this needs a non-null chapter.
		mCopyType = mCopyInfo.type;
	}

	protected override void OnOperateRelatedWindow()
	{
		UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.normal, mbIndependent });
	}

	protected override void OnOpenWindow()
	{
		SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);

		LevelInfo levelInfo = MainGame.Instance.GetCurLevelInfo();
		// The master stops moving only outside a combat level; pathfinding is cancelled and both
		// task flags are cleared every time.
		if (levelInfo != null && !levelInfo.isCombat)
		{
			MasterBehaviour.Instance.StopMove();
		}
		LevelManager.Instance.CancelFinder();
		TaskManager.Instance.SetCauseAnLei(false);
		TaskManager.Instance.SetCauseNextLevel(false);

		RefreshCopy();
		SetFlag();
	}

	protected override void OnCloseWindow()
	{
		if (mRenderCamera != null)
		{
			// The texture is cleared so RefreshModel, which returns early while a texture is set,
			// draws again next time. The camera is nulled so a new one is created.
			mTexPreviews.mainTexture = null;
			RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
			mRenderCamera = null;
		}
	}

	protected override void OnRegisterEvent()
	{
		HangUpManager.Instance.actionChangeCopy += OnChange;
		HangUpManager.Instance.actionHangUpInfoChange += OnHangUpChange;
		HangUpManager.Instance.actionEffectChange += OnEffectChange;
	}

	protected override void OnUnRegister()
	{
		HangUpManager.Instance.actionChangeCopy -= OnChange;
		HangUpManager.Instance.actionHangUpInfoChange -= OnHangUpChange;
		HangUpManager.Instance.actionEffectChange -= OnEffectChange;

		foreach (CopyChapterAwardUI ui in mListAwardUI)
		{
			ui.Revert();
		}
	}

	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<HangUpChapterWindow>();
	}

	private void OnClickChangePage(GameObject _go)
	{
		UIEventListener listen = _go.GetComponent<UIEventListener>();
		CopyType type = (CopyType)listen.parameter;
		// Switching tabs rebuilds the lists, which may reselect the chapter, and then updates row
		// highlights.
		if (mCopyType != type)
		{
			mCopyType = type;
			RefreshCopy();
			RefreshSelect();
		}
	}

	private void OnClickCopy(CopyInfo info)
	{
		// Clicking the selected chapter does nothing.
		if (info != mCopyInfo)
		{
			mCopyInfo = info;
			RefreshFight();
			RefreshInfo();
			RefreshSelect();
		}
	}

	/// <summary>
	/// The passed list is ignored; every stage and chapter row redraws itself.
	/// </summary>
	private void OnHangUpChange(List<HangUpInfo> _list)
	{
		//刷新扫荡

		foreach (CopyFightUI ui in mCopyFightUI)
		{
			ui.RefreshUI();
		}

		foreach (ChapterUI ui in mCopyUI)
		{
			ui.RefreshUI();
		}
	}

	private void OnEffectChange()
	{
		RefreshFight();
	}

	private void RefreshSelect()
	{
		foreach (ChapterUI ui in mCopyUI)
		{
			ui.RefreshSelect();
		}
	}

	private void OnChange()
	{
		// Passing false keeps the stage scroll position while the data refreshes.
		RefreshFight(false);
		RefreshInfo();

		foreach (ChapterUI ui in mCopyUI)
		{
			ui.RefreshUI();
		}
		SetFlag();
	}

	#region 挂机扫荡
	private void OnClickFight(CopyChapterInfo info)
	{
		// In a team with more than one combat member, notice 16200 blocks the request. The request
		// carries only the current type, not the chapter.
		if (MyTeamInfo.Instance.hasTeam &&
			MultiTeamManager.Instance.GetTeamCombatNum() > 1)
		{
			GameNotice.ShowNotice(16200);
			return;
		}
		LevelChallengeStarReq ask = new LevelChallengeStarReq();
		ask.type = (int)mCopyType;
		NetworkManager.Instance.SendMsgToServer(ask);
	}
	public CopyInfo getCurCopyInfo
	{
		get { return mCopyInfo; }
	}
	#endregion

	private void RefreshCopy()
	{
		mCommonPageCtrl.SetSelect(mCopyType);
		// Easy uses yellow star sprites; any other type uses blue.
		if (mCopyType == CopyType.easy)
		{
			foreach (UISprite ui in mListStarSpr)
			{
				ui.spriteName = HangUpManager.yellowStar;
			}
		}
		else
		{
			foreach (UISprite ui in mListStarSpr)
			{
				ui.spriteName = HangUpManager.blueStar;
			}
		}

		List<CopyInfo> listcopy = HangUpManager.Instance.GetAllCopyInfo();
		List<CopyInfo> copylist;
		// Every non-easy type filters to hard chapters.
		if (mCopyType == CopyType.easy)
		{
			copylist = listcopy.FindAll(delegate (CopyInfo a) { return a.type == CopyType.easy; });
		}
		else
		{
			copylist = listcopy.FindAll(delegate (CopyInfo a) { return a.type == CopyType.hard; });
		}
		mCopyScroll.ClearData();
		mCopyScroll.AddItemList<CopyInfo>(copylist);
		mCopyScroll.MoveTo(mCopyInfo);
		// A selected chapter that is missing from the list, for example after switching from easy
		// to hard, is replaced by the list's first chapter and the scroll resets. An empty list
		// keeps the old chapter.
		if (copylist.Contains(mCopyInfo))
		{
			mCopyScroll.MoveTo(mCopyInfo);
		}
		else
		{
			if (copylist.Count > 0)
			{
				mCopyInfo = copylist[0];
			}
			mCopyScroll.ResetPosition();
		}
		RefreshFight();
		RefreshInfo();
	}

	private void SetFlag()
	{
		Utils.SetActive(mTrGetFlag, HangUpManager.Instance.ShowCopyGetFlag(CopyType.easy));
		Utils.SetActive(mTrGetFlagHard, HangUpManager.Instance.ShowCopyGetFlag(CopyType.hard));
	}

	/// <summary>
	/// The default reset scrolls the stage list to its start; OnChange passes false to keep the
	/// position.
	/// </summary>
	private void RefreshFight(bool reset = true)
	{
		if (mCopyInfo == null)
		{
			return;
		}

		List<CopyChapterInfo> fightlist = HangUpManager.Instance.GetCopyChapterInfoList(mCopyInfo.configId, mCopyType);

		mFightScroll.ClearData();
		mFightScroll.AddItemList<CopyChapterInfo>(fightlist);
		if (reset)
		{
			mFightScroll.ResetPosition();
		}

		// The preview model appears only when the chapter has no stage entries.
		Utils.SetActive(mTrModel, fightlist.Count == 0);
		if (fightlist.Count == 0)
		{
			RefreshModel();
		}
	}

	private void RefreshInfo()
	{
		if (mCopyInfo == null)
		{
			return;
		}

		mLabChapter.text = mCopyInfo.chapterStr;
		mLabChapterName.text = mCopyInfo.name;

		// The total is for the whole type, not for this chapter.
		mLabAllStarCount.text = HangUpManager.Instance.GetAllStarCount(mCopyType).ToString();

		List<int> awardlist = Utils.GetIntListByComma(mCopyInfo.award);
		mListAwardUI.Clear();
		for (int i = 0; i < awardlist.Count; ++i)
		{
			// Box views are reused by the child name "item"+i, cloning mGoAward only when missing;
			// names after the list are hidden up to item9.
			Transform item = mGridAward.transform.Find("item" + i);
			if (item == null)
			{
				GameObject o = Instantiate(mGoAward) as GameObject;
				o.name = "item" + i;
				Utils.SetTransParent(o, mGridAward.transform);
				item = o.transform;
			}

			Utils.SetActive(item, true);

			CopyChapterAwardUI ui = item.GetComponent<CopyChapterAwardUI>();
			ui.num = i;
			ui.actionOnClickBox = OnClickBox;
			ui.RefreshItem(awardlist[i], mCopyInfo);
			mListAwardUI.Add(ui);
		}

		for (int i = awardlist.Count; i < 10; ++i)
		{
			Transform item = mGridAward.transform.Find("item" + i);
			if (item == null)
			{
				break;
			}
			Utils.SetActive(item, false);
		}

		mGridAward.Reposition();
	}

	/// <summary>
	/// The clicked id is ignored; the award window opens for the current chapter and picks its own
	/// focus box.
	/// </summary>
	private void OnClickBox(int copyStarId)
	{
		UIManager.Instance.OpenWindowByParamList<HangUpChapterAwardWindow>(new List<object>()
		{
			mCopyInfo
		}, false);
	}

	private void RefreshModel()
	{
		// A texture that is already set means the model is drawn, so it is not rebuilt.
		if (mTexPreviews.mainTexture != null)
		{
			return;
		}
		if (mRenderCamera == null)
		{
			mRenderCamera = RenderCameraManager.CreateRenderCamera();
		}
		NpcInfo model = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID);
		// Renders the NPC from showModelID into a 1024 by 1024 texture on the preview layer,
		// looping its animation.
		mTexPreviews.mainTexture = mRenderCamera.CreateTexture(1024, 1024, LayerManager.previewLayer, model, RenderTextureType.npc, string.Empty, WrapMode.Loop, Vector3.zero);

	}

}
