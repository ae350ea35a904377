/// <summary>
/// 扭转方法
/// </summary>
public enum TwistMethod
{
    /// <summary>
    /// Standard is 0, the default when no method is set.
    /// </summary>
    Standard,//标准
    Pivot //经纬
}
