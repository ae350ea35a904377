/*
 * Drives one partner slot of the formation selection list, showing a filled, empty or locked state
 * from the slot's PartnerInfo and its CurIndex compared with MyTeamInfo.maxPartnerCount. Filled
 * slots also show the follow marker, a free-point arrow, a rare frame for partners with a mall
 * skill, and a selection marker decided by actionSelect. Clicks first report the index through
 * actionCurNum, then go to the handbook, actionClickPartner, actionClickEmpty or actionClickLock.
 * The last two depend on which state RefreshUI made visible, so RefreshUI must have run for the
 * current data. Level-up, crystal and promote effects come from ParticleCtrlPool and play only on
 * the slot holding the given partner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ColosseumFormPetSelectUI : BetterScrollObject {
    public Action<PartnerInfo> actionClickPartner;
    public Action<PartnerInfo> actionClickEmpty;
    public Action<PartnerInfo> actionClickLock;
	public Action<int> actionCurNum;
    public Func<PartnerInfo, bool> actionSelect;

    public Transform mTrPartner;
    public UISprite mSprIcon;
    public UISprite mSprBk;
    public UISprite mSprQualityLevel;
    public UILabel mLabName;
    public UILabel mLabLevel;
    public UILabel mLabCombat;
    public Transform mTrSelect;
    public UISprite mSprFlag;
    public Transform mTrFollow;

    public Transform mTrEmpty;
    public Transform mTrLock;
    public UISprite mSprLock;
    public UILabel mLabLock;

    public Transform mTrArrow;
    public UIEffect mEffect;

    /// <summary>
    /// Rare frame, created on first need and afterwards hidden rather than recreated.
    /// </summary>
    private PetRareUI ui;
    /// <summary>
    /// Each of these effects is fetched from the pool on first use and kept for every later call.
    /// </summary>
    private ParticleCtrl mParticleEffect;
    private ParticleCtrl mParticlePromoteEffect;
	private ParticleCtrl mCrystalParticleEffect;

    protected override void OnInit() {
    }

    public PartnerInfo nowPartnerInfo {
        get {
            if (Data != null) {
                return Data as PartnerInfo;
            }
            return null;
        }
    }
    protected override void OnChange() {
        RefreshUI();
    }
    public void RefreshUI() {
        // The lock is hidden first so that a filled slot never keeps the lock from an earlier
        // empty state.
        Utils.SetActive(mTrLock, false);
        PartnerInfo info = nowPartnerInfo;
        if (info != null) {
            Utils.SetActive(mTrPartner, true);
            Utils.SetActive(mTrEmpty, false);
            mLabName.text = info.name;
            mLabLevel.text = GetLevel(info.level).ToString();
            mLabLevel.color = GameUtils.GetQualityColor(info.QulityCount);
            mLabCombat.text = string.Empty + info.combatValue;

            mSprQualityLevel.spriteName = info.qualityIcon;
            mSprIcon.spriteName = info.icon;

            mSprFlag.spriteName = info.partnerStateFlagIcon;
            // The follow marker shows only for the partner whose id matches
            // MyTeamInfo.showPartnerID.
            Utils.SetActive(mTrFollow, MyTeamInfo.Instance.showPartnerID == info.id);
            Utils.SetActive(mTrArrow, showFlag());
            if (info.HasMallSkill) {
                if (ui == null) {
                    ui = GameUtils.GetPetRareUI(mSprIcon.transform);
                }
                // Sizes the rare frame to the background sprite and draws it one depth above the
                // icon.
                ui.Refresh(mSprBk.width, mSprBk.height, mSprIcon.depth + 1);
                Utils.SetActive(ui.transform, true);
            }
            else {
                if (ui != null) {
                    ui.ReverEffect();
                    Utils.SetActive(ui.transform, false);
                }
            }

        }
        else {
            if (ui != null) {
                ui.ReverEffect();
                Utils.SetActive(ui.transform, false);
            }

            mSprFlag.spriteName = string.Empty;
            // Empty indexes below the unlocked count show the add placeholder; the rest show the
            // lock. Only the first index past the count, and only while more can still be
            // unlocked, gets text 1489 with the lock sprite; the others get 1488 with the handbook
            // sprite. With 3 of 5 unlocked, index 3 gets the first kind and index 4 the second.
            if (CurIndex < MyTeamInfo.Instance.maxPartnerCount) {
                Utils.SetActive(mTrLock, false);
                Utils.SetActive(mTrPartner, false);
                Utils.SetActive(mTrEmpty, true);
            }
            else {
                Utils.SetActive(mTrPartner, false);
                Utils.SetActive(mTrEmpty, false);
                Utils.SetActive(mTrLock, true);
                if (CurIndex == MyTeamInfo.Instance.maxPartnerCount && MyTeamInfo.Instance.maxPartnerCount < GameParamData.Instance.maxPartnerCount) {
                    mLabLock.text = LanguageManager.Instance.GetLanguage(1489);
                    mSprLock.spriteName = "lock_2d";
                }
                else {
                    mLabLock.text = LanguageManager.Instance.GetLanguage(1488);
                    mSprLock.spriteName = "handbook_3D";
                }
            }
        }
        RefreshSelect();
    }

    public void ReverEffect() {
        if (ui != null) {
            ui.ReverEffect();
        }
    }
    public void RefreshSelect() {
        PartnerInfo info = nowPartnerInfo;
        if (info != null) {
            if (actionSelect != null && actionSelect(info)) {
                Utils.SetActive(mTrSelect, true);
            }
            else {
                Utils.SetActive(mTrSelect, false);
            }
        }
        else {
            Utils.SetActive(mTrSelect, false);
        }
    }

    /// <summary>
    /// Reference equality decides whether this slot holds the partner. On each call the effect is
    /// reparented under mEffect on the UI layer and left running.
    /// </summary>
    public void ShowLevelUpEffect(PartnerInfo _info) {
        if (nowPartnerInfo == _info) {
            if (mParticleEffect == null) {
                mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1002, true);
            }
            Utils.SetLayer(mParticleEffect.gameObject, LayerManager.uiLayer);
            Utils.SetTransParent(mParticleEffect.gameObject, mEffect.transform);
            mParticleEffect.TurnOn = true;
            mParticleEffect.gameObject.SetActive(true);
        }
    }
	public void ShowCrystalEffect(PartnerInfo _info) {
		if (nowPartnerInfo == _info) {
			if(mCrystalParticleEffect == null) {
				mCrystalParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl (1003, true);
			}
			Utils.SetLayer(mCrystalParticleEffect.gameObject, LayerManager.uiLayer);
			Utils.SetTransParent(mCrystalParticleEffect.gameObject, mEffect.transform);
			mCrystalParticleEffect.TurnOn = true;
			mCrystalParticleEffect.gameObject.SetActive (true);
		}
	}
    public void ShowPromoteEffect(PartnerInfo info) {
        if (nowPartnerInfo == info) {
            if (mParticlePromoteEffect == null) {
                mParticlePromoteEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1001, true);
            }
            Utils.SetLayer(mParticlePromoteEffect.gameObject, LayerManager.uiLayer);
            Utils.SetTransParent(mParticlePromoteEffect.gameObject, mEffect.transform);
            mParticlePromoteEffect.TurnOn = true;
            mParticlePromoteEffect.gameObject.SetActive(true);
        }
    }
	/// <summary>
	/// Subtracts the levelReduce of career id careerID - 1 when both career configs exist;
	/// otherwise the level is returned unchanged.
	/// </summary>
	private int GetLevel(int _level) {
		CareerData config = LoaderManager.Instance.GetConfigData<CareerData>(nowPartnerInfo.careerID);
		if (config == null) {
			return _level;
		}
		CareerData transConfig = LoaderManager.Instance.GetConfigData<CareerData>(nowPartnerInfo.careerID - 1);
		if (transConfig == null) {
			return _level;
		}
		return _level - transConfig.levelReduce;
	}

    /// <summary>
    /// True when freeePoint divided by GameUtils.pointBase is above zero; this drives the arrow
    /// marker.
    /// </summary>
    bool showFlag() {
		if (nowPartnerInfo.freeePoint / GameUtils.pointBase > 0) {
            return true;
        }
        return false;
    }

    public void OnClickPartner() {
		if (actionCurNum != null) {
			actionCurNum(CurIndex);
		}
        // With 3 of 5 unlocked, index 4 opens the handbook while index 3 falls through: it is
        // empty and shows the lock from RefreshUI, so actionClickLock fires. Once all 5 are
        // unlocked, index 5 and beyond open the handbook.
        if ((MyTeamInfo.Instance.maxPartnerCount < GameParamData.Instance.maxPartnerCount && CurIndex > MyTeamInfo.Instance.maxPartnerCount) || (MyTeamInfo.Instance.maxPartnerCount >= GameParamData.Instance.maxPartnerCount && CurIndex >= MyTeamInfo.Instance.maxPartnerCount)) {
            if (GameUtils.IsServerPk(DraviLix.ServiceMapType.normal)) {
                return;
            }
            if (GameUtils.IsCurLevelServerPk(DraviLix.ServiceMapType.normal)) {
                return;
            }
            UIManager.Instance.OpenWindowByParam<HandBookWindow>(HandBookPage.book, false);
        }
        else if (nowPartnerInfo != null) {
            if (actionClickPartner != null) {
                actionClickPartner(nowPartnerInfo);
            }
        }
        else {
            if (GameUtils.IsServerPk(DraviLix.ServiceMapType.normal)) {
                return;
            }
            if (GameUtils.IsCurLevelServerPk(DraviLix.ServiceMapType.normal)) {
                return;
            }
            // Picks the callback by which placeholder is active, so it follows the state RefreshUI
            // last drew; both callbacks receive a null partner.
            if (mTrEmpty.gameObject.activeSelf) {
                if (actionClickEmpty != null) {
                    actionClickEmpty(nowPartnerInfo);
                }
            }
            else if (mTrLock.gameObject.activeSelf) {
                if (actionClickLock != null) {
                    actionClickLock(nowPartnerInfo);
                }
            }
        }
    }
    public void OnClickIcon() {
        if (nowPartnerInfo == null) {
            return;
        }
        UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { nowPartnerInfo }, false);
    }
}
