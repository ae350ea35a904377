/*
 * Takes one TeamInfo as its parameter. On open, it fills the name, level and icon from it and
 * shows the head-only buttons according to the local player's head status and the member's away
 * state. Each button handler checks the member again and sends at most one request: a view
 * request, a friend apply, a lead charge or a call-back. It then closes through OnClickClose
 * whether or not anything was sent.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Operations on another member of the player's team: view, add as friend and, for the team
/// head, pass the lead or call an away member back. Parameter: { TeamInfo member }.
/// </summary>
public class MultiTeamOperateWindow : MyWindow
{
    public UILabel mLabName;
    public UILabel mLabLevel;
    public UISprite mSprIcon;
    /// <summary>
    /// Head-only buttons.
    /// </summary>
    public Transform mTrChargeLead;
    public Transform mTrCallBack;

    private TeamInfo mTeamInfo;

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mTeamInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // Only stored here; OnOpenWindow and the click handlers read it. A null member makes every
        // button only close the window.
        mTeamInfo = (TeamInfo)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        if (mTeamInfo == null)
        {
            // With no member, the labels and button visibility are left as they were.
            return;
        }
        mLabName.text = mTeamInfo.name;
        mLabLevel.text = GameUtils.GetLevelString(mTeamInfo.level);
        mSprIcon.spriteName = mTeamInfo.icon;
        bool isHead = MyTeamInfo.Instance.isTeamHead;
        Utils.SetActive(mTrChargeLead, isHead);
        // The call-back button needs both conditions. A head looking at a member who is in the
        // team sees only charge-lead; for a member who is away, the head sees both buttons; a
        // non-head sees neither.
        Utils.SetActive(mTrCallBack, isHead && mTeamInfo.isLeaveTeam);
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

    public void OnClickView()
    {
        if (mTeamInfo == null)
        {
            return;
        }
        // The member is stored on RoalInfoManager before the view request is sent, so it is
        // already set when any reply arrives.
        RoalInfoManager.Instance.mTeamInfo = mTeamInfo;
        ViewPlayerReq req = new ViewPlayerReq();
        req.id = mTeamInfo.id;
        NetworkManager.Instance.SendMsgToServer(req);
        OnClickClose();
    }

    public void OnClickAddFriend()
    {
        if (mTeamInfo != null)
        {
            MsgManager.Instance.SendFriendApplyReq(mTeamInfo.id, string.Empty);
        }
        OnClickClose();
    }

    public void OnClickChargeLead()
    {
        // Head status is checked again at click time rather than trusting the visibility set on
        // open, since it may have changed in between.
        if (mTeamInfo != null && MyTeamInfo.Instance.isTeamHead)
        {
            TeamChargeLeadReq req = new TeamChargeLeadReq();
            req.id = mTeamInfo.id;
            NetworkManager.Instance.SendMsgToServer(req);
        }
        OnClickClose();
    }

    public void OnClickCallBack()
    {
        if (mTeamInfo != null && MyTeamInfo.Instance.isTeamHead)
        {
            TeamCallBackReq req = new TeamCallBackReq();
            // This request carries the member's id in playerid, whereas TeamChargeLeadReq uses id.
            req.playerid = mTeamInfo.id;
            NetworkManager.Instance.SendMsgToServer(req);
        }
        OnClickClose();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<MultiTeamOperateWindow>();
    }
}
