/// <summary>
/// GameNotice ids named after their number (s + id).
/// </summary>
public static class NoticeKey
{
    public const int s340 = 340;
    public const int s533 = 533;
}
