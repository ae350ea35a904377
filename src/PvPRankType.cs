/// <summary>
/// Sub pages of the pvp ranking (RankReq.subtype with type RankType.pvp); sub pages count from 1,
/// as RankWindow opens a main page on its first sub page 1.
/// </summary>
public enum PvPRankType
{
    cr = 1,  // 乱斗战场
}
