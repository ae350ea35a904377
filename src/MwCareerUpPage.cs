/*
 * Drives a career rank-up panel for one partner, either the master partner or a pet, filling
 * labels from CareerData config rows and sending the rank-up request. SetPartnerInfo is the entry
 * point: it drops earlier event subscriptions and pooled effects, loads the current, previous and
 * next career rows, and subscribes to attribute, career-success and bag events. It then routes to
 * a master or pet refresh, or to a top-rank layout when the partner is at its last rank. The event
 * handlers redraw the panel, and a career attribute change reruns SetPartnerInfo as a whole.
 * OnClickJinJie checks the requirements in order and, after a confirmation notice, sends a
 * PetUpdateStarReq for both kinds of partner.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DraviLix;

public class MwCareerUpPage : MonoBehaviour {
    /// <summary>
    /// Root of the pet layout; SetPartnerInfo shows it, and hides mTrMaster, for any partner that
    /// is not the master partner.
    /// </summary>
    public Transform mTrPet;
    public Transform mTrMaster;
    /// <summary>
    /// Icon of the item consumed by a rank-up; clicking it opens the item tips window for
    /// mItemInfo.
    /// </summary>
    public UISprite mSprNeedItem;
    public UILabel mLabNeedItemCount;
    public Transform trhasdata;
    // 宠物
	public Transform mTrNeedItem;
    public Transform mTrPetJinJieBtn;
    public Transform mTrPetNeedGold;
    public UILabel mLabPetNeedGold;
    public UILabel mLabPetNeedLevel;
    public UILabel mLabPetNeedIntimacy;
    public Transform mTrPetNeedIntimacy;
    public UILabel mLabPetNowSkillLevelMax;
    public UILabel mLabPetNextSkillLevelMax;
    public UILabel mLabPetNowLevelMax;
    public UILabel mLabPetNextLevelMax;
    public UILabel mLabPetNowCrystalMax;
    public UILabel mLabPetNextCrystalMax;
    public UILabel mLabPetGetPoint;
    /// <summary>
    /// Name labels of the current career (0) and of the next one (1); at the top rank the second
    /// shows language text 448, which fills every next-rank label.
    /// </summary>
    public UILabel mLabNeedChengHao0;
    public UILabel mLabNeedChengHao1;
    /// <summary>
    /// Pooled effect shown on the pet button while it is usable; OnClearRegisterEvent returns it to
    /// the pool under id 509.
    /// </summary>
    ParticleCtrl mParticleEffectPet;
	public GameObject mGoEffectPet;
    /// <summary>
    /// Created once on the first usable pet refresh and then reused; its StraightAround component
    /// is pointed at the pet button through SetTarget.
    /// </summary>
    UIEffect mUIEffectPet;
    StraightAround mAroundEffectPet;
    // 仙尊
    public Transform mTrMasterCareerUpBtn;
    public UILabel mLabNeedmasterLevel;
    public UILabel mLabNeedTaskName;
    public UILabel mLabNeedTaskNameFlag;
    public UILabel mLabNeedGold;
    public UILabel mLabNowSkillLevelMax;
    public UILabel mLabNextSkillLevelMax;
    public UILabel mLabNowEquipLevelMax;
    public UILabel mLabNextEquipLevelMax;
    public Transform mTrNeedTask;
    public Transform mTrNeedGold;
    ParticleCtrl mParticleEffect;
    /// <summary>
    /// Pooled effect with id 1000, fetched once by OnRefreshMasterCareerUp and handed to
    /// mActionOnShowPromoteEffectOnModel.
    /// </summary>
    ParticleCtrl mParticlePromoted;
    public GameObject mGoEffect;
    UIEffect mUIEffect;
    StraightAround mAroundEffect;
    public Transform mTrQuanlity;
    public UILabel mLabnowMaxLevel;
    public UILabel mLabnextMaxLevel;
    public Transform mTrunlockCareer;
    public UILabel mLabunlockCareer;
    public UILabel mLabgetPoint;
    public UILabel mLabNeedCareer;
    public Transform mTrMasterMax;
    /// <summary>
    /// Static hook that receives the promotion effect; because it is static, every instance of this
    /// panel shares it, and a null value just skips the call.
    /// </summary>
    public static Action<ParticleCtrl> mActionOnShowPromoteEffectOnModel;

    /// <summary>
    /// Current career row, loaded from the partner's careerID.
    /// </summary>
    CareerData mCareerData;
    /// <summary>
    /// Row named by the current row's nextCareer; null means no next rank, which switches the
    /// refreshes to the top-rank layout.
    /// </summary>
    CareerData mNextCareerData;
    /// <summary>
    /// Row whose id is one below the current row's id; the "now" maximum-level labels read it, and
    /// without it the non-max refreshes fall back to Lv.100.
    /// </summary>
    CareerData mLastCareer;
    PartnerInfo mPartnerInfo;
    /// <summary>
    /// Count and item of the last entry parsed from needItem; with several entries only the last
    /// one is shown and tracked.
    /// </summary>
    private int needitemcount;
    private ItemInfo mItemInfo;

	/// <summary>
	/// Wires the item icon and both rank-up buttons; the two buttons share OnClickJinJie, which
	/// branches on whether the partner is the master.
	/// </summary>
	void Awake () {
        UIEventListener lis = UIEventListener.Get(mSprNeedItem.gameObject);
        lis.onClick = OnClickShowItemTips;
        InitMaster();
        InitPet();
	}

    void InitPet() {
        UIEventListener lis = UIEventListener.Get(mTrPetJinJieBtn.gameObject);
        lis.onClick = OnClickJinJie;
    }

    /// <summary>
    /// Fills the pet layout for a partner that has a next rank; SetPartnerInfo must have loaded
    /// mPartnerInfo and mCareerData first.
    /// </summary>
    void OnRefreshPetCareerUp() {
        if(mNextCareerData == null) {
            PetMaxCareerOp();
            return;
        }
		// The "now" cap comes from the previous row and the "next" cap from the current one: with
		// a previous row of maxLevel 120 and levelReduce 10, the now label reads Lv.110.
		if (mLastCareer == null) {
			mLabPetNowLevelMax.text = "Lv." + 100 + "";
		} else {
			mLabPetNowLevelMax.text = "Lv." + (mLastCareer.maxLevel - mLastCareer.levelReduce) + "";
		}
        mLabPetNextLevelMax.text = "Lv." + (mCareerData.maxLevel - mCareerData.levelReduce);
        mLabPetNowCrystalMax.text = mPartnerInfo.maxGrow.ToString();
        // The next growth cap is the partner's base growth plus the next row's bonus, while the
        // current cap is the partner's maxGrow as it stands.
        mLabPetNextCrystalMax.text = (mPartnerInfo.maxBaseGrowth + mNextCareerData.bonusGrowthServer).ToString();
        mLabPetNowSkillLevelMax.text = "Lv." + mCareerData.skillMaxLevelDesLid.ToString();
        mLabPetNextSkillLevelMax.text = "Lv." + mNextCareerData.skillMaxLevelDesLid.ToString();
        // Integer division drops the remainder: quality 2500 shows " + 2".
        mLabPetGetPoint.text = " + " + mNextCareerData.quality / 1000;
        // N0 formats with group separators and no decimals, so 12000 reads as 12,000 under a
        // culture that groups with commas.
        mLabPetNeedGold.text = string.Empty + mCareerData.gold.ToString("N0");
		// A pet's rank is capped by the master partner's qualityCount, not by a limit in its own
		// row.
		int careerMaxCount = LoaderManager.Instance.GetConfigData<CareerData> (
			MyTeamInfo.Instance.masterPartner.careerID).qualityCount;
		// Both branches show the item, gold and button; the checks only decide whether the button
		// is greyed and whether the glow effect is shown.
		if(mCareerData.qualityCount < careerMaxCount 
            && mPartnerInfo.showTownLevel >= mCareerData.needlevel && mPartnerInfo.intimacy >= mCareerData.needIntimacy) {
            Utils.SetActive(mTrNeedItem, true);
            Utils.SetActive(mTrPetNeedGold, true);
            Utils.SetActive(mTrPetJinJieBtn, true);
            GameUtils.SetGreyBtn(mTrPetJinJieBtn, false, true);
            if(mUIEffectPet == null) {
                mUIEffectPet = GameUtils.GetUIEffect(mGoEffectPet,100);
                mAroundEffectPet = Utils.GetOrAddComponent<StraightAround>(mGoEffectPet);
            }
            mParticleEffectPet = GameUtils.ShowUIEffect(mParticleEffectPet, mUIEffectPet, 509);
            mAroundEffectPet.SetTarget(mTrPetJinJieBtn);
        } else {
            Utils.SetActive(mTrNeedItem, true);
            Utils.SetActive(mTrPetNeedGold, true);
            Utils.SetActive(mTrPetJinJieBtn, true);
            GameUtils.SetGreyBtn(mTrPetJinJieBtn, true, true);
        }
        Utils.SetActive(mLabPetNeedLevel, true);
        Utils.SetActive(mLabNeedCareer, true);
        Utils.SetActive(mTrPetNeedIntimacy, true);
        List<string> needList = new List<string>();
        // Unmet requirements are collected in order: level, the rank cap set by the master, then
        // intimacy.
        if(mPartnerInfo.showTownLevel < mCareerData.needlevel) {
            needList.Add(LanguageManager.Instance.GetLanguage(2296, "Lv." + mCareerData.needlevel));
        }
		if (mCareerData.qualityCount >= careerMaxCount) {
			// The message carries the rank after the current one, e.g. qualityCount 3 gives 4.
			needList.Add(LanguageManager.Instance.GetLanguage(1172, mCareerData.qualityCount + 1));
		}
        if(mPartnerInfo.intimacy < mCareerData.needIntimacy) {
            needList.Add(LanguageManager.Instance.GetLanguage(3492, "Lv." + mCareerData.intimacyLv));
        }
        // The list is padded to three entries so the fixed indexes below never go out of range.
        // Reasons fill the labels from the last index backwards: with one unmet reason it lands in
        // needList[0] (the intimacy label), and the other two labels are cleared.
        for(int i = needList.Count; i < 3; i++) {
            needList.Add(string.Empty);
        }
        // With three unmet requirements the on-screen order is reversed: the level text goes to
        // the intimacy label and the intimacy text to the level label, while the cap text stays in
        // mLabNeedCareer.
        mLabPetNeedLevel.text = needList[2];
        mLabNeedCareer.text = needList[1];
        mLabPetNeedIntimacy.text = needList[0];
    }

    void InitMaster() {
        UIEventListener lis = UIEventListener.Get(mTrMasterCareerUpBtn.gameObject);
        lis.onClick = OnClickJinJie;
    }

    /// <summary>
    /// Fills the master layout. Career rows with type 0 skip all label work, but every call that
    /// gets past the top-rank check still fetches the promotion effect and passes it to the static
    /// hook.
    /// </summary>
    void OnRefreshMasterCareerUp() {
        if(mCareerData.type != 0) {
            if(mNextCareerData == null) {
                MasterMaxCareerOp();
                return;
            }
            // Skill and equipment caps come from the current and next rows; the level caps below,
            // as in the pet layout, come from the previous and current rows.
            mLabNowSkillLevelMax.text = "Lv." + mCareerData.skillMaxLevelDesLid.ToString();
            mLabNextSkillLevelMax.text = "Lv." + mNextCareerData.skillMaxLevelDesLid.ToString();
            mLabNowEquipLevelMax.text = "Lv." + mCareerData.equipMaxLevelDesLid.ToString();
            mLabNextEquipLevelMax.text = "Lv." + mNextCareerData.equipMaxLevelDesLid.ToString();
            Utils.SetActive(mTrQuanlity, true);
			if (mLastCareer == null) {
				mLabnowMaxLevel.text = "Lv.100";
			} else {
				mLabnowMaxLevel.text = "Lv." + (mLastCareer.maxLevel - mLastCareer.levelReduce);
			}
            mLabnextMaxLevel.text = "Lv." + (mCareerData.maxLevel - mCareerData.levelReduce);
            mLabgetPoint.text = " + " + mNextCareerData.quality / 1000;
            string unlockCareerName = string.Empty;
            // openCareer is a comma-separated id list; ids without a config row are skipped, names
            // are joined by newlines, and the unlock panel is shown only if at least one name was
            // found.
            List<int> list = Utils.GetIntListByComma(mNextCareerData.openCareer);
            int tempnumber = 0;
            foreach(int tempid in list) {
                CareerData cData = LoaderManager.Instance.GetConfigData<CareerData>(tempid);
                if(cData != null) {
                    if(tempnumber != 0) {
                        unlockCareerName += "\n";
                    }
                    unlockCareerName += LanguageManager.Instance.GetLanguage(cData.nameLid);
                    tempnumber += 1;
                }
            }
            mLabunlockCareer.text = unlockCareerName;
            Utils.SetActive(mTrunlockCareer, tempnumber > 0);
            List<string> needList = new List<string>();
            // Branches on whether a required task (needTask nonzero) is absent from the task list;
            // only that branch shows or hides the button glow, and otherwise the two branches set
            // the same panels.
            TaskInfo task = TaskManager.Instance.FindTaskByType(mCareerData.needTask);
            if(task == null && mCareerData.needTask != 0) {
                // Ready means the career task is finished and the displayed town level reaches
                // needlevel; only then is the button ungreyed and the task panel hidden.
                if(MyTeamInfo.Instance.hasFinishCareerTask && MyTeamInfo.Instance.masterPartner.showTownLevel >= mCareerData.needlevel) {
                    if(mUIEffect == null) {
                        mUIEffect = GameUtils.GetUIEffect(mGoEffect,100);
                        mAroundEffect = Utils.GetOrAddComponent<StraightAround>(mGoEffect);
                    }
                    mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 509);
                    mAroundEffect.SetTarget(mTrMasterCareerUpBtn);
                    if(mLabNeedTaskNameFlag != null) {
                        needList.Add(SetNormalColor(LanguageManager.Instance.GetLanguage(3326)));
                    }
                    Utils.SetActive(mTrMasterCareerUpBtn, true);
                    GameUtils.SetGreyBtn(mTrMasterCareerUpBtn, false, true);
                    Utils.SetActive(mTrNeedGold, true);
                    Utils.SetActive(mTrNeedItem, true);
                    Utils.SetActive(mTrNeedTask, false);
                } else {
                    if(mUIEffect != null) {
						// Hides an effect created by an earlier ready refresh; the pooled particle
						// stays taken until OnClearRegisterEvent or ReverEffect returns it.
						Utils.SetActive(mUIEffect.transform,false);
                    }
                    if(mLabNeedTaskNameFlag != null) {
                        needList.Add(SetRedColor(LanguageManager.Instance.GetLanguage(3327)));
                    }
                    Utils.SetActive(mTrMasterCareerUpBtn, true);
                    GameUtils.SetGreyBtn(mTrMasterCareerUpBtn, true, true);
                    Utils.SetActive(mTrNeedGold, true);
                    Utils.SetActive(mTrNeedItem, true);
                    Utils.SetActive(mTrNeedTask, true);
                }
                // The task description is always listed; the level requirement is added after it
                // only when the level is too low.
                if(MyTeamInfo.Instance.masterPartner.showTownLevel >= mCareerData.needlevel) {
                    needList.Add(SetNormalColor(LanguageManager.Instance.GetLanguage(mCareerData.taskDesLid)));
                } else {
                    needList.Add(SetNormalColor(LanguageManager.Instance.GetLanguage(mCareerData.taskDesLid)));
                    needList.Add(SetNormalColor(LanguageManager.Instance.GetLanguage(2296, "Lv." + mCareerData.needlevel)));
                }
                // A placeholder task info is built here, but nothing after this reads task.
                task = TaskInfo.NewTaskInfo(mCareerData.needTask, 0L);
            } else {
                if(MyTeamInfo.Instance.hasFinishCareerTask && MyTeamInfo.Instance.masterPartner.showTownLevel >= mCareerData.needlevel) {
                    if(mLabNeedTaskNameFlag != null) {
                        needList.Add(SetNormalColor(LanguageManager.Instance.GetLanguage(3326)));
                    }
                    Utils.SetActive(mTrMasterCareerUpBtn, true);
                    GameUtils.SetGreyBtn(mTrMasterCareerUpBtn, false, true);
                    Utils.SetActive(mTrNeedGold, true);
                    Utils.SetActive(mTrNeedItem, true);
                    Utils.SetActive(mTrNeedTask, false);
                } else {
                    // Unlike the other branch, this red status line is added even when the flag
                    // label is absent.
                    needList.Add(SetRedColor(LanguageManager.Instance.GetLanguage(3327)));
                    Utils.SetActive(mTrMasterCareerUpBtn, true);
                    GameUtils.SetGreyBtn(mTrMasterCareerUpBtn, true, true);
                    Utils.SetActive(mTrNeedGold, true);
                    Utils.SetActive(mTrNeedItem, true);
                    Utils.SetActive(mTrNeedTask, true);
                }
                if(MyTeamInfo.Instance.masterPartner.showTownLevel >= mCareerData.needlevel) {
                    needList.Add(SetNormalColor(LanguageManager.Instance.GetLanguage(mCareerData.taskDesLid)));
                } else {
                    needList.Add(SetNormalColor(LanguageManager.Instance.GetLanguage(mCareerData.taskDesLid)));
                    needList.Add(SetNormalColor(LanguageManager.Instance.GetLanguage(2296, "Lv." + mCareerData.needlevel)));
                }
            }
            // When the flag label exists, slot 0 holds the status line, slot 1 the task
            // description and slot 2 the level requirement or an empty string; padding to three
            // keeps the reads below in range.
            for(int i = needList.Count; i < 3; i++) {
                needList.Add(string.Empty);
            }
            Utils.SetActive(mLabNeedmasterLevel, true);
            Utils.SetActive(mLabNeedTaskName, true);
            if(mLabNeedTaskNameFlag != null) { Utils.SetActive(mLabNeedTaskNameFlag, true); }
            mLabNeedmasterLevel.text = needList[2];
            mLabNeedTaskName.text = needList[1];
            if(mLabNeedTaskNameFlag != null) { mLabNeedTaskNameFlag.text = needList[0]; }
            mLabNeedGold.text = string.Empty + mCareerData.gold.ToString("N0");
        }
        // The promotion effect is fetched from the pool only once and kept until
        // OnClearRegisterEvent returns it under id 1000.
        if(mParticlePromoted == null) {
            mParticlePromoted = ParticleCtrlPool.Instance.GetParticleCtrl(1000, true);
        }
        if (mActionOnShowPromoteEffectOnModel != null) {
            mActionOnShowPromoteEffectOnModel (mParticlePromoted);
        }
    }
    /// <summary>
    /// Wraps text in an NGUI color tag, closed by [-], only when
    /// GameArabicSupport.normalTextSupport is set; otherwise the text is returned unchanged.
    /// </summary>
    string SetNormalColor(string str) {
        if(GameArabicSupport.normalTextSupport) {
            return "[5f4d17]" + str + "[-]";
        } else {
            return str;
        }
    }
    /// <summary>
    /// Same as SetNormalColor with a red tag; used for the not-ready status line.
    /// </summary>
    string SetRedColor(string str) {
        if(GameArabicSupport.normalTextSupport) {
            return "[ff0000]" + str + "[-]";
        } else {
            return str;
        }
    }
    /// <summary>
    /// Top-rank master layout: every next-rank label shows language text 448 and the cost panels
    /// are hidden. The now-level label reads mLastCareer directly, so a previous career row must
    /// exist here.
    /// </summary>
    void MasterMaxCareerOp() {
        string tempstr = LanguageManager.Instance.GetLanguage(448);
        mLabNowSkillLevelMax.text = "Lv." + mCareerData.skillMaxLevelDesLid.ToString();
        mLabNextSkillLevelMax.text = tempstr;
        mLabNowEquipLevelMax.text = "Lv." + mCareerData.equipMaxLevelDesLid.ToString();
        mLabNextEquipLevelMax.text = tempstr;
        mLabnowMaxLevel.text = "Lv." + (mLastCareer.maxLevel - mLastCareer.levelReduce);
        mLabnextMaxLevel.text = tempstr;
        mLabgetPoint.text = tempstr;
        mLabNeedChengHao0.text = LanguageManager.Instance.GetLanguage(mCareerData.nameLid);
        mLabNeedChengHao1.text = tempstr;
        Utils.SetActive(mTrMasterMax, true);
        Utils.SetActive(mTrunlockCareer, false);
        Utils.SetActive(mTrNeedGold, false);
        Utils.SetActive(mTrNeedItem, false);
        Utils.SetActive(mTrNeedTask, false);
    }

    /// <summary>
    /// Top-rank pet layout: labels are filled before their panels are hidden, and the gold here is
    /// not N0-formatted, unlike in the non-max refresh.
    /// </summary>
    void PetMaxCareerOp() {
        string tempstr = LanguageManager.Instance.GetLanguage(448);
        mLabPetNowLevelMax.text = "Lv." + (mLastCareer.maxLevel - mLastCareer.levelReduce) + "";
        mLabPetNextLevelMax.text = tempstr;
        mLabPetNowCrystalMax.text = mPartnerInfo.maxGrow.ToString();
        mLabPetNextCrystalMax.text = tempstr;
        mLabPetNowSkillLevelMax.text = "Lv." + mCareerData.skillMaxLevelDesLid.ToString();
        mLabPetNextSkillLevelMax.text = tempstr;
        mLabPetGetPoint.text = tempstr;
        mLabNeedChengHao0.text = LanguageManager.Instance.GetLanguage(mCareerData.nameLid);
        mLabNeedChengHao1.text = tempstr;
        mLabPetNeedLevel.text = LanguageManager.Instance.GetLanguage(2296, "Lv." + mCareerData.needlevel);
        mLabPetNeedGold.text = string.Empty + mCareerData.gold;
        mLabPetNeedIntimacy.text = "Lv." + mCareerData.intimacyLv;
        Utils.SetActive(mTrMasterMax, true);
        Utils.SetActive(mTrNeedItem, false);
        Utils.SetActive(mLabPetNeedLevel, false);
        Utils.SetActive(mTrPetNeedIntimacy, false);
        Utils.SetActive(mTrPetJinJieBtn, false);
        Utils.SetActive(mTrPetNeedGold, false);
        Utils.SetActive(mLabNeedCareer, false);
    }

	/// <summary>
	/// Returns only the master button effect to the pool; the pet and promotion effects are left to
	/// OnClearRegisterEvent.
	/// </summary>
	public void ReverEffect() {
		if (mParticleEffect != null) {
			ParticleCtrlPool.Instance.RevertParticleCtrl(509, mParticleEffect);
			mParticleEffect = null;
		}
	}

    /// <summary>
    /// Entry point for showing a partner; calling it again for the same or another partner first
    /// undoes the earlier subscriptions, so handlers do not pile up.
    /// </summary>
    public void SetPartnerInfo(PartnerInfo _partnerInfo) {
        OnClearRegisterEvent();
        mPartnerInfo = _partnerInfo;
        // A null partner leaves the panel with no subscriptions; mPartnerInfo becomes null, so a
        // later OnClearRegisterEvent does nothing.
        if(_partnerInfo == null) {
            return;
        }
        mCareerData = LoaderManager.Instance.GetConfigData<CareerData>(mPartnerInfo.careerID);
        // The previous rank is taken as the row with an id one less; when that lookup is null, the
        // non-max refreshes show Lv.100.
        mLastCareer = LoaderManager.Instance.GetConfigData<CareerData>(mCareerData.id - 1);
        if(mPartnerInfo != null) {
            mPartnerInfo.actionAttributeChange += OnAttributeChange;
            MyTeamInfo.Instance.actionCareerUpdateSuccess += OnCareerUpdateSuccess;
            BagManager.Instance.actionBagChange += OnBagChange;
        }
        if(mPartnerInfo.isMasterPartner) {
            Utils.SetActive(mTrMaster, true);
            Utils.SetActive(mTrPet, false);
        } else {
            Utils.SetActive(mTrMaster, false);
            Utils.SetActive(mTrPet, true);
        }
        // At the top rank nextCareer is 0, so mNextCareerData is null and the later refreshes
        // (OnAttributeChange, OnCareerUpdateSuccess) show the top rank too.
        mNextCareerData = LoaderManager.Instance.GetConfigData<CareerData>(mCareerData.nextCareer);
        // The top-rank layout returns before the item and name code below, which reads
        // mNextCareerData.
        if(mPartnerInfo.isMaxCareer) {
            if(mPartnerInfo.isMasterPartner) {
                MasterMaxCareerOp();
            } else {
                PetMaxCareerOp();
            }
            return;
        }
        Utils.SetActive(mTrMasterMax, false);
        // needItem is split on ';' into entries and each entry on ',' into item id and count; the
        // loop leaves the last pair in mItemInfo and needitemcount, and an empty dictionary keeps
        // the values from an earlier call.
        Dictionary<int, int> upDic = Utils.GetIntDic(mCareerData.needItem, ';', ',');
        foreach(KeyValuePair<int, int> kv in upDic) {
            mItemInfo = ItemInfo.NewItemInfo(kv.Key, 0L);
            needitemcount = kv.Value;
        }
        GameUtils.SetBagItemIcon(mSprNeedItem, mItemInfo);
        // Both branches write the same owned/needed text, e.g. 3/5, so the check does not change
        // the label.
        if(GameUtils.IsHasEnoughItemCountToCareerUp(mCareerData.id)) {
            if(mLabNeedItemCount != null) {
                mLabNeedItemCount.text = BagManager.Instance.GetItemCountByConfigID(mItemInfo.configID) + "/" + needitemcount;
            }
        } else {
            if(mLabNeedItemCount != null) {
                mLabNeedItemCount.text = BagManager.Instance.GetItemCountByConfigID(mItemInfo.configID) + "/" + needitemcount;
            }
        }
        mLabNeedChengHao0.text = LanguageManager.Instance.GetLanguage(mCareerData.nameLid);
        mLabNeedChengHao1.text = LanguageManager.Instance.GetLanguage(mNextCareerData.nameLid);
        if(mPartnerInfo.isMasterPartner) {
            OnRefreshMasterCareerUp();
        } else {
            OnRefreshPetCareerUp();
        }
    }
    /// <summary>
    /// 当角色属性改变时
    /// </summary>
    void OnAttributeChange(WinAttributeType _type, int _old, int _new) {
        switch(_type) {
            case WinAttributeType.career:
                SetPartnerInfo(mPartnerInfo);
                break;
        }
    }
    /// <summary>
    /// 升阶成功
    /// </summary>
    void OnCareerUpdateSuccess(long _id) {
        if(MyTeamInfo.Instance.masterPartner.id == _id) {
            GameNotice.ShowNotice(158, null, null, null, mPartnerInfo.careerName); 
            OnRefreshMasterCareerUp();
            CareerData cd = MyTeamInfo.Instance.masterPartner.GetCareerData();
            if(cd == null) {
                return;
            }
            if(string.IsNullOrEmpty(cd.openCareer)){
                return;
            }
            UIManager.Instance.OpenWindow<OpNewCareerWindow>();
        } else {
            GameNotice.ShowNotice(338, null, null, null, mPartnerInfo.name, mPartnerInfo.careerName); 
            OnRefreshPetCareerUp();
        }
    }
    /// <summary>
    /// 监听背包变化
    /// </summary>
    void OnBagChange(ItemType _type, BagObjectInfo _info) {
        if(_info == null || mItemInfo == null) {
            return;
        }
        if(_info.configID == mItemInfo.configID) {
            mLabNeedItemCount.text = BagManager.Instance.GetItemCountByConfigID(mItemInfo.configID) + " / " + needitemcount;
        }
    }
    /// <summary>
    /// Opens the item tips window with the required item, the onlyget open type and false as its
    /// parameters; a null sender does nothing.
    /// </summary>
    public void OnClickShowItemTips(GameObject _go) {
        if(_go == null) {
            return;
        }
        UIEventListener lis = _go.GetComponent<UIEventListener>();
        ItemTipsOpenType type = ItemTipsOpenType.onlyget;
        UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object> {
            mItemInfo, type, false
        });
    }

    /// <summary>
    /// Checks run in order and the first failure shows its notice and stops, with the server PK map
    /// check first. The master path needs level, a finished career task, gold and items; the pet
    /// path needs level, intimacy, gold and items. Here the level check uses level, while the
    /// refresh labels use showTownLevel.
    /// </summary>
    public void OnClickJinJie(GameObject _go) {
        if(GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, 566)) {
            return;
        }
        if(_go == null) {
            return;
        }
        UIEventListener lis = _go.GetComponent<UIEventListener>();
        if (mPartnerInfo.isMasterPartner) {
            if(mCareerData.needlevel > mPartnerInfo.level) {
                GameNotice.ShowNotice(22);
                return;
            }
            if(!MyTeamInfo.Instance.hasFinishCareerTask) {
                GameNotice.ShowNotice(218); 
                return;
            }
            if(!GameUtils.hasEnoughMoney(ShopCostType.gold, mCareerData.gold, true)) {
                GameNotice.ShowNotice(2); 
                return;
            }
            if(!GameUtils.IsHasEnoughItemCountToCareerUp(mCareerData.id)){
                GameNotice.ShowNotice(157);
                return;
            }
            // The request is sent only from the confirmation callback, and masters and pets both
            // use PetUpdateStarReq with the partner id; the notice receives the next row's
            // changeLevel.
            GameNotice.ShowNotice(334, delegate (object a) {
                PetUpdateStarReq req = new PetUpdateStarReq();
                req.idpet = mPartnerInfo.id;
                NetworkManager.Instance.SendMsgToServer<PetUpdateStarReq>(req);
            }, null, null, mNextCareerData.changeLevel);
        } else {
            if(mCareerData.needlevel > mPartnerInfo.level) {
                GameNotice.ShowNotice(234);
                return;
            }
            if(mPartnerInfo.intimacy < mCareerData.needIntimacy) {
                GameNotice.ShowNotice(333);
                return;
            }
            if(!GameUtils.hasEnoughMoney(ShopCostType.gold, mCareerData.gold, true)) {
                GameNotice.ShowNotice(2);
                return;
            }
            if(!GameUtils.IsHasEnoughItemCountToCareerUp(mCareerData.id)) {
                GameNotice.ShowNotice(157);
                return;
            }
            GameNotice.ShowNotice(335, delegate (object a) {
                PetUpdateStarReq req = new PetUpdateStarReq();
                req.idpet = mPartnerInfo.id;
                NetworkManager.Instance.SendMsgToServer<PetUpdateStarReq>(req);
            }, null, null, mNextCareerData.changeLevel);
        }
    }
    /// <summary>
    /// Does nothing when no partner is set. Removing a handler that is not registered has no
    /// effect, so a second call only removes what is still there; each pooled effect is returned
    /// under the id it was fetched with, and its field is cleared so it is not returned twice.
    /// </summary>
    public void OnClearRegisterEvent() {
        if (mPartnerInfo != null) {
            mPartnerInfo.actionAttributeChange -= OnAttributeChange;
            MyTeamInfo.Instance.actionCareerUpdateSuccess -= OnCareerUpdateSuccess;
            BagManager.Instance.actionBagChange -= OnBagChange;
            if (mParticleEffect != null) {
                ParticleCtrlPool.Instance.RevertParticleCtrl(509, mParticleEffect);
                mParticleEffect = null;
            }
            if (mParticleEffectPet != null) {
                ParticleCtrlPool.Instance.RevertParticleCtrl(509, mParticleEffectPet);
                mParticleEffectPet = null;
            }
            if (mParticlePromoted != null) {
                ParticleCtrlPool.Instance.RevertParticleCtrl(1000, mParticlePromoted);
                mParticlePromoted = null;
            }
        }
    }

    public void OnClickClose() {
        UIManager.Instance.CloseWindow<MyAttribyteWindow>();
        UIManager.Instance.CloseWindow<MasterWindow>();
    }
}
