/*
 * Receives a MultiTeamInfo and a target text as parameters, shows the text, and fills maxTeamNum
 * member slots from that info once when the window opens. Pressing join applies to the team by its
 * teamID. It subscribes to no events, so the slots keep showing the info as it was passed and are
 * not refreshed while the window is open.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A team advertised in chat: its target and members, with a button to apply to join.
/// Parameters: { MultiTeamInfo team, string teamTarget }.
/// </summary>
public class MultiTeamJionWindow : MyWindow
{
    public UILabel mLabTarget;
    public Transform mTrTeam;

    private MultiTeamInfo mMultiTeamInfo;
    private string mTeamTarget = string.Empty;
    private List<CommonMultiTeamUI> mListTeamUI = new List<CommonMultiTeamUI>();

    protected override void OnInitWindow()
    {
        for (int i = 0; i < MultiTeamManager.maxTeamNum; ++i)
        {
            GameObject go = LoaderManager.Instance.GetUIPrefab("CommonMultiTeamUI");
            Utils.SetTransParent(go, mTrTeam);
            mListTeamUI.Add(go.GetComponent<CommonMultiTeamUI>());
        }
    }

    protected override List<object> OnGetWndParamList()
    {
        // Returns the fields in the order OnSetWndParamList reads them, so the same team and
        // target can be passed back in.
        return new List<object>() { mMultiTeamInfo, mTeamTarget };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mMultiTeamInfo = (MultiTeamInfo)_params[0];
        // The target is optional: a one-element list leaves it empty. The first element is cast
        // directly and must be a MultiTeamInfo or null.
        mTeamTarget = _params.Count > 1 ? (string)_params[1] : string.Empty;
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        mLabTarget.text = mTeamTarget;
        for (int i = 0; i < mListTeamUI.Count; i++)
        {
            // Every slot gets the same info; the index selects which member that slot shows.
            mListTeamUI[i].SetMultiTeamInfo(mMultiTeamInfo, i, false);
        }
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

    public void OnClickJion()
    {
        // With no team info no apply is sent, but the window still closes.
        if (mMultiTeamInfo != null)
        {
            MsgManager.Instance.SendTeamApplyReq(mMultiTeamInfo.teamID);
        }
        UIManager.Instance.CloseWindow<MultiTeamJionWindow>();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<MultiTeamJionWindow>();
    }
}
