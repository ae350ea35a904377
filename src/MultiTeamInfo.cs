using System;
using System.Collections.Generic;
using DraviLix;

/// <summary>
/// A team as others see it (team task queries, team info): its id, task type, level kind, current
/// round and members in team order (position 1 leads). The members come packed in one field:
/// members separated by ';', each "id_name_partnerconfigid_career_level[_teamstate]" (a name's
/// own '_' are not allowed).
/// </summary>
public class MultiTeamInfo
{
    public long teamID;
    public int TaskType;
    public string LevelType = string.Empty;
    public int curTurn;
    public List<TeamInfo> teamlist = new List<TeamInfo>();

    private static readonly char[] sPlayerSplit = new char[] { ';' };

    public MultiTeamInfo(long _teamid)
    {
        teamID = _teamid;
    }

    public void SetTeamPlayerInfo(string _players)
    {
        teamlist.Clear();
        if (string.IsNullOrEmpty(_players) || _players == "0")
            return;
        string[] players = _players.Split(sPlayerSplit, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < players.Length; i++)
        {
            string[] fields = players[i].Split('_');
            if (fields.Length < 2)
                continue;
            TeamInfo team = new TeamInfo();
            team.id = long.Parse(fields[0]);
            team.name = fields[1];
            if (fields.Length > 2)
            {
                team.partnerID = int.Parse(fields[2]);
                team.masterPartner = PartnerInfo.NewPartnerInfo(team.partnerID, team, 0);
            }
            if (fields.Length > 3)
                team.SetCareer(int.Parse(fields[3]));
            if (fields.Length > 4)
                team.level = int.Parse(fields[4]);
            if (fields.Length > 5)
                team.teamState = (TeamStateType)int.Parse(fields[5]);
            team.teamid = teamID;
            team.teamPos = i + 1;
            teamlist.Add(team);
        }
    }

    /// <summary>
    /// The member at a team position (1 = leader), or null.
    /// </summary>
    public TeamInfo GetTeamByPos(int _pos)
    {
        return teamlist.Find(a => a.teamPos == _pos);
    }

    public TeamInfo GetTeamByID(long _id)
    {
        return teamlist.Find(a => a.id == _id);
    }
}
