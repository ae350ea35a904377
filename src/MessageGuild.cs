/*
 * Parses the guild messages. Each ack class sets its tag and copies fields by position, and
 * several keep one packed string that a Get...List method expands into a new list on each call.
 * These lists use the string "0" for none and separate entries with
 * WinUtils.defineSemicolonSplitChar. Fields that may hold free text, such as a purpose or notice,
 * come last and are rebuilt by joining the remaining fields with single spaces; GuildAck also maps
 * a lone "0" there to an empty string. GuildMemberClearAck and GuildMemberEndAck read nothing, so
 * their tags alone carry their meaning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// 帮派申请列表回应
/// sGuildJoinList(guildid):s1:s2:s3
/// </summary>
public class GuildJoinListAck : Message.SCNetMsgBaseAck
{   //sGuildJoinList1:playername_level_lastlogintime;playername_level_lastlogintim  //\playername_level_lastlogintime
    public long guildid;
    public string info;

    public GuildJoinListAck()
    {
        SetTag("sGuildJoinList");
    }

    // 获取服务器申请数量消息的列表
    public List<ServerGuildAppyNumber> GetGuildAppyNumberList()
    {
        // Returns a new list; "0" means no applications.
        List<ServerGuildAppyNumber> list = new List<ServerGuildAppyNumber>();
        if (info == "0")
        {
            return list;
        }
        string[] sublist = info.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string str in sublist)
        {
            ServerGuildAppyNumber t = new ServerGuildAppyNumber(str);
            // Entries whose parsed name is null or empty are dropped.
            if (!string.IsNullOrEmpty(t.name))
            {
                list.Add(t);
            }
        }
        return list;
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The guild id must be numeric; info keeps the raw application list for
        // GetGuildAppyNumberList.
        guildid = long.Parse(_datas[0]);
        info = _datas[1];
    }
}

/// <summary>
/// 帮派确认处理申请回应
/// sGuildConfirmJoin(guildid):s2:s3:s4
/// </summary>
public class GuildConfirmJoinAck : Message.SCNetMsgBaseAck
{
    public long guildid;
    public long idAccount;

    public GuildConfirmJoinAck()
    {
        SetTag("sGuildConfirmJoin");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Both ids are parsed as long; a missing second field throws IndexOutOfRangeException.
        guildid = long.Parse(_datas[0]);
        idAccount = long.Parse(_datas[1]);
    }
}

public class GuildOnlineListAck : Message.SCNetMsgBaseAck
{
    public long guildid;
    public string info;
    public GuildOnlineListAck()
    {
        SetTag("sGuildOnlineList");
    }

    public override void OnDeserialize(string[] _datas)
    {
        guildid = long.Parse(_datas[0]);
        // info is stored raw; this class has no method that expands it.
        info = _datas[1];
    }
}

/// <summary>
/// Opens a fresh member list of the player's guild (GuildManager.ClearGuildMemberList).
/// sGuildMemberClear
/// </summary>
public class GuildMemberClearAck : Message.SCNetMsgBaseAck
{
    public GuildMemberClearAck()
    {
        SetTag("sGuildMemberClear");
    }

    /// <summary>
    /// Overrides OnDeserialize with an empty body, so any fields sent are ignored.
    /// </summary>
    public override void OnDeserialize(string[] _datas)
    {
    }
}

/// <summary>
/// A batch of a guild's members (GuildManager.SetGuildMemberList).
/// sGuildMember(guildid):"id,name,level,career,partnerid,identity,contribution,offtime,teamid,country;…" ("0" for none)
/// </summary>
public class GuildMemberAck : Message.SCNetMsgBaseAck
{
    public long guildid;
    public string info;

    public GuildMemberAck()
    {
        SetTag("sGuildMember");
    }

    /// <summary>
    /// Returns a new list of members; "0" gives an empty one.
    /// </summary>
    public List<ServerGuildMember> GetGuildMemberList()
    {
        List<ServerGuildMember> list = new List<ServerGuildMember>();
        if (info == "0")
        {
            return list;
        }
        foreach (string str in info.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries))
        {
            // There is no RemoveEmptyEntries here, so an empty name still keeps its slot and the
            // ten fields stay in place. An entry with fewer than ten parts throws
            // IndexOutOfRangeException.
            string[] pi = str.Split(WinUtils.defineCommaSplitChar);
            ServerGuildMember m = new ServerGuildMember();
            m.id = long.Parse(pi[0]);
            m.name = pi[1];
            m.level = int.Parse(pi[2]);
            m.career = int.Parse(pi[3]);
            m.partnerid = int.Parse(pi[4]);
            m.identity = int.Parse(pi[5]);
            m.contribution = int.Parse(pi[6]);
            // offtime is read as a 64-bit number, like id and teamid.
            m.offtime = long.Parse(pi[7]);
            m.teamid = long.Parse(pi[8]);
            m.country = int.Parse(pi[9]);
            list.Add(m);
        }
        return list;
    }

    public override void OnDeserialize(string[] _datas)
    {
        guildid = long.Parse(_datas[0]);
        info = _datas[1];
    }
}

/// <summary>
/// The member list is complete (GuildManager.EndGuildMemberList).
/// sGuildMemberEnd
/// </summary>
public class GuildMemberEndAck : Message.SCNetMsgBaseAck
{
    public GuildMemberEndAck()
    {
        SetTag("sGuildMemberEnd");
    }

    public override void OnDeserialize(string[] _datas)
    {
    }
}

/// <summary>
/// 帮派属性刷新的回应
/// sGuildAttr(type:name:value):s2:s3
/// </summary>
public class GuildAttrAck : Message.SCNetMsgBaseAck
{
    public string name;
    public string value;

    public GuildAttrAck()
    {
        SetTag("sGuildAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // name picks the attribute and value is its new text; both stay strings for the caller to
        // interpret.
        name = _datas[0];
        value = _datas[1];
    }
}

/// <summary>
/// 帮派加入的回应
/// sGuildJoin(type:guildname:are you busy!):s2
/// </summary>
public class GuildJoinAck : Message.SCNetMsgBaseAck
{
    public string name;

    public GuildJoinAck()
    {
        SetTag("sGuildJoin");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Only the first field is kept, as the name.
        name = _datas[0];
    }
}

/// <summary>
/// Another guild's purpose, answering cGuildGetPurpose; "~none~" when it has none (spaces come as U+3000).
/// sGuildGetPurpose(purpose):s1
/// </summary>
public class GuildGetPurposeAck : Message.SCNetMsgBaseAck
{
    public string purpose;

    public GuildGetPurposeAck()
    {
        SetTag("sGuildGetPurpose");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The whole field array is joined with single spaces, so a purpose split over several
        // fields is restored; an empty array gives an empty string.
        purpose = string.Join(" ", _datas);
    }
}

/// <summary>
/// 帮派升级回应
/// sGuildLevelUpdate(guildid):s1:s2:s3:s4:s5
/// </summary>
public class GuildLevelUpdateAck : Message.SCNetMsgBaseAck
{
    public long guildid;

    public GuildLevelUpdateAck()
    {
        SetTag("sGuildLevelUpdate");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Only the guild id is read; any further fields are ignored.
        guildid = long.Parse(_datas[0]);
    }
}      

/// <summary>
/// 帮派信息，notice 与 purpose 为空时为 "0"，purpose 在行尾
/// sGuild(guildid:name:level:masterid:mastername:founds:prestige:numbercount:rank:bosslevel:createtime:guildLanguage:country:leftTopTime:guildIcon:needCombine:jion_State:sumtrophy:notice:purpose):n1:s2:n3:n4:s5:n6:n7:n8:n9:n10:n11:n12:n13:n14:n15:n16:n17:n18:s19:s20
/// </summary>
public class GuildAck : Message.SCNetMsgBaseAck
{
    public long guildid;
    public string name;
    public int level;
    public long masterid;
    public string mastername;
    public int founds;
    public int prestige;
    public int numbercount;
    public int rank;
    public int bosslevel;
    public long createtime;
    public int guildLanguage;
    public int country;
    public long leftTopTime;
    public int guildIcon;
    public int needCombine;
    public int jion_State;
    public int sumtrophy;
    public string notice;
    public string purpose;

    public GuildAck()
    {
        SetTag("sGuild");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Eighteen fixed fields are read before notice, so at least nineteen are needed or
        // indexing throws. Exactly nineteen give an empty purpose.
        guildid = long.Parse(_datas[0]);
        name = _datas[1];
        level = int.Parse(_datas[2]);
        masterid = long.Parse(_datas[3]);
        mastername = _datas[4];
        founds = int.Parse(_datas[5]);
        prestige = int.Parse(_datas[6]);
        numbercount = int.Parse(_datas[7]);
        rank = int.Parse(_datas[8]);
        bosslevel = int.Parse(_datas[9]);
        createtime = long.Parse(_datas[10]);
        guildLanguage = int.Parse(_datas[11]);
        country = int.Parse(_datas[12]);
        leftTopTime = long.Parse(_datas[13]);
        guildIcon = int.Parse(_datas[14]);
        needCombine = int.Parse(_datas[15]);
        jion_State = int.Parse(_datas[16]);
        sumtrophy = int.Parse(_datas[17]);
        // A notice of "0" stands for none and becomes an empty string.
        notice = _datas[18] == "0" ? string.Empty : _datas[18];
        // The purpose is the free text at the end of the line.
        purpose = string.Join(" ", _datas, 19, _datas.Length - 19);
        // Only a purpose that is exactly "0" is cleared, so "0 0" is kept as it is.
        if (purpose == "0")
        {
            purpose = string.Empty;
        }
    }
}

/// <summary>
/// 帮派公告，notice 在行尾
/// sGuildNotice(guildid:notice):n1:s2
/// </summary>
public class GuildNoticeAck : Message.SCNetMsgBaseAck
{
    public long guildid;
    public string notice;

    public GuildNoticeAck()
    {
        SetTag("sGuildNotice");
    }

    public override void OnDeserialize(string[] _datas)
    {
        guildid = long.Parse(_datas[0]);
        // With only the guild id present, notice is empty. Otherwise fields 1 onward are joined
        // with spaces, so ["3","hello","all"] gives "hello all".
        notice = _datas.Length > 1 ? string.Join(" ", _datas, 1, _datas.Length - 1) : string.Empty;
    }
}

/// <summary>
/// 帮派邀请，name 为邀请人
/// sGuildInvite(guild_id:guild_name:name):n1:s2:s3
/// </summary>
public class GuildInviteAck : Message.SCNetMsgBaseAck
{
    public long guild_id;
    public string guild_name;
    public string name;

    public GuildInviteAck()
    {
        SetTag("sGuildInvite");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Three fields: guild id, guild name, inviter name.
        guild_id = long.Parse(_datas[0]);
        guild_name = _datas[1];
        name = _datas[2];
    }
}

/// <summary>
/// A timed guild activity (TimeNoticeActivityType) started or ended: state 1 while in its time, 0 after;
/// count is how often it ran; endtime is when it ends (Unix seconds).
/// sTimeNotice(type:count:state:endtime):n1:n2:n3:n4
/// </summary>
public class TimeNoticeAck : Message.SCNetMsgBaseAck
{
    public int type;
    public int count;
    public int state;
    public long endtime;

    public TimeNoticeAck()
    {
        SetTag("sTimeNotice");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Four numeric fields in fixed order; endtime needs the long range.
        type = int.Parse(_datas[0]);
        count = int.Parse(_datas[1]);
        state = int.Parse(_datas[2]);
        endtime = long.Parse(_datas[3]);
    }
}

/// <summary>
/// The guild list to browse (the answer to cGuildQuery 0); each entry is what
/// GuildInfo(string) reads: id,rank,name,level,prestige,numbercount,mastername,0,topEndTime,language,
/// country,masterid,icon; "0" when there is none.
/// sGuildList(info):s1
/// </summary>
public class GuildListAck : Message.SCNetMsgBaseAck
{
    public string info;

    public GuildListAck()
    {
        SetTag("sGuildList");
    }

    /// <summary>
    /// Returns a new list. Each part after splitting is passed whole to the GuildInfo constructor,
    /// and "0" gives an empty list.
    /// </summary>
    public List<GuildInfo> GetGuildInfoList()
    {
        List<GuildInfo> list = new List<GuildInfo>();
        if (info == "0")
        {
            return list;
        }
        foreach (string str in info.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries))
        {
            list.Add(new GuildInfo(str));
        }
        return list;
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = _datas[0];
    }
}

/// <summary>
/// The talents of the player's guild, "configid,level;…" ("0" for none learned).
/// sGuildTalent(info):s1
/// </summary>
public class GuildTalentAck : Message.SCNetMsgBaseAck
{
    public string info;

    public GuildTalentAck()
    {
        SetTag("sGuildTalent");
    }

    public List<ServerGuildTalentdData> GetServerGuildTalentdDataList()
    {
        List<ServerGuildTalentdData> list = new List<ServerGuildTalentdData>();
        if (info == "0")
        {
            return list;
        }
        foreach (string str in info.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries))
        {
            // Each part needs a config id and a level separated by WinUtils.defineCommaSplitChar;
            // parts beyond the second are ignored.
            string[] parts = str.Split(WinUtils.defineCommaSplitChar);
            ServerGuildTalentdData data = new ServerGuildTalentdData();
            data.configid = int.Parse(parts[0]);
            data.level = int.Parse(parts[1]);
            list.Add(data);
        }
        return list;
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = _datas[0];
    }
}

/// <summary>
/// One attribute (GuildTalentAttribute) of a talent of the player's guild changed.
/// sGuildTalentAttr(configid:name:value):n1:s2:s3
/// </summary>
public class GuildTalentAttrAck : Message.SCNetMsgBaseAck
{
    public int configid;
    public string name;
    public string value;

    public GuildTalentAttrAck()
    {
        SetTag("sGuildTalentAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // configid must be numeric; name and value stay text.
        configid = int.Parse(_datas[0]);
        name = _datas[1];
        value = _datas[2];
    }
}

/// <summary>
/// Events of the player's guild, oldest first: "eventId|time|param;…" (time in Unix seconds, param
/// the comma list the GameNoticeData text takes); "0" when there is none.
/// sGuildHistory(info):s1
/// </summary>
public class GuildHistoryAck : Message.SCNetMsgBaseAck
{
    public string info;

    public GuildHistoryAck()
    {
        SetTag("sGuildHistory");
    }

    public List<GuildEventItemData> GetGuildEventItemDataList()
    {
        List<GuildEventItemData> list = new List<GuildEventItemData>();
        if (info == "0")
        {
            return list;
        }
        foreach (string str in info.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries))
        {
            // Within an event the parts are split on '|'. For example, "4|100|a,b" gives eventId
            // 4, time 100 passed to GameTime.GetCurDataTime, and param "a,b".
            string[] parts = str.Split('|');
            GuildEventItemData data = new GuildEventItemData();
            data.eventId = int.Parse(parts[0]);
            data.dateTime = GameTime.GetCurDataTime(long.Parse(parts[1]));
            // The param part is optional; without it param is an empty string.
            data.param = parts.Length > 2 ? parts[2] : string.Empty;
            list.Add(data);
        }
        return list;
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = _datas[0];
    }
}
