/// <summary>
/// GameNotice ids named after their number (Id + id).
/// </summary>
public static class MessageId
{
    public const int Id412 = 412;
    public const int Id13008 = 13008;
}
