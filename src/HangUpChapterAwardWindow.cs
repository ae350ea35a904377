/*
 * Shows the star reward boxes of one chapter, passed in as the window's first param, along with
 * the rewards of the box in focus, and sends the claim request. RefreshInfo focuses the first
 * unclaimed box, or the first box when all are claimed, and lays out one box view per award id.
 * RefreshItem and RefreshAwardBox then fill the reward grid and the claim button for copyStarId.
 * Clicking a box changes copyStarId, RefreshAwardBox sets num from the box's position, and
 * OnClickGetAward sends num. HangUpManager's copy-change event reruns RefreshInfo while the window
 * is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class HangUpChapterAwardWindow : MyWindow
{
	public UILabel mLabName;
	public UILabel mLabStar;

	public UIGrid mGridAward;
	public GameObject mGoAward;

	public UIGrid mGridItem;

	public Transform mTrBtn;
	public Transform mTrGetLab;

	public UISprite mSprStar;

	public GameObject mGoItemUI;

	private CopyInfo mCopyInfo;

	/// <summary>
	/// Star reward config id of the focused box, used as the CopyChapterStarData key.
	/// </summary>
	private int copyStarId;
	private List<CopyChapterAwardUI> mListCopyChapterAwardUI = new List<CopyChapterAwardUI>();

	/// <summary>
	/// After RefreshAwardBox runs, this is the 1-based position of the focused box: claim checks
	/// use num - 1, and the request sends num itself.
	/// </summary>
	private int num = 1;

	protected override void OnInitWindow()
	{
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
		// Throws if no param is given or the first param is not a CopyInfo.
		mCopyInfo = (CopyInfo)_params[0];
	}

	protected override void OnOperateRelatedWindow()
	{
	}

	protected override void OnOpenWindow()
	{
		RefreshInfo();
	}

	protected override void OnCloseWindow()
	{
	}

	protected override void OnRegisterEvent()
	{
		HangUpManager.Instance.actionChangeCopy += OnAwardChange;
	}

	protected override void OnUnRegister()
	{
		HangUpManager.Instance.actionChangeCopy -= OnAwardChange;

		// Every item and box view kept from the last refresh gets its own reset call when events
		// are unregistered.
		foreach (CopyAwardItemUI ui in mListItemUI)
		{
			ui.Rever();
		}
		foreach (CopyChapterAwardUI ui in mListCopyChapterAwardUI)
		{
			ui.Revert();
		}
	}

	protected override void OnUpdate()
	{
	}

	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<HangUpChapterAwardWindow>();
	}


	private void OnAwardChange()
	{
		RefreshInfo();
	}

	private void RefreshInfo()
	{
		if (mCopyInfo == null)
		{
			return;
		}

		// Easy chapters use the yellow star sprite, and every other type uses blue.
		mSprStar.spriteName = mCopyInfo.type == CopyType.easy ? HangUpManager.yellowStar : HangUpManager.blueStar;
		mLabName.text = mCopyInfo.name;
		mLabStar.text = mCopyInfo.NowStarCount + "/" + mCopyInfo.maxStar;

		// Each comma-separated id in the chapter's award string becomes one box.
		List<int> awardIdlist = Utils.GetIntListByComma(mCopyInfo.award);
		// This local num shadows the field and counts the claimed boxes before the first unclaimed
		// one, where the loop stops. For example, with boxes 0 and 1 claimed and box 2 not, the
		// field num becomes 2 and copyStarId becomes awardIdlist[2].
		int num = 0;
		for (int i = 0; i < awardIdlist.Count; ++i)
		{
			if (!mCopyInfo.HasGetAward(i))
			{
				this.num = i;
				copyStarId = awardIdlist[i];
				break;
			}
			num++;
		}
		// Reaching the count means every box is claimed, so focus falls back to the first box.
		if (num == awardIdlist.Count)
		{
			this.num = 0;
			copyStarId = awardIdlist[0];
		}

		mListCopyChapterAwardUI.Clear();
		for (int i = 0; i < awardIdlist.Count; ++i)
		{
			// Box views are reused by the child name "item"+i, and mGoAward is cloned only for
			// missing names, so views persist across refreshes.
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
			ui.RefreshItem(awardIdlist[i], mCopyInfo);
			mListCopyChapterAwardUI.Add(ui);
		}

		// Hides leftovers from a longer earlier list. It checks names only up to item9 and stops
		// at the first missing name.
		for (int i = awardIdlist.Count; i < 10; ++i)
		{
			Transform item = mGridAward.transform.Find("item" + i);
			if (item == null)
			{
				break;
			}
			Utils.SetActive(item, false);
		}

		mGridAward.Reposition();

		RefreshItem();
		RefreshAwardBox();
	}

	private void OnClickBox(int _copyStarId)
	{
		// Clicking the focused box does nothing; any other box moves focus and redraws the button
		// and the rewards.
		if (_copyStarId == copyStarId)
		{
			return;
		}
		copyStarId = _copyStarId;
		RefreshAwardBox();
		RefreshItem();
	}
	private void RefreshAwardBox()
	{
		for (int i = 0; i < mListCopyChapterAwardUI.Count; ++i)
		{
			CopyChapterAwardUI ui = mListCopyChapterAwardUI[i];
			// The focused box is scaled to 1.2 and sets num to its 1-based position. If no box
			// matches, num keeps its earlier value.
			if (ui.copyStarId == copyStarId)
			{
				num = 1 + i;
				ui.SetSelect(true);
				ui.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			}
			else
			{
				ui.SetSelect(false);
				ui.transform.localScale = Vector3.one;
			}
		}

		CopyChapterStarData csdata = LoaderManager.Instance.GetConfigData<CopyChapterStarData>(copyStarId);
		// Without a config row, the button and label keep their previous state.
		if (csdata != null)
		{
			// A claimed box shows the got label instead of the button.
			Utils.SetActive(mTrBtn, !mCopyInfo.HasGetAward(num - 1));
			Utils.SetActive(mTrGetLab, mCopyInfo.HasGetAward(num - 1));

			if (!mCopyInfo.HasGetAward(num - 1))
			{
				// The unclaimed button is greyed while the star count is below needStar; for
				// example, 7 stars against a needStar of 9 greys it.
				GameUtils.SetGreyBtn(mTrBtn, mCopyInfo.NowStarCount < csdata.needStar);
			}
		}
	}

	private List<CopyAwardItemUI> mListItemUI = new List<CopyAwardItemUI>();
	private void RefreshItem()
	{
		CopyChapterStarData csdata = LoaderManager.Instance.GetConfigData<CopyChapterStarData>(copyStarId);
		if (csdata == null)
		{
			return;
		}

		// Partner rewards become bag entries appended after the award's items, so the grid shows
		// items first and partners after.
		AwardInfo award = AwardInfo.NewAwardInfo(csdata.awardID);
		List<BagObjectInfo> itemlist = award.awardItemList;
		for (int i = 0; i < award.awardParterList.Count; ++i)
		{
			BagPartnerInfo bp = BagPartnerInfo.NewBagPartnerInfo(award.awardParterList[i].configID);
			itemlist.Add(bp);
		}

		mListItemUI.Clear();
		for (int i = 0; i < itemlist.Count; ++i)
		{
			// Uses the same reuse-by-name pattern as the box grid, cloning mGoItemUI only when a
			// name is missing.
			Transform item = mGridItem.transform.Find("item" + i);
			if (item == null)
			{
				GameObject o = Instantiate(mGoItemUI) as GameObject;
				o.name = "item" + i;
				Utils.SetTransParent(o, mGridItem.transform);
				item = o.transform;
			}
			Utils.SetActive(item, true);


			CopyAwardItemUI ui = item.GetComponent<CopyAwardItemUI>();
			ui.Refresh(mCopyInfo, itemlist[i]);
			mListItemUI.Add(ui);
		}

		for (int i = itemlist.Count; i < 10; ++i)
		{
			Transform item = mGridItem.transform.Find("item" + i);
			if (item == null)
			{
				break;
			}
			Utils.SetActive(item, false);
		}

		mGridItem.Reposition();
	}

	public void OnClickGetAward()
	{
		// A claim is sent only when the config row exists, the chapter is set and its star count
		// reaches needStar. The request carries num as the 1-based box position and the chapter's
		// configId. Nothing local changes here.
		CopyChapterStarData csdata = LoaderManager.Instance.GetConfigData<CopyChapterStarData>(copyStarId);
		if (csdata == null || mCopyInfo == null)
		{
			return;
		}
		if (mCopyInfo.NowStarCount < csdata.needStar)
		{
			return;
		}
		LevelStarAwardReq ask = new LevelStarAwardReq();
		ask.awardNum = num;
		ask.chapterId = mCopyInfo.configId;
		NetworkManager.Instance.SendMsgToServer(ask);
	}
}
