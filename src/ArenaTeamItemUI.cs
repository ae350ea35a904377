using System;
using UnityEngine;

/// <summary>
/// One rival player on the arena board: head icon, name, level and a mark once already fought.
/// Clicking it asks the arena window to challenge that player.
/// </summary>
public class ArenaTeamItemUI : MonoBehaviour
{
    public Action<TeamInfo> actionClickTeamInfo;

    public UISprite mSprIcon;
    public UILabel mLabName;
    public UILabel mLabLevel;
    public Transform mTrHasFight;

    private TeamInfo mTeamInfo;

    public TeamInfo TeamInfo
    {
        get { return mTeamInfo; }
        set { mTeamInfo = value; }
    }

    public void RefreshUI()
    {
        if (mTeamInfo == null)
        {
            return;
        }
        mSprIcon.spriteName = mTeamInfo.icon;
        mLabName.text = mTeamInfo.name;
        mLabLevel.text = GameUtils.GetLevelString(mTeamInfo.level);
        Utils.SetActive(mTrHasFight, ArenaManager.Instance.HasFight(mTeamInfo.id));
    }

    public void OnClickTeam()
    {
        if (mTeamInfo != null && actionClickTeamInfo != null)
        {
            actionClickTeamInfo(mTeamInfo);
        }
    }
}
