/// <summary>
/// 渲染贴图类型 内部使用键值 如果没有补充在使用
/// </summary>
public enum RenderTextureType
{
    /// <summary>
    /// Implicit values 0 to 3, so member order is the value; append only.
    /// </summary>
    partner,
    talk,
    team,
    npc
}

/// <summary>
/// 语音发送方式
/// </summary>
public enum SendBehavior
{
    Constant,
    RecordThenSend
}
