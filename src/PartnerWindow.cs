/*
 * Drives a tabbed window for viewing and managing one selected partner out of the team's partner
 * list. A scrolling list of head tiles is rebuilt from team data, and picking a tile makes that
 * partner current, moves this window's subscriptions onto that partner's change events and
 * refreshes whichever tab is active. Tab pages are prefabs loaded lazily on first visit and cached
 * in a tab-to-transform dictionary, so most refresh paths do nothing until their page exists. An
 * add-experience panel is also created on demand and moved to a fixed anchor for each operation
 * type. Global events are attached on register and removed on unregister, where
 * SetPartnerInfo(null) also drops the per-partner handlers.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DraviLix;

public class PartnerWindow : MyWindow
{

    /// <summary>
    /// Tab identifiers. OnFunOpen uses the value names as child names under btntr, and
    /// OnClickChangePage casts a tab button's listener parameter to this type.
    /// </summary>
    public enum PartnerPage
    {
        data = 0,//数据
        petwash,
        skilldata,//技能数据
        careerup,//升阶
        soul,//器魂

    }

    //-----UI
    CommonPageCtrl<PartnerPage> mCommonPageCtrl;
    public Transform mTrUnlockinfobtn;
    public PartnerInfo mPartnerInfo;
    /// <summary>
    /// Active tab. It is saved and restored through the window parameter list and applied on the
    /// next OnRefreshCurPage.
    /// </summary>
    PartnerPage mPartnerPage;
    public Transform mTrNoPartnerLabel;
    public Transform mTrData;
    public Transform mTrPetWash;
    public Transform mTrQuality;
    public Transform mTrSkillData;
    public Transform mTrSoul;
    public Transform mTrInfo;
    public UILabel mLabName;
    public UISprite mSprRank;
    public UIButton renamebtn;
    public Transform btntr;
    public UIGrid grid;
    /// <summary>
    /// Root of each loaded tab page, keyed by tab. HasLoad tests for a key, entries are only added
    /// in LoadPage, and this class never removes them.
    /// </summary>
    Dictionary<PartnerPage, Transform> mDicTranPage = new Dictionary<PartnerPage, Transform>();
    Dictionary<PartnerPage, Transform> mDicTranBtn = new Dictionary<PartnerPage, Transform>();
    /// <summary>
    /// Tabs whose buttons depend on a feature being open. The data tab has no entry, so OnFunOpen
    /// never hides its button.
    /// </summary>
    Dictionary<PartnerPage, GuideFunType> mDicGuideFun = new Dictionary<PartnerPage, GuideFunType>();
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();

    /// <summary>
    /// Head tiles handed over by the scroll view once it has created its items. The
    /// OnScrollInitFinish callback rebuilds this list.
    /// </summary>
    public List<PartnerHeadUI> mListPartnerHeadUI = new List<PartnerHeadUI>();
    public Transform rank;
    /// <summary>
    /// Anchor positions for the add-exp panel, indexed by operation type in OnOpAddExpWindow, so at
    /// least seven entries are needed.
    /// </summary>
    public List<Transform> mListPos = new List<Transform>();
    public Transform mTrAttrArrow;
    public Transform mTrSkillArrow;
    public Transform mTrWashArrow;
    public UIEventListener lisrank;
    MwSkillPage mPartnerSkillTips;
    MwCareerUpPage mPartnerCareerUpUI;
    PwSoulPage mPartnerSoulPage;
    PwDataPage mPwDataPage;
    PwPetWashPage mWashPage;

    Transform PwDataPage;
    Transform PwPetWashPage;
    public UILabel mLabPartnerNum;
    public BetterScrollView mPartnerScroll;
    /// <summary>
    /// Tile index last reported through a tile's actionCurNum. OnRefreshPartnerList uses it to
    /// reselect a partner near the old slot after the list changes.
    /// </summary>
    int nowIndex;
    public Transform mTrPoint;
     public PartnerPage getCurPartnerPage
     {
         get { return mPartnerPage; }
     }

    /// <summary>
    /// Wires the rank and rename buttons and records which tabs need an unlock. It builds the tab
    /// controller that calls back into OnClickChangePage and installs the scroll callbacks before
    /// OnFunOpen hides locked tab buttons.
    /// </summary>
    protected override void OnInitWindow()
    {
        lisrank.onClick = OnClickRank;
        EventDelegate.Add(renamebtn.onClick, OnClickRename);
        mDicGuideFun.Add(PartnerPage.petwash, GuideFunType.partner_petwash);
        mDicGuideFun.Add(PartnerPage.skilldata, GuideFunType.partner_petskill);
        mDicGuideFun.Add(PartnerPage.careerup, GuideFunType.partner_careerup);
        mDicGuideFun.Add(PartnerPage.soul, GuideFunType.partner_petsoul);
        mCommonPageCtrl = new CommonPageCtrl<PartnerPage>(mListCommonPageBtn, OnClickChangePage);
        mbCloseCamera = true;
        OnInitPartnerList();
        OnFunOpen();
    }

    /// <summary>
    /// Element order matters: index 0 is the partner and index 1 is the tab, and OnSetWndParamList
    /// reads them back in the same order.
    /// </summary>
    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mPartnerInfo, mPartnerPage };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // Goes through SetPartnerInfo so the event subscriptions follow the restored partner. The
        // tab is only assigned here and takes effect on the next page refresh.
        SetPartnerInfo((PartnerInfo)_params[0]);
        mPartnerPage = (PartnerPage)_params[1];
    }

    /// <summary>
    /// Removes the old partner's five handlers before attaching them to the new one, so only the
    /// displayed partner can trigger refreshes. Without the removal, earlier partners would keep
    /// calling into this window. Null is accepted and only detaches.
    /// </summary>
    void SetPartnerInfo(PartnerInfo _partnerinfo)
    {
        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionAttributeChange -= OnAttributeChange;
            mPartnerInfo.actionUpdateAttribute -= OnUpdateAttribute;
            mPartnerInfo.actionSkillChange -= OnSkillChange;
            mPartnerInfo.actionNameChange -= OnNameChange;
            mPartnerInfo.actionStarGrowChange -= OnStarGrowChange;
        }
        // Assigned before the tile loop because each tile's actionSelect compares against
        // mPartnerInfo when RefreshSelect runs.
        mPartnerInfo = _partnerinfo;
        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionAttributeChange += OnAttributeChange;
            mPartnerInfo.actionUpdateAttribute += OnUpdateAttribute;
            mPartnerInfo.actionSkillChange += OnSkillChange;
            mPartnerInfo.actionNameChange += OnNameChange;
            mPartnerInfo.actionStarGrowChange += OnStarGrowChange;
        }
        foreach (PartnerHeadUI _head in mListPartnerHeadUI)
        {
            _head.RefreshSelect();
        }
    }

    protected override void OnOperateRelatedWindow()
    {
        // Opens EasyBuyWindow as a window related to this one, passing the normal op type and this
        // window's independent flag.
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.normal, mbIndependent });
    }

    /// <summary>
    /// Order matters: feature buttons first, then the list rebuild, which may pick a default
    /// partner, then the page refresh, which needs that partner, and finally the wash arrow, which
    /// also reads mPartnerInfo.
    /// </summary>
    protected override void OnOpenWindow()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);
        OnFunOpen();
        MultiTeamManager.Instance.OnSetFalsePartnerArrow();
        // Both start hidden. OnRefreshCurPage shows mTrQuality again when a partner is selected
        // and always keeps mTrPoint hidden.
        Utils.SetActive(mTrQuality, false);
        Utils.SetActive(mTrPoint, false);
        OnRefreshPartnerList();
        OnRefreshCurPage();
        SetWashArrow();
    }

    /// <summary>
    /// For each gated tab, finds the child of btntr named after the enum value (for example
    /// "petwash") and shows it only when that feature is open. Reposition then closes the gaps left
    /// by hidden buttons. It also runs on every actionFunOpen event.
    /// </summary>
    void OnFunOpen()
    {
        foreach (var _pair in mDicGuideFun)
        {
            Utils.SetActive(btntr.Find(_pair.Key.ToString()), FuncManager.Instance.HasOpen(_pair.Value));
        }
        grid.Reposition();
    }

    /// <summary>
    /// Releases per-opening state. The data page is told to close, the skill temp levels are reset
    /// to 0 if the skill page was ever loaded, the preview camera is returned, and the add-exp
    /// panel is closed.
    /// </summary>
    protected override void OnCloseWindow()
    {
        if (mPwDataPage != null)
        {
            mPwDataPage.OnClose();
        }
        if (mPartnerSkillTips != null)
        {
            SkillManager.Instance.SetTmpLevelValue(0);
            SkillManager.Instance.SetTmpMallMoneyLevelValue(0);
        }
        
        if (mRenderCamera != null)
        {
            // The texture is cleared before the camera is released. RefreshModel returns early
            // while a texture is set, so clearing it lets the model be rebuilt next time.
            mTexPreviews.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
        if (mAddExpWindow != null)
        {
            OnCloseAddExpWindow();
        }
    }

    /// <summary>
    /// Subscribes to team, feature, stall, assist and bag events for as long as the window is
    /// registered. OnUnRegister removes each of them.
    /// </summary>
    protected override void OnRegisterEvent()
    {
        FuncManager.Instance.actionFunOpen += OnFunOpen;
        MyTeamInfo.Instance.actionPartnerListChange += OnPartnerListChange;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        MyTeamInfo.Instance.actionCombatPartnerChange += OnCombatPartnerChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnFollowPartnerChange;
        MallManager.Instance.myStallPartnerInfo.actionPetStallAttributeChange += OnPetStallAttributeChange;
        MultiTeamManager.Instance.actionTeamAssistPartnerChange += OnTeamAssistPartnerChange;
        BagManager.Instance.actionBagChange += OnBagChange;
    }

    /// <summary>
    /// Mirrors OnRegisterEvent. It also lets each loaded page drop its own subscriptions, detaches
    /// the partner handlers through SetPartnerInfo(null) and reverts the tile effects.
    /// </summary>
    protected override void OnUnRegister()
    {
        FuncManager.Instance.actionFunOpen -= OnFunOpen;
        MyTeamInfo.Instance.actionPartnerListChange -= OnPartnerListChange;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        MyTeamInfo.Instance.actionCombatPartnerChange -= OnCombatPartnerChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnFollowPartnerChange;
        MallManager.Instance.myStallPartnerInfo.actionPetStallAttributeChange -= OnPetStallAttributeChange;
        MultiTeamManager.Instance.actionTeamAssistPartnerChange -= OnTeamAssistPartnerChange;
        BagManager.Instance.actionBagChange -= OnBagChange;
        if (mPartnerCareerUpUI != null)
        {
            mPartnerCareerUpUI.OnClearRegisterEvent();
        }
        if (mPartnerSkillTips != null)
        {
            mPartnerSkillTips.OnClearRegisterEvent();
        }
        if (mAddExpWindow != null)
        {
            mAddExpWindow.OnClearRegisterEvent();
        }
        if (mPwDataPage != null)
        {
            mPwDataPage.OnUnRegister();
        }
        if (mPartnerSoulPage != null)
        {
            mPartnerSoulPage.OnClearRegisterEvent();
        }

        // Besides detaching, this sets mPartnerInfo to null, so the selection is not kept across
        // registrations.
        SetPartnerInfo(null);
        foreach (PartnerHeadUI _head in mListPartnerHeadUI)
        {
            _head.ReverEffect();
        }
    }

    protected override void OnUpdate()
    {
    }

    //点击事件

    public void OnClickClose()
    {
        // Plays the close sound, then closes this window with the same false flag the other window
        // calls here use.
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
        UIManager.Instance.CloseWindow<PartnerWindow>(false);
    }

    //加载

    protected bool HasLoad(PartnerPage _page)
    {
        // True once LoadPage has created and registered the page for this tab.
        return mDicTranPage.ContainsKey(_page);
    }

    /// <summary>
    /// Returns true only when the tab was not loaded before this call. An enum value with no case
    /// still returns true but adds nothing, so HasLoad stays false for it. Each prefab is parented
    /// under its own container transform.
    /// </summary>
    protected bool LoadPage(PartnerPage _page)
    {
        if (!HasLoad(_page))
        {
            switch (_page)
            {
                case PartnerPage.data:
                    {
                        // Unlike the other pages, this one keeps the prefab's own local position.
                        // Its button callbacks are routed back to this window's handlers.
                        GameObject _win = LoaderManager.Instance.GetUIPrefab("PwDataPage", true);
                        Utils.SetTransParent(_win, mTrData);
                        mDicTranPage.Add(PartnerPage.data, _win.transform);

                        mPwDataPage = _win.GetComponent<PwDataPage>();
                        PwDataPage = _win.transform;
                        mPwDataPage.actionClickAddExp = OnClickExpBtn;
                        mPwDataPage.actionClickAddPoint = OnClickPointBtn;
                        mPwDataPage.actionClickIntiMacy = OnClickIntiMacyBtn;
                        mPwDataPage.actionFreePointChange = OnFreePointChange;
                    }
                    break;
                case PartnerPage.skilldata:
                    {
                        GameObject _win = LoaderManager.Instance.GetUIPrefab("MwSkillPage", true);
                        Utils.SetTransParent(_win, mTrSkillData);
                        mDicTranPage.Add(PartnerPage.skilldata, _win.transform);
                        _win.transform.localPosition = Vector3.zero;
                        mPartnerSkillTips = _win.GetComponent<MwSkillPage>();
                    }
                    break;
                case PartnerPage.petwash:
                    {
                        GameObject _win = LoaderManager.Instance.GetUIPrefab("PwPetWashPage", true);
                        Utils.SetTransParent(_win, mTrPetWash);
                        mDicTranPage.Add(PartnerPage.petwash, _win.transform);
                        PwPetWashPage = _win.transform;
                        mWashPage = _win.GetComponent<PwPetWashPage>();
                        mWashPage.actionClickCrystal = OnClickCrtstalBtn;
                        mWashPage.actionClickWashBtn = OnClickWashBtn;
                    }
                    break;
                case PartnerPage.careerup:
                    {
                        GameObject _win = LoaderManager.Instance.GetUIPrefab("MwCareerUpPage", true);
                        // The career-up page lives under mTrQuality, so that container's
                        // visibility, which OnClickQualityBtn also toggles, controls whether it
                        // shows.
                        Utils.SetTransParent(_win, mTrQuality);
                        mDicTranPage.Add(PartnerPage.careerup, _win.transform);
                        _win.transform.localPosition = Vector3.zero;
                        mPartnerCareerUpUI = _win.GetComponent<MwCareerUpPage>();
                    }
                    break;
                case PartnerPage.soul:
                    {
                        GameObject _win = LoaderManager.Instance.GetUIPrefab("PwSoulPage", true);
                        Utils.SetTransParent(_win, mTrSoul);
                        mDicTranPage.Add(PartnerPage.soul, _win.transform);
                        _win.transform.localPosition = Vector3.zero;
                        mPartnerSoulPage = _win.GetComponent<PwSoulPage>();
                    }
                    break;
                default:
                    break;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Reads the tab from the clicked button's listener parameter. Any tab except data is refused
    /// during server PK: on non-cr maps the check is IsServerPk, on cr maps it is
    /// IsCurLevelServerPk. A refused click leaves mPartnerPage unchanged.
    /// </summary>
    void OnClickChangePage(GameObject _go)
    {
        var uiListener = _go.GetComponent<UIEventListener>();
        PartnerPage page = (PartnerPage)uiListener.parameter;

        if (page != PartnerPage.data)
        {
            LevelInfo _info = MainGame.Instance.GetCurLevelInfo();
            if (_info.serviceMap != ServiceMapType.cr)
            {
                if (GameUtils.IsServerPk(ServiceMapType.normal))
                {
                    return;
                }
            }
            else
            {
                if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
                {
                    return;
                }
            }
        }


        mPartnerPage = page;
        OnRefreshCurPage();

        // The guide update runs after the refresh, so it sees the new tab's UI.
        GuideManager.Instance.UpdateGuideLater();
    }

    void OnNameChange(string _old, string _new)
    {
        // Closes the rename window once the name change arrives, then redraws the tiles and the
        // page labels with the new name.
        UIManager.Instance.CloseWindow<ChangeNameWindow>(false);
        RefreshPartnerList();
        OnRefreshCurPage();
    }

    void OnStarGrowChange(List<WinAttributeType> _attrList)
    {
        // Language buffer 475 is indexed by the attribute enum's integer value to get the display
        // name, so each listed attribute must be a valid index into that array.
        string[] _arr = LanguageManager.Instance.GetLanguageBuf(475);
        foreach (var _attr in _attrList)
        {
            string _attrstr = _arr[(int)_attr];
            // The first notice carries the attribute name and its new grow-star value. The switch
            // then adds one follow-up notice for each of the five point attributes; any other
            // attribute gets only this first notice.
            GameNotice.ShowNotice(654, null, null, null, _attrstr, mPartnerInfo.GetGrowStar(_attr));
            switch (_attr)
            {
                case WinAttributeType.tilipoint:
                    GameNotice.ShowNotice(760);
                    break;
                case WinAttributeType.liliangpoint:
                    GameNotice.ShowNotice(762);
                    break;
                case WinAttributeType.lingqiaopoint:
                    GameNotice.ShowNotice(763);
                    break;
                case WinAttributeType.jinshengpoint:
                    GameNotice.ShowNotice(761);
                    break;
                case WinAttributeType.sudupoint:
                    GameNotice.ShowNotice(764);
                    break;
            }
        }
        OnRefreshCurPage();
    }

    /// <summary>
    /// Central refresh. It loads the active tab's page if needed, syncs the tab highlight and shows
    /// only that tab's page root. The containers are shown only when a partner is selected; with
    /// none, it shows the no-partner label and the preview model and stops.
    /// </summary>
    void OnRefreshCurPage()
    {
        LoadPage(mPartnerPage);
        mCommonPageCtrl.SetSelect(mPartnerPage);
        foreach (var _pair in mDicTranPage)
        {
            Utils.SetActive(_pair.Value, _pair.Key == mPartnerPage);
        }
        Utils.SetActive(mTrData, mPartnerInfo != null);
        Utils.SetActive(mTrInfo, mPartnerInfo != null);
        Utils.SetActive(mTrPetWash, mPartnerInfo != null);
        Utils.SetActive(mTrSoul, mPartnerInfo != null);
        Utils.SetActive(mTrQuality, mPartnerInfo != null);//强化页面
        Utils.SetActive(mTrSkillData, mPartnerInfo != null);//技能页面
        Utils.SetActive(mTrNoPartnerLabel, mPartnerInfo == null);
        Utils.SetActive(mTrPoint, false);
        if (mPartnerInfo == null)
        {
            // RefreshModel builds the preview only once and skips the work while a texture already
            // exists.
            RefreshModel();
            SetArrow();
            return;
        }
        // Overrides the earlier mTrInfo visibility: the name and rank header shows only on the
        // data, petwash and soul tabs.
        Utils.SetActive(mTrInfo, mPartnerPage == PartnerPage.data || mPartnerPage == PartnerPage.petwash || mPartnerPage==PartnerPage.soul);

        // Reached when LoadPage registered nothing for this tab, such as an enum value with no
        // load case.
        if (!HasLoad(mPartnerPage))
        {
            return;
        }
        RefreshInfo();
        switch (mPartnerPage)
        {
            case PartnerPage.data:
                {
                    // The unlock-info button is shown only on the data and skill tabs, the two
                    // that OnClickUnlockinfobtn has tip text for.
                    Utils.SetActive(mTrUnlockinfobtn, true);
                    OnRefreshCurPartner();
                }
                break;
            case PartnerPage.skilldata:
                {
                    Utils.SetActive(mTrUnlockinfobtn, true);
                    OnRefreshSkill();
                }
                break;
            case PartnerPage.petwash:
                {
                    Utils.SetActive(mTrUnlockinfobtn, false);
                    OnRefreshPetWash();
                }
                break;
            case PartnerPage.careerup:
                {
                    Utils.SetActive(mTrUnlockinfobtn, false);
                    OnRefreshQuality();
                }
                break;
            case PartnerPage.soul:
                {
                    Utils.SetActive(mTrUnlockinfobtn, false);
                    OnRefreshSoul();
                }
                break;
            default:
                break;
        }
        // Visiting the data or skill tab sets the matching click flag on the first combat partner
        // and clears the arrow in MultiTeamManager. SetArrow below then recomputes the arrows from
        // canShowAttrFlag and canShowSkillFlag.
        if(mPartnerPage == PartnerPage.data)
        {
            if (MyTeamInfo.Instance.GetFirstCombatPartner() != null)
            {
                MyTeamInfo.Instance.GetFirstCombatPartner().clickAttrFlag = true;
            }
            MultiTeamManager.Instance.OnSetFalsePartnerArrow();
        }
        if (mPartnerPage == PartnerPage.skilldata)
        {
            if (MyTeamInfo.Instance.GetFirstCombatPartner() != null)
            {
                MyTeamInfo.Instance.GetFirstCombatPartner().clickSkillFlag = true;
            }
            MultiTeamManager.Instance.OnSetFalsePartnerArrow();
        }
        SetArrow();
    }

    /// <summary>
    /// Blocked under either server-PK check. Otherwise it passes the current partner, which may be
    /// null, to the rename window.
    /// </summary>
    public void OnClickRename()
    {
        if (GameUtils.IsServerPk(ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
        {
            return;
        }
        UIManager.Instance.OpenWindowByParam<ChangeNameWindow>(mPartnerInfo,false);
    }

    /// <summary>
    /// Dereferences mPartnerInfo, so callers must have a partner. OnRefreshCurPage returns earlier
    /// when there is none, and OnClickChoosePartner has just set one.
    /// </summary>
    void RefreshInfo()
    {
        mLabName.text = mPartnerInfo.name;
        mSprRank.spriteName = mPartnerInfo.qualityIcon;
    }



    /// <summary>
    /// Each arrow shows only when a first combat partner exists and that partner reports it can
    /// show that arrow.
    /// </summary>
    void SetArrow()
    {
        Utils.SetActive(mTrAttrArrow, MyTeamInfo.Instance.GetFirstCombatPartner() != null && MyTeamInfo.Instance.GetFirstCombatPartner().canShowAttrFlag());
        Utils.SetActive(mTrSkillArrow, MyTeamInfo.Instance.GetFirstCombatPartner() != null && MyTeamInfo.Instance.GetFirstCombatPartner().canShowSkillFlag());
    }
    /// <summary>
    /// Shows the wash arrow only when a partner is selected, its crystal is not at max and the bag
    /// holds at least one hollystoneItem. For example, a count of 3 with isMaxCrystal false shows
    /// it, and a count of 0 hides it.
    /// </summary>
    void SetWashArrow()
    {
        if (mPartnerInfo == null)
        {
            Utils.SetActive(mTrWashArrow, false);
        }
        else
        {
            int _num = BagManager.Instance.GetItemCountByConfigID(GameParamData.Instance.hollystoneItem, Place.BAG);
            Utils.SetActive(mTrWashArrow, mPartnerInfo.isMaxCrystal == false && _num > 0);
        }

    }

    //伙伴列表
    void OnInitPartnerList()
    {
        // Runs when the scroll view finishes building its items. Clearing first keeps tiles from
        // being duplicated if the callback fires again.
        mPartnerScroll.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            mListPartnerHeadUI.Clear();
            foreach (BetterScrollObject _ui in _list)
            {
                var _partner = _ui as PartnerHeadUI;
                _partner.actionClickPartner = OnClickChoosePartner;
                _partner.actionCurNum = OnClickCurNum;
                _partner.actionClickEmpty = OnClickChooseEmpty;
                _partner.actionClickLock = OnClickChooseLock;
                // Evaluated whenever a tile asks, so tiles track later selection changes without
                // being rebound.
                _partner.actionSelect = (PartnerInfo a) => { return a == mPartnerInfo; };
                mListPartnerHeadUI.Add(_partner);
            }
        };
    }

    /// <summary>
    /// 重刷伙伴列表
    /// </summary>
    void OnRefreshPartnerList(bool reposition = true, bool toend = false, bool oldpos = false)
    {
        // Builds exactly maxPartnerCount slots, with partners in define order padded with nulls.
        // For example, a cap of 5 with 3 partners gives [p0, p1, p2, null, null].
        List<PartnerInfo> _list = new List<PartnerInfo>();
        for (int i = _list.Count; i < MyTeamInfo.Instance.maxPartnerCount; i++)
        {
            if (i < MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define).Count)
            {
                _list.Add(MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define)[i]);
            }
            else
            {
                _list.Add(null);
            }
        }
        // Caps the shown owned count at the slot limit. With 7 partners and a cap of 5, the label
        // reads "5/5".
        mLabPartnerNum.text =
            (MyTeamInfo.Instance.partnerCount > MyTeamInfo.Instance.maxPartnerCount ? MyTeamInfo.Instance.maxPartnerCount : MyTeamInfo.Instance.partnerCount)
            + "/" + MyTeamInfo.Instance.maxPartnerCount;
        // A selected partner missing from the slots, because it was removed or sits beyond the
        // cap, is dropped so the code below picks another.
        if (!_list.Contains(mPartnerInfo))
        {
            mPartnerInfo = null;
        }
        // One extra null tile is added while the cap is below the game-wide limit, and one more
        // null is always appended after it. For example, a cap of 5 below the limit gives seven
        // entries.
        if (MyTeamInfo.Instance.maxPartnerCount < GameParamData.Instance.maxPartnerCount)
        {
            _list.Add(null);
        }
        _list.Add(null);
        mPartnerScroll.ClearData();
        mPartnerScroll.AddItemList<PartnerInfo>(_list);
        if (reposition)
        {
            mPartnerScroll.ResetPosition();
        }
        if (toend)
        {
            mPartnerScroll.ToEnd();
        }
        // Reselects only when nothing is selected. With oldpos it tries the slot at nowIndex and
        // falls back to slot 0; otherwise it takes slot 0. Slot 0 is null when the team has no
        // partners.
        if (mPartnerInfo == null)
        {
            if (oldpos)
            {
                // Indexes directly with nowIndex, so that value must be below _list.Count here.
                if (_list[nowIndex] != null)
                {
                    SetPartnerInfo(_list[nowIndex]);
                }
                else
                {
                    SetPartnerInfo(_list[0]);
                }
            }
            else if (_list.Count > 0)
            {
                SetPartnerInfo(_list[0]);
            }
            else
            {
                SetPartnerInfo(null);
            }
            
        }
    }

    void OnPartnerListChange(TeamInfo _team, bool isAdd)
    {
        // Shows notice 233 only when isAdd is false. The rebuild then keeps the scroll position
        // and reselects near the last reported tile index.
        if (!isAdd)//isAdd是由删除导致！！
        {
            GameNotice.ShowNotice(233);
        }
        OnRefreshPartnerList(false, false, true);
        OnRefreshCurPage();
    }

    void RefreshPartnerList()
    {
        foreach (var _head in mListPartnerHeadUI)
        {
            _head.RefreshUI();
        }
    }

    /// <summary>
    /// Rebuilds the tiles. The page is refreshed only once the data page has been loaded, whichever
    /// tab is currently active.
    /// </summary>
    void OnFollowPartnerChange(TeamAttribute _attri, long _old, long _new)
    {
        OnRefreshPartnerList();
        if (!HasLoad(PartnerPage.data))
        {
            return;
        }
        OnRefreshCurPage();
    }

    /// <summary>
    /// Only a change to the stall state triggers a rebuild; every other stall attribute is ignored.
    /// </summary>
    void OnPetStallAttributeChange(PetStallAttribute _attri)
    {
        switch (_attri)
        {
            case PetStallAttribute.isstall:
                OnRefreshPartnerList();
                break;
        }
    }

    /// <summary>
    /// Same pattern as OnFollowPartnerChange: rebuild the tiles, then refresh the page only if the
    /// data page exists.
    /// </summary>
    void OnCombatPartnerChange()
    {
        OnRefreshPartnerList();
        if (!HasLoad(PartnerPage.data))
        {
            return;
        }
        OnRefreshCurPage();
    }

    /// <summary>
    /// Same pattern as OnFollowPartnerChange, triggered by a team assist partner change.
    /// </summary>
    void OnTeamAssistPartnerChange()
    {
        OnRefreshPartnerList();
        if (!HasLoad(PartnerPage.data))
        {
            return;
        }
        OnRefreshCurPage();
    }
    /// <summary>
    /// 背包变动
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_info"></param>
    void OnBagChange(ItemType _type, BagObjectInfo _info)
    {
        // The wash arrow depends on the bag count of hollystoneItem, so any bag change recomputes
        // it.
        SetWashArrow();
    }


    //伙伴队伍属性变化
    void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        // Only partner_count matters here. The notice shows the new cap and the game-wide limit,
        // and the rebuild keeps the scroll position and then scrolls to the end.
        switch (_attri)
        {
            case TeamAttribute.partner_count:
                GameNotice.ShowNotice(594, null, null, null, MyTeamInfo.Instance.maxPartnerCount, GameParamData.Instance.maxPartnerCount);
                OnRefreshPartnerList(false, true);
                break;
        }
    }

    void OnClickCurNum(int num)
    {
        // Stored for OnRefreshPartnerList, which reads it when rebuilding with oldpos.
        nowIndex = num;
    }

    //查看伙伴
    void OnClickChoosePartner(PartnerInfo _info)
    {
        // Clicking the partner already selected does nothing, so no refresh or effect runs twice.
        if (mPartnerInfo == _info)
        {
            return;
        }
        SetPartnerInfo(_info);
        RefreshInfo();
        // Refreshes only the active tab's page. For the first four tabs an unloaded page returns
        // early, which also skips the add-exp and wash-arrow updates below; the soul case falls
        // through to them.
        switch (mPartnerPage)
        {
            case PartnerPage.data:
                if (!HasLoad(PartnerPage.data))
                {
                    return;
                }
                OnRefreshCurPartner();
                break;
            case PartnerPage.petwash:
                if (!HasLoad(PartnerPage.petwash))
                {
                    return;
                }
                OnRefreshPetWash();
                break;
            case PartnerPage.skilldata:
                if (!HasLoad(PartnerPage.skilldata))
                {
                    return;
                }
                OnRefreshSkill();
                break;
            case PartnerPage.careerup:
                if (!HasLoad(PartnerPage.careerup))
                {
                    return;
                }
                OnRefreshQuality();
                break;
            case PartnerPage.soul:
                if (HasLoad(PartnerPage.soul))
                {
                    OnRefreshSoul();
                }
                    
                break;
        }
        // Keeps an open add-exp panel pointed at the newly chosen partner.
        RefreshAddExpPartner(_info);
        SetWashArrow();
    }

    void OnClickChooseEmpty(PartnerInfo _info)
    {
        //增加伙伴
        UIManager.Instance.OpenWindowByParam<HandBookWindow>(HandBookPage.book,false);
    }

    void OnClickChooseLock(PartnerInfo _info)
    {
        // A locked tile goes through the same purchase path as the open-place button.
        OnClickOpenPlace();
    }

    //空白开启伙伴位置
    public void OnClickOpenPlace()
    {
        // Delegates to GameUtils.BuyPartnerPlace.
        GameUtils.BuyPartnerPlace();
    }
    //功能解锁说明
    public void OnClickUnlockinfobtn()
    {
        // Only the data and skill tabs have tip text; other tabs leave the string empty and return
        // without opening a tip.
        string _tip = string.Empty;
        switch (mPartnerPage)
        {
            case PartnerPage.data:
                _tip = LanguageManager.Instance.GetLanguage(497);
                break;
            case PartnerPage.skilldata:
                _tip = LanguageManager.Instance.GetLanguage(427);
                break;
        }
        if (string.IsNullOrEmpty(_tip))
        {
            return;
        }
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, _tip }, false);
    }
    public void OnClickRank(GameObject _go)
    {
        // Opens a tip window only if language entry 955 is not empty.
        string _tip = LanguageManager.Instance.GetLanguage(955);
        if (string.IsNullOrEmpty(_tip))
        {
            return;
        }
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, _tip }, false);
    }


    /// <summary>
    /// 获取显示宠物
    /// </summary>
    /// <returns></returns>
    protected PartnerInfo GetPartnerInfo()
    {
        // May return null when no partner is selected.
        return mPartnerInfo;
    }

    //宠物属性
    void OnRefreshCurPartner()
    {
        // Guarded because the data page exists only after that tab has been visited.
        if (mPwDataPage != null)
        {
            mPwDataPage.RefreshData(mPartnerInfo);
        }
    }

    void OnFreePointChange()
    {
        // Free point changes redraw only the tiles; the open page is left as is.
        RefreshPartnerList();
    }



    /// <summary>
    /// The optional skill is forwarded to the page together with this window's depth, and the
    /// panels are re-sorted after the page updates.
    /// </summary>
    void OnRefreshSkill(SkillInfo _skill = null)
    {
        if (mPartnerSkillTips != null)
        {
            mPartnerSkillTips.SetSkill(mPartnerInfo, _skill, depth);
            ReSortPanel();
        }
    }

    void OnRefreshQuality()
    {
        // Guarded because the career-up page exists only after that tab has been loaded.
        if (mPartnerCareerUpUI != null)
        {
            mPartnerCareerUpUI.SetPartnerInfo(mPartnerInfo);
        }
    }

    /// <summary>
    /// Reacts to the selected partner's changes. Level and career changes redraw tiles and play an
    /// effect and sound; crystal changes refresh the wash page and post a series of notices.
    /// </summary>
    void OnAttributeChange(WinAttributeType _type, int _old, int _new)
    {
        switch (_type)
        {
            case WinAttributeType.level:
                RefreshPartnerList();
                ShowPetLevelUpEffect();
                SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(108);
                break;
            case WinAttributeType.career:
                RefreshPartnerList();
                OnRefreshQuality();
                ShowPetPromoteEffect();
                SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(112);
                break;
            case WinAttributeType.combatValue:
                RefreshPartnerList();
                // Signed difference. For example, 1200 to 1350 shows notice 554 with 150, 1350 to
                // 1200 shows 555 with 150, and no change shows nothing.
                int _compatvalue = _new - _old;
                if (_compatvalue > 0)
                {
                    GameNotice.ShowNotice(554, null, null, null, _compatvalue);
                }
                if (_compatvalue < 0)
                {
                    GameNotice.ShowNotice(555, null, null, null, -_compatvalue);
                }

                break;
            case WinAttributeType.crystalnum:
            case WinAttributeType.crystal_point:
                OnRefreshPetWash();
                ShowCrystalEffect();
                // Uses mPartnerInfo without a check; this handler is only attached to a non-null
                // partner in SetPartnerInfo.
                GameNotice.ShowNotice(654, null, null, null, LanguageManager.Instance.GetLanguage(493),mPartnerInfo.sumGrow);
                GameNotice.ShowNotice(753);
                GameNotice.ShowNotice(755);
                GameNotice.ShowNotice(756);
                GameNotice.ShowNotice(757);
                GameNotice.ShowNotice(758);
                GameNotice.ShowNotice(759);
                break;
        }
    }

    /// <summary>
    /// Skipped on the petwash tab. Otherwise, for each main attribute, a gain is queued as a town
    /// notice only while the team's mbAttributeChange flag is set. For example, 80 to 95 queues the
    /// formatted value of 15, while a drop queues nothing.
    /// </summary>
    void OnUpdateAttribute(WinAttributeSet _old, WinAttributeSet _new)
    {
        if (mPartnerPage == PartnerPage.petwash)
        {
            return;
        }
        foreach (var _attr in WinUtils.mainAttribute)
        {
            int _res = _new.GetAttributeValue(_attr) - _old.GetAttributeValue(_attr);
            if (MyTeamInfo.Instance.mbAttributeChange)
            {
                string _str = GameUtils.GetAttributeStringValue(_attr, Math.Abs(_res));
                if (_res > 0)
                {
                    TownNoticeManager.Instance.AddNoticeNode(688, LanguageManager.Instance.GetAttribueName(_attr), _str);
                }
            }
        }
    }

    /// <summary>
    /// Every tile receives the selected partner; each tile decides whether to play the effect.
    /// </summary>
    void ShowCrystalEffect()
    {
        foreach (var _head in mListPartnerHeadUI)
        {
            _head.ShowCrystalEffect(mPartnerInfo);
        }
    }

    void ShowPetPromoteEffect()
    {
        foreach (var _head in mListPartnerHeadUI)
        {
            _head.ShowPromoteEffect(mPartnerInfo);
        }
    }


    void ShowPetLevelUpEffect()
    {
        foreach (var _head in mListPartnerHeadUI)
        {
            _head.ShowLevelUpEffect(mPartnerInfo);
        }
    }

    void OnSkillChange(SkillInfo _old, SkillInfo _now)
    {
        // Refreshes the skill page focused on the new skill.
        OnRefreshSkill(_now);
    }

    void OnRefreshAttributeAddPoint()
    {
        UIManager.Instance.OpenWindowByParam<AddPointWindow>(mPartnerInfo, false);
    }
    //==============================================================================

    //点击跟随
    public void OnClickPartnerFollow()
    {
        // Blocked under either server-PK check and when no partner is selected.
        if (GameUtils.IsServerPk(ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
        {
            return;
        }
        PartnerInfo _partner = mPartnerInfo;
        if (_partner == null)
        {
            return;
        }

        // Toggles following: if this partner is already the shown one, it sends 0, otherwise its
        // id.
        MsgManager.Instance.SendPetFollowReq(MyTeamInfo.Instance.showPartnerID == _partner.id ? 0 : _partner.id);

        // This check runs right after the request is sent, so showPartnerID still reflects the
        // earlier state. Notice 226 follows when the partner was the shown one, 225 otherwise.
        if (mPartnerInfo.id == MyTeamInfo.Instance.showPartnerID)
        {
            GameNotice.ShowNotice(226);
        }
        else
        {
            GameNotice.ShowNotice(225);
        }

    }

    //增加伙伴亲密度
    public void OnClickIntiMacyBtn()
    {
        // Like the other action buttons, it does nothing during either kind of server PK.
        if (GameUtils.IsServerPk(ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
        {
            return;
        }
        UIManager.Instance.OpenWindowByParam<AddIntimacyWindow>(mPartnerInfo, false);
    }

    public void OnClickExpBtn()
    {
        if (GameUtils.IsServerPk(ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
        {
            return;
        }
        // Opens the shared add-exp panel in exp mode at anchor 0.
        OnOpAddExpWindow(AddPartnerExpWindow.ExpOpType.exp);
    }

    public void OnClickQualityBtn()
    {
        if (GameUtils.IsServerPk(ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
        {
            return;
        }
        // Swaps the data container for the quality container without changing mPartnerPage; the
        // next OnRefreshCurPage restores visibility for the current tab.
        Utils.SetActive(mTrData, false);
        Utils.SetActive(mTrQuality, true);
        OnRefreshQuality();
    }

    public void OnClickPointBtn()
    {
        if (GameUtils.IsServerPk(ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
        {
            return;
        }
        // Opens the add-point window for the current partner, which may be null.
        UIManager.Instance.OpenWindowByParam<AddPointWindow>(mPartnerInfo, false);
    }
    void OnRefreshPetWash()
    {
        // Guarded because the wash page exists only after that tab has been loaded.
        if (mWashPage != null)
        {
            mWashPage.RefreshWashPage(mPartnerInfo);
        }
    }

    public void OnClickCrtstalBtn()
    {
        if (GameUtils.IsServerPk(ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
        {
            return;
        }
        // Growth mode uses anchor 1 in OnOpAddExpWindow.
        OnOpAddExpWindow(AddPartnerExpWindow.ExpOpType.growth);
    }
    /// <summary>
    /// 洗星注入点击
    /// </summary>
    /// <param name="_attr"></param>
    public void OnClickWashBtn(WinAttributeType _attr)
    {
        if (GameUtils.IsServerPk(ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
        {
            return;
        }
        // Maps each of the five point attributes to its add-exp mode; any other attribute is
        // ignored.
        switch (_attr)
        {
            case WinAttributeType.tilipoint:
                OnOpAddExpWindow(AddPartnerExpWindow.ExpOpType.hp);
                break;
            case WinAttributeType.liliangpoint:
                OnOpAddExpWindow(AddPartnerExpWindow.ExpOpType.atk);
                break;
            case WinAttributeType.lingqiaopoint:
                OnOpAddExpWindow(AddPartnerExpWindow.ExpOpType.def);
                break;
            case WinAttributeType.sudupoint:
                OnOpAddExpWindow(AddPartnerExpWindow.ExpOpType.speed);
                break;
            case WinAttributeType.jinshengpoint:
                OnOpAddExpWindow(AddPartnerExpWindow.ExpOpType.matk);
                break;
            default:
                break;
        }
    }
    void OnRefreshSoul()
    {
        // Dereferences the soul page directly, so the shown callers check
        // HasLoad(PartnerPage.soul) before calling this.
        mPartnerSoulPage.SetPartnerInfo(mPartnerInfo, depth);
        ReSortPanel();
    }

    /// <summary>
    /// Created once on first use and reused for every mode afterwards.
    /// </summary>
    AddPartnerExpWindow mAddExpWindow;
    public Transform mTrAddExp;
    /// <summary>
    /// Lazily instantiates the panel under mTrAddExp and re-sorts panels once. It then moves the
    /// container, not the panel, to the anchor for the mode: exp 0, growth 1, hp 2, matk 3, atk 4,
    /// def 5, speed 6.
    /// </summary>
    void OnOpAddExpWindow(AddPartnerExpWindow.ExpOpType _type)
    {
        if (mAddExpWindow == null)
        {
            GameObject _win = LoaderManager.Instance.GetUIPrefab("AddPartnerExpWindow", true);
            Utils.SetTransParent(_win, mTrAddExp);
            _win.transform.localPosition = Vector3.zero;
            mAddExpWindow = _win.GetComponent<AddPartnerExpWindow>();
            ReSortPanel();
        }
        switch (_type)
        {
            case AddPartnerExpWindow.ExpOpType.exp:
                mTrAddExp.localPosition = mListPos[0].localPosition;
                break;
            case AddPartnerExpWindow.ExpOpType.growth:
                mTrAddExp.localPosition = mListPos[1].localPosition;
                break;
            case AddPartnerExpWindow.ExpOpType.hp:
                mTrAddExp.localPosition = mListPos[2].localPosition;
                break;
            case AddPartnerExpWindow.ExpOpType.matk:
                mTrAddExp.localPosition = mListPos[3].localPosition;
                break;
            case AddPartnerExpWindow.ExpOpType.atk:
                mTrAddExp.localPosition = mListPos[4].localPosition;
                break;
            case AddPartnerExpWindow.ExpOpType.def:
                mTrAddExp.localPosition = mListPos[5].localPosition;
                break;
            case AddPartnerExpWindow.ExpOpType.speed:
                mTrAddExp.localPosition = mListPos[6].localPosition;
                break;
            default:
                break;
        }
        Utils.SetActive(mTrAddExp, true);
        // Opened with the current partner, the mode, a null third argument and the scroll panel's
        // depth.
        mAddExpWindow.OnOpenWindow(mPartnerInfo, _type, null, mPartnerScroll.panel.depth);
    }
    void RefreshAddExpPartner(PartnerInfo _partner)
    {
        // Does nothing until the panel has been created.
        if (mAddExpWindow != null)
        {
            mAddExpWindow.RefreshInfo(_partner);
        }
    }

    public void OnCloseAddExpWindow()
    {
        // Hides the container first, then lets a created panel run its own close logic.
        Utils.SetActive(mTrAddExp, false);
        if (mAddExpWindow != null)
        {
            mAddExpWindow.OnClickClose();
        }
    }

    public Transform mTrModel;
    public UITexture mTexPreviews;
    RenderCamera mRenderCamera;
    /// <summary>
    /// Builds the empty-team preview once: it creates the render camera if needed and renders the
    /// showModelID NPC on the preview layer into a 768 by 768 texture. The texture stays until
    /// OnCloseWindow clears it.
    /// </summary>
    void RefreshModel()
    {
        if (mTexPreviews.mainTexture != null)
        {
            return;
        }
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        NpcInfo _npcinfo = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID);
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer,
            _npcinfo, RenderTextureType.npc, string.Empty);
    }
}
