/// <summary>
/// One local push notification: id, when it fires (server seconds), how it repeats, its texts and
/// its big picture.
/// </summary>
public class NotificationInfo
{
    public int id;
    public long startTime;
    public int repeatType;
    public string title = string.Empty;
    public string shortTitle = string.Empty;
    public string content = string.Empty;
    public int bigPicId;
}
