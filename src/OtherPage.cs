/// <summary>
/// LanguageTable ids of '|'-separated name lists, read with LanguageManager.GetLanguageBuf.
/// </summary>
public static class OtherPage
{
    public const int bagpage = 20401;   // the bag page names
    public const int itemsort = 20402;  // the item sort names
}
