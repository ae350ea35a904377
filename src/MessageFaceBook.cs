/*
 * Holds the FB-prefixed server replies, each a short fixed run of fields read by position in
 * OnDeserialize after the constructor gives SetTag its tag. Most carry one or two values. The
 * friend lists stay raw strings in friendsJson for a caller to decode, and none of these classes
 * call one another.
 */
using System;
using Message;

/// <summary>
/// sFBLikeCount(type:count):s1:n2
/// </summary>
public class FBLikeCountAck : SCNetMsgBaseAck
{
    public int	likeCount;

    public FBLikeCountAck()
    {
        SetTag("sFBLikeCount");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Int32.Parse is int.Parse, so a non-numeric count throws FormatException and leaves
        // likeCount unchanged.
        likeCount = Int32.Parse(_datas[0]);
    }
}

/// <summary>
/// sFBLikeQuery(type:marking):s1:s2
/// </summary>
public class FBLikeQueryAck : SCNetMsgBaseAck
{
    public string getMark;

    public FBLikeQueryAck()
    {
        SetTag("sFBLikeQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        getMark = _datas[0];
    }
}

/// <summary>
/// sFBFriends(type:friendsjson):s1:s2
/// </summary>
public class FBFriendsAck : SCNetMsgBaseAck
{
    public string friendsJson;

    public FBFriendsAck()
    {
        SetTag("sFBFriends");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The text is stored unparsed; decoding it is left to whoever reads friendsJson.
        friendsJson = _datas[0];
    }
}

public class FBPreciousAck : SCNetMsgBaseAck
{
    public int boxId;
    public int boxType;
    public int curHelpNum;
    public FBPreciousAck()
    {
        SetTag("sFBPrecious");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Three numeric fields in fixed order: box id, box type, current help count. Any
        // non-numeric one throws FormatException.
        boxId = int.Parse(_datas[0]);
        boxType = int.Parse(_datas[1]);
        curHelpNum = int.Parse(_datas[2]);
    }
}

public class FBFriendsPreciousAck : SCNetMsgBaseAck
{
    public string friendsJson;

    public FBFriendsPreciousAck()
    {
        SetTag("sFBFriendsPrecious");
    }

    public override void OnDeserialize(string[] _datas)
    {
        friendsJson = _datas[0];
    }
}

public class FBPreciousHelpAck : SCNetMsgBaseAck
{
    public string FBId;
    public long friendGameId;
    public FBPreciousHelpAck()
    {
        SetTag("sFBPreciousHelp");
    }

    public override void OnDeserialize(string[] _datas)
    {
        FBId = _datas[0];
        // FBId stays text while the friend's game id is parsed as a 64-bit number.
        friendGameId = long.Parse(_datas[1]);
    }
}

public class FBInviteQueryAck : SCNetMsgBaseAck
{
    public int inviteNum;
    public string inviteMark;
    public FBInviteQueryAck()
    {
        SetTag("sFBInviteQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The invite count is numeric and the mark is kept as text.
        inviteNum = int.Parse(_datas[0]);
        inviteMark = _datas[1];
    }
}

public class FBInviteAwardAck : SCNetMsgBaseAck
{
    public int inviteAwardId;
    public FBInviteAwardAck()
    {
        SetTag("sFBInviteAward");
    }

    public override void OnDeserialize(string[] _datas)
    {
        inviteAwardId = int.Parse(_datas[0]);
    }
}
