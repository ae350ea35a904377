/// <summary>
/// One entry of the colosseum fight history: the fight record to replay, the opponent, the rank
/// reached, when (server seconds) and its kind.
/// </summary>
public class HistoryInfo
{
    public long battle_record_id;
    public long enemy_id;
    public string enemy_name = string.Empty;
    public int rank_pos;
    public long time;
    public int type;
}
