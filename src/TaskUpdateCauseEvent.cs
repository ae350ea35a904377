/// <summary>
/// 任务触发的更新类型
/// </summary>
public enum TaskUpdateCauseEvent
{
    /// <summary>
    /// Implicit values: achieve 0, additem 1, addprogress 2, finish 3.
    /// </summary>
    achieve,
    additem,
    addprogress,
    /// <summary>
    /// 可以直接完成的
    /// </summary>
    finish
}
