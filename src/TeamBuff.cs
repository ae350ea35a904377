/// <summary>
/// 队伍德天buff
/// </summary>
public enum TeamBuff
{
    /// <summary>
    /// 1级队伍buff，队伍人数比主角低5级以上获得该buff效果
    /// </summary>
    worldlevel,
    /// <summary>
    /// 2级队伍buff，队伍人数达到5个格子提高生命
    /// </summary>
    hp,
    /// <summary>
    /// 3级队伍buff，队伍人数达到10个格子凭依
    /// </summary>
    mp,
    /// <summary>
    /// 4级队伍buff，队伍人数达到15个格子提高魔法
    /// </summary>
    petcard,//petcard
    /// <summary>
    /// 5级队伍buff，队伍人数达到20个格子提高防御
    /// </summary>
    pettame//pettame
}
