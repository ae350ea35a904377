/// <summary>
/// GuildJoinReq.flag: withdraw a pending application or apply (a guild link in chat sends 1).
/// </summary>
public enum GuildJoinType
{
    cancel = 0,
    apply = 1,
}
