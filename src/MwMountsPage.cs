/*
 * Drives a mounts panel: a scrolling row of mount heads, a detail area for the selected mount, and
 * a rank-up sub-view. `Awake` must run first, because it wires the head callbacks and builds the
 * attribute and material slot helpers that every refresh writes into. `SetPartnerInfo` subscribes
 * to bag, mount and team events, picks a default mount and fills the scroll. Each event handler
 * then re-runs the matching refresh method. `mCurMountInfo` and `mCareerData` are the state those
 * methods share. Button handlers only send requests to the server or open windows, and the panel
 * is redrawn later by the subscribed handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Holds the selected mount and switches between the normal detail view and the rank-up view by
/// toggling `mTrMountNormal` and `mTrMountCareerUp`.
/// </summary>
public class MwMountsPage : UnityEngine.MonoBehaviour {
    public System.Action actionSortPanel;
    public BetterScrollView mMountScroll;
    public UnityEngine.Transform mTrMountGet;
    public UnityEngine.Transform mTrMountNotGet;
    public UILabel mLabMoveSpeed;
    public UILabel mLabDes;
    public UILabel mLabMountName;
    public UILabel mLabMountExp;
    public UIProgressBar mProgressExp;
    public UILabel mLabMountLevel;
    public UILabel mLabMountCombatValue;
    public UILabel mLabRideInfo;
    public UnityEngine.Transform mTrGetOp;
    public UIGrid mGrMat;
    public UILabel mLabNeedLevel;
    public UIButton mBtnAddExp;
    public UIButton mBtnRide;
    public UIButton mBtnLevelup;

    public UIButton mBtnCareerUpReq;
    public UIButton mBtnGoBack;

    public UnityEngine.Transform mTrMountNormal;
    public UnityEngine.Transform mTrMountCareerUp;
    public UILabel mLabNowMountCareerNum;
    public UILabel mLabNextMountCareerNum;
    public UILabel mLabNowMountLevelMax;
    public UILabel mLabNextMountLevelMax;
    public UnityEngine.Transform mTrMountNeedGold;
    public UILabel mLabMountCareerNeedGold;
    public UILabel mLabMountNeedLevel;
    public UILabel mLabMountNeedCareer;
    public UnityEngine.Transform mTrMountCareerMax;
    public UnityEngine.Transform mTrMountNeedItem;
    public UIGrid mGrAttriNode;
    public UnityEngine.Transform addexpCloseSprite;

    /// <summary>
    /// Number of material slots built in `Awake` from nodes "mat/node0" to "mat/node2";
    /// `OnRefreshCurMountInfo` clears and hides any slot past the mount's item list.
    /// </summary>
    static int maxMountGetMatNum = 3;

    /// <summary>
    /// Selected mount, read by every refresh method; heads highlight themselves by reference
    /// equality against it through `actionIsSelect`.
    /// </summary>
    MountInfo mCurMountInfo;
    PartnerInfo mPartnerInfo;
    List<MountHeadUI> mListMountHeadUI = new List<MountHeadUI>();
    public List<ItemCountUI> mListMountItemCountUI = new List<ItemCountUI>();
    public List<MountSkillUI> mMountSkillUIList = new List<MountSkillUI>();

    private List<BaseAttributeUI> mListBaseAttributeUI = new List<BaseAttributeUI>();

    /// <summary>
    /// Career config of the shown mount, loaded by `OnRefreshCurMountInfo` for owned mounts and by
    /// `OnRefreshMountCareerUp`; `OnBagChange` branches on whether it is set, and the rank-up
    /// request reads it.
    /// </summary>
    CareerData mCareerData;
    public List<FinalItemUI> mNeeditemListUI = new List<FinalItemUI>();
    /// <summary>
    /// Parallel to `mNeeditemCountList`: entry i is the item and entry i there is its required
    /// count, both rebuilt from `mCareerData.needItem`.
    /// </summary>
    List<ItemInfo> mNeeditemList = new List<ItemInfo>();
    List<int> mNeeditemCountList = new List<int>();

    // Use this for initialization
    void Awake() {
        // Start on the normal view with the rank-up view hidden.
        Utils.SetActive(mTrMountNormal, true);
        Utils.SetActive(mTrMountCareerUp, false);
        // 获得坐骑
        UIEventListener listener = UIEventListener.Get(mTrGetOp.gameObject);
        listener.onClick = OnClickGetMount;
        // Runs once the scroll has created its cells; the head list is rebuilt here so later
        // refresh and effect loops reach every head.
        mMountScroll.OnScrollInitFinish = (list) => {
            mListMountHeadUI.Clear();
            foreach (BetterScrollObject scrollObj in list) {
                var head = scrollObj as MountHeadUI;
                head.actionClickMount = OnClickSelectMount;
                head.actionIsSelect = (MountInfo a) => {
                    return a == mCurMountInfo;
                };
                mListMountHeadUI.Add(head);
            }
        };
        // Cell creation is triggered here, so the finish callback above has to be assigned before
        // this call.
        mMountScroll.ReSetCells();
        EventDelegate.Add(mBtnAddExp.onClick, OnClickExpBtn);
        EventDelegate.Add(mBtnRide.onClick, OnClickMountRide);
        EventDelegate.Add(mBtnLevelup.onClick, OnClickMountCareerUp);

        //init base ui list

        var baseAttriRoot = mTrMountGet.Find("attribute");
        // Five attribute slots, "node0" to "node4" under "attribute"; the refresh counts further
        // non-zero attributes but has no slot to show them in.
        for (int i = 0; i < 5; ++i) {
            mListBaseAttributeUI.Add(new BaseAttributeUI(baseAttriRoot.Find("node" + i)));
        }

        for (int i = 0; i < maxMountGetMatNum; ++i) {
            var item = new ItemCountUI(mTrMountNotGet.Find("mat/node" + i));
            item.actionClickItem = OnClickItem;
            mListMountItemCountUI.Add(item);
        }

        EventDelegate.Add(mBtnCareerUpReq.onClick, OnClickMountCareerUpReq);
        EventDelegate.Add(mBtnGoBack.onClick, OnClickMountGoBack);
    }

    public MountInfo getCurMountsInfo {
        get { return mCurMountInfo; }
    }

    /// <summary>
    /// 清除坐骑信息
    /// </summary>
    public void ClearMountInfo() {
        // With the selection cleared, the next `SetPartnerInfo` call picks a default mount again;
        // the exp window is closed as well.
        mCurMountInfo = null;
        if(mAddExpWindow != null) {
            OnCloseAddExpWindow();
        }
    }

    public void SetPartnerInfo(PartnerInfo _partnerInfo) {
        mPartnerInfo = _partnerInfo;

        // Handlers are removed before being added again, so the repeated calls from
        // `OnMountUpdate` and `OnTeamAttributeChange` do not subscribe the same handler twice.
        OnClearRegisterEvent();
        Utils.SetActive(addexpCloseSprite, false);
        Utils.SetActive(mTrMountCareerUp, false);
        Utils.SetActive(mTrMountNormal, true);
        if (mPartnerInfo != null) {
            BagManager.Instance.actionBagChange += OnBagChange;
            MountManager.Instance.actionMountUpdate += OnMountUpdate;
            MountManager.Instance.actionMountAttributeUpdate += OnMountAttributeUpdate;
            MountManager.Instance.actionCareerSuccess += OnMountCarerrUpSuccess;
            MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        }

        var mountList = MountManager.Instance.GetMountList();

        // 获取第一个选中的坐骑
        if (mCurMountInfo == null) {
            if (MyTeamInfo.Instance.mountID == 0) {
                mCurMountInfo = mountList[0];
            }
            else {
                mCurMountInfo = MountManager.Instance.FindMountInfoByConfigID(MyTeamInfo.Instance.mountID);
            }
            
            //如果有坐骑，选中坐骑
            for(int i=0;i < mountList.Count;i++) {
                if(mountList[i].isRide) {
                    mCurMountInfo = mountList[i];
                }
            }
        }
        // 补齐坐骑数量
        for (int i = mountList.Count; i < MountManager.maxMountCount; ++i) {
            mountList.Add(null);
        }
        mMountScroll.ClearData();
        mMountScroll.AddItemList<MountInfo>(mountList);
        mMountScroll.ResetPosition();

        // Must run after the scroll is refilled so the heads redraw with the current selection.
        OnRefreshCurMountInfo();
    }
    public void OnClearRegisterEvent() {
        if (mPartnerInfo != null) {
            BagManager.Instance.actionBagChange -= OnBagChange;
            MountManager.Instance.actionMountUpdate -= OnMountUpdate;
            MountManager.Instance.actionMountAttributeUpdate -= OnMountAttributeUpdate;
            MountManager.Instance.actionCareerSuccess -= OnMountCarerrUpSuccess;
            MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;

            if (mAddExpWindow != null) {
                mAddExpWindow.OnClearRegisterEvent();
            }
        }
    }

    /// <summary>
    /// Only a `horseuse` change rebuilds the whole panel; other team attributes are ignored.
    /// </summary>
    void OnTeamAttributeChange(TeamAttribute _attr, int _old, int _new) {
       
        switch (_attr) {
            case TeamAttribute.horseuse:
                this.SetPartnerInfo(mPartnerInfo);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Opens the item tip in `onlyget` mode for the clicked material; null clicks from empty slots
    /// do nothing.
    /// </summary>
    void OnClickItem(BagObjectInfo _go) {
        if (_go != null) {
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object> { _go as ItemInfo, ItemTipsOpenType.onlyget, false }, false);
        }

    }
    void OnRefreshMountLevelExp() {
        if (mCurMountInfo == null) {
            return;
        }
        // The level label comes from career and level together. Exp is shown as a fraction, so 30
        // of 120 gives a bar value of 0.25 and the text "30/120".
        mLabMountLevel.text = GameUtils.GetPartnerShowLevel(mCurMountInfo.careerId, mCurMountInfo.level);
        
        mProgressExp.value = (float)mCurMountInfo.exp / mCurMountInfo.maxExp;
        mLabMountExp.text = mCurMountInfo.exp + "/" + mCurMountInfo.maxExp;
    }

    /// <summary>
    /// Redraws every head first, then fills either the owned view or the unowned view, depending on
    /// `hasGet`.
    /// </summary>
    void OnRefreshCurMountInfo() {
        if (mCurMountInfo == null) {
            return;
        }
        foreach (MountHeadUI head in mListMountHeadUI) {
            head.RefreshUI();
        }
        // Shows the speed as a percent over 3.5: a movespeed of 7 gives (7 / 3.5 - 1) * 100 = 100,
        // so "+100%", and 3.5 gives "+0%".
        mLabMoveSpeed.text = "+" + (int)((mCurMountInfo.movespeed / 3.5 - 1) * 100) + "%";
        mLabMountName.text = mCurMountInfo.name;
        if (mCurMountInfo.hasGet) {
            Utils.SetActive(mTrMountGet, true);
            Utils.SetActive(mTrMountNotGet, false);
            OnRefreshMountLevelExp();
            mLabMountCombatValue.text = mCurMountInfo.combatValue.ToString();
            mLabRideInfo.text = LanguageManager.Instance.GetLanguage(mCurMountInfo.isRide ? LanguageTextId.RidingHorses_StateR : LanguageTextId.RidingHorses_Ride);
            // `index` counts only non-zero attributes. With three of them, slots 0 to 2 are filled
            // and the loop below hides slots 3 and 4.
            int index = 0;
            foreach (var kv in mCurMountInfo.sumAttributeSet) {
                //temp remove Attri of value equals zero.
                if (kv.Value == 0)
                {
                    continue;
                }
                if (index < mListBaseAttributeUI.Count) {
                    mListBaseAttributeUI[index].Show(true);
                    mListBaseAttributeUI[index].SetAttribute(kv.Key, kv.Value);

                }
                index++;
            }
            for (int i = index; i < mListBaseAttributeUI.Count; ++i) {
                mListBaseAttributeUI[i].Show(false);
            }

            // Repositioning after slots are shown or hidden lets the grid close the gaps.
            mGrAttriNode.Reposition();

            mCareerData = LoaderManager.Instance.GetConfigData<CareerData>(mCurMountInfo.careerId);
            // A missing `nextCareer` entry means the mount is at its top rank: the rank-up button
            // is hidden and the max marker shown.
            CareerData next = LoaderManager.Instance.GetConfigData<CareerData>(mCareerData.nextCareer);
            if (null == next)
            {
                Utils.SetActive(mBtnLevelup.transform, false);
                Utils.SetActive(mTrMountCareerMax, true);
                Utils.SetActive(mBtnLevelup.transform, false);
            }
            else
            {
                Utils.SetActive(mBtnLevelup.transform, true);
                Utils.SetActive(mTrMountCareerMax, false);
                Utils.SetActive(mBtnLevelup.transform, true);
            }
        }
        else {
            Utils.SetActive(mTrMountGet, false);
            Utils.SetActive(mTrMountNotGet, true);

            mLabDes.text = mCurMountInfo.des;
            var itemList = mCurMountInfo.GetMountItemList();
            // Fills one slot per required item. With 2 items, slots 0 and 1 are set and shown, and
            // slot 2 is cleared and hidden.
            for (int i = 0; i < mListMountItemCountUI.Count; ++i) {
                if (i < itemList.Count) {
                    mListMountItemCountUI[i].SetBagObjectInfo(itemList[i], itemList[i].count);
                    Utils.SetActive(mTrMountNotGet.Find("mat/node" + i), true);
                }
                else {
                    mListMountItemCountUI[i].SetBagObjectInfo(null, 0);
                    Utils.SetActive(mTrMountNotGet.Find("mat/node" + i), false);
                }
            }

            mLabNeedLevel.text= LanguageManager.Instance.GetLanguage(LanguageTextId.RidingHorses_LL, mCurMountInfo.needLevel);

            // Below the required master-partner level, only the level requirement is shown.
            // Otherwise the materials and the get button appear, and the button is greyed when
            // `CanUnLockMount` returns false.
            if (MyTeamInfo.Instance.masterPartner.level < mCurMountInfo.needLevel) {
                Utils.SetActive(mLabNeedLevel, true);
                Utils.SetActive(mGrMat.transform, false);
                Utils.SetActive(mTrGetOp, false);
            }
            else {
                if (MountManager.Instance.CanUnLockMount(mCurMountInfo)) {
                    Utils.SetActive(mTrGetOp, true);
                    Utils.SetActive(mLabNeedLevel, false);
                    Utils.SetActive(mGrMat.transform, true);
                    GameUtils.SetGreyBtn(mTrGetOp, false);
                }
                else {
                    Utils.SetActive(mTrGetOp, true);
                    Utils.SetActive(mLabNeedLevel, false);
                    Utils.SetActive(mGrMat.transform, true);
                    GameUtils.SetGreyBtn(mTrGetOp, true);
                }
            }
        }
        // Runs for both views; skills are refreshed last for either one.
        mGrMat.Reposition();

        OnRefreshSkill();
    }

    /// <summary>
    /// Fills skill slots in order, so slot i gets skill i while i is below the skill count (`i
    /// &lt;= Count - 1` is the same test). Extra slots get null.
    /// </summary>
    void OnRefreshSkill() {
        var skillList = mCurMountInfo.GetMountSkillsList();

        for (int i = 0; i < mMountSkillUIList.Count; i++) {
            if (i <= skillList.Count - 1) {
                mMountSkillUIList[i].RefreshUI(skillList[i], i);
            }
            else {
                mMountSkillUIList[i].RefreshUI(null, i);
            }
        }
    }

    void OnRefreshMountCareerUp() {
        //basic ui logic
        mCareerData = LoaderManager.Instance.GetConfigData<CareerData>(mCurMountInfo.careerId);
        // Looks up neighbours by id, not by `nextCareer`. The current cap comes from the previous
        // entry: maxLevel 60 with levelReduce 10 shows "Lv.50". With no previous entry it falls
        // back to the team `MaxLevel`.
        CareerData lastcareer = LoaderManager.Instance.GetConfigData<CareerData>(mCareerData.id - 1);
        CareerData nextcareer = LoaderManager.Instance.GetConfigData<CareerData>(mCareerData.id + 1);

        if (lastcareer == null) {
            mLabNowMountLevelMax.text = "Lv."+ (MyTeamInfo.Instance.MaxLevel - 0) + "";
        } else {
            mLabNowMountLevelMax.text = "Lv." + (lastcareer.maxLevel - lastcareer.levelReduce) + "";
        }

        // The next cap is taken from the current entry the same way.
        mLabNextMountLevelMax.text = "Lv." + (mCareerData.maxLevel - mCareerData.levelReduce) + "";

        mLabNowMountCareerNum.text =LanguageManager.Instance.GetLanguage( mCareerData.nameLid);

        // With no next career, the panel returns to the normal view.
        if (nextcareer != null) {
            mLabNextMountCareerNum.text = LanguageManager.Instance.GetLanguage(nextcareer.nameLid);
        }
        else {
            Utils.SetActive(mTrMountNormal, true);
            Utils.SetActive(mTrMountCareerUp, false);
        }

        // Each key and count parsed from `needItem` becomes a zero-count `ItemInfo` plus its
        // required count. Each UI slot i then shows entry i of both lists.
        var itemdict = Utils.GetIntDic(mCareerData.needItem);
        mNeeditemList.Clear();
        mNeeditemCountList.Clear();

        foreach (var kv in itemdict) {
            ItemInfo info = ItemInfo.NewItemInfo(kv.Key, 0);
            mNeeditemList.Add(info);
            mNeeditemCountList.Add(kv.Value);
        }
        for (int i = 0; i < mNeeditemListUI.Count; i++) {
            mNeeditemListUI[i].SetItem(mNeeditemList[i], mNeeditemCountList[i], true, false, true, true, false, false);
        }
       


        //logic field

        //MOUNT NEED
        List<string> needTestList = new List<string>();
     
        // Raising the rank requires both enough level and a qualityCount strictly below that
        // of the master partner's career.
        if (mCurMountInfo.showTownLevel >= mCareerData.needlevel && mCareerData.qualityCount < MyTeamInfo.Instance.masterPartner.GetCareerData().qualityCount) {
            // Both requirements are met: the request button is active and not grey, and both texts
            // stay empty.
            Utils.SetActive(mBtnCareerUpReq.transform, true);
            GameUtils.SetGreyBtn(mBtnCareerUpReq.transform, false); needTestList.Add(string.Empty); needTestList.Add(string.Empty);
            Utils.SetActive(mLabMountCareerNeedGold, true);
            mLabMountCareerNeedGold.text = ""+ mCareerData.gold.ToString("N0");
            Utils.SetActive(mTrMountNeedItem, true);
        }
        else {
            // At least one requirement is unmet: the button stays visible but greyed, and each
            // unmet requirement adds its language text.
            Utils.SetActive(mTrMountNeedItem, true);
            Utils.SetActive(mBtnCareerUpReq.transform, true);
            GameUtils.SetGreyBtn(mBtnCareerUpReq.transform, true);
            if (mCurMountInfo.showTownLevel >= mCareerData.needlevel) {
                needTestList.Add(string.Empty);
            }
            else {
                needTestList.Add(LanguageManager.Instance.GetLanguage(LanguageTextId.RidingHorses_NL, mCareerData.needlevel));
            }

            if (mCareerData.qualityCount < MyTeamInfo.Instance.masterPartner.GetCareerData().qualityCount) {
                needTestList.Add(string.Empty);
            }
            else {
                // The quality message is given `qualityCount + 1`, one above the mount career's
                // current count.
                needTestList.Add(LanguageManager.Instance.GetLanguage(LanguageTextId.TeamAttri_ZLNB_Upgrade, mCareerData.qualityCount + 1));
            }

            Utils.SetActive(mLabMountCareerNeedGold, true);
            mLabMountCareerNeedGold.text = "" + mCareerData.gold.ToString("N0");
        }

        // Guarantees that indices 0 and 1 exist before the labels read them.
        for (int i = needTestList.Count; i < 2; ++i) {
            needTestList.Add(string.Empty);
        }

        mLabMountNeedLevel.text = needTestList[1];
        mLabMountNeedCareer.text = needTestList[0];
    }
    void OnRefreshMountGetMat() {
        // Only recounts when the unowned view is showing, since only that view uses these material
        // slots.
        if (mCurMountInfo == null || !mTrMountNotGet.gameObject.activeSelf) {
            return;
        }

        //update req mat ui
        foreach (var skill in mListMountItemCountUI) {
            skill.OnRefreshCount();
        }
        mGrMat.Reposition();
    }

    void OnClickSelectMount(MountInfo _mount) {
        // Re-selecting the same mount does nothing. A change redraws the details, leaves the
        // rank-up view and hands the new mount to the exp window if it is open.
        if (mCurMountInfo != _mount) {
            mCurMountInfo = _mount;
            OnRefreshCurMountInfo();
            Utils.SetActive(mTrMountNormal, true);
            Utils.SetActive(mTrMountCareerUp, false);
            RefreshAddExpPartner(_mount);
        }
    }

    //获取坐骑
    void OnClickGetMount(GameObject _go) {
        // Either server-state check returning true stops the action; the same two checks guard
        // every action button here.
        if (GameUtils.IsServerPk(ServiceMapType.normal, true, LanguageTextId.FIGHTING_NOT_PAIMAI)) {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, LanguageTextId.FIGHTING_NOT_PAIMAI)) {
            return;
        }

        UIEventListener btnListenner = _go.GetComponent<UIEventListener>();
        if (mCurMountInfo == null) {
            return;
        }

        //req enough
        foreach (var needitem in mListMountItemCountUI) {
            if (needitem.IsEnough() == false) {
                GameNotice.ShowNotice(LanguageTextId.DonotHaveEnough);
                return;
            }
        }
        HorseGetReq req = new HorseGetReq();
        req.configid = mCurMountInfo.configID;
        NetworkManager.Instance.SendMsgToServer(req);

    }

    //提升坐骑经验
    void OnClickExpBtn() {
        if (GameUtils.IsServerPk(ServiceMapType.normal, true, LanguageTextId.FIGHTING_NOT_PAIMAI)) {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, LanguageTextId.FIGHTING_NOT_PAIMAI)) {
            return;
        }
        // Opens the shared exp window in `exp` mode.
        OnOpAddExpWindow(AddPartnerExpWindow.ExpOpType.exp);
    }

    //坐骑洗点
    public void OnClickWash() {

        if (GameUtils.IsServerPk(ServiceMapType.normal, true, LanguageTextId.FIGHTING_NOT_PAIMAI)) {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, LanguageTextId.FIGHTING_NOT_PAIMAI)) {
            return;
        }

        // The wash window opens only when the mount has at least one skill.
        int skillCount = mCurMountInfo.GetMountSkillsList().Count;
        if (skillCount > 0) {
            UIManager.Instance.OpenWindowByParam<MountWashWindow>(mCurMountInfo);

        }
        
    }
 

    /// <summary>
    /// Reacts only to `item` changes. Once `mCareerData` is set, this recounts the get materials
    /// and rebuilds the need lists without redrawing their UI slots. Before that, it does a full
    /// refresh.
    /// </summary>
    private void OnBagChange(ItemType _type, BagObjectInfo _info) {
        if (_type == ItemType.item) {
            if (mCareerData != null) {
                OnRefreshMountGetMat();

                mNeeditemList.Clear();
                mNeeditemCountList.Clear();
                var itemdict = Utils.GetIntDic(mCareerData.needItem);
                foreach (var kv in itemdict) {
                    ItemInfo info = ItemInfo.NewItemInfo(kv.Key, 0);
                    mNeeditemList.Add(info);
                    mNeeditemCountList.Add(kv.Value);
                }
            }
            else {
                OnRefreshCurMountInfo();
            }
        }
    }

    /// <summary>
    /// A mount update rebuilds the whole panel, then plays the head effect for that mount.
    /// </summary>
    void OnMountUpdate(MountInfo _mount) {
        SetPartnerInfo(mPartnerInfo);
        RefreshMountList(_mount);
    }

    void RefreshMountList(MountInfo _info) {
        foreach (var head in mListMountHeadUI) {
            head.RefreshEffect(_info);
        }
    }

    //坐骑相关属性更新
    void OnMountAttributeUpdate(MountInfo _mount, HorseAttribute _attri) {
        if (_mount == mCurMountInfo) {
            switch (_attri) {
                case HorseAttribute.exp:
                    OnRefreshMountLevelExp();
                    ShowMountExpEffect(_mount);
                    break;
                case HorseAttribute.level:
                    OnRefreshCurMountInfo();
                    OnRefreshMountCareerUp();
                    GameNotice.ShowNotice(LanguageTextId.RidingHorses_Lup, null, null, null, _mount.showTownLevel);
                    SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(108);
                    break;
                case HorseAttribute.career:
                    OnRefreshCurMountInfo();
                    OnRefreshMountCareerUp();
                    SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(112);
                    break;
                case HorseAttribute.skill:
                    OnRefreshSkill();
                    break;
                default:
                    break;
            }
        }

    }

    void ShowMountExpEffect(MountInfo _mount) {
        foreach (var head in mListMountHeadUI) {
            head.RefreshEffect(_mount);
        }
    }

    /// <summary>
    /// 坐骑进阶成功
    /// </summary>
    void OnMountCarerrUpSuccess() {
        OnRefreshMountLevelExp();
        OnRefreshCurMountInfo();
        OnRefreshMountCareerUp();
    }



    //骑乘坐骑
    void OnClickMountRide() {

        if (GameUtils.IsServerPk(ServiceMapType.normal, true, LanguageTextId.FIGHTING_NOT_PAIMAI)) {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, LanguageTextId.FIGHTING_NOT_PAIMAI)) {
            return;
        }
        if (mCurMountInfo != null) {
            // Toggles riding: sends the mount id with the opposite of its current `isRide` state.
            MsgManager.Instance.SendHorseGetReq(mCurMountInfo.id, !mCurMountInfo.isRide);
        }
    }

    void OnClickMountCareerUp() {

        if (GameUtils.IsServerPk(ServiceMapType.normal, true, LanguageTextId.FIGHTING_NOT_PAIMAI)) {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, LanguageTextId.FIGHTING_NOT_PAIMAI)) {
            return;

        }
        // The rank-up view is made visible before it is filled.
        Utils.SetActive(mTrMountCareerUp, true);
        Utils.SetActive(mTrMountNormal, false);
        OnRefreshMountCareerUp();
    }

    void OnClickMountGoBack() {
        Utils.SetActive(mTrMountCareerUp, false);
        Utils.SetActive(mTrMountNormal, true);
    }

    void OnClickMountCareerUpReq() {

        if (GameUtils.IsServerPk(ServiceMapType.normal, true, LanguageTextId.FIGHTING_NOT_PAIMAI)) {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, LanguageTextId.FIGHTING_NOT_PAIMAI)) {
            return;
        }

        // Falls back to the current career when there is no next one, so the notice below always
        // has a `changeLevel` to show.
        CareerData next = LoaderManager.Instance.GetConfigData<CareerData>(mCareerData.nextCareer);
        if (next == null) {
            next = mCareerData;
        }

        // 天级材料是否足够
        if (!GameUtils.IsHasEnoughItemCountToCareerUp(mCareerData.id)) {
            GameNotice.ShowNotice(LanguageTextId.TeamAttri_TJCL_NoEnough);
            return;
        }

        // 元宝是否足够
        if (!GameUtils.hasEnoughMoney(ShopCostType.gold, mCareerData.gold, true)) {
            return;
        }

        if (mCareerData.qualityCount < MyTeamInfo.Instance.masterPartner.GetCareerData().qualityCount) {
            // The request is sent only from the confirm callback of the notice, carrying the
            // mount's `id`.
            GameNotice.ShowNotice(LanguageTextId.RidingHorses_UpgradeR, delegate (object data) {
                HouseCareerUpReq req = new HouseCareerUpReq();
                req.id = mCurMountInfo.id;
                NetworkManager.Instance.SendMsgToServer(req);
            }, null, null, next.changeLevel);
        } else {
            GameNotice.ShowNotice(LanguageTextId.TeamAttri_ZLNB_UpgradeFirst);
        }

    }

    /// <summary>
    /// Created once from the prefab under `mTrAddExp` and reused by each later open.
    /// </summary>
    AddPartnerExpWindow mAddExpWindow;
    public Transform mTrAddExp;
    void OnOpAddExpWindow(AddPartnerExpWindow.ExpOpType _type) {
        if (mAddExpWindow == null) {
            GameObject go = LoaderManager.Instance.GetUIPrefab("AddPartnerExpWindow");
            Utils.SetTransParent(go, this.mTrAddExp);


            go.transform.localPosition = Vector3.zero;

            this.mAddExpWindow = go.GetComponent<AddPartnerExpWindow>();

        }

        // Opens with the scroll panel's depth; `actionSortPanel` then lets the owner reorder
        // panels before the container is shown.
        mAddExpWindow.OnOpenWindow(mPartnerInfo, _type, mCurMountInfo, this.mMountScroll.panel.depth);


        if (actionSortPanel != null) {
            actionSortPanel();
        }


        Utils.SetActive(mTrAddExp, true);

    }



    /// <summary>
    /// Updates the exp window only if it was ever created, passing the mount by named argument.
    /// </summary>
    void RefreshAddExpPartner(MountInfo _mount) {
        if (mAddExpWindow != null) {
            mAddExpWindow.RefreshInfo(_mount: _mount);
        }
    }

    /// <summary>
    /// 关闭经验窗口
    /// </summary>
    public void OnCloseAddExpWindow() {

        // 关闭经验窗口
        Utils.SetActive(mTrAddExp, false);
        // The container is hidden first, then the window runs its own close handling.
        if (mAddExpWindow != null) {
            mAddExpWindow.OnClickClose();
        }

    }
}
