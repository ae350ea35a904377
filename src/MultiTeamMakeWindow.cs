using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Shown to a player without a team while quick-team matching looks for a team for the current
/// target. It closes by itself once the player is in a team; cancelling stops the matching.
/// </summary>
public class MultiTeamMakeWindow : MyWindow
{
    public UILabel mLabTarget;
    public UILabel mLabTime;

    private float mStartTime;

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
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
        mStartTime = Time.time;
        mLabTarget.text = MultiTeamManager.Instance.myMultiTeamLevelStr;
        mLabTime.text = GameUtils.FormatSecondToTimeStr(0);
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeChange;
    }

    protected override void OnUnRegister()
    {
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeChange;
    }

    protected override void OnUpdate()
    {
        // Time spent matching so far.
        mLabTime.text = GameUtils.FormatSecondToTimeStr((int)(Time.time - mStartTime));
    }

    private void OnTeamLongAttributeChange(TeamAttribute _attri, long _old, long _new)
    {
        if (_attri == TeamAttribute._team && MyTeamInfo.Instance.hasTeam)
        {
            UIManager.Instance.CloseWindow<MultiTeamMakeWindow>();
        }
    }

    public void OnClickCancel()
    {
        MsgManager.Instance.SendTeamMatchReq(MultiTeamManager.Instance.myMultiTeamTaskID, MultiTeamManager.Instance.myMultiTeamLevelStr, false);
        UIManager.Instance.CloseWindow<MultiTeamMakeWindow>();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<MultiTeamMakeWindow>();
    }
}
