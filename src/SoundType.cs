/// <summary>
/// 声音类型
/// </summary>
public enum SoundType
{
    /// <summary>
    /// Codes start at 11; 0 through 10 match no member.
    /// </summary>
    Click = 11,
    AtrUp = 12,
    Win = 13,
    Lose = 14,
    Mall = 15
}
