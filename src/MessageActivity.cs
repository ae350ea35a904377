/*
 * Defines the activity messages the client receives: experience recovery, red envelopes, game
 * targets, double experience and the comment prompt. Each SCNetMsgBaseAck subclass sets its tag in
 * the constructor and fills its fields in OnDeserialize, in the order given by the format line in
 * its summary. Numbers go through int.Parse or long.Parse, so a missing or non-numeric field
 * throws, while text fields are kept raw. GameTargetAck adds GetTargetList to turn its text into
 * records.
 */
using System;
using System.Collections.Generic;
using Message;
using DraviLix;

/// <summary>
/// 经验找回信息，每天一项以 '|' 分隔，无为 "0"
/// sActivityFindExpInfo(exp_find_info):s1
/// </summary>
public class ActivityFindExpInfoAck : SCNetMsgBaseAck
{
    public string exp_find_info;

    public ActivityFindExpInfoAck()
    {
        // Each constructor sets the tag to the message name that starts its format line.
        SetTag("sActivityFindExpInfo");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Stored unsplit; the '|'-separated days are left for the reader to take apart.
        exp_find_info = _datas[0];
    }
}

/// <summary>
/// 经验找回成功，findType 为 FindType
/// sActivityFindExpSucc(dayIndex:findType:exp):n1:n2:n3
/// </summary>
public class ActivityFindExpSuccAck : SCNetMsgBaseAck
{
    public int dayIndex;
    public int findType;
    public long exp;

    public ActivityFindExpSuccAck()
    {
        SetTag("sActivityFindExpSucc");
    }

    public override void OnDeserialize(string[] _datas)
    {
        dayIndex = int.Parse(_datas[0]);
        findType = int.Parse(_datas[1]);
        // Read as long, so experience beyond the int range is kept.
        exp = long.Parse(_datas[2]);
    }
}

/// <summary>
/// 抢红包结果，pack_Type 为 ShopCostType
/// sGrabRedEnvelope(red_envelope_count:pack_Num:pack_Type:pack_Value):n1:n2:n3:n4
/// </summary>
public class GrabRedEnvelopeAck : SCNetMsgBaseAck
{
    public int red_envelope_count;
    public int pack_Num;
    public int pack_Type;
    public int pack_Value;

    public GrabRedEnvelopeAck()
    {
        SetTag("sGrabRedEnvelope");
    }

    public override void OnDeserialize(string[] _datas)
    {
        red_envelope_count = int.Parse(_datas[0]);
        pack_Num = int.Parse(_datas[1]);
        pack_Type = int.Parse(_datas[2]);
        pack_Value = int.Parse(_datas[3]);
    }
}

/// <summary>
/// 红包剩余信息(登录时)
/// sPacketString(pack_left:table_id:nextResetTs):n1:n2:n3
/// </summary>
public class PacketStringAck : SCNetMsgBaseAck
{
    public int pack_left;
    public int table_id;
    public long nextResetTs;

    public PacketStringAck()
    {
        SetTag("sPacketString");
    }

    public override void OnDeserialize(string[] _datas)
    {
        pack_left = int.Parse(_datas[0]);
        table_id = int.Parse(_datas[1]);
        // Also read as long, unlike the two counts before it.
        nextResetTs = long.Parse(_datas[2]);
    }
}

/// <summary>
/// 目标信息，每项 "configID:state:progress" 以 ';' 分隔，无为 "0"；state 0 未完成、1 已完成、2 已领奖，
/// progress 为各条件的计数，以 ',' 分隔
/// sGameTarget(info):s1
/// </summary>
public class GameTargetAck : SCNetMsgBaseAck
{
    public string info;

    public GameTargetAck()
    {
        SetTag("sGameTarget");
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = _datas[0];
    }

    public List<ServerGameTargetData> GetTargetList()
    {
        List<ServerGameTargetData> list = new List<ServerGameTargetData>();
        // The none marker gives an empty list rather than null.
        if (info == "0")
            return list;
        // Empty pieces, such as one after a trailing ';', are skipped.
        foreach (string each in info.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries))
        {
            // "101:1:3,5" splits into configID 101, state 1 and progress "3,5". The commas survive
            // because only colons are split here.
            string[] fields = each.Split(WinUtils.defineColonSplitChar);
            ServerGameTargetData data = new ServerGameTargetData();
            data.configID = int.Parse(fields[0]);
            data.state = int.Parse(fields[1]);
            // An entry with two fields gets empty progress; one with fewer than two throws on
            // fields[1].
            data.progress = fields.Length > 2 ? fields[2] : string.Empty;
            list.Add(data);
        }
        return list;
    }
}

/// <summary>
/// 双倍经验活动信息 "start|last|times*10|acts"，无为 "0"
/// sDoubleActInfo(info):s1
/// </summary>
public class sDoubleActInfoAck : SCNetMsgBaseAck
{
    public string info;

    public sDoubleActInfoAck()
    {
        SetTag("sDoubleActInfo");
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = _datas[0];
    }
}

/// <summary>
/// 打开评价，type 为1时只记录(宠物)
/// sOpenComment(type):n1
/// </summary>
public class OpenCommentAck : SCNetMsgBaseAck
{
    public int type;

    public OpenCommentAck()
    {
        SetTag("sOpenComment");
    }

    public override void OnDeserialize(string[] _datas)
    {
        type = int.Parse(_datas[0]);
    }
}
