/*
 * Shows a two-page combat command popup, with a skill page and a partner page, for the fighter
 * whose WinCtrl arrives as the first open parameter. OnInitWindow binds the page transforms, the
 * tab buttons and the entry callbacks of both scroll lists. OnOpenWindow always returns to the
 * skill page, and OnRefreshCurPage fills whichever page is current. OnUpdate runs only the current
 * page's long-press timer, which keeps opening a tips window while a list entry stays pressed.
 * Picking a skill hands it to the caller's skill callback, picking a partner runs the summon
 * checks, and both then close the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CombatOperaWindow : MyWindow {
    private CommonPageCtrl<CombatOperaType> mCommonPageCtrl = null;

    /// <summary>
    /// Filled once in OnInitWindow with one page transform per enum value, then used to show only
    /// the current page.
    /// </summary>
    private Dictionary<CombatOperaType, Transform> mDicTranPage = new Dictionary<CombatOperaType,Transform>();
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
    public Transform mTrPartnerBtn;

    private CombatOperaType mCombatOperaType;
    private WinCtrl mWinCtrl;
    /// <summary>
    /// Summon callback assigned in OnRefreshPartner; unlike mSkillCallBack it is not taken from the
    /// open parameters.
    /// </summary>
    private Action<WinCtrl, CombatPartnerInfo> mCallBack;

    

    #region mDemo

    private bool isAutoState;
    private Action<WinCtrl, ItemSkillOpData> mSkillCallBack;
    public BetterScrollView mSkillBetterScrollView;
    private ItemSkillOpData mItemSkillOpData;
    /// <summary>
    /// Long-press state for the skill list: mSkillEnterPress counts seconds since the last press
    /// change, and mSkillLimitTime counts down between repeated tips. The partner fields below play
    /// the same roles for the partner list.
    /// </summary>
    private float mSkillTime;
    private float mSkillEnterPress;
    private bool mSkillpress = false;
    private float mSkillLimitTime = 1.2f;
        #endregion

    #region mDemo
    /// <summary>
    /// 目标列表
    /// </summary>
    public BetterScrollView mBetterScrollView;
    /// <summary>
    /// 背包里啥都没有
    /// </summary>
    public Transform mTrEmpty;
    private List<CombatPartnerInfo> list = new List<CombatPartnerInfo>();
    private CombatPartnerInfo mCombatPartnerInfo;
    private float mTime;
    private float mLimitTime = 1.2f;
    private float mEnterPress;
    private bool press = false;
    #endregion

    public enum CombatOperaType {
        skill,
        partner,
    }  

    protected override void OnInitWindow() {
        mbIndependent = true;
        mbLockDepth = true;

        // Each page is found by the enum member's name, so the children must be named page/skill
        // and page/partner; a missing child gives a null transform, which is still stored.
        foreach(CombatOperaType type in Enum.GetValues(typeof(CombatOperaType))) {
            Transform tr = transform.Find("page/" + type.ToString());
            mDicTranPage.Add(type, tr);
        }

        // OnClickChangePage is handed to the page controller together with the tab buttons, and it
        // reads the chosen page from each button's listener parameter.
        mCommonPageCtrl = new CommonPageCtrl<CombatOperaType>(mListCommonPageBtn, OnClickChangePage);

        OnInitPartner();

        OnInitSkill();
    }

    public CombatOperaType getCurCombatOperaType {
        get {
            return mCombatOperaType;
        }
    }

    protected override List<object> OnGetWndParamList() {
        return null;
    }

    /// <summary>
    /// Expects, in order, the fighter's WinCtrl, the skill-chosen callback and a bool. A shorter
    /// list throws ArgumentOutOfRangeException, and a wrong type throws InvalidCastException.
    /// </summary>
    protected override void OnSetWndParamList(List<object> _params) {
        mWinCtrl = (WinCtrl)_params[0];
        mSkillCallBack = (Action<WinCtrl, ItemSkillOpData>)_params[1];
        isAutoState = (bool)_params[2];
    }

    protected override void OnOperateRelatedWindow() { }

    protected override void OnOpenWindow() {
        // Each opening starts on the skill page, whatever page was shown when the window last
        // closed.
        mCombatOperaType = CombatOperaType.skill;

        // The partner tab is greyed for a non-master fighter, and OnClickChangePage refuses to
        // switch to it.
        if (mWinCtrl.winPlayer.isMaster == false) {
            GameUtils.SetGreyBtn(mTrPartnerBtn, true);

        } else {
            GameUtils.SetGreyBtn(mTrPartnerBtn, false);
        }

        OnRefreshCurPage();
    }

    private void OnRefreshCurPage() {

        // Syncs the tab highlight first, then shows only the current page's root, then reloads
        // that page's list.
        mCommonPageCtrl.SetSelect(mCombatOperaType);

        foreach (KeyValuePair<CombatOperaType, Transform> info in mDicTranPage) {
            Utils.SetActive(info.Value, info.Key == mCombatOperaType);
        }

		switch(mCombatOperaType) {
		case CombatOperaType.skill:
			OnRefshSkill();
			break;
		case CombatOperaType.partner:
			OnRefreshPartner();
			break;
		}
    }

    protected override void OnCloseWindow() { }

    protected override void OnRegisterEvent() {

    }

    protected override void OnUnRegister() {

    }

    /// <summary>
    /// Only the visible page's press timer advances, so switching pages freezes the other page's
    /// timer where it stood.
    /// </summary>
    protected override void OnUpdate() {
		switch (mCombatOperaType)
		{
		case CombatOperaType.skill:
			OnSkillUpdate ();
			break;
		case CombatOperaType.partner:
			OnUpdatePartner ();
			break;
		}

      
    }

    #region mDemo

    private void OnInitSkill() {
        // Wires every entry once the scroll view has built its entries. OnGetWinCtrl reads
        // mWinCtrl at call time, so entries see the WinCtrl of the latest opening, not the one
        // present at init.
        mSkillBetterScrollView.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> _list) {
            foreach (BetterScrollObject item in _list) {
                CombatSkillUI skillitem = (item as CombatSkillUI);
                skillitem.actionUseSkill = OnClickChooseSkill;
                skillitem.actionPressSkillInfo = OnPressShowTips;
                skillitem.OnGetWinCtrl = delegate()
                {
                    return mWinCtrl;
                };
            }
        };
    }

    private void OnRefshSkill() {
        List<SkillInfo> skilllist = mWinCtrl.info.GetCombatSkill();
        List<ItemSkillOpData> alldata = new List<ItemSkillOpData>();
        // Every combat skill is wrapped with a null item, so each entry's RefreshUI takes its
        // skill branch.
        for (int i = 0; i < skilllist.Count; i++) {
            ItemSkillOpData data = new ItemSkillOpData(null, skilllist[i]);
            alldata.Add(data);
        }

        // Clearing before adding replaces the previous list instead of appending to it.
        mSkillBetterScrollView.ClearData();
        mSkillBetterScrollView.AddItemList<ItemSkillOpData>(alldata);
        mSkillBetterScrollView.ResetPosition();
    }

    private void OnSkillUpdate() {
        mSkillEnterPress += Time.deltaTime;

        // Tips start only after the press has been held for more than 1.5 s, then repeat each time
        // the 1.2 s countdown runs out. With a fresh countdown, the first tip opens at about 2.7 s
        // and the next at about 3.9 s. A new press does not reset mSkillLimitTime, so a countdown
        // left part-way continues from where it stopped.
        if (mSkillpress == true && mSkillEnterPress > 1.5f) {
            mSkillTime += Time.deltaTime;

            mSkillLimitTime -= Time.deltaTime;
            
            if (mSkillLimitTime < 0) {
                mSkillLimitTime = 1.2f;

                ShowSkillTips();
            }
        }
    }

    public void OnClickClose() {
        OnClose();
    }

    private void OnClickChooseSkill(ItemSkillOpData _data) {
        // The chosen skill goes to SkillManager before the caller's callback runs, and the window
        // closes only after both.
        SkillManager.Instance.GetNowCombatOpSkill(_data.skillinfo);

        if (mSkillCallBack != null) {
            mSkillCallBack(mWinCtrl, _data);
        }

        OnClose();
    }

    /// <summary>
    /// Called on both press and release. Resetting mSkillEnterPress restarts the 1.5 s hold delay,
    /// and a release stops OnSkillUpdate from opening tips.
    /// </summary>
    private void OnPressShowTips(bool _isPress, ItemSkillOpData _info) {
        mItemSkillOpData = _info;

        mSkillpress = _isPress;
        mSkillTime = 0f;
        mSkillEnterPress = 0;
    }

    public void ShowSkillTips() {
        // An entry can carry a skill, an item or both, and each non-null part opens its own tips
        // window.
        if (mItemSkillOpData.skillinfo != null) {

            UIManager.Instance.OpenWindowByParamList<SkillTipsWindow>(new List<object>(){mItemSkillOpData.skillinfo, MyTeamInfo.Instance.masterPartner, false, null }, false);
        }

        if (mItemSkillOpData.iteminfo != null) {

            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { mItemSkillOpData.iteminfo, ItemTipsOpenType.notbag, false }, false);

        }
    }
    #endregion

    #region mDemo

    private void OnInitPartner() {
        mBetterScrollView.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list) {
            foreach (BetterScrollObject item in _list) {
                CombatPartnerUI partnerItem = (item as CombatPartnerUI);
                partnerItem.actionSummonPartner = OnClickSummonPartner;
                partnerItem.actionPressCombatPartner = OnPressSummonPartner;
            }
        };
    }

    private void OnRefreshPartner() {
        // The callback is rebuilt every time the partner page opens. It refuses partners already
        // summoned, then those with curhp at or below zero, showing the matching notice for each.
        mCallBack = delegate(WinCtrl _wc, CombatPartnerInfo _combatpartner) {
            // The summoned check runs before the hp check, so a summoned partner with no hp shows
            // the summoned notice.
            if (_combatpartner.hassummon == true) {
                GameNotice.ShowNotice(494);
                return;
            }
            // Matches CombatPartnerUI, which greys icons at curhp <= 0.
            if (_combatpartner.curhp <= 0) {
                GameNotice.ShowNotice(495);
                return;
            }
            // The summon targets _wc.winPlayer, which is the window's mWinCtrl as passed by
            // OnClickSummonPartner.
            CombatStage.Instance.SummonPatrner(_wc.winPlayer, _combatpartner.partner);
        };

        OnRefreshPetList();
    }

    private void OnRefreshPetList() {
        // The list is fetched again from CombatStage on every partner-page refresh; an empty list
        // shows mTrEmpty instead.
        list = CombatStage.Instance.GetCombatPartnerInfoList();
        if (list.Count > 0) {
            Utils.SetActive(mTrEmpty, false);
        } else {
            Utils.SetActive(mTrEmpty, true);
        }

        mBetterScrollView.ClearData();
        mBetterScrollView.AddItemList<CombatPartnerInfo>(list);
        mBetterScrollView.ResetPosition();
    }

    private void OnUpdatePartner() {
        mEnterPress += Time.deltaTime;

        // Uses the same hold timing as OnSkillUpdate: tips start after 1.5 s held, then repeat
        // every 1.2 s of countdown.
        if (press == true && mEnterPress > 1.5f) {
            mTime += Time.deltaTime;

            mLimitTime -= Time.deltaTime;

            if (mLimitTime < 0) {
                mLimitTime = 1.2f;

                ShowPartnerTips();
            }
        }
    }

    /// <summary>
    /// 宠物头像的委托
    /// </summary>
    private void OnClickSummonPartner(CombatPartnerInfo _info) {
        // The window closes even when the callback refuses the partner and shows a notice.
        if (mCallBack != null) {
            mCallBack(mWinCtrl, _info);
        }

        OnClose();
    }

    private void OnPressSummonPartner(bool _isPress, CombatPartnerInfo _winPlayer) {
        mCombatPartnerInfo = _winPlayer;

        press = _isPress;
        mTime = 0f;
        mEnterPress = 0;
    }

    private void ShowPartnerTips() {
        // Opens tips for the partner of the most recently pressed entry; nothing opens while none
        // has been recorded.
        if (mCombatPartnerInfo != null) {

            UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { mCombatPartnerInfo.partner }, false);
        }
    }

   


    #endregion


    private void OnClose() {
        // Closes by window type, so the result does not depend on which page is shown.
        UIManager.Instance.CloseWindow<CombatOperaWindow>();
    }

    private void OnClickChangePage(GameObject _go) {
        UIEventListener listener = _go.GetComponent<UIEventListener>();
        // The listener parameter must hold a boxed int that matches an enum value; unboxing any
        // other type throws InvalidCastException.
        CombatOperaType type = (CombatOperaType)((int)listener.parameter);
        // Matches the grey tab set in OnOpenWindow: a non-master fighter stays on the current
        // page.
        if (type == CombatOperaType.partner && mWinCtrl.winPlayer.isMaster == false) {
            return;
        }
        // Clicking the current tab does nothing, so the list is not reloaded or scrolled back.
        if (mCombatOperaType != type) {
            mCombatOperaType = type;
            OnRefreshCurPage();
        }
    }
}
