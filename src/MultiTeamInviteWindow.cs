/*
 * Builds one CommonMultiTeamUI slot per possible member under mTrTeam, and on opening shows the
 * quick-team target string and fills the slots from the player's own multi-team info. Two
 * subscriptions keep the window current. A change to the player's own multi-team refills the
 * slots, and a team-attribute change that leaves the player without a team closes it. Each refill
 * counts the slots that now hold a member and closes the window once that count reaches
 * maxTeamNum. Cancel sends the match request with false and then closes.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Shown to a team while quick-team matching looks for members for the current target: the member
/// slots fill as players join; cancelling stops the matching. It closes by itself when the team
/// is full or gone.
/// </summary>
public class MultiTeamInviteWindow : MyWindow
{
    public UILabel mLabTarget;
    public Transform mTrTeam;

    /// <summary>
    /// Holds exactly maxTeamNum slot components in creation order; the index in this list is the
    /// slot index passed to SetMultiTeamInfo, so this order decides which slot shows which member.
    /// </summary>
    private List<CommonMultiTeamUI> mListTeamUI = new List<CommonMultiTeamUI>();

    protected override void OnInitWindow()
    {
        // The slot count must match MultiTeamManager.maxTeamNum, because RefreshTeam compares its
        // count of filled slots against that same constant.
        for (int i = 0; i < MultiTeamManager.maxTeamNum; ++i)
        {
            GameObject go = LoaderManager.Instance.GetUIPrefab("CommonMultiTeamUI");
            Utils.SetTransParent(go, mTrTeam);
            mListTeamUI.Add(go.GetComponent<CommonMultiTeamUI>());
        }
    }

    protected override List<object> OnGetWndParamList()
    {
        // No parameters are kept; everything shown is read again from MultiTeamManager and
        // MyTeamInfo when the window opens.
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // The label shows the same myMultiTeamLevelStr that OnClickCancel sends back in the stop
        // request.
        mLabTarget.text = MultiTeamManager.Instance.myMultiTeamLevelStr;
        RefreshTeam();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        // Each += here has a matching -= in OnUnRegister with the same method groups, so the
        // removal finds equal delegates.
        MultiTeamManager.Instance.actionMultiTeamInfoChange += OnMultiTeamInfoChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeChange;
    }

    protected override void OnUnRegister()
    {
        MultiTeamManager.Instance.actionMultiTeamInfoChange -= OnMultiTeamInfoChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeChange;
    }

    protected override void OnUpdate()
    {
    }

    private void OnMultiTeamInfoChange(MultiTeamInfo _info)
    {
        // Updates for other teams are ignored; only info whose teamID equals the player's teamid
        // refreshes the slots.
        if (_info.teamID == MyTeamInfo.Instance.teamid)
        {
            RefreshTeam();
        }
    }

    private void OnTeamLongAttributeChange(TeamAttribute _attri, long _old, long _new)
    {
        // Only a change of the _team attribute that leaves the player with no team closes the
        // window; other attributes, or a team change that still leaves a team, keep it open.
        if (_attri == TeamAttribute._team && !MyTeamInfo.Instance.hasTeam)
        {
            UIManager.Instance.CloseWindow<MultiTeamInviteWindow>();
        }
    }

    private void RefreshTeam()
    {
        // Can be null when the player has no multi-team; every slot is still called, with null.
        MultiTeamInfo info = MultiTeamManager.Instance.GetMyMultiTeamInfo();
        int count = 0;
        for (int i = 0; i < mListTeamUI.Count; i++)
        {
            mListTeamUI[i].SetMultiTeamInfo(info, i, false);
            // teamInfo is read back from the slot after SetMultiTeamInfo, so the count reflects
            // what the slots actually show. With maxTeamNum 3 and two members, the count is 2 and
            // the window stays open; a third member raises it to 3 and closes it.
            if (mListTeamUI[i].teamInfo != null)
            {
                count++;
            }
        }
        // Closing needs a non-null info as well as a full count.
        if (info != null && count >= MultiTeamManager.maxTeamNum)
        {
            UIManager.Instance.CloseWindow<MultiTeamInviteWindow>();
        }
    }

    public void OnClickCancel()
    {
        // Same task id and target string as the start request sent from
        // MultiTeamWindow.OnClickMatch; only the last flag differs.
        MsgManager.Instance.SendTeamMatchReq(MultiTeamManager.Instance.myMultiTeamTaskID, MultiTeamManager.Instance.myMultiTeamLevelStr, false);
        UIManager.Instance.CloseWindow<MultiTeamInviteWindow>();
    }

    public void OnClickClose()
    {
        // Unlike OnClickCancel, this sends no match request.
        UIManager.Instance.CloseWindow<MultiTeamInviteWindow>();
    }
}
