/// <summary>
/// 播放模式
/// </summary>
public enum SpeakerMode
{
    /// <summary>
    /// 本地
    /// </summary>
    Local,

    /// <summary>
    /// 远程
    /// </summary>
    Remote
}
