/// <summary>
/// 版本更新结果
/// </summary>
public enum VersionResult
{
    /// <summary>
    /// 错误
    /// </summary>
    Error = -1,

    /// <summary>
    /// 没有更新
    /// </summary>
    NoUpdate,

    /// <summary>
    /// 资源更新
    /// </summary>
    ResUpdate,

    /// <summary>
    /// 本体大版本更新，无法继续游戏
    /// </summary>
    BinaryUpdate,

    /// <summary>
    /// 服务器维护
    /// </summary>
    ServerMaintain
}
