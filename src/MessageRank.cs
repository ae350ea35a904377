/*
 * Parses ranking, title, tower and team-vote messages. Each ack sets its tag in the constructor
 * and reads a few fields by position in OnDeserialize.
 */
using Message;
using UnityEngine;
using DraviLix;

/// <summary>
/// sRank:n1:n2:n3:s4
/// </summary>
public class RankAck : SCNetMsgBaseAck
{
    public int type;
    public int subtype;	//subtype = 0 area ，subtype = 1 guild
    public int rank;
    public string info;
    public int treasuremapTime;

    public RankAck()
    {
        SetTag("sRank");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Five fields are read, so treasuremapTime must follow info; fewer fields throw
        // IndexOutOfRangeException.
        type = int.Parse(_datas[0]);
        subtype = int.Parse(_datas[1]);
        rank = int.Parse(_datas[2]);
        info = _datas[3];
        treasuremapTime = int.Parse(_datas[4]);
    }
}

/// <summary>
/// sTitle(configid):n1, a title the player owns
/// </summary>
public class TitleAck : SCNetMsgBaseAck
{
    /// <summary>
    /// One ServerTitleData lives with the ack. OnDeserialize overwrites its configid in place, so a
    /// reused ack hands back the same object.
    /// </summary>
    public ServerTitleData title = new ServerTitleData();

    public TitleAck()
    {
        SetTag("sTitle");
    }

    public override void OnDeserialize(string[] _datas)
    {
        title.configid = int.Parse(_datas[0]);
    }
}

/// <summary>
/// sTowerInfo(type:curLevel):n1:n2
/// </summary>

public class TowerInfoAck:SCNetMsgBaseAck
{
    public int maxLevel;
    public TowerInfoAck()
    {
        SetTag("sTowerInfo");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Only the first field is read, into maxLevel.
        maxLevel = int.Parse(_datas[0]);
    }
}

public class QuitTowerVoteAck : Message.SCNetMsgBaseAck
{
    public long playerId;
    public QuitTowerVoteAck()
    {
        // The tag is sTeamVoteQuit, and the single field is read as a player id.
        SetTag("sTeamVoteQuit");
    }

    public override void OnDeserialize(string[] _datas)
    {
        playerId = long.Parse(_datas[0]);
    }
}

/// <summary>
/// sTeamVoteConfirm(playerId):n1, a member confirmed the running team vote
/// </summary>
public class ConfirmTowerVoteAck : Message.SCNetMsgBaseAck
{
    public long playerId;
    public ConfirmTowerVoteAck()
    {
        SetTag("sTeamVoteConfirm");
    }

    public override void OnDeserialize(string[] _datas)
    {
        playerId = long.Parse(_datas[0]);
    }
}

public class EnterTowerVoteAck : Message.SCNetMsgBaseAck
{
    public int type;
    public EnterTowerVoteAck()
    {
        SetTag("sTeamVote");
    }
    public override void OnDeserialize(string[] _datas)
    {
        // type stays the raw number.
        type = int.Parse(_datas[0]);
    }
}

/// <summary>
/// sComfirmCrossServ(type):n1
/// </summary>
public class ComfirmCrossServAck : Message.SCNetMsgBaseAck
{
	public TeamPlayerConfirmType type;
    public ComfirmCrossServAck()
    {
        SetTag("sComfirmCrossServ");
    }
    public override void OnDeserialize(string[] _datas)
    {
        // The number is cast to TeamPlayerConfirmType without checking that it is a defined
        // member.
        type = (TeamPlayerConfirmType)int.Parse(_datas[0]);
    }
}
