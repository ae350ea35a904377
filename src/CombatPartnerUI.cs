/*
 * Displays one partner entry of the combat partner list from the CombatPartnerInfo held in Data,
 * and forwards taps and presses to the callbacks the window assigns. RefreshUI fills the name,
 * level, rank, career count and element icons, and greys the icon of a partner that cannot be
 * summoned now.
 */
using System;
using UnityEngine;

public class CombatPartnerUI : BetterScrollObject {

    public Action<CombatPartnerInfo> actionSummonPartner;
    public Action<bool, CombatPartnerInfo> actionPressCombatPartner;

    private Transform mTrPartner;

    private UILabel mLabName;
    private Transform mTrWuxing;
    private UILabel mLabLevel;
    private UILabel mLabCareerCount;
    private UISprite mSprIcon;

    private Transform mTrBk;

    private UILabel mLabRank;

    public WuxingBehaviour mWuxingBh;
    public UIGrid mGridWuxing;

    /// <summary>
    /// The child lookups assume a partner child holding name, level, careercount, icon and rank,
    /// and a bk child at the root that receives the press events.
    /// </summary>
    protected override void OnInit() {
        mTrPartner = transform.Find("partner");
        mLabName = mTrPartner.Find("name").GetComponent<UILabel>();

        mLabLevel = mTrPartner.Find("level").GetComponent<UILabel>();
        mLabCareerCount = mTrPartner.Find("careercount").GetComponent<UILabel>();
        mSprIcon = mTrPartner.Find("icon").GetComponent<UISprite>();

        mTrBk = transform.Find("bk");

        mLabRank = mTrPartner.Find("rank").GetComponent<UILabel>();

        UIEventListener listener = UIEventListener.Get(mTrBk.gameObject);
        listener.onPress = OnPressShowTips;
    }

    private CombatPartnerInfo nowWinPlayer {
        get {
            if (Data != null) {
                // This is a direct cast, so Data of any other type throws InvalidCastException.
                return (CombatPartnerInfo)Data;
            }
            return null;
        }
    }

    protected override void OnChange() {
        RefreshUI();
    }


    public void RefreshUI() {
        CombatPartnerInfo info = nowWinPlayer;

        if (info != null && info.partner != null) {
            PartnerInfo partner = info.partner;

            mLabName.text = partner.name;
            mLabLevel.text = partner.townLevel.ToString();
            mLabLevel.color = GameUtils.GetQualityColor(partner.QulityCount);
            mSprIcon.spriteName = partner.icon;

            mLabRank.text = partner.qualitylevel;
            CareerData career = LoaderManager.Instance.GetConfigData<CareerData>(partner.careerID);
            mLabCareerCount.text = career.qualityCount + string.Empty;
            mLabRank.color = GameUtils.qualityColor[partner.quality];

            mWuxingBh.SetPartnerInfo(partner);
            mGridWuxing.Reposition();

            // If the master's WinCtrl is missing, the method returns here and leaves the icon's
            // grey state as it was before this call.
            WinCtrl tmpwin = CombatStage.Instance.FindWinCtrl(MyTeamInfo.Instance.masterPartner.id);
            if (tmpwin == null) {
                return;
            }

            // The partner now acting for the master is never greyed, even if it is already
            // summoned.
            if (tmpwin.nowCombatCtrl != null && tmpwin.nowCombatCtrl.winPlayer.id == info.partner.id) {
                mSprIcon.SetGrey(false);
            } else {
                mSprIcon.SetGrey(info.hassummon == true || info.curhp <= 0);
            }
        }
        else {
            // Only the name and icon are reset; the other labels keep their previous text.
            mLabName.text = "??";
            mSprIcon.spriteName = string.Empty;
        }
    }

    public void OnClickSummon() {
        if (actionSummonPartner != null) {
            // nowWinPlayer is null here when Data is unset, and the callback receives that null.
            actionSummonPartner(nowWinPlayer);
        }
    }

    public void OnPressShowTips(GameObject _go, bool _press) {
        UIEventListener listener = _go.GetComponent<UIEventListener>();
        if (actionPressCombatPartner != null) {
            actionPressCombatPartner(_press, nowWinPlayer);
        }
    }
}
