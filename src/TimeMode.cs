/// <summary>
/// 时间模式
/// </summary>
public enum TimeMode
{
    /// <summary>
    /// Once is 0 and so the default for an unset mode.
    /// </summary>
    Once,  // 只执行一次
    Loop  // 循环执行
}
