/// <summary>
/// 处理异兽之灵栏位的状态
/// </summary>
public enum PetSoulUIType
{
    /// <summary>
    /// Values are fixed from 0 to 3; keep them when reordering members.
    /// </summary>
    hasdata = 0,
    nodata = 1,
    lockdata = 2,
    limitdata = 3
}
