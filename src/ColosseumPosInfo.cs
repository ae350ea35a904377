/// <summary>
/// One opponent position of the colosseum list: the player there (role id, server, name, head
/// model, country, career and level) and the position's group and rank.
/// </summary>
public class ColosseumPosInfo
{
    public long roleId;
    public int serverId;
    public string name = string.Empty;
    public int head;
    public int country;
    public int job;
    public int level;
    public int group;
    public int rank;
}
