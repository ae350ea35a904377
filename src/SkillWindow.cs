/*
 * Shows the skills of one partner, one skill group at a time, and lets the player learn a skill or
 * swap one in. The window parameters give the partner, the page mode (learn or change), the skill
 * being replaced and an optional group index. On open the first group with skills is picked, and
 * `Refresh` builds a sorted list into the scroll view and selects its top entry. `RefreshInfo`
 * then fills the detail panel from that selection. Learn and change send a `SkillUseReq`, and the
 * window closes itself when the partner raises `actionSkillChange`.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DraviLix;

public class SkillWindow : MyWindow
{
	public SkillPage mSkillPage;
	public Transform mTrData;
	public Transform mTrInfo;
	public UILabel mLabName;
	public UILabel mLabType;
	public UILabel mLabDes;
    public UILabel mLabPassiveCount;
	public BetterScrollView mScroll;
	public Transform mTrMaster;
	public UILabel mLabCareer;
	public Transform mTrLearnBtn;
	public Transform mTrChangeBtn;
    public Transform pageBtn;
    /// <summary>
    /// Index of the group on show, from 0 to maxGroup - 1. It comes from the fourth window
    /// parameter, from a page-button click or from the fallback search in `OnOpenWindow`.
    /// </summary>
    private int mNowSkillGroup;

    /// <summary>
    /// Count of group page buttons; `OnInitWindow` expects children named "btn0" up to
    /// "btn{maxGroup-1}" under `pageBtn`.
    /// </summary>
    public static int maxGroup = 2;

	private PartnerInfo mPartnerInfo;
	/// <summary>
	/// Skill being replaced in change mode, taken from the third parameter; its `id` is sent as
	/// `idskilldown`.
	/// </summary>
	private SkillInfo nowSkillInfo;
	/// <summary>
	/// Skill selected in the list and shown in the detail panel; null when the shown group has no
	/// skills.
	/// </summary>
	private SkillInfo mSkillInfo;
    /// <summary>
    /// Keyed by group index: the page button's background sprite here and its "select" marker in
    /// the next dictionary.
    /// </summary>
    private Dictionary<int, UISprite> mDicMasterBtnPageSprite = new Dictionary<int, UISprite>();
    private Dictionary<int, UISprite> mDicMasterBtnPageSelect = new Dictionary<int, UISprite>();
    private List<SkillShowUI> mListSkillUI = new List<SkillShowUI>();

	protected override void OnInitWindow()
	{
        mbIndependent = true;
		// Runs when the scroll view has built its items; each item is handed the click handler and
		// getters that read this window's live fields.
		mScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list) {
			// Cleared first so that each call replaces the item list instead of adding to it.
			mListSkillUI.Clear();
			foreach(BetterScrollObject obj in _list) {
				SkillShowUI ui = (SkillShowUI)obj;
				ui.actionClickSkill = new Action<SkillInfo>(OnClickSkill);
				// Compares by reference with `mSkillInfo`, so an item shows as selected only after
				// `RefreshSkillUI` redraws it.
				ui.isSelect = (_info) => {
					return _info == mSkillInfo;
				};
				ui.nowPartnerInfo = () => {
					return mPartnerInfo;
				};
				mListSkillUI.Add(ui);
			}
		};

        // Text 70 holds the button captions; a null or short array leaves those button labels
        // unchanged.
        string[] str = LanguageManager.Instance.GetLanguageBuf(70);
		for(int i = 0; i < maxGroup; i ++) {
            Transform tr = pageBtn.Find("btn" + i.ToString());
			UIEventListener listener = UIEventListener.Get(tr.gameObject);
			listener.parameter = i;
			listener.onClick = new UIEventListener.VoidDelegate(OnClickMasterGroup);
            if (str != null && i < str.Length)
            {
                UILabel des = tr.Find("name").GetComponent<UILabel>();
                des.text = str[i];
            }
            // `Dictionary.Add` throws on a repeated key, so this setup must run only once per
            // window instance.
            mDicMasterBtnPageSprite.Add(i, tr.GetComponent<UISprite>());
            mDicMasterBtnPageSelect.Add(i, tr.Find("select").GetComponent<UISprite>());
		}
	}

	private void OnClickMasterGroup(GameObject _go) {
		UIEventListener listener = _go.GetComponent<UIEventListener>();
		// The boxed group index stored on the listener in `OnInitWindow`.
		int page = (int)listener.parameter;
		if(mNowSkillGroup == page) {
			return;
		}

		List<SkillInfo> tempList;
		if(mSkillPage == SkillPage.change) {
			tempList = SkillManager.Instance.GetPartnerSkillList(page, mPartnerInfo);
		} else {
			tempList = SkillManager.Instance.GetPartnerSkillList(page, mPartnerInfo, false);
		}


		
		// An empty group is refused with notice 289 and the current group stays as it was.
		if(tempList.Count > 0) {
			mNowSkillGroup = page;
			// `Refresh` resets the selection to the first sorted skill of the new group, and
			// `RefreshInfo` then shows it.
			Refresh();
			RefreshInfo();
		} else {
			GameNotice.ShowNotice(289);
		}
	}

	protected override List<object> OnGetWndParamList()
	{
		return new List<object>() {
			mPartnerInfo,
			mSkillPage,
            nowSkillInfo
		};
	}

	/// <summary>
	/// Read in the order `OnGetWndParamList` writes them. That list has only three entries, so a
	/// window restored from it starts at group 0.
	/// </summary>
	protected override void OnSetWndParamList(List<object> _params)
	{
		SetPartnerInfo((PartnerInfo)_params[0]);
		mSkillPage = (SkillPage)_params[1];
		nowSkillInfo = (SkillInfo)_params[2];
        if (_params.Count > 3)
        {
            mNowSkillGroup = (int)_params[3];
        }
        else
        {
            mNowSkillGroup = 0;
        }
	}

	/// <summary>
	/// Moves the `actionSkillChange` subscription to the new partner so only the current one can
	/// close the window; passing null just unsubscribes.
	/// </summary>
	private void SetPartnerInfo(PartnerInfo _partnerinfo) {
		if(mPartnerInfo != null) {
			mPartnerInfo.actionSkillChange -= OnSkillChange;
		}
		mPartnerInfo = _partnerinfo;
		if(mPartnerInfo != null) {
			mPartnerInfo.actionSkillChange += OnSkillChange;
		}
	}

	protected override void OnOperateRelatedWindow()
	{
	}

	protected override void OnOpenWindow()
	{
        List<SkillInfo> tempList;
        if (mSkillPage == SkillPage.change)
        {
            tempList = SkillManager.Instance.GetPartnerSkillList(mNowSkillGroup, mPartnerInfo);
        }
        else
        {
            tempList = SkillManager.Instance.GetPartnerSkillList(mNowSkillGroup, mPartnerInfo, false);
        }
        // If the requested group is empty, groups are tried from 0 upward and the first non-empty
        // one is kept. Example: group 0 requested and empty, group 1 has skills, so group 1 is
        // shown. If every group is empty, the index ends at maxGroup - 1.
        if (tempList.Count == 0)
        {
            for (int i = 0; i < maxGroup; i++)
            {
                mNowSkillGroup = i;
                if (mSkillPage == SkillPage.change)
                {
                    tempList = SkillManager.Instance.GetPartnerSkillList(mNowSkillGroup, mPartnerInfo);
                }
                else
                {
                    tempList = SkillManager.Instance.GetPartnerSkillList(mNowSkillGroup, mPartnerInfo, false);
                }
                if (tempList.Count > 0)
                {
                    break;
                }
            }
        }

        // `Refresh` sets `mSkillInfo` before the items and the panel are redrawn from it.
        Refresh();

        RefreshSkillUI();
        RefreshInfo();
	}

	protected override void OnCloseWindow()
	{
		foreach(SkillShowUI ui in mListSkillUI) {
			ui.ReverEffect();
		}
	}

	protected override void OnRegisterEvent()
	{
	}

	protected override void OnUnRegister()
	{
		SetPartnerInfo(null);
	}
	
	protected override void OnUpdate()
	{
	}

	public void OnClickCloseWindow()
	{
		UIManager.Instance.CloseWindow<SkillWindow>();
	}

	/// <summary>
	/// A null click or a click on the skill already selected changes nothing.
	/// </summary>
	private void OnClickSkill(SkillInfo _info) {
		if(_info == null) {
			return;
		}
		if(_info == mSkillInfo) {
			return;
		}
		mSkillInfo = _info;
		RefreshInfo();
		RefreshSkillUI();
	}

	private void RefreshInfo() {
		// The panel is hidden while nothing is selected; everything below needs both a selection
		// and `mPartnerInfo`.
		Utils.SetActive(mTrInfo, mSkillInfo != null);
		if(mSkillInfo == null) {
			return;
		}
		mLabName.text = mSkillInfo.name;
		if(mSkillInfo.type == SkillType.passive) {
			mLabType.text = mSkillInfo.showTypeName;
		} else {
			mLabType.text = mSkillInfo.groupName;
		}
		mLabDes.text = mSkillInfo.GetDetailDes();
        Utils.SetActive(mLabPassiveCount, mSkillInfo.type == SkillType.passive);
        int passiveCnt = mPartnerInfo.GetPassiveSkillCount();
        // The passive cap differs for the master partner and for other partners. Example: 2
        // carried out of a cap of 3 feeds text 745 with (2, 3).
        int maxPassiveCnt = mPartnerInfo.isMasterPartner ? GameParamData.Instance.masterCarryPassiveSkillCount : GameParamData.Instance.partnerCarryPassiveSkillCount;
        mLabPassiveCount.text = LanguageManager.Instance.GetLanguage(745, passiveCnt, maxPassiveCnt);

		// Only the button for the current page mode is visible, and it is greyed when
		// `CanLearnSkillLevel` is false.
		Utils.SetActive(mTrChangeBtn, mSkillPage == SkillPage.change);
		Utils.SetActive(mTrLearnBtn, mSkillPage == SkillPage.learn);
		if(mSkillPage == SkillPage.change)
			GameUtils.SetGreyBtn(mTrChangeBtn, !SkillManager.Instance.CanLearnSkillLevel(mSkillInfo, mPartnerInfo));
		else
			GameUtils.SetGreyBtn(mTrLearnBtn, !SkillManager.Instance.CanLearnSkillLevel(mSkillInfo, mPartnerInfo));
		Utils.SetActive(mTrMaster, mPartnerInfo.isMasterPartner);
		if(mPartnerInfo.isMasterPartner) {
			List<int> vList = new List<int>();
			if(mSkillPage == SkillPage.change) {
				vList = mSkillInfo.GetLearnCareerList();
			} else {
				vList = mSkillInfo.GetMinCareerCanLearnList();
			}
			CareerData masterCareer = LoaderManager.Instance.GetConfigData<CareerData>(MyTeamInfo.Instance.masterPartner.careerID);
			string str = string.Empty;
			int count = 0;
			// Careers are listed in order up to the first id of 100 or more; that entry and all
			// later ones are left out.
			for(int i = 0; i < vList.Count; i ++) {
				if(vList[i] >= 100) {
					break;
				}
				if(i > 0) {
					str += " ";
				}
				CareerData cardata = LoaderManager.Instance.GetConfigData<CareerData>(vList[i]);
				// A career gets the first colour tag when it has the master's career type and its
				// id is not above the master's career id; otherwise it gets the second.
				if(cardata.type == masterCareer.type && cardata.id <= MyTeamInfo.Instance.masterPartner.careerID) {
					str += "[5a4d10]" + LanguageManager.Instance.GetLanguage(cardata.nameLid) + "[-]";
				} else {
					str += "[de3d1f]" + LanguageManager.Instance.GetLanguage(cardata.nameLid) + "[-]";
				}
				count ++;
			}
			// When every career counted in `totalCareerCnt` is listed, text 48 replaces the list
			// of names.
			if(GameParamData.Instance.totalCareerCnt == count) {
				mLabCareer.text = "[5a4d10]" + LanguageManager.Instance.GetLanguage(48) + "[-]";
			} else {
				mLabCareer.text = str;
			}
		}
	}

	/// <summary>
	/// Rebuilds the scroll list for the current group and selects its top skill. It also sets each
	/// page button's colour and selection marker.
	/// </summary>
	private void Refresh() {
        List<SkillInfo> tempList;
        if (mSkillPage == SkillPage.change)
        {
            tempList = SkillManager.Instance.GetPartnerSkillList(mNowSkillGroup, mPartnerInfo);
        }
        else
        {
            tempList = SkillManager.Instance.GetPartnerSkillList(mNowSkillGroup, mPartnerInfo, false);
        }
		tempList.Sort(skillSort);
		if(tempList.Count > 0) {
			mSkillInfo = tempList[0];
		} else {
			mSkillInfo = null;
		}
		mScroll.ClearData();
		mScroll.AddItemList<SkillInfo>(tempList);
		mScroll.ResetPosition();
        // Assumes the keys run from 0 to Count - 1, as added in `OnInitWindow`. A group is drawn
        // black when its learn-mode list (flag false) is empty, in either page mode.
        for (int i = 0; i < mDicMasterBtnPageSprite.Count; i++)
        {
            List<SkillInfo> tempListCanLearn = SkillManager.Instance.GetPartnerSkillList(i, mPartnerInfo, false);
            mDicMasterBtnPageSprite[i].color = tempListCanLearn.Count == 0 ? Color.black : Color.white;
        }
        foreach (KeyValuePair<int, UISprite> kv in mDicMasterBtnPageSelect)
        {
            // When the current list is empty, the markers keep whatever state they had before.
            if (tempList.Count > 0)
            {
                Utils.SetActive(kv.Value, kv.Key == mNowSkillGroup);
            }
        }
	}

	/// <summary>
	/// Sort order: learnable skills first, then ascending `GetLearnSkillLevel`, then ascending
	/// `configID`. Example: learnable A at level 5 comes before unlearnable B at level 1.
	/// </summary>
	private int skillSort(SkillInfo _a, SkillInfo _b) {
		int aCanLearn = SkillManager.Instance.CanLearnSkillLevel(_a, mPartnerInfo) ? 0 : 1;
		int bCanLearn = SkillManager.Instance.CanLearnSkillLevel(_b, mPartnerInfo) ? 0 : 1;
		if(aCanLearn != bCanLearn) {
			return aCanLearn.CompareTo(bCanLearn);
		}

		int aLearn = SkillManager.Instance.GetLearnSkillLevel(_a, mPartnerInfo);
		int bLearn = SkillManager.Instance.GetLearnSkillLevel(_b, mPartnerInfo);
		if(aLearn != bLearn) {
			return aLearn.CompareTo(bLearn);
		}
		return _a.configID.CompareTo(_b.configID);
	}

	private void RefreshSkillUI() {
		foreach(SkillShowUI ui in mListSkillUI) {
			ui.RefreshUI();
		}
	}

	public void OnClickInfo()
	{
		// Text 423 is used for the master partner and 427 for others; if the text is null, no tip
		// opens.
		string des = LanguageManager.Instance.GetLanguage(mPartnerInfo.isMasterPartner ? 423 : 427);
		if(des == null) {
			return;
		}
		UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() {
			Vector3.zero,
			des
		});
	}

	

	/// <summary>
	/// Learning is blocked at the passive cap with notice 343. The request carries no skill to
	/// remove (0), and the window only closes once the partner reports the change.
	/// </summary>
	public void OnClickLearn() {
        if (mSkillInfo==null)
		{
			return;
		}
        if (mSkillInfo.type == SkillType.passive && mPartnerInfo.hasMaxPassiveSkill())
        {
			GameNotice.ShowNotice(343, mPartnerInfo.maxPassiveCount.ToString());
			return;
		}

		SkillUseReq req = new SkillUseReq();
		req.idpet = mPartnerInfo.id;
		req.idskilldown = 0;
		req.idskillup = mSkillInfo.configID;
		NetworkManager.Instance.SendMsgToServer<SkillUseReq>(req);
	}

	public void OnClickChange() {
        if (mSkillInfo == null)
		{
			return;
		}
        // The passive cap blocks the swap only when the replaced skill is missing or not passive,
        // so a passive-for-passive swap is allowed at the cap.
        if (mSkillInfo.type == SkillType.passive && mPartnerInfo.hasMaxPassiveSkill() && (nowSkillInfo == null || nowSkillInfo.type != SkillType.passive))
        {
			GameNotice.ShowNotice(343, mPartnerInfo.maxPassiveCount.ToString());
			return;
		}

		SkillUseReq req = new SkillUseReq();
		req.idpet = mPartnerInfo.id;
		// The removed skill is sent by its `id`, while the added skill is sent by its `configID`.
		req.idskilldown = nowSkillInfo != null?nowSkillInfo.id : 0;
		req.idskillup = mSkillInfo.configID;
		NetworkManager.Instance.SendMsgToServer<SkillUseReq>(req);
	}

	/// <summary>
	/// Any skill change on the watched partner closes the window; both arguments are ignored.
	/// </summary>
	private void OnSkillChange(SkillInfo _old, SkillInfo _now) {
		OnClickCloseWindow();
	}
}
