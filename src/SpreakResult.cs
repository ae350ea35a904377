/// <summary>
/// 声音播放结果
/// </summary>
public enum SpreakResult
{
    /// <summary>
    /// None is 0, so a fresh or unset result reads as None.
    /// </summary>
    None,           //初始默认值
    NoDevice,       // 没有录音设备
    NoPermission,   //没有录音权限
    SpreakSucceed,  //成功
    SpreakTimeout,  //录音超时
    UpLoadSucceed,  //上传成功
    UpLoadFail,     //上传失败
    SpreakToShort,  //录音时间太短
}
