/// <summary>
/// 本地资源是否存在的类型。分为不存在，永久存在，临时存在（时间长度内存在）
/// </summary>
public enum WWWExistType
{
    /// <summary>
    /// 不存在
    /// </summary>
    NotExist,

    /// <summary>
    /// 永久存在
    /// </summary>
    AlwaysExist,

    /// <summary>
    /// 时间段起始时存在
    /// </summary>
    ExistTime
}
