/// <summary>
/// 服务器状态
/// </summary>
public enum ServerStatus
{
    /// <summary>
    /// 火爆
    /// </summary>
	hot = 1,
    /// <summary>
    /// 忙碌
    /// </summary>
	busy = 2,
    /// <summary>
    /// 畅通
    /// </summary>
    good = 3,
    /// <summary>
    /// 维护
    /// </summary>
    maintain = 4
}
