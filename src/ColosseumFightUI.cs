/*
 * Renders one opponent row of the colosseum list from a ColosseumPosInfo and reports a click on
 * its head through actionClick, unless the player is in combat or in a team.
 */
using System;
using UnityEngine;

public class ColosseumFightUI : BetterScrollObject {
    public UILabel mServer;
    public UILabel mType;
    public UILabel mIndex;
    public UILabel mName;
    public UILabel mNum;
    public UISprite mHead;
    public UISprite mIcon;
    public UIEventListener uiEvent;

    public Action<ColosseumPosInfo> actionClick;

    private ColosseumPosInfo info;
    protected override void OnInit() {
        uiEvent.onClick = OnClickHead;
    }
    protected override void OnChange() {
        // Data that is not a ColosseumPosInfo leaves info null and the labels unchanged. Role ids
        // of 10000 or below show a localized text in place of the name.
        info = Data as ColosseumPosInfo;
        if (info != null) {
            mServer.text = "S-" + info.serverId.ToString();
            mIndex.text = "No." + info.rank.ToString();
            mName.text = info.name;
            if (info.roleId <= 10000L) {
                mName.text = LanguageManager.Instance.GetLanguage(4472);
            }
            mNum.text = ColosseumManager.Instance.GetLevel(info.job, info.level).ToString();
            mNum.color = ColosseumManager.Instance.GetColor(info.job);
            PitMateData mate = LoaderManager.Instance.GetConfigData<PitMateData>(info.group);
            if (mate != null) {
                mType.text = LanguageManager.Instance.GetLanguage(mate.team_name);
            }
            ModelData model = LoaderManager.Instance.GetConfigData<ModelData>(info.head);
            if (model != null) {
                mHead.spriteName = model.icon;
            }
            mIcon.spriteName = GameUtils.GetCountryIconById(info.country);
        }
    }
    void OnClickHead(GameObject go) {
        // Combat is checked before team membership, each with its own notice, and either one keeps
        // the click from reaching actionClick.
        if (MainGame.Instance != null && MainGame.Instance.isInCombat) {
            GameNotice.ShowNotice(707);
            return;
        }
        if (MyTeamInfo.Instance.teamid > 0) {
            GameNotice.ShowNotice(697);
            return;
        }
        if (actionClick != null) {
            actionClick(info);
        }
    }
}
