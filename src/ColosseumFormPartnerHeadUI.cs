/*
 * Shows one partner head in a scroll list: name, adjusted level, quality colour, combat value and
 * icons, plus a selection marker decided by the actionSelect callback. Clicking a slot index past
 * the unlocked partner count opens the handbook, unless the cross-server PK checks stop it.
 * Clicking a filled slot hands its PartnerInfo to actionClickPartner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ColosseumFormPartnerHeadUI : BetterScrollObject {
    public Action<PartnerInfo> actionClickPartner;
    public Func<PartnerInfo, bool> actionSelect;

    public Transform mTrPartner;
    public UISprite mSprIcon;
    public UISprite mSprQualityLevel;
    public UILabel mLabName;
    public UILabel mLabLevel;
    public UILabel mLabCombat;
    public Transform mTrSelect;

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
    /// <summary>
    /// An empty slot leaves the partner labels as they were and only clears the selection marker
    /// through RefreshSelect.
    /// </summary>
    public void RefreshUI() {
        PartnerInfo info = nowPartnerInfo;
        if (info != null) {
            Utils.SetActive(mTrPartner, true);
            mLabName.text = info.name;
            mLabLevel.text = GetLevel(info.level).ToString();
            mLabLevel.color = GameUtils.GetQualityColor(info.QulityCount);
            mLabCombat.text = string.Empty + info.combatValue;

            mSprQualityLevel.spriteName = info.qualityIcon;
            mSprIcon.spriteName = info.icon;
        }
        RefreshSelect();
    }

    public void ReverEffect() {
    }
    /// <summary>
    /// The marker shows only when a partner is present, a callback is set and that callback returns
    /// true.
    /// </summary>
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
	/// Subtracts the levelReduce of the career one id below the partner's own, when both career
	/// configs exist. For example, career 12 with career 11 reducing by 20 turns level 85 into 65.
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

    bool showFlag() {
		if (nowPartnerInfo.freeePoint / GameUtils.pointBase > 0) {
            return true;
        }
        return false;
    }

    public void OnClickPartner() {
        // A slot counts as locked past the unlocked count. With 3 of a maximum 5 unlocked, index 4
        // qualifies but 3 does not; once all are unlocked, any index from the count upward does.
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
        }
    }
    /// <summary>
    /// Opens partner tips only for a filled slot.
    /// </summary>
    public void OnClickIcon() {
        if (nowPartnerInfo == null) {
            return;
        }
        UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { nowPartnerInfo }, false);
    }
}
