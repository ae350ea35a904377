using System;
using System.Collections.Generic;

/// <summary>
/// One guild member as the server sends it (GuildManager member list, TeamInfo.UpdateTeamInfo).
/// The ack that carries it fills the fields.
/// </summary>
public class ServerGuildMember
{
    public long id;
    public int career;
    public int clotheID;
    public int contribution;
    public int country;
    public int daily_guild_contribution;
    public int headWearID;
    public int identity;
    public int language;
    public int level;
    public string name;
    public long offtime;
    public int partInTime;
    public int partnerid;
    public int shieldID;
    public string taskprogress;
    public long teamid;
    public int weaponID;
    public int weaponStrengthenLevel;
}
