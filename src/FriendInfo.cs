using DraviLix;

/// <summary>
/// One entry of the friend lists: the friend as a team (id, name, career, level, guild, partner),
/// the friendship points and the online state (0 = online, otherwise the server time the friend
/// went offline).
/// </summary>
public class FriendInfo
{
    public TeamInfo teamInfo = new TeamInfo();
    public int friendpoint;
    public long state;

    public FriendInfo(ServerFriends _friend)
    {
        UpdateServerFriends(_friend);
    }

    public void UpdateServerFriends(ServerFriends _friend)
    {
        teamInfo.id = _friend.id;
        teamInfo.name = _friend.name;
        teamInfo.SetCareer(_friend.career);
        teamInfo.level = _friend.level;
        teamInfo.guildName = _friend.guildname;
        teamInfo.partnerID = _friend.partnerid;
        teamInfo.masterPartner = PartnerInfo.NewPartnerInfo(_friend.partnerid, teamInfo, 0);
        friendpoint = _friend.friendpoint;
        state = _friend.state;
    }

    public long id
    {
        get { return teamInfo.id; }
    }

    public string name
    {
        get { return teamInfo.name; }
    }

    public int level
    {
        get { return teamInfo.level; }
    }

    public string showlevel
    {
        get { return GameUtils.GetCareerShowLevel(teamInfo.career, teamInfo.level); }
    }

    public string careerName
    {
        get { return teamInfo.careerName; }
    }

    public string icon
    {
        get { return teamInfo.icon; }
    }

    public bool isOnLine
    {
        get { return state == 0; }
    }

    /// <summary>
    /// "Online", or how long ago the friend went offline.
    /// </summary>
    public string stateStr
    {
        get { return isOnLine ? LanguageManager.Instance.GetLanguage("Friend09") : GameUtils.GetCommonOffTimeString(state); }
    }
}
