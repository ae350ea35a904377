using System;

/// <summary>
/// One entry of the guild history (GuildManager.AddEventList, GuildEventItemUI). The ack that
/// carries it fills the fields.
/// </summary>
public class GuildEventItemData
{
    /// <summary>
    /// GameNoticeData id: its info is the text format and its guildTitle the event type.
    /// </summary>
    public int eventId;
    /// <summary>
    /// Comma-separated values for the text format.
    /// </summary>
    public string param;
    public DateTime dateTime;
}
