/// <summary>
/// Senders of an announcement (GameNoticeData.broadcastType). A player's announcement shows the
/// sender's name, can be clicked for the sender's info, and keeps its arrival order in the queue
/// (TownNoticeManager sorts every other broadcastType but 3 by priority).
/// </summary>
public enum MessageTypeEnum
{
    PLAYER = 3,
}
