using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DraviLix;

/// <summary>
/// Holds the teams (multi-teams) the server described (sTeamInfo, sTeamAttr), above all the
/// player's own, and the quick-team target (task type and level range) the player matches for.
/// The player's own team id, position and state are team attributes of MyTeamInfo. Instance is
/// set only in Init.
/// </summary>
public class MultiTeamManager : IGameData
{
    public static MultiTeamManager Instance;

    /// <summary>
    /// Most members a team holds.
    /// </summary>
    public static int maxTeamNum = 5;

    /// <summary>
    /// Levels on either side of the player's own level in the default quick-team range.
    /// </summary>
    private const int levelRandRange = 5;

    // Notice ids.
    private const int noticeLevelNotEnough = 379;   // {0}: the members under the level, {1}: the level
    private const int noticePlayerNotEnough = 380;  // ok: look for members
    private const int noticeContinueMatch = 381;    // ok: go on looking for members

    /// <summary>
    /// Raised with a team whose whole description arrived.
    /// </summary>
    public Action<MultiTeamInfo> actionMultiTeamInfoChange;
    /// <summary>
    /// Raised with a team and the attribute of it that changed.
    /// </summary>
    public Action<MultiTeamInfo, MultiTeamAttribute> actionMultiTeamAttributeChange;
    /// <summary>
    /// Raised when the partners the members of the player's team bring changed.
    /// </summary>
    public Action actionTeamAssistPartnerChange;
    /// <summary>
    /// Raised to hide the "new" arrow on the master head.
    /// </summary>
    public Action actionSetFalseMasterArrow;
    /// <summary>
    /// Raised to hide the "new" arrow on the partner head.
    /// </summary>
    public Action actionSetFalsePartnerArrow;
    /// <summary>
    /// Raised when the player got a new partner, so the town team UI redraws.
    /// </summary>
    public Action actionGetNewPetRefreshTeamTownUI;

    /// <summary>
    /// Task type of the quick-team target.
    /// </summary>
    public int myMultiTeamTaskID;
    /// <summary>
    /// Level range of the quick-team target, as a comma list.
    /// </summary>
    public string myMultiTeamLevelStr = string.Empty;
    /// <summary>
    /// Set while the team fights; the town window offers to go on matching when it is back.
    /// </summary>
    public bool isInCombat;
    public bool partnerTipsWindowIsOpen;

    private Dictionary<long, MultiTeamInfo> mDicMultiTeam = new Dictionary<long, MultiTeamInfo>();
    /// <summary>
    /// The last partners field of each team (sTeamInfo / sTeamAttr partners).
    /// </summary>
    private Dictionary<long, string> mDicPartners = new Dictionary<long, string>();

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        mDicMultiTeam.Clear();
        mDicPartners.Clear();
        myMultiTeamTaskID = 0;
        myMultiTeamLevelStr = string.Empty;
        isInCombat = false;
        partnerTipsWindowIsOpen = false;
    }

    #region query

    /// <summary>
    /// The player's team, null without a team or before the server described it.
    /// </summary>
    public MultiTeamInfo GetMyMultiTeamInfo()
    {
        long teamid = MyTeamInfo.Instance.teamid;
        if (teamid == 0)
        {
            return null;
        }
        MultiTeamInfo info;
        mDicMultiTeam.TryGetValue(teamid, out info);
        return info;
    }

    /// <summary>
    /// Members who fight with the player: the members of the team who have not stepped away, or 1
    /// (the player alone) without a team.
    /// </summary>
    public int GetTeamCombatNum()
    {
        List<TeamInfo> list = GetCombatMembers();
        return list.Count;
    }

    /// <summary>
    /// True when a member who fights with the player (or the player alone) is under the level.
    /// </summary>
    public bool IsNotEnoughLevelToChangell(int _needLevel)
    {
        foreach (TeamInfo team in GetCombatMembers())
        {
            if (team.level < _needLevel)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Names the fighting members under the level.
    /// </summary>
    public void ShowNotEnoughLevelToChangellNotices(int _needLevel)
    {
        StringBuilder names = new StringBuilder();
        foreach (TeamInfo team in GetCombatMembers())
        {
            if (team.level < _needLevel)
            {
                if (names.Length > 0)
                {
                    names.Append(',');
                }
                names.Append(team.name);
            }
        }
        GameNotice.ShowNotice(noticeLevelNotEnough, null, null, null, names.ToString(), GameUtils.GetLevelUpShowLevel(_needLevel));
    }

    /// <summary>
    /// The team is too small: offers to look for members for the task type in the given levels
    /// (a comma-list level range) and starts the quick-team matching on ok.
    /// </summary>
    public void ShowNotEnoughPlayerNotices(int _taskType, List<int> _levels)
    {
        GameNotice.ShowNotice(noticePlayerNotEnough, delegate (object a)
        {
            SetMyMultiTeamList(_taskType, _levels);
            StartMatch();
        });
    }

    /// <summary>
    /// The team leader is back from a fight: while the team has room and a quick-team target,
    /// offers to go on matching.
    /// </summary>
    public void AotoOpenContinueMate(List<TeamInfo> _teamlist)
    {
        if (myMultiTeamTaskID <= 0 || _teamlist == null || _teamlist.Count >= maxTeamNum)
        {
            return;
        }
        GameNotice.ShowNotice(noticeContinueMatch, delegate (object a)
        {
            StartMatch();
        });
    }

    #endregion

    #region quick team

    /// <summary>
    /// Sets the quick-team target.
    /// </summary>
    public void SetMyMultiTeamList(int _taskType, List<int> _levels)
    {
        myMultiTeamTaskID = _taskType;
        StringBuilder sb = new StringBuilder();
        if (_levels != null)
        {
            for (int i = 0; i < _levels.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                sb.Append(_levels[i]);
            }
        }
        myMultiTeamLevelStr = sb.ToString();
    }

    /// <summary>
    /// The default level range around the player's level: { low, high }, low at least 1.
    /// </summary>
    public List<int> FindLevelRandByMyLevel(int _taskType)
    {
        int level = MyTeamInfo.Instance.level;
        int low = Math.Max(1, level - levelRandRange);
        int high = level + levelRandRange;
        return new List<int>() { low, high };
    }

    /// <summary>
    /// Hides the "new" arrow on the partner head.
    /// </summary>
    public void OnSetFalsePartnerArrow()
    {
        if (actionSetFalsePartnerArrow != null)
        {
            actionSetFalsePartnerArrow();
        }
    }

    private void StartMatch()
    {
        UIManager.Instance.OpenWindowByParam<MultiTeamWindow>(MultiTeamPage.AutoTeam);
        if (MyTeamInfo.Instance.hasTeam)
        {
            UIManager.Instance.OpenWindow<MultiTeamInviteWindow>();
        }
        else
        {
            UIManager.Instance.OpenWindow<MultiTeamMakeWindow>();
        }
        MsgManager.Instance.SendTeamMatchReq(myMultiTeamTaskID, myMultiTeamLevelStr, true);
    }

    #endregion

    #region server data

    /// <summary>
    /// sTeamInfo: a whole team. players is in MultiTeamInfo.SetTeamPlayerInfo's form; leavelist is
    /// a comma list of the members who stepped away ("0" for none); partners is the members'
    /// brought partners as the server packs them.
    /// </summary>
    public void OnTeamInfoAck(TeamInfoAck _ack)
    {
        MultiTeamInfo info = FindOrCreate(_ack.teamid);
        info.TaskType = _ack.tasktype;
        info.LevelType = _ack.leveltype;
        info.SetTeamPlayerInfo(_ack.players);
        SetLeaveList(info, _ack.leavelist);
        bool partnerChange = SetPartners(info.teamID, _ack.partners);

        if (actionMultiTeamInfoChange != null)
        {
            actionMultiTeamInfoChange(info);
        }
        if (partnerChange && info.teamID == MyTeamInfo.Instance.teamid && actionTeamAssistPartnerChange != null)
        {
            actionTeamAssistPartnerChange();
        }
    }

    /// <summary>
    /// sTeamAttr: one attribute of a team; name is a MultiTeamAttribute (by name or number).
    /// </summary>
    public void OnTeamAttrAck(TeamAttrAck _ack)
    {
        MultiTeamAttribute attr;
        if (!TryParseAttribute(_ack.name, out attr))
        {
            return;
        }
        MultiTeamInfo info = FindOrCreate(_ack.teamid);
        bool partnerChange = false;
        switch (attr)
        {
            case MultiTeamAttribute.tasktype:
                info.TaskType = int.Parse(_ack.value);
                break;
            case MultiTeamAttribute.leveltype:
                info.LevelType = _ack.value;
                break;
            case MultiTeamAttribute.players:
                {
                    // The members who stepped away stay away.
                    List<long> leave = new List<long>();
                    foreach (TeamInfo team in info.teamlist)
                    {
                        if (team.isLeaveTeam)
                        {
                            leave.Add(team.id);
                        }
                    }
                    info.SetTeamPlayerInfo(_ack.value);
                    foreach (TeamInfo team in info.teamlist)
                    {
                        if (leave.Contains(team.id))
                        {
                            team.teamState = TeamStateType.leaveteam;
                        }
                    }
                }
                break;
            case MultiTeamAttribute.leavelist:
                SetLeaveList(info, _ack.value);
                break;
            case MultiTeamAttribute.partners:
                partnerChange = SetPartners(info.teamID, _ack.value);
                break;
            default:
                break;
        }

        if (actionMultiTeamAttributeChange != null)
        {
            actionMultiTeamAttributeChange(info, attr);
        }
        if (partnerChange && info.teamID == MyTeamInfo.Instance.teamid && actionTeamAssistPartnerChange != null)
        {
            actionTeamAssistPartnerChange();
        }
    }

    /// <summary>
    /// sTeamCreate / sTeamJoin: the player is now in the team.
    /// </summary>
    public void OnTeamJoin(long _teamid)
    {
        MyTeamInfo.Instance.teamid = _teamid;
        ChatManager.Instance.OnTeamJoin();
    }

    /// <summary>
    /// sTeamMatch: whether the team (or the player) is matching now.
    /// </summary>
    public void OnTeamMatchAck(TeamMatchAck _ack)
    {
        MyTeamInfo.Instance.SetTeamAttribute(TeamAttribute._teammatch, _ack.match);
    }

    #endregion

    private List<TeamInfo> GetCombatMembers()
    {
        List<TeamInfo> list = new List<TeamInfo>();
        MultiTeamInfo info = MyTeamInfo.Instance.hasTeam ? GetMyMultiTeamInfo() : null;
        if (info == null || info.teamlist.Count == 0)
        {
            list.Add(MyTeamInfo.Instance);
            return list;
        }
        foreach (TeamInfo team in info.teamlist)
        {
            if (!team.isLeaveTeam)
            {
                list.Add(team);
            }
        }
        if (list.Count == 0)
        {
            list.Add(MyTeamInfo.Instance);
        }
        return list;
    }

    private MultiTeamInfo FindOrCreate(long _teamid)
    {
        MultiTeamInfo info;
        if (!mDicMultiTeam.TryGetValue(_teamid, out info))
        {
            info = new MultiTeamInfo(_teamid);
            mDicMultiTeam.Add(_teamid, info);
        }
        return info;
    }

    private void SetLeaveList(MultiTeamInfo _info, string _leavelist)
    {
        HashSet<long> leave = new HashSet<long>();
        if (!string.IsNullOrEmpty(_leavelist) && _leavelist != "0")
        {
            foreach (string id in _leavelist.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries))
            {
                long value;
                if (long.TryParse(id, out value) && value != 0)
                {
                    leave.Add(value);
                }
            }
        }
        foreach (TeamInfo team in _info.teamlist)
        {
            TeamStateType state = leave.Contains(team.id) ? TeamStateType.leaveteam : TeamStateType.inteam;
            if (team.teamState != state)
            {
                team.teamState = state;
            }
        }
    }

    private bool SetPartners(long _teamid, string _partners)
    {
        string value = _partners == null ? string.Empty : _partners;
        string old;
        if (mDicPartners.TryGetValue(_teamid, out old) && old == value)
        {
            return false;
        }
        mDicPartners[_teamid] = value;
        return true;
    }

    private static bool TryParseAttribute(string _name, out MultiTeamAttribute _attr)
    {
        _attr = MultiTeamAttribute.tasktype;
        if (string.IsNullOrEmpty(_name))
        {
            return false;
        }
        int number;
        if (int.TryParse(_name, out number))
        {
            if (!Enum.IsDefined(typeof(MultiTeamAttribute), number))
            {
                return false;
            }
            _attr = (MultiTeamAttribute)number;
            return true;
        }
        try
        {
            _attr = (MultiTeamAttribute)Enum.Parse(typeof(MultiTeamAttribute), _name);
            return true;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }
}
