/*
 * Shows one team member row. When clicked, it opens the team operation window for that member
 * unless it is the player's own team.
 */
using UnityEngine;

public class LevelTeamlUI : MonoBehaviour
{
    UILabel mLabName;
    Transform mTrFlag;
    UILabel mLabLevel;
    UILabel mLabCareer;
    private Transform mTrTeam;
    TeamInfo mTeam;

    void Awake()
    {
        mTrTeam = transform.Find("team");
        mLabName = mTrTeam.Find("name").GetComponent<UILabel>();
        mTrFlag = mTrTeam.Find("flag");
        mLabLevel = mTrTeam.Find("level").GetComponent<UILabel>();
        mLabCareer = mTrTeam.Find("career").GetComponent<UILabel>();
    }

    public void SetTeam(TeamInfo _team)
    {
        mTeam = _team;
        // A null team hides the row, and the click handler then does nothing because mTeam is
        // null.
        if ( _team == null)
        {
            Utils.SetActive(mTrTeam, false);
        }
        else
        {
            Utils.SetActive(mTrTeam, true);
            mLabName.text = _team.name;
            mLabLevel.text = GameUtils.GetLevelString(_team.level);
            mLabCareer.text = _team.careerName;
            // The flag is shown only for the team head.
            Utils.SetActive(mTrFlag, _team.isTeamHead);
        }
    }


    public void OnClickTeam()
    {
        if (mTeam != null)
        {
            if (mTeam.id != MyTeamInfo.Instance.id)
            {
                UIManager.Instance.OpenWindowByParam<MultiTeamOperateWindow>(mTeam);
            }
        }
    }
}
