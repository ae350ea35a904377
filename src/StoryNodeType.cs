/// <summary>
/// 故事节点类型
/// </summary>
public enum StoryNodeType
{
    /// <summary>
    /// 无
    /// </summary>
    normal,

    /// <summary>
    /// 五行触发
    /// </summary>
    wuxing,

    /// <summary>
    /// 战突触发
    /// </summary>
    winctrl
}
