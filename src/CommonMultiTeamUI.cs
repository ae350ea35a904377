using System;
using UnityEngine;
using DraviLix;

/// <summary>
/// One member slot of a multi-team (head icon, name, career, level); an empty slot shows only its
/// background. Clicking the slot calls actionClickTeamPos.
/// </summary>
public class CommonMultiTeamUI : MonoBehaviour
{
    public Action<CommonMultiTeamUI> actionClickTeamPos;

    public Transform mTrCombater;
    public UISprite mSpHeadIcon;
    public UILabel mLabName;
    public UILabel mLabLevel;
    public UISprite mSpCareer;
    /// <summary>
    /// Team head mark.
    /// </summary>
    public Transform mTrHeadFlag;
    /// <summary>
    /// Shown while the member has stepped away from the team.
    /// </summary>
    public Transform mTrLeave;

    private MultiTeamInfo mMultiTeamInfo;
    private TeamInfo mTeamInfo;
    private int mPos;

    public int pos { get { return mPos; } }

    public TeamInfo teamInfo { get { return mTeamInfo; } }

    /// <summary>
    /// Shows member _pos (0-based) of the team. Without a team, slot 0 shows the player; in 1v1
    /// mode only slot 0 is used.
    /// </summary>
    public void SetMultiTeamInfo(MultiTeamInfo _multiteaminfo, int _pos, bool _onlyMyself)
    {
        mMultiTeamInfo = _multiteaminfo;
        mPos = _pos;
        mTeamInfo = null;

        if (_multiteaminfo == null || _onlyMyself)
        {
            if (_pos == 0)
            {
                mTeamInfo = MyTeamInfo.Instance;
            }
        }
        else
        {
            mTeamInfo = _multiteaminfo.GetTeamByPos(_pos + 1);
        }

        if (mTeamInfo != null)
        {
            Utils.SetActive(mTrCombater, true);
            mSpHeadIcon.spriteName = mTeamInfo.icon;
            mLabName.text = mTeamInfo.name;
            mLabLevel.text = mTeamInfo.townLevel.ToString();
            mSpCareer.spriteName = mTeamInfo.careerIcon;
            Utils.SetActive(mTrHeadFlag, mTeamInfo.isTeamHead);
        }
        else
        {
            Utils.SetActive(mTrCombater, false);
        }
        OnRefreshLeaveState();
    }

    public void OnRefreshLeaveState()
    {
        Utils.SetActive(mTrLeave, mTeamInfo != null && mTeamInfo.isLeaveTeam);
    }

    public void OnClick()
    {
        if (actionClickTeamPos != null)
        {
            actionClickTeamPos(this);
        }
    }
}
