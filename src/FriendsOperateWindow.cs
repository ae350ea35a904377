using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// The menu of actions on another player: view their information, chat, add as friend, team up,
/// blacklist (or take off the blacklist), and for a player met in the town, challenge to a duel.
/// Parameters: { TeamInfo player, OperateFrom from }.
/// </summary>
public class FriendsOperateWindow : MyWindow
{
    public UILabel mLabName;
    public UILabel mLabLevel;
    public UILabel mLabCareer;
    public UILabel mLabGuild;
    public UISprite mSprIcon;
    public UISprite mSprCountry;
    /// <summary>
    /// Shown for players who are not yet friends.
    /// </summary>
    public Transform mTrAddFriend;
    /// <summary>
    /// "Join team" button, shown when the player has a team and I have none.
    /// </summary>
    public Transform mTrApplyTeam;
    /// <summary>
    /// "Invite to team" button, shown otherwise.
    /// </summary>
    public Transform mTrInviteTeam;
    /// <summary>
    /// "Challenge" button, shown for a player met in the town.
    /// </summary>
    public Transform mTrChallenge;

    private TeamInfo mTeamInfo;
    private OperateFrom mOperateFrom = OperateFrom.townPlayer;

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mTeamInfo, mOperateFrom };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mTeamInfo = (TeamInfo)_params[0];
        if (_params.Count > 1)
        {
            mOperateFrom = (OperateFrom)_params[1];
        }
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        RefreshUI();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
    }

    protected override void OnUpdate()
    {
    }

    private void RefreshUI()
    {
        if (mTeamInfo == null)
        {
            return;
        }
        mLabName.text = mTeamInfo.name;
        mLabLevel.text = GameUtils.GetLevelString(mTeamInfo.level);
        mLabCareer.text = mTeamInfo.careerName;
        mLabGuild.text = mTeamInfo.guildName;
        mSprIcon.spriteName = mTeamInfo.icon;
        mSprCountry.spriteName = mTeamInfo.GetCountryIcon();
        Utils.SetActive(mTrAddFriend, FriendsManager.Instance.FindFriend(FriendListType.friend, mTeamInfo.id) == null);
        Utils.SetActive(mTrApplyTeam, CanApplyTeam());
        Utils.SetActive(mTrInviteTeam, !CanApplyTeam());
        Utils.SetActive(mTrChallenge, mOperateFrom == OperateFrom.townPlayer);
    }

    private bool CanApplyTeam()
    {
        return mTeamInfo.hasTeam && !MyTeamInfo.Instance.hasTeam;
    }

    private bool IsMyself()
    {
        return mTeamInfo == null || mTeamInfo.id == MyTeamInfo.Instance.id;
    }

    public void OnClickView()
    {
        if (IsMyself())
        {
            return;
        }
        // The reply (sViewPlayer) opens RoleInformationWindow on RoalInfoManager's team info.
        RoalInfoManager.Instance.mTeamInfo = mTeamInfo;
        ViewPlayerReq req = new ViewPlayerReq();
        req.id = mTeamInfo.id;
        NetworkManager.Instance.SendMsgToServer(req);
        OnClickClose();
    }

    public void OnClickChat()
    {
        if (IsMyself())
        {
            return;
        }
        FriendsManager.Instance.AddLocalLocalContactTeam(mTeamInfo);
        UIManager.Instance.OpenWindowByParamList<FriendsMailWindow>(new List<object>() { FriendsMailWindow.WndPage.friend, FriendListType.contact, mTeamInfo.id });
        OnClickClose();
    }

    public void OnClickAddFriend()
    {
        if (IsMyself())
        {
            return;
        }
        MsgManager.Instance.SendFriendApplyReq(mTeamInfo.id, string.Empty);
        OnClickClose();
    }

    public void OnClickTeam()
    {
        if (IsMyself())
        {
            return;
        }
        if (CanApplyTeam())
        {
            MsgManager.Instance.SendTeamApplyReq(mTeamInfo.teamid);
        }
        else
        {
            MsgManager.Instance.SendTeamInviteReq(mTeamInfo.id);
        }
        OnClickClose();
    }

    /// <summary>
    /// Ends the friendship; the server's sFriendDel takes the player off the list.
    /// </summary>
    public void OnClickDelFriend()
    {
        if (IsMyself() || FriendsManager.Instance.FindFriend(FriendListType.friend, mTeamInfo.id) == null)
        {
            return;
        }
        FriendDelReq req = new FriendDelReq();
        req.id = mTeamInfo.id;
        NetworkManager.Instance.SendMsgToServer(req);
        OnClickClose();
    }

    /// <summary>
    /// Challenges a player met in the town to a duel: the server hands them the challenge (sChallenge).
    /// </summary>
    public void OnClickChallenge()
    {
        if (IsMyself() || mOperateFrom != OperateFrom.townPlayer)
        {
            return;
        }
        ChallengeReq req = new ChallengeReq();
        req.id = mTeamInfo.id;
        NetworkManager.Instance.SendMsgToServer(req);
        OnClickClose();
    }

    public void OnClickBlack()
    {
        if (IsMyself())
        {
            return;
        }
        MsgManager.Instance.SendFriendBlackReq(mTeamInfo.id, !FriendsManager.Instance.IsBlack(mTeamInfo.id));
        OnClickClose();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<FriendsOperateWindow>();
    }
}
