using System;
using System.Collections.Generic;

/// <summary>
/// One guild talent and its level, for GuildManager.AddGuildTalentInfo.
/// The ack that carries it fills the fields.
/// </summary>
public class ServerGuildTalentdData
{
    public int configid;
    public int level;
}
