/*
 * Shows one partner's skill slots and a detail panel for the selected slot, and lets the player
 * learn, swap or level up skills. The public SetSkill(PartnerInfo, SkillInfo, int) is the entry
 * point: it sends any pending level-ups and rebuilds the slot widgets. SetBtn then chooses which
 * buttons and markers show for the selected slot, and RefreshInfo fills in its text, level cap,
 * extra skills and price. Level-ups are applied locally first: each accepted press raises
 * NowSkillInfo.level, adds one to upCount and adds the cost to running totals handed to
 * SkillManager. SendUpMsg later sends the batch as one request. clickSkillNum is the shared
 * selection that SetNowSkillInfo, SetBtn and RefreshSkillUI all read.
 */
using System.Collections.Generic;
using UnityEngine;


public class MwSkillPage : MonoBehaviour
{
    //技能描述
    public Transform mTrSkillData;
    public UILabel mLabTxt; //当前精灵可学习的技能数量

    public Transform mTrData;

    public UILabel mLabName;

    public UILabel mLabLevel;

    public UILabel mLabType;

    public UIScrollView mScrollDes;

    public UIPanel mScrollPanel;

    public UILabel mLabDes;

    public Transform mTrPrice;

    public UILabel mLabPrice;

    public UISprite mSprCostType;

    public Transform mTrToplevel;

    public UILabel mLabToplevelName;

    public UILabel mLabToplevelValue;

    public Transform mTrNoSkill;

    public UILabel mLabNoSkill;

    public Transform mTrIsAssistantSkill;

    public Transform mTrIsMaxLevel;


    //技能栏
    public Transform mTrSkillui;

    public UIGrid petSkillGrid;

    public UIGrid masterSkillGrid;

    /// <summary>
    /// Slot widgets in slot-number order. SetSkill creates them on demand and reuses them across
    /// partners; widgets beyond the current slot count are hidden, not destroyed.
    /// </summary>
    public List<PartnerSkillUI> mListPartnerSkillUI = new List<PartnerSkillUI>();

    //按钮栏

    public Transform               mTrChange;

    public Transform               mTrLevelUp;

    public Transform               mTrLearn;


    public Transform mTrChangeBtn;

    public Transform mTrLevelUpBtn;

    public Transform mTrLearnBtn;

    public GameObject mGoSpecialSkillUI;

    public Transform mTrSpecialSkill;

    public UIGrid mGridSpecialSkill;

    /// <summary>
    /// Index of the selected slot in mListPartnerSkillUI. Slots at or beyond
    /// mPartnerInfo.maxSkillNum are locked.
    /// </summary>
    private int clickSkillNum = 0;

    private PartnerInfo   mPartnerInfo;

    /// <summary>
    /// Skill of the selected slot, or null for an empty or locked slot. SetNowSkillInfo refreshes
    /// it from the slot widgets.
    /// </summary>
    public SkillInfo NowSkillInfo;
    
    /// <summary>
    /// Number of level-ups applied locally to NowSkillInfo but not yet sent. SendUpMsg sends it and
    /// zeroes it.
    /// </summary>
    private int upCount = 0;
    /// <summary>
    /// Running totals of gold (here) and mall money (next line) for the batched level-ups. After
    /// each press the total is handed to SkillManager, and CheckCanLevelSkill subtracts
    /// SkillManager's pending values from the player's balances.
    /// </summary>
    private int needgold = 0;
    private int mallmoney = 0;
    
    
    public void Awake()
    {
        // The level-up button is wired through LongPressHelper with two 0.1 second values instead
        // of a plain click. OnClickLevelUp reads LongPressHelper.mbPress to decide whether to keep
        // batching or to send.
        LongPressHelper.Get(mTrLevelUp.gameObject, OnClickLevelUp, 0.1f, 0.1f);
    }

    private void OnClickSkill(GameObject _go)
    {
        // SetSkill stored the slot index in parameter when it created the widget, so here it is
        // unboxed back as an int.
        UIEventListener skill = UIEventListener.Get(_go);
        int             numb  = (int) skill.parameter;
        clickSkillNum = numb;

        SetBtn();

        RefreshSkillUI();
    }

    #region SetSkill

    public void SetSkill(PartnerInfo _PartnerInfo, SkillInfo _skill, int scrollDepth)
    {
        // Keeps the description scroll panel one depth above the caller's panel so it draws on
        // top.
        mScrollPanel.depth = scrollDepth + 1;
        // Runs before mPartnerInfo is replaced. This way, effects are reverted on the old
        // partner's slots and pending level-ups are sent for the old NowSkillInfo.
        OnClearRegisterEvent();

        mPartnerInfo = _PartnerInfo;

        if (mPartnerInfo == null)
        {
            return;
        }

        // The header text is formatted with the partner's maxPassiveCount as its argument.
        mLabTxt.text = LanguageManager.Instance.GetLanguage(740, mPartnerInfo.maxPassiveCount);
        //技能栏

        clickSkillNum = 0;
        // The selection is reset to slot 0 before this call; the overload moves it to _skill's
        // slot when that skill is found.
        SetSkill(_skill);
    }

    public void OnClearRegisterEvent()
    {
        if (mPartnerInfo != null)
        {
            foreach (PartnerSkillUI mpskill in mListPartnerSkillUI)
            {
                // Reverts effects only when a partner was already set, so nothing is reverted on
                // the first call.
                mpskill.ReverEffect();
            }
        }

        SendUpMsg();
    }

    private void SetSkill(SkillInfo _skill = null)
    {
        List<SkillInfo> skillList = mPartnerInfo.GetAllSkillList();

        // Skills past maxSkillNum have no slot, so a SkillUseReq unequipping each one is sent to
        // the server. They stay in this call's list, but only the first maxSkillNum entries reach
        // a slot.
        if (skillList.Count > mPartnerInfo.maxSkillNum)
        {
            for (int i = mPartnerInfo.maxSkillNum; i < skillList.Count; i++)
            {
                DownSkill(skillList[i]);
            }
        }

        List<SkillInfo> tempSkillList = new List<SkillInfo>();
        for (int i = 0; i < skillList.Count; i++)
        {
            // Slots show entries made by SkillInfo.NewSkillInfo from configID and id, with level
            // and petSkillType carried over. Entries for which it returns null are skipped, so
            // later skills move one slot forward.
            SkillInfo tempInfo = SkillInfo.NewSkillInfo(skillList[i].configID, skillList[i].id);

            if (tempInfo != null)
            {
                tempInfo.level = skillList[i].level;

                tempInfo.petSkillType = skillList[i].petSkillType;

                tempSkillList.Add(tempInfo);
            }
        }

        // Pads the list to maxSkillNum with nulls, which become empty, learnable slots. Example:
        // maxSkillNum 4 and two skills give [s0, s1, null, null].
        for (int i = tempSkillList.Count; i < mPartnerInfo.maxSkillNum; i++)
        {
            tempSkillList.Add(null);
        }

        // AllSkillNum slots are shown in total; those from maxSkillNum upward are locked and get a
        // null skill.
        int allCount = mPartnerInfo.AllSkillNum;

        for (int i = 0; i < allCount; i++)
        {
            PartnerSkillUI psk = null;
            if (i < mListPartnerSkillUI.Count)
            {
                psk = mListPartnerSkillUI[i];
            }
            else
            {
                //创建新的
                GameObject psko = LoaderManager.Instance.GetUIPrefab("PartnerSkillUI");
                psko.name = "PartnerSkillUI" + i;



                // Slot 0 sits alone under mTrSkillui, and the rest go into the master or pet grid.
                // The grid is chosen by partner type only when the widget is created, because
                // reused widgets are not re-parented.
                if (i == 0)
                {
                    Utils.SetTransParent(psko, mTrSkillui);
                }
                else
                {
                    if (mPartnerInfo.isMasterPartner)
                    {
                        Utils.SetTransParent(psko, masterSkillGrid.transform);
                    }
                    else
                    {
                        Utils.SetTransParent(psko, petSkillGrid.transform);
                    }
                }

                psk           = psko.GetComponent<PartnerSkillUI>();
                psk.SkillNum = i;
                UIEventListener skuie = UIEventListener.Get(psko);
                // Stores the slot index for OnClickSkill to read back.
                skuie.parameter  = i;
                skuie.onClick = OnClickSkill;

                mListPartnerSkillUI.Add(psk);
            }
            Utils.SetActive(psk.transform, true);
            psk.NowPartnerInfo = mPartnerInfo;
            if (i < mPartnerInfo.maxSkillNum)
            {
                psk.NowSkillInfo = tempSkillList[i];
            }
            else
            {
                psk.NowSkillInfo = null;
            }
        }
        // Widgets left over from a partner with more slots are hidden, not destroyed.
        for (int i = allCount; i < mListPartnerSkillUI.Count; i++)
        {
            mListPartnerSkillUI[i].gameObject.SetActive(false);
        }

        petSkillGrid.Reposition();

        if (_skill != null)
        {
            // Matches by configID among filled slots only. With no match, IndexOf gives -1 and the
            // selection falls back to slot 0. Example: if _skill shares its configID with the
            // entry at index 2, clickSkillNum becomes 2.
            SkillInfo skill = tempSkillList.Find(a => a != null && a.configID == _skill.configID);
            int n = tempSkillList.IndexOf(skill);

            if (n < 0)
            {
                clickSkillNum = 0;
            }
            else
            {
                clickSkillNum = n;
            }
            SetNowSkillInfo();
        }

        SetBtn();
        RefreshSkillUI();
    }

    #endregion //技能栏设置

    private void SetNowSkillInfo()
    {
        // An out-of-range selection falls back to slot 0, which requires at least one widget in
        // the list.
        if (clickSkillNum < mListPartnerSkillUI.Count)
        {
            NowSkillInfo = mListPartnerSkillUI[clickSkillNum].NowSkillInfo;
        }
        else
        {
            NowSkillInfo = mListPartnerSkillUI[0].NowSkillInfo;
        }
    }

    #region SetBtn

    /// <summary>
    ///     设置按钮显示状态
    /// </summary>
    private void SetBtn()
    {
        // Re-reads the selected slot's skill so the branches below never act on a stale
        // NowSkillInfo.
        SetNowSkillInfo();

        // These markers start hidden, and only the branches below that need them turn them back
        // on. The three cases are a filled slot, an empty slot below maxSkillNum, and a locked
        // slot.
        Utils.SetActive(mTrIsMaxLevel, false);
        Utils.SetActive(mTrIsAssistantSkill, false);
        Utils.SetActive(mTrToplevel, false);
        Utils.SetActive(mTrData, (NowSkillInfo != null));
        // mTrNoSkill shows only for locked slots, that is, when clickSkillNum >= maxSkillNum.
        Utils.SetActive(mTrNoSkill, (clickSkillNum > mPartnerInfo.maxSkillNum - 1));


        if (clickSkillNum <= mPartnerInfo.maxSkillNum - 1)
        {
            if (NowSkillInfo != null)
            {
                Utils.SetActive(mTrLearn,   false);
                // The (true, true) call skips both the funds test and the career-maximum notices,
                // so it only asks whether the level caps still allow a level-up. Funds are checked
                // when the button is actually pressed.
                Utils.SetActive(mTrLevelUp, CheckCanLevelSkill(true, true));
                if (mPartnerInfo.isMasterPartner)
                {
                    Utils.SetActive(mTrChange,           true);
                }
                else
                {
                    // Pet assist skills cannot be swapped; they show the assist marker instead of
                    // the change button.
                    Utils.SetActive(mTrChange,           NowSkillInfo.petSkillType != DraviLix.PetSkillType.assist);
                    Utils.SetActive(mTrIsAssistantSkill, NowSkillInfo.petSkillType == DraviLix.PetSkillType.assist);
                }


                // At level 200 the price and the level-up button are hidden, and any batched
                // level-ups are sent at once.
                if (NowSkillInfo.level == 200)
                {
                    Utils.SetActive(mTrPrice,   false);
                    Utils.SetActive(mTrLevelUp, false);
                    SendUpMsg();
                    Utils.SetActive(mTrIsMaxLevel, true);
                }
                else
                {
                    Utils.SetActive(mTrPrice, true);
                }

                // Level-up cost and display data are keyed by the skill's current level.
                SkillLevelUpData data = LoaderManager.Instance.GetConfigData<SkillLevelUpData>(NowSkillInfo.level);


                // When a cap blocks further levels, mTrToplevel replaces the level-up button and
                // batched level-ups are sent. If the skill is at its own career maximum, only the
                // value label is used, with a fixed text, and the name label is hidden. Otherwise
                // the value label shows "Lv." plus a level taken from the data field for this
                // skill kind.
                if (data != null&& CheckCanLevelSkill(true, true)==false)
                {
                    if (mPartnerInfo.isMasterPartner)
                    {
                        if (NowSkillInfo.level ==
                            NowSkillInfo.GetMaxLevel(mPartnerInfo.careerID))
                        {
                            mLabToplevelValue.text = LanguageManager.Instance.GetLanguage(3452);
                            Utils.SetActive(mLabToplevelName, false);
                        }
                        else
                        {
                            // For master partners the field is chosen in this order: special
                            // skill, then passive, then any other kind.
                            if (NowSkillInfo.isSpecialSkill(mPartnerInfo))
                            {
                                mLabToplevelValue.text = "Lv." +
                                                         GameUtils.GetLevelUpShowLevel(data.partnerSkillLevel);
                            }
                            else if (NowSkillInfo.type == DraviLix.SkillType.passive)
                            {
                                mLabToplevelValue.text = "Lv." +
                                                         GameUtils.GetLevelUpShowLevel(data.passiveSkillMaxLevel);
                            }
                            else
                            {
                                mLabToplevelValue.text = "Lv." +
                                                         GameUtils.GetLevelUpShowLevel(data.normalMaxSkillLevel);
                            }

                            Utils.SetActive(mLabToplevelName, true);
                            mLabToplevelName.text = LanguageManager.Instance.GetLanguage(3453);
                        }
                        
                    }
                    else
                    {
                        if (NowSkillInfo.level ==
                            NowSkillInfo.GetMaxLevel(mPartnerInfo.careerID))
                        {
                            mLabToplevelValue.text = LanguageManager.Instance.GetLanguage(3452);
                            Utils.SetActive(mLabToplevelName, false);
                        }
                        else
                        {
                            // Pets have no special-skill case: passive skills use
                            // passiveSkillMaxLevel and all others use partnerSkillLevel.
                            if (NowSkillInfo.type == DraviLix.SkillType.passive)
                            {
                                mLabToplevelValue.text = "Lv." +
                                                         GameUtils.GetLevelUpShowLevel(data.passiveSkillMaxLevel);
                            }
                            else
                            {
                                mLabToplevelValue.text = "Lv." + GameUtils.GetLevelUpShowLevel(data.partnerSkillLevel);
                            }

                            Utils.SetActive(mLabToplevelName, true);
                            mLabToplevelName.text = LanguageManager.Instance.GetLanguage(3453);
                        }
                       
                    }
                    
                    Utils.SetActive(mTrToplevel, true);
                    Utils.SetActive(mTrLevelUp,  false);
                    SendUpMsg();
                }
            }
            else
            {
                // Empty slot: only the learn button shows, not greyed out, and the extra-skill
                // panel is hidden.
                Utils.SetActive(mTrLevelUp, false);
                Utils.SetActive(mTrChange,  false);
                Utils.SetActive(mTrLearn,   true);
                Utils.SetActive(mTrSpecialSkill,   false);

                GameUtils.SetGreyBtn(mTrLearnBtn,   false);
                mLabNoSkill.text = LanguageManager.Instance.GetLanguage(9419);
            }
        }
        else if (clickSkillNum > mPartnerInfo.maxSkillNum - 1)
        {
            Utils.SetActive(mTrChange,   false);
            Utils.SetActive(mTrLevelUp,  false);
            Utils.SetActive(mTrLearn,    true);
            // Locked slot: the learn button shows greyed out, and the label is formatted with the
            // LevelAddSkillCount value for this slot.
            GameUtils.SetGreyBtn(mTrLearnBtn,   true);
            // LevelAddSkillCount is a comma list indexed from initSkillCount. Example:
            // initSkillCount 3 and clickSkillNum 4 read element 1. An index outside the list
            // leaves mLabNoSkill with its previous text.
            List<int> listAddSkillCount = Utils.GetIntListByComma(mPartnerInfo.LevelAddSkillCount);
            if (clickSkillNum - mPartnerInfo.initSkillCount >= 0 &&
                clickSkillNum - mPartnerInfo.initSkillCount < listAddSkillCount.Count)
                mLabNoSkill.text = LanguageManager.Instance.GetLanguage(429, listAddSkillCount[clickSkillNum - mPartnerInfo.initSkillCount]);
        }

        // Runs in all three cases; with no skill selected it only hides the extra-skill panel.
        RefreshInfo();
    }

    #endregion

    private void RefreshInfo()
    {
        if (NowSkillInfo == null)
        {
            Utils.SetActive(mTrSpecialSkill,   false);
            return;
        }
        SkillInfo info = NowSkillInfo;
        mLabName.text = info.name;

        // Passive skills show their type name; other skills show their group name.
        if (info.type == DraviLix.SkillType.passive)
        {
            mLabType.text = info.showTypeName;
        }
        else
        {
            mLabType.text = info.groupName;
        }

        mLabDes.text = info.GetDetailDes();
        mScrollDes.ResetPosition();

        // The partner's level selects the cap row. If that row is missing, the level text, extra
        // skills and price keep their previous values.
        LevelUpData dataPartner = LoaderManager.Instance.GetConfigData<LevelUpData>(mPartnerInfo.level);

        if (dataPartner == null)
        {
            Debug.LogError("cannot find 'levelup' ID : " + mPartnerInfo.level);
            return;
        }
        // The shown maximum is the lower of the skill's career maximum and the partner-level cap
        // for its kind. Pet non-passive skills are the exception and use partnerMaxSkillLevel
        // alone. Example: a passive skill at level 25 with career maximum 60 and
        // passiveSkillMaxLevel 40 shows 25/40.
        int max = 0;
        if (mPartnerInfo.isMasterPartner)
        {
            if (info.isSpecialSkill(MyTeamInfo.Instance.masterPartner))
            {
                max = Mathf.Min(info.GetMaxLevel(mPartnerInfo.careerID),dataPartner.partnerMaxSkillLevel);
            }
            else if (info.type == DraviLix.SkillType.passive)
            {
                max = Mathf.Min(info.GetMaxLevel(mPartnerInfo.careerID),dataPartner.passiveSkillMaxLevel);
            }
            else
            {
                max = Mathf.Min(info.GetMaxLevel(mPartnerInfo.careerID),dataPartner.normalMaxSkillLevel);
            }
        }
        else
        {
            if (info.type == DraviLix.SkillType.passive)
            {
                max = Mathf.Min(info.GetMaxLevel(mPartnerInfo.careerID),dataPartner.passiveSkillMaxLevel);
            }
            else
            {
                max = dataPartner.partnerMaxSkillLevel;
            }
        }

        mLabLevel.text = LanguageManager.Instance.GetLanguage(5823,info.level + "/" + max);

        List<SpecialSkillUI> scrollList = new List<SpecialSkillUI>();
        // The extra-skill panel is visible only for the master partner with a non-empty
        // skillextra, but its children are filled either way.
        Utils.SetActive(mTrSpecialSkill, mPartnerInfo.isMasterPartner == true && string.IsNullOrEmpty(info.skillextra) == false && info != null);
        List<int> extraList = Utils.GetIntListByComma(info.skillextra);
        scrollList.Clear();
        for (int i = 0; i < extraList.Count; i++)
        {
            // Children are looked up by the name "ui" plus their index and cloned from
            // mGoSpecialSkillUI when missing, so the pool only grows and is reused.
            Transform tr = mTrSpecialSkill.Find("ui" + i);
            if (tr == null)
            {
                GameObject go = Instantiate(mGoSpecialSkillUI) as GameObject;
                go.name = "ui" + i;
                Utils.SetTransParent(go, mTrSpecialSkill);
                tr = go.transform;
            }
            Utils.SetActive(tr, true);
            SpecialSkillUI shillUI = tr.GetComponent<SpecialSkillUI>();
            shillUI.actionOnClick = OnClickSpecialSkill;
            shillUI.Refresh(extraList[i]);
            scrollList.Add(shillUI);
        }


        // Hides leftover children after the last one used, stopping at the first missing name; 100
        // bounds the search.
        for (int i = scrollList.Count; i < 100; i++)
        {
            Transform tr = mTrSpecialSkill.Find("ui" + i);
            if (tr != null)
            {
                Utils.SetActive(tr, false);
            }
            else
            {
                break;
            }
        }

        mGridSpecialSkill.Reposition();

        if (mPartnerInfo.isMasterPartner)
        {
            // Price comes from the row for the skill's level: master partners use gold or
            // mallMoney, pets use partnerGold or partnerMallMoney, chosen by costType. "N0" adds
            // group separators, so 12500 shows as 12,500 under an English culture.
            SkillLevelUpData data = LoaderManager.Instance.GetConfigData<SkillLevelUpData>(info.level);

            // A missing row returns before the cost icon is updated.
            if (data == null)
            {
                return;
            }

            if (NowSkillInfo.costType == DraviLix.ShopCostType.gold)
            {
                mLabPrice.text = data.gold.ToString("N0");
            }
            else
            {
                mLabPrice.text = data.mallMoney.ToString("N0");
            }
        }
        else
        {
            SkillLevelUpData data = LoaderManager.Instance.GetConfigData<SkillLevelUpData>(info.level);

            if (data == null)
            {
                return;
            }

            if (NowSkillInfo.costType == DraviLix.ShopCostType.gold)
            {
                mLabPrice.text = data.partnerGold.ToString("N0");
            }
            else
            {
                mLabPrice.text = data.partnerMallMoney.ToString("N0");
            }
        }
        GameUtils.SetShopCostTypeIcon(mSprCostType, NowSkillInfo.costType);
    }

    private void OnClickSpecialSkill(int id)
    {
        // The tips window receives the extra skill id as its only parameter.
        UIManager.Instance.OpenWindowByParamList<SpecialSkillTipsWindow>(new List<object>(){id});
    }

    private void OnSkillChange(SkillInfo _skillinfo)
    {
        // Runs after a local level-up: re-reads the slot's skill, recomputes buttons and detail
        // text, and redraws the slots before the effect and sound play.
        SetNowSkillInfo();
        SetBtn();
        RefreshSkillUI();
        ShowLevelUpEffect();
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(108);
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotice(368);
        }
    }

    private void ShowLevelUpEffect()
    {
        foreach (PartnerSkillUI pskUI in mListPartnerSkillUI)
        {
            // Each slot is passed the current skill.
            pskUI.ShowLevelUpEffect(NowSkillInfo);
        }
    }

    protected PartnerInfo GetPartnerInfo()
    {
        return mPartnerInfo;
    }

    private void RefreshSkillUI()
    {
        foreach (PartnerSkillUI pskUI in mListPartnerSkillUI)
        {
            // The predicate reads clickSkillNum when it is called, not when it is assigned, so the
            // next RefreshUI reflects the current selection.
            pskUI.actionSelect = (a => { return a == clickSkillNum; });
            pskUI.RefreshUI();
        }
    }

    #region 按钮事件

    public void OnClickChangeSkill()
    {
        // Both server checks end the click when they return true; the same pair also guards the
        // learn and level-up buttons.
        if (GameUtils.IsServerPk(DraviLix.ServiceMapType.normal, true, 566))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(DraviLix.ServiceMapType.normal, true, 566))
        {
            return;
        }
        // The swap window opens only when some skill group has a candidate. It receives the
        // partner, the change mode and the skill being replaced.
        if (CanOpenSkillWindow())
        {
            UIManager.Instance.OpenWindowByParamList<SkillWindow>(new List<object> {mPartnerInfo, SkillPage.change, NowSkillInfo});
        }
        else
        {
            GameNotice.ShowNotice(295);
        }
    }

    private void OnClickLevelUp(GameObject _go)
    {
        if (GameUtils.IsServerPk(DraviLix.ServiceMapType.normal, true, 566))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(DraviLix.ServiceMapType.normal, true, 566))
        {
            return;
        }
        // Unlike the check in SetBtn, this one includes funds and may show notices.
        if (CheckCanLevelSkill(true))
        {
            SkillLevelUpData data = LoaderManager.Instance.GetConfigData<SkillLevelUpData>(NowSkillInfo.level);

            if (data != null)
            {
                // Adds this level's cost to the running total and hands the total to SkillManager.
                if (NowSkillInfo.costType == DraviLix.ShopCostType.gold)
                {
                    needgold+= mPartnerInfo.isMasterPartner ? data.gold :  data.partnerGold;
                    SkillManager.Instance.SetTmpLevelValue(needgold);
                }
                else
                {
                    mallmoney+= mPartnerInfo.isMasterPartner? data.mallMoney :data.partnerMallMoney;
                    SkillManager.Instance.SetTmpMallMoneyLevelValue(mallmoney);
                }
            }
            // The level is raised locally and counted; the server learns of it only through
            // SendUpMsg.
            NowSkillInfo.level++;
            upCount++;
            OnSkillChange(NowSkillInfo);
        }
        else
        {
            // A refused press sends whatever was batched so far.
            SendUpMsg();
        }

        // Once the button is no longer held, the batch is sent. A single tap therefore sends one
        // level-up right away, while a long press sends all its levels after release or after a
        // refusal.
        if (LongPressHelper.mbPress == false)
        {
            SendUpMsg();
        }
    }


    private void SendUpMsg()
    {
        // With no current skill nothing is sent, and upCount keeps its value.
        if (NowSkillInfo == null) return;
        if(upCount>0)
        {
            // Sends the whole batch as one request with the skill id and the count, then zeroes
            // the counters.
            MsgManager.Instance.SendSkillUpReq(NowSkillInfo.id, upCount);
            upCount = 0;
            needgold = 0;
            mallmoney = 0;
        }
    }

    private void DownSkill(SkillInfo _info)
    {
        // Unequips one skill: idskilldown is its id (0 for null) and idskillup is 0.
        SkillUseReq msg = new SkillUseReq();
        msg.idpet = mPartnerInfo.id;
        msg.idskilldown = _info == null ? 0 : _info.id;
        msg.idskillup = 0;

        NetworkManager.Instance.SendMsgToServer(msg);
    }

    public void OnClickLearnSkill()
    {
        if (GameUtils.IsServerPk(DraviLix.ServiceMapType.normal, true, 566))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(DraviLix.ServiceMapType.normal, true, 566))
        {
            return;
        }
        if(CanOpenSkillWindow())
        {
            // Learn mode gets no current skill, and a refusal shows a different notice from the
            // one the swap button shows.
            UIManager.Instance.OpenWindowByParamList<SkillWindow>(new List<object> {mPartnerInfo, SkillPage.learn, null});   
        }
        else
        {
            GameNotice.ShowNotice(531);
        }
    }

    private bool CanOpenSkillWindow()
    {
        // Returns true as soon as any group from 0 to maxGroup - 1 has a candidate, and false once
        // every group turns out empty.
        for (int i = 0; i < SkillWindow.maxGroup; i++)
        {
            List<SkillInfo> newList = SkillManager.Instance.GetPartnerSkillList(i, mPartnerInfo, true);

            if (newList.Count > 0)
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    /// <summary>
    /// The checks run in order. A skill and a LevelUpData row for the partner's level must exist,
    /// and the skill's level must be below the partner-level cap for its kind. Master skills must
    /// also be below their career maximum, and unless nomoney is set the cost must be affordable.
    /// _notice works in opposite ways in the two halves: career-maximum notices show only when it
    /// is false, funds notices only when it is true.
    /// </summary>
    private bool CheckCanLevelSkill(bool _notice = false,bool nomoney=false)
    {
        if (NowSkillInfo == null)
        {
            return false;
        }

        LevelUpData data = LoaderManager.Instance.GetConfigData<LevelUpData>(mPartnerInfo.level);

        if (data == null)
        {
            return false;
        }

        if (mPartnerInfo.isMasterPartner)
        {
            if (NowSkillInfo.isSpecialSkill(mPartnerInfo))
            {
                if (NowSkillInfo.level >= data.partnerMaxSkillLevel)
                {
                    return false;
                }
            }
            else if (NowSkillInfo.type == DraviLix.SkillType.passive)
            {
                if (NowSkillInfo.level >= data.passiveSkillMaxLevel)
                {
                    return false;
                }
            }
            else
            {
                if (NowSkillInfo.level >= data.normalMaxSkillLevel)
                {
                    return false;
                }
            }
            if (NowSkillInfo.level >= NowSkillInfo.GetMaxLevel(mPartnerInfo.careerID))
            {
                // Which notice shows depends on whether the career maximum is below 100.
                if (NowSkillInfo.GetMaxLevel(mPartnerInfo.careerID) < 100)
                {
                    if (!_notice)
                    {
                        GameNotice.ShowNotice(232);
                    }
                    return false;
                }
                else
                {
                    if (!_notice)
                    {
                        GameNotice.ShowNotice(145);
                    }
                    return false;
                }
            }
        }
        else
        {
            if (NowSkillInfo.type == DraviLix.SkillType.passive)
            {
                if (NowSkillInfo.level >= data.passiveSkillMaxLevel)
                {
                    return false;
                }
            }
            else
            {
                if (NowSkillInfo.level >= data.partnerMaxSkillLevel)
                {
                    return false;
                }
            }
        }

        if (nomoney == false)
        {
            SkillLevelUpData levelData = LoaderManager.Instance.GetConfigData<SkillLevelUpData>(NowSkillInfo.level);

            if (levelData == null)
            {
                return false;
            }

            int needmoney = 0;

            if (NowSkillInfo.costType == DraviLix.ShopCostType.gold)
            {
                needmoney = mPartnerInfo.isMasterPartner ? levelData.gold : levelData.partnerGold;
                // Pending gold from batched level-ups is subtracted along with this level's cost.
                // Example: gold 1000, pending 600 and cost 300 give 100, which passes.
                var needGolder = MyTeamInfo.Instance.gold - SkillManager.Instance.GetSkillTmpValue  - needmoney;

                if (needGolder < 0)
                {
                    // With _notice set, the first shortfall only shows notice 552 and refuses.
                    // Once that notice's callback has set isAlreadyShowNotEnoughNotice, later
                    // shortfalls fall through to mall money.
                    if (!GameUtils.isAlreadyShowNotEnoughNotice && _notice)
                    {
                        GameNotice.ShowNotice(552, (a) =>
                        {
                            GameUtils.isAlreadyShowNotEnoughNotice = true;
                        });
                        return false;
                    }
                    else
                    {
                        // The gold shortfall is then covered from mall money minus its pending
                        // amount. Example: gold 100, no pending gold and cost 300 give -200; mall
                        // money 500 with none pending leaves 300, so the level-up is allowed.
                        if (MyTeamInfo.Instance.mallMoney + needGolder - SkillManager.Instance.GetSkillTmpMallMoneyValue < 0)
                        {
                            if (_notice)
                            {
                                // The notice's callback opens the auction house store page at
                                // goldboxId.
                                GameNotice.ShowNotice(607, (a) =>
                                {
                                    UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>
                                    { AuctionHousePage.store, GameParamData.Instance.goldboxId});
               
                                });
                            }
                            
                            return false;
                        }
                    }
                }
            }
            else
            {
                needmoney = mPartnerInfo.isMasterPartner ? levelData.mallMoney : levelData.partnerMallMoney;
                // For mall-money costs, gold already overspent by pending level-ups is taken from
                // mall money first. Example: gold 100 and pending gold 250 give -150; mall money
                // 400, none pending, and cost 200 leave 50, which passes.
                var needGolder = MyTeamInfo.Instance.gold - SkillManager.Instance.GetSkillTmpValue;
                var needMallMoney =
                    needGolder < 0
                        ? MyTeamInfo.Instance.mallMoney + needGolder -
                          SkillManager.Instance.GetSkillTmpMallMoneyValue - needmoney
                        : MyTeamInfo.Instance.mallMoney - SkillManager.Instance.GetSkillTmpMallMoneyValue - needmoney;
                    
                if (needMallMoney < 0)
                {
                    if (_notice)
                    {
                        GameNotice.ShowNotice(607, (a) =>
                        {
                            UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>
                            { AuctionHousePage.store, GameParamData.Instance.goldboxId});
               
                        });
                    }
                    return false;
                }
            }
        }

        // Also reached when gold is short but mall money covers the difference.
        return true;
    }
}
