/// <summary>
/// 大类化界面音效 后面看需求 可以细化
/// </summary>
public enum UISoundEffectType
{
    /// <summary>
    /// 通用按钮点击音效
    /// </summary>
    buttonClick,
    /// <summary>
    /// other is 1, the catch-all for every non-button sound.
    /// </summary>
    other
}
