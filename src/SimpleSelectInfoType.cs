/// <summary>
/// 简化信息提示分类
/// </summary>
public enum SimpleSelectInfoType
{
    /// <summary>
    /// 默认展示全部信息
    /// </summary>
    all,
    /// <summary>
    /// 简化信息聊天界面语种切换提示
    /// </summary>
    chatLanguage,
    /// <summary>
    /// 简化信息切换信息
    /// </summary>
    Change,
    /// <summary>
    /// Down, Info and Cancel follow Change with implicit values 3, 4 and 5.
    /// </summary>
    Down,
    Info,
    Cancel
}
