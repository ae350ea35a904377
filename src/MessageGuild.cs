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
    /// <summary>
    /// Guild the list belongs to, taken from the first field; the server writes it in decimal.
    /// </summary>
    public long guildid;
    /// <summary>
    /// Raw semicolon-separated applicant list, or "0" when nobody has applied.
    /// </summary>
    public string info;

    public GuildJoinListAck()
    {
        SetTag("sGuildJoinList");
    }

    // 获取服务器申请数量消息的列表
    public List<ServerGuildAppyNumber> GetGuildAppyNumberList()
    {
        List<ServerGuildAppyNumber> list = new List<ServerGuildAppyNumber>();
        // The server sends "0" for an empty list, so it is checked before splitting; otherwise "0"
        // would become one bogus entry.
        if (info == "0")
        {
            return list;
        }
        string[] sublist = info.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string str in sublist)
        {
            ServerGuildAppyNumber t = new ServerGuildAppyNumber(str);
            // Entries whose parsed name is empty are dropped, so the list can be shorter than the
            // number of segments.
            if (!string.IsNullOrEmpty(t.name))
            {
                list.Add(t);
            }
        }
        return list;
    }

    public override void OnDeserialize(string[] _datas)
    {
        // long.Parse throws on a blank or non-numeric field, which aborts the whole message.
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
        info = _datas[1];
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
        // The attribute name picks which guild field the value updates; the value stays a string
        // because its type depends on the name.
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
        // Only the first field is read, even though the header lists more.
        name = _datas[0];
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
        // Only the guild id is read; the other fields in the header are ignored.
        guildid = long.Parse(_datas[0]);
    }
}      
