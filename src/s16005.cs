/// <summary>
/// GameNotice 16005, the config row of a player's broadcast.
/// </summary>
public enum s16005
{
    MsgId = 16005,
}
