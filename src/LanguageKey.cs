/// <summary>
/// LanguageTable ids named after their number (s + id).
/// </summary>
public static class LanguageKey
{
    public const int s1599 = 1599;
}
