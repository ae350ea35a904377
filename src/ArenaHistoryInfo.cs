/// <summary>
/// One entry of the arena fight history: the opponent, whether the player won, the rank change
/// and when (server seconds).
/// </summary>
public class ArenaHistoryInfo
{
    public long enemyId;
    public string enemyName = string.Empty;
    public bool isWin;
    public int rank;
    public long time;
}
