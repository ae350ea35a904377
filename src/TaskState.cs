/// <summary>
/// 任务状态
/// </summary>
public enum TaskState
{
    /// <summary>
    /// 无（不存在的 任务）
    /// </summary>
    none,

    /// <summary>
    /// 未完成
    /// </summary>
    unfinish,

    /// <summary>
    /// 完成
    /// </summary>
    finish
}
