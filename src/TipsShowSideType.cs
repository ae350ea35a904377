/// <summary>
/// 提示面板方向类型
/// </summary>
public enum TipsShowSideType
{
    /// <summary>
    /// Implicit values 0 to 4 in listed order; center is 4.
    /// </summary>
    topleft,
    toptight,
    topcenter,
    topright,
    center,
}


/// <summary>
/// Ai状态
/// </summary>
public enum TownAiState
{
    /// <summary>
    /// 走
    /// </summary>
    run,
    /// <summary>
    /// 站立
    /// </summary>
    stand,
    /// <summary>
    /// 消失
    /// </summary>
    disappear,
    init
}
