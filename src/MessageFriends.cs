/*
 * Parses the friend and player-view messages. The ack classes store fields by position in
 * OnDeserialize after setting their tag, while helper classes such as ServerFriends,
 * ServerFriendsState and ViewServerPet expand packed comma-separated text. FriendAddAck turns its
 * info string into ServerFriends objects on demand, taking the semicolon-split parts two at a
 * time: an id followed by its details. friendType on the list messages is a plain cast of the
 * stored number to FriendListType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class ServerFriends
{
    public long id;
    public int partnerid;
    public string name;
    public string guildname;
    public int career;
    public int level;
    public int friendpoint;
    public long state;

    /// <summary>
    /// The parameterless constructor leaves every field at its default, for callers that fill the
    /// object themselves.
    /// </summary>
    public ServerFriends() { }

    /// <summary>
    /// _id is the friend's id. _info is the list career,name,guildname,partnerid,level,friendpoint,
    /// split by WinUtils.defineCommaSplitChar; state is not set here.
    /// </summary>
    public ServerFriends(string _id, string _info)
    {
        // RemoveEmptyEntries drops empty parts, so an empty guild name moves the later fields one
        // place left and the count can fall below six.
        string[] pi = _info.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        // With fewer than six parts or an empty name the constructor returns early, and the object
        // keeps id 0 and a null name.
        if (pi.Length < 6 || String.IsNullOrEmpty(pi[1])) return;

        id = long.Parse(_id);
        career = int.Parse(pi[0]);
        name = pi[1];
        guildname = pi[2];
        partnerid = int.Parse(pi[3]);
        level = int.Parse(pi[4]);
        friendpoint = int.Parse(pi[5]);
    }
}

public class ServerFriendsState
{
    public long id;
    public long state;

    public ServerFriendsState(string _info)
    {
        // Needs at least an id and a state separated by WinUtils.defineCommaSplitChar; fewer parts
        // throw IndexOutOfRangeException.
        string[] friendStateInfo = _info.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        id = long.Parse(friendStateInfo[0]);
        state = long.Parse(friendStateInfo[1]);
    }
}

/// <summary>
/// sFriends(type|info) :n1:s2:s3 info=id|career,name,guildname,partnerconfigid,level,friendpoint;...
/// </summary>
public class FriendsAck : Message.SCNetMsgBaseAck
{
    public int type;
    public string info;
    public string stateinfo;

    public FriendsAck()
    {
        SetTag("sFriends");
    }

    /// <summary>
    /// There is no check that type is a defined FriendListType; an unknown number casts through
    /// unchanged.
    /// </summary>
    public FriendListType friendType
    {
        get
        {
            return (FriendListType)type;
        }
    }

    public override void OnDeserialize(string[] _datas)
    {
        type = int.Parse(_datas[0]);
        info = _datas[1];
        stateinfo = _datas[2];
    }
}

public class FriendsRecommendAck : Message.SCNetMsgBaseAck
{
    public string info;

    public FriendsRecommendAck()
    {
        SetTag("sFriendRecommend");
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = _datas[0];
    }
}

/// <summary>
/// sFriendAdd(info):n1:s2:s3
/// </summary>
public class FriendAddAck : Message.SCNetMsgBaseAck
{
    public int type;
    public string info;
    public string stateinfo;

    public FriendAddAck()
    {
        SetTag("sFriendAdd");
    }

    public FriendListType friendType
    {
        get
        {
            return (FriendListType)type;
        }
    }

    /// <summary>
    /// Returns a new list on each call; an empty or "0" info yields an empty list.
    /// </summary>
    public List<ServerFriends> GetServerFriends()
    {
        List<ServerFriends> serverFriendslist = new List<ServerFriends>();
        if (!string.IsNullOrEmpty(info) && info != "0")
        {
            string[] serverFriendslists = info.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
            // Parts are consumed in pairs, id then details. For the parts "7" and "1,x,g,3,20,5"
            // this gives one friend with id 7, name x and level 20.
            for (int i = 0; i < serverFriendslists.Length; i += 2)
			{
                ServerFriends serverfriends = new ServerFriends(serverFriendslists[i], serverFriendslists[i + 1]);
			    // Entries that failed validation in the ServerFriends constructor are still added,
			    // with their default fields.
			    serverFriendslist.Add(serverfriends);
			}
        }

        return serverFriendslist;
    }          

    public override void OnDeserialize(string[] _datas)
    {
        type = int.Parse(_datas[0]);
        info = _datas[1];
        stateinfo = _datas[2];
    }
}

/// <summary>
/// sFriendDel(type:id):n1:n2
/// </summary>
public class FriendDelAck : Message.SCNetMsgBaseAck
{
    public int type;
    public long id;

    public FriendDelAck()
    {
        SetTag("sFriendDel");
    }

    public FriendListType friendType
    {
        get
        {
            return (FriendListType)type;
        }
    }

    public override void OnDeserialize(string[] _datas)
    {
        type = int.Parse(_datas[0]);
        id = long.Parse(_datas[1]);
    }
}

/// <summary>
/// sFriendAttr(id:name:value):n1:s2:s3
/// </summary>
public class FriendAttrAck : Message.SCNetMsgBaseAck
{
    public long id;
    public string name;
    public string value;

    public FriendAttrAck()
    {
        SetTag("sFriendAttribute");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        name = _datas[1];
        // The value field may be absent; then value becomes an empty string instead of throwing.
        if (_datas.Length > 2) {
            value = _datas[2];
        }
        else {
            value = System.String.Empty;
        }
    }
}

/// <summary>
/// sFriendState(id:state):n1:n2
/// </summary>
public class FriendStateAck : Message.SCNetMsgBaseAck
{
    public long id;
    public long state;

    public FriendStateAck()
    {
        SetTag("sFriendState");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        state = long.Parse(_datas[1]);
    }
}

public class ViewServerPet
{
    public ServerPet pet;
    public Dictionary<WinAttributeType, int> attribute = new Dictionary<WinAttributeType, int>();

    /// <summary>
    /// _info is handed whole to ServerPet, and _attributeinfo is a list of integers split by
    /// WinUtils.defineCommaSplitChar.
    /// </summary>
    public ViewServerPet(string _info, string _attributeinfo)
    {
        pet = new ServerPet(_info);
        string[] attributestring = _attributeinfo.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < attributestring.Length; i++)
        {
            // A value's position picks its attribute by offset from WinAttributeType.maxhp, so the
            // third value is stored under maxhp + 2. The list must follow the enum order.
            WinAttributeType wtype = (WinAttributeType)(WinAttributeType.maxhp + i);
            attribute.Add(wtype, int.Parse(attributestring[i]));
        }
    }
}

/// <summary>
/// sViewPlayer(result):n1
/// </summary>
public class ViewPlayerAck : Message.SCNetMsgBaseAck
{
    public long id;
    public int roleCombat;
    public string petCombat;
    public int mountsCombat;
    public int rank;
    public string liveSkillLevel;

    public ViewPlayerAck()
    {
        SetTag("sViewPlayer");
    }

    /// <summary>
    /// Returns a new list. "0" means no live skills; otherwise each part split by
    /// WinUtils.defineSemicolonSplitChar becomes one ServerLiveSkillData.
    /// </summary>
    public List<ServerLiveSkillData> GetServerLiveSkillDataList()
    {
        List<ServerLiveSkillData> serverLiveSkillDataList = new List<ServerLiveSkillData>();
        if (liveSkillLevel != "0")
        {
            string[] serverLiveSkillDatas = liveSkillLevel.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string str in serverLiveSkillDatas)
            {
                ServerLiveSkillData SLSdata = new ServerLiveSkillData(str);
                serverLiveSkillDataList.Add(SLSdata);
            }
        }
        return serverLiveSkillDataList;
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        roleCombat = int.Parse(_datas[1]);
        // petCombat and liveSkillLevel stay as text; GetServerLiveSkillDataList expands
        // liveSkillLevel.
        petCombat = _datas[2];
        mountsCombat = int.Parse(_datas[3]);
        rank = int.Parse(_datas[4]);
        liveSkillLevel = _datas[5];
    }
}

/// <summary>
/// sBriefViewPlayer:n1:n2:s3:n4:n5:n6
/// </summary>
public class BriefViewPlayerAck : Message.SCNetMsgBaseAck
{
    public long id;
    public string name;
    public int level;
    public int career;
    public int partnerid;
    public string guildName;

	public BriefViewPlayerAck()
	{
		SetTag ("sBriefViewPlayer");
	}

	public override void OnDeserialize(string[] _datas)
	{
		id = long.Parse(_datas[0]);
		name = _datas[1];
		level = int.Parse(_datas[2]);
		career = int.Parse(_datas[3]);
		partnerid = int.Parse(_datas[4]);
		guildName = _datas[5];
	}
}

/// <summary>
/// 查询玩家回应，type 为 PlayerQueryType，operateFromtype 为 OperateFrom，无帮派时 guildname 为 "0"
/// sPlayerQuery(type:operateFromtype:id:name:level:career:partnerid:guildid:guildname:teamid:clotheid:country):n1:n2:n3:s4:n5:n6:n7:n8:s9:n10:n11:n12
/// </summary>
public class PlayerQueryAck : Message.SCNetMsgBaseAck
{
    public int type;
    public int operateFromtype;
    public long id;
    public string name;
    public int level;
    public int career;
    public int partnerid;
    public long guildid;
    public string guildname;
    public long teamid;
    public int clotheid;
    public int country;

    public PlayerQueryAck()
    {
        SetTag("sPlayerQuery");
    }

    /// <summary>
    /// A new TeamInfo of the queried player, with the master partner built from partnerid.
    /// </summary>
    public TeamInfo GetTeamInfo()
    {
        TeamInfo info = new TeamInfo();
        info.id = id;
        info.name = name;
        info.level = level;
        info.SetCareer(career);
        info.partnerID = partnerid;
        // The guild id goes through the long attribute setter and the country through the int one.
        info.SetTeamLongAttribute(TeamAttribute.guild_id, guildid);
        info.guildName = guildname;
        info.teamid = teamid;
        info.SetTeamAttribute(TeamAttribute.country, country);
        // The master partner's id is derived as id * GameUtils.masterPartnerIDParam; player 12
        // with a factor of 100 would give 1200.
        info.masterPartner = PartnerInfo.NewPartnerInfo(partnerid, info, id * GameUtils.masterPartnerIDParam);
        info.clotheID = clotheid;
        return info;
    }

    public override void OnDeserialize(string[] _datas)
    {
        type = int.Parse(_datas[0]);
        operateFromtype = int.Parse(_datas[1]);
        id = long.Parse(_datas[2]);
        name = _datas[3];
        level = int.Parse(_datas[4]);
        career = int.Parse(_datas[5]);
        partnerid = int.Parse(_datas[6]);
        guildid = long.Parse(_datas[7]);
        // A guild name of "0" becomes empty, as in PlayerEnterAck.
        guildname = _datas[8] == "0" ? string.Empty : _datas[8];
        teamid = long.Parse(_datas[9]);
        clotheid = int.Parse(_datas[10]);
        country = int.Parse(_datas[11]);
    }
}
