/*
 * Parses chat-related server messages. Each class passes its message tag to SetTag in its
 * constructor, and OnDeserialize copies the incoming string fields into public fields by position.
 * Numbers are parsed with int.Parse or long.Parse, which throw on non-numeric text. BroadcastAck
 * reuses the ChatAck layout unchanged under its own tag.
 */
using Message;

/// <summary>
/// sChallenge(id,name,partnerid,level):n1:s2:n3:n4
/// </summary>
public class ChallengeAck : SCNetMsgBaseAck
{
    public long id;
    public string name;
    public int partnerid;
    public int level;
    public ChallengeAck()
    {
        SetTag("sChallenge");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Fields are read in a fixed order: id, name, partnerid, level. A missing field throws
        // IndexOutOfRangeException.
        id = long.Parse(_datas[0]);
        name = _datas[1];
        partnerid = int.Parse(_datas[2]);
        level = int.Parse(_datas[3]);
    }
}

/// <summary>
/// Inherits every ChatAck field and parse step; only the tag differs, so a layout change in ChatAck
/// applies here too.
/// </summary>
public class BroadcastAck : ChatAck
{
    public BroadcastAck()
    {
        SetTag("sBroadcast");
    }

    public override void OnDeserialize(string[] _datas)
    {
        base.OnDeserialize(_datas);
    }
}

/// <summary>
/// sChat(channel,playerid,playername,playerlevel,playercareer,playerguildname,playerclotheid,playercountry,teamid,talktype,time,language,multiteamlevel,isFastChat,text):n1:n2:s3:n4:n5:n6:s7:n8:n9:n10:n11:n12:n13:n14:n15
/// </summary>
public class ChatAck : SCNetMsgBaseAck
{
    public int channel;//0-SpaceChannel
    public long id;
    public string name;
    public int level;
    public int career;
    public string guilname;
    public int clotheID;
    public int country;
    public long teamid;
    public int talktype;
    public int time;
    public string info;
	public int language;
    public long guildId;
    public int multiteamlevel;
    public int isFastChat;

    public ChatAck()
    {
        SetTag("sChat");
    }

    public override void OnDeserialize(string[] _datas)
    {
        channel = int.Parse(_datas[0]);
        id = long.Parse(_datas[1]);
        name = _datas[2];
        level = int.Parse(_datas[3]);
        career = int.Parse(_datas[4]);
        guildId = long.Parse(_datas[5]);
        guilname = _datas[6];
        clotheID = int.Parse(_datas[7]);
        country = int.Parse(_datas[8]);
        teamid = long.Parse(_datas[9]);
        talktype = int.Parse(_datas[10]);
        time = int.Parse(_datas[11]);
		language = int.Parse(_datas[12]);
        multiteamlevel = int.Parse(_datas[13]);
        isFastChat = int.Parse(_datas[14]);
        // All fields from index 15 on are joined back with single spaces into info, so 17 fields
        // give fields 15 and 16 as "a b". Exactly 15 fields give an empty string, and fewer throw
        // ArgumentOutOfRangeException.
        info = string.Join(" ", _datas, 15, _datas.Length - 15);
    }
}
