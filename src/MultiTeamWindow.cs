/*
 * Builds maxTeamNum member slots wired to OnClickTeamPos and maps each MultiTeamPage value to the
 * child of "page/" with the same name. On open, it shows only the selected page, the quick-team
 * target and the slots. The slots refill whenever the player's own multi-team info or the _team
 * attribute changes, and they show empty when the player has no team. Clicking a slot opens the
 * invite window or the operate window. The buttons send match, status and lead-charge requests but
 * change nothing on screen themselves; the view changes only through the two event handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// The team window: the member slots of the player's multi-team and, on the AutoTeam page, the
/// quick-team target with start/stop matching. From here the player steps away from or back to
/// the team, disbands it (head only) and opens a member's operations.
/// Parameter: { MultiTeamPage } (optional).
/// </summary>
public class MultiTeamWindow : MyWindow
{
    public Transform mTrTeam;
    public UILabel mLabTarget;

    /// <summary>
    /// Kept as MyTeam unless a parameter list sets another page.
    /// </summary>
    private MultiTeamPage mPage = MultiTeamPage.MyTeam;
    /// <summary>
    /// Only pages with a matching child get an entry; a page value with no child is never shown or
    /// hidden.
    /// </summary>
    private Dictionary<MultiTeamPage, Transform> mDicPage = new Dictionary<MultiTeamPage, Transform>();
    private List<CommonMultiTeamUI> mListTeamUI = new List<CommonMultiTeamUI>();

    protected override void OnInitWindow()
    {
        for (int i = 0; i < MultiTeamManager.maxTeamNum; ++i)
        {
            GameObject go = LoaderManager.Instance.GetUIPrefab("CommonMultiTeamUI");
            Utils.SetTransParent(go, mTrTeam);
            CommonMultiTeamUI ui = go.GetComponent<CommonMultiTeamUI>();
            // Each slot reports a click back with itself as the argument, so OnClickTeamPos can
            // read the member that slot shows.
            ui.actionClickTeamPos = OnClickTeamPos;
            mListTeamUI.Add(ui);
        }

        foreach (MultiTeamPage page in Enum.GetValues(typeof(MultiTeamPage)))
        {
            // The lookup uses the enum name; for example, MultiTeamPage.MyTeam looks for the child
            // page/MyTeam.
            Transform tr = transform.Find("page/" + page.ToString());
            if (tr != null)
            {
                mDicPage.Add(page, tr);
            }
        }
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mPage };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // Only stored here; RefreshUI applies it when the window opens.
        mPage = (MultiTeamPage)_params[0];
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
        if (_info.teamID == MyTeamInfo.Instance.teamid)
        {
            RefreshTeam();
        }
    }

    private void OnTeamLongAttributeChange(TeamAttribute _attri, long _old, long _new)
    {
        // Any change of the team attribute refreshes the slots. Unlike the invite window, which
        // closes when the team is gone, this window simply shows empty slots.
        if (_attri == TeamAttribute._team)
        {
            RefreshTeam();
        }
    }

    private void RefreshUI()
    {
        foreach (var item in mDicPage)
        {
            // Exactly the mapped page equal to mPage is shown, and every other mapped page is
            // hidden.
            Utils.SetActive(item.Value, item.Key == mPage);
        }
        mLabTarget.text = MultiTeamManager.Instance.myMultiTeamLevelStr;
        RefreshTeam();
    }

    private void RefreshTeam()
    {
        // Without a team, null goes to every slot, even if the manager still holds multi-team
        // info.
        MultiTeamInfo info = MyTeamInfo.Instance.hasTeam ? MultiTeamManager.Instance.GetMyMultiTeamInfo() : null;
        for (int i = 0; i < mListTeamUI.Count; i++)
        {
            mListTeamUI[i].SetMultiTeamInfo(info, i, false);
        }
    }

    private void OnClickTeamPos(CommonMultiTeamUI _ui)
    {
        TeamInfo team = _ui.teamInfo;
        // An empty slot opens the invite window. A slot holding the local player (team.id equal to
        // MyTeamInfo.Instance.id) does nothing, because the operate window opens only for other
        // members.
        if (team == null)
        {
            // An empty slot: look for members.
            UIManager.Instance.OpenRelatedWindow<MultiTeamInviteWindow>(this);
        }
        else if (team.id != MyTeamInfo.Instance.id)
        {
            UIManager.Instance.OpenWindowByParam<MultiTeamOperateWindow>(team);
        }
    }

    public void OnClickMatch()
    {
        MsgManager.Instance.SendTeamMatchReq(MultiTeamManager.Instance.myMultiTeamTaskID, MultiTeamManager.Instance.myMultiTeamLevelStr, true);
        // The match request is sent in both cases, before either window opens:
        // MultiTeamInviteWindow when in a team, otherwise MultiTeamMakeWindow.
        if (MyTeamInfo.Instance.hasTeam)
        {
            UIManager.Instance.OpenRelatedWindow<MultiTeamInviteWindow>(this);
        }
        else
        {
            UIManager.Instance.OpenRelatedWindow<MultiTeamMakeWindow>(this);
        }
    }

    public void OnClickCancelMatch()
    {
        // Same arguments as OnClickMatch but with false; no window is opened or closed.
        MsgManager.Instance.SendTeamMatchReq(MultiTeamManager.Instance.myMultiTeamTaskID, MultiTeamManager.Instance.myMultiTeamLevelStr, false);
    }

    /// <summary>
    /// Steps away from the team, or back into it while away.
    /// </summary>
    public void OnClickLeave()
    {
        if (!MyTeamInfo.Instance.hasTeam)
        {
            return;
        }
        // Toggles on the state read at click time: an away player asks for inteam, and anyone else
        // asks for leaveteam.
        MsgManager.Instance.SendTeamSetStatusReq(MyTeamInfo.Instance.id,
            MyTeamInfo.Instance.isLeaveTeam ? TeamStateType.inteam : TeamStateType.leaveteam);
    }

    public void OnClickDisband()
    {
        // Players without a team, and members who are not the head, return here before any request
        // is built.
        if (!MyTeamInfo.Instance.hasTeam || !MyTeamInfo.Instance.isTeamHead)
        {
            return;
        }
        // Charging the lead to player 0 disbands the team.
        TeamChargeLeadReq req = new TeamChargeLeadReq();
        req.id = 0;
        NetworkManager.Instance.SendMsgToServer(req);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<MultiTeamWindow>();
    }
}
