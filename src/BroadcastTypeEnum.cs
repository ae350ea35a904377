/// <summary>
/// Kinds of announcement (GameNoticeData.broadcastType) that AnnouncementWindow shows apart from
/// the system and player announcements.
/// </summary>
public enum BroadcastTypeEnum
{
    roester = 2,  // 花名册: shown without a name label
}
