/// <summary>
/// The player's own colosseum standing: group and rank.
/// </summary>
public class ColosseumPlayerInfo
{
    public int group;
    public int rank;
}
