/// <summary>
/// Text ids named after their number (t + id): GameNotice ids, and the LanguageTable ids t350 and
/// t100078.
/// </summary>
public enum NoticeType
{
    t350 = 350,
    t506 = 506,
    t507 = 507,
    t605 = 605,
    t610 = 610,
    t611 = 611,
    t15037 = 15037,
    t100078 = 100078,
}
