/// <summary>
/// Server PvP activity kinds: king is 1 and guild is 2.
/// </summary>
public enum PvpServerActivity
{
    king = 1,
    guild = 2
}
