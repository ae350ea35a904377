/*
 * Parses team messages. Each ack sets its tag when built and reads a fixed set of fields by
 * position in OnDeserialize. Member lists, level types and targets stay as raw strings for later
 * code to split, and ids use long.Parse.
 */
using UnityEngine;
using DraviLix;

/// <summary>
/// 队伍信息刷新
/// sTeamInfo(teamid,tasktype,leveltype,player1idname_dpartnerconfigid_hp_maxhp,player1 guild name,player1 tower level-player2,player3,player4):s8,s9
/// </summary>
public class TeamInfoAck : Message.SCNetMsgBaseAck
{
    public long teamid;
    public int tasktype;
    public string leveltype;
    public string players;
    public string leavelist;
    public string partners;
    public int applycount;

    public TeamInfoAck()
    {
        SetTag("sTeamInfo");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Seven fields in order: teamid, tasktype, leveltype, players, leavelist, partners,
        // applycount. players, leavelist and partners are stored unsplit.
        teamid = long.Parse(_datas[0]);
        tasktype = int.Parse(_datas[1]);
        leveltype = _datas[2];
        players = _datas[3];
        leavelist = _datas[4];
        partners = _datas[5];
        applycount = int.Parse(_datas[6]);
    }
}

/// <summary>
/// sTeamTaskQuery(teamid,tasktype,leveltype,player1idname,player2idname,player3idname,player4idname,curturn,teamTarget):s9:s10,s11
/// </summary>
public class TeamTaskQueryAck : Message.SCNetMsgBaseAck
{
    public long teamid;
    public int tasktype;
    public string leveltype;
    public string players;
    public int curturn;
    public string teamTarget;

    public TeamTaskQueryAck()
    {
        SetTag("sTeamTaskQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Six fields; players stays one packed string, and curturn is the fifth field.
        teamid = long.Parse(_datas[0]);
        tasktype = int.Parse(_datas[1]);
        leveltype = _datas[2];
        players = _datas[3];
        curturn = int.Parse(_datas[4]);
        teamTarget = _datas[5];
    }
}

/// <summary>
/// sTeamAttr(teamid:name:value):s9:s10:s11
/// </summary>
public class TeamAttrAck : Message.SCNetMsgBaseAck
{
    public long teamid;
    public string name;
    public string value;

    public TeamAttrAck()
    {
        SetTag("sTeamAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // name chooses the team attribute and value is its new text; both stay unparsed.
        teamid = long.Parse(_datas[0]);
        name = _datas[1];
        value = _datas[2];
    }
}

/// <summary>
/// sTeamCreate(type:teamid):s1:s2
/// </summary>
public class TeamCreateAck : Message.SCNetMsgBaseAck
{
    public int type;
    public long teamid;
    public TeamCreateAck()
    {
        SetTag("sTeamCreate");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Only field 0 is read, as the team id.
        teamid = long.Parse(_datas[0]);
    }
}

/// <summary>
/// sTeamJoin(type:teamid):s1:s2
/// </summary>
public class TeamJoinAck : Message.SCNetMsgBaseAck
{
    public int type;
    public long teamid;
    public TeamJoinAck()
    {
        SetTag("sTeamJoin");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Only field 0 is read, as the team id.
        teamid = long.Parse(_datas[0]);
    }
}

/// <summary>
/// An invitation to a team; the answer is cTeamInviteJoin with the inviter's id, tasktype and levelstr.
/// sTeamInvite(playerid:name:tasktype:levelstr:teamTarget):n1:s2:n3:s4:s5
/// </summary>
public class TeamInviteAck : Message.SCNetMsgBaseAck
{
    public long playerid;
    public string name;
    public int tasktype;
    public string levelstr;
    public string teamTarget;

    public TeamInviteAck()
    {
        SetTag("sTeamInvite");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Five fields; levelstr and teamTarget stay text.
        playerid = long.Parse(_datas[0]);
        name = _datas[1];
        tasktype = int.Parse(_datas[2]);
        levelstr = _datas[3];
        teamTarget = _datas[4];
    }
}

/// <summary>
/// A player asks the leader to join the team; the answer is cTeamApplyJoin with the player's id.
/// sTeamApply(playerid:name:level):n1:s2:n3
/// </summary>
public class TeamApplyAck : Message.SCNetMsgBaseAck
{
    public long playerid;
    public string name;
    public int level;

    public TeamApplyAck()
    {
        SetTag("sTeamApply");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The applicant's id, name and level, in that order.
        playerid = long.Parse(_datas[0]);
        name = _datas[1];
        level = int.Parse(_datas[2]);
    }
}

/// <summary>
/// 队长召回，name 为队长名字
/// sTeamCallBack(playerid:name):n1:s2
/// </summary>
public class TeamCallBackAck : Message.SCNetMsgBaseAck
{
    public long playerid;
    public string name;

    public TeamCallBackAck()
    {
        SetTag("sTeamCallBack");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The first field is the player id and the second the name.
        playerid = long.Parse(_datas[0]);
        name = _datas[1];
    }
}

/// <summary>
/// 队长移交请求，playerid 为现任队长
/// sTeamChargeLead(playerid:name):n1:s2
/// </summary>
public class TeamChargeLeadAck : Message.SCNetMsgBaseAck
{
    public long playerid;
    public string name;

    public TeamChargeLeadAck()
    {
        SetTag("sTeamChargeLead");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The first field is the player id and the second the name.
        playerid = long.Parse(_datas[0]);
        name = _datas[1];
    }
}

/// <summary>
/// 队伍剧情对话同步，step 为当前对话序号
/// sTeamTalk(storyid:step):n1:n2
/// </summary>
public class TeamTalkAck : Message.SCNetMsgBaseAck
{
    public int storyid;
    public int step;

    public TeamTalkAck()
    {
        SetTag("sTeamTalk");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Both the story id and the step are numeric.
        storyid = int.Parse(_datas[0]);
        step = int.Parse(_datas[1]);
    }
}
