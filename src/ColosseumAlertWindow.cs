/*
 * Shows a confirmation popup before a colosseum challenge, with the local player on one side and
 * the chosen opponent on the other. The opener passes a ColosseumPlayerInfo and a ColosseumPosInfo
 * as the window parameters. OnOpenWindow then fills the self side from MyTeamInfo plus that player
 * info, and the other side from the opponent entry. Confirming sends a battle request naming the
 * opponent's role id and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColosseumAlertWindow : MyWindow {
    private ColosseumPlayerInfo playerInfo;
    private ColosseumPosInfo info;

    public UISprite countrySelf;
    public UISprite headSelf;
    public UISprite jobSelf;
    public UILabel levelSelf;
    public UILabel nameSelf;
    public UILabel groupSelf;
    public UILabel numSelf;

    public UISprite countryOther;
    public UISprite headOther;
    public UISprite jobOther;
    public UILabel levelOther;
    public UILabel nameOther;
    public UILabel groupOther;
    public UILabel numOther;

    protected override void OnInitWindow() {
    }
    protected override List<object> OnGetWndParamList() {
        return new List<object>() { string.Empty };
    }

    /// <summary>
    /// Needs at least two parameters, the player info first and the opponent second; with fewer,
    /// both fields keep whatever an earlier opening left in them.
    /// </summary>
    protected override void OnSetWndParamList(List<object> _params) {
        if (_params != null && _params.Count > 1) {
            playerInfo = (ColosseumPlayerInfo)_params[0];
            info = (ColosseumPosInfo)_params[1];
        }
    }

    protected override void OnOpenWindow() {
        UpdateSelf();
        UpdateOther();
    }

    protected override void OnRegisterEvent() {

    }

    protected override void OnUpdate() {
    }
    protected override void OnUnRegister() {
    }
    protected override void OnCloseWindow() {
    }

    /// <summary>
    /// Only the opponent's roleId goes to the server, and the window closes right after sending
    /// without waiting for a reply.
    /// </summary>
    public void OnClickFight() {
        PABattleReq req = new PABattleReq();
        req.enemy_player_id = info.roleId;
        NetworkManager.Instance.SendMsgToServer<PABattleReq>(req);
        OnClickClose();
    }

    public void OnClickClose() {
        UIManager.Instance.CloseWindow<ColosseumAlertWindow>();
    }

    /// <summary>
    /// Appearance, name and level come from the MyTeamInfo singleton, and the local info here hides
    /// the field of the same name. The group name and rank come from playerInfo. If no PitMateData
    /// exists for the group, groupSelf keeps its previous text.
    /// </summary>
    private void UpdateSelf() {
        TeamInfo info = MyTeamInfo.Instance;
        PitMateData mate = LoaderManager.Instance.GetConfigData<PitMateData>(playerInfo.group);
        if (mate != null) {
            groupSelf.text = LanguageManager.Instance.GetLanguage(mate.team_name);
        }
        headSelf.spriteName = info.icon;
        jobSelf.spriteName = info.careerIcon;
        countrySelf.spriteName = info.GetCountryIcon();
        nameSelf.text = info.name;
        levelSelf.text = info.townLevel.ToString();
        levelSelf.color = GameUtils.GetQualityColor(info.townLevelQulityCount);
        numSelf.text = "No." + playerInfo.rank;
    }

    private void UpdateOther() {
        if (info != null) {
            PitMateData mate = LoaderManager.Instance.GetConfigData<PitMateData>(info.group);
            if (mate != null) {
                groupOther.text = LanguageManager.Instance.GetLanguage(mate.team_name);
            }
            // Each config lookup is guarded on its own, so a missing model or career entry leaves
            // only that sprite as it was.
            ModelData model = LoaderManager.Instance.GetConfigData<ModelData>(info.head);
            if (model != null) {
                headOther.spriteName = model.icon;
            }
            CareerData career = LoaderManager.Instance.GetConfigData<CareerData>(info.job);
            if (career != null) {
                jobOther.spriteName = career.icon;
            }
            countryOther.spriteName = GameUtils.GetCountryIconById(info.country);
            nameOther.text = info.name;
            // Role ids of 10000 or below show a localized text in place of the stored name.
            if (info.roleId <= 10000L) {
                nameOther.text = LanguageManager.Instance.GetLanguage(4472);
            }
            levelOther.text = info.level.ToString();
            numOther.text = "No." + info.rank;
            // The shown level is the one ColosseumManager derives from job and level, and its
            // colour depends on the job alone.
            levelOther.text = ColosseumManager.Instance.GetLevel(info.job, info.level).ToString();
            levelOther.color = ColosseumManager.Instance.GetColor(info.job);
        }
    }
}
