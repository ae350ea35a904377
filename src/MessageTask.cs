/*
 * Parses server messages about tasks and the team-up quest into fields. Each constructor gives
 * SetTag its message name, and OnDeserialize reads the field array by position, using int.Parse or
 * long.Parse for numbers. FiveRingTaskAcceptAck reuses the invite class's fields and parsing, so
 * both messages must keep the same field order.
 */
using System;
using System.Collections.Generic;
using Message;
using DraviLix;

/// <summary>
/// 仙山奇缘组队邀请，id 为邀请人
/// sFiveRingTaskInvite(id:name:level:nClothes:career):n1:s2:n3:n4:n5
/// </summary>
public class FiveRingTaskInviteAck : SCNetMsgBaseAck
{
    public long id;
    public string name;
    public int level;
    public int nClothes;
    public int career;

    public FiveRingTaskInviteAck()
    {
        SetTag("sFiveRingTaskInvite");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        name = _datas[1];
        level = int.Parse(_datas[2]);
        nClothes = int.Parse(_datas[3]);
        career = int.Parse(_datas[4]);
    }
}

/// <summary>
/// 仙山奇缘对方接受，id 为接受人
/// sFiveRingTaskAccept(id:name:level:nClothes:career):n1:s2:n3:n4:n5
/// </summary>
public class FiveRingTaskAcceptAck : FiveRingTaskInviteAck
{
    /// <summary>
    /// The base constructor runs first and calls SetTag with the invite name; this body then calls
    /// SetTag with the accept name.
    /// </summary>
    public FiveRingTaskAcceptAck()
    {
        SetTag("sFiveRingTaskAccept");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Parsing is delegated unchanged, so the accept message fills id, name, level, nClothes
        // and career exactly as an invite does.
        base.OnDeserialize(_datas);
    }
}

/// <summary>
/// 仙山奇缘任务完成
/// sFiveRingTaskDone
/// </summary>
public class FiveRingTaskDoneAck : SCNetMsgBaseAck
{
    public FiveRingTaskDoneAck()
    {
        SetTag("sFiveRingTaskDone");
    }

    public override void OnDeserialize(string[] _datas)
    {
    }
}

/// <summary>
/// 仙山奇缘匹配取消：id 的一方拒绝、取消或换人，等待的邀请作废
/// sFiveRingTaskCancel(id):n1
/// </summary>
public class FiveRingTaskCancelAck : SCNetMsgBaseAck
{
    public long id;

    public FiveRingTaskCancelAck()
    {
        SetTag("sFiveRingTaskCancel");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 跑环任务发奖，id 为 TreasureKingData 的id
/// sAwardCircleTask(id):n1
/// </summary>
public class AwardCircleTaskAck : SCNetMsgBaseAck
{
    public int id;

    public AwardCircleTaskAck()
    {
        SetTag("sAwardCircleTask");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = int.Parse(_datas[0]);
    }
}

/// <summary>
/// 触发英雄鬼魂，endtime 为结束时间，cd 为秒数
/// sTriggerHeroghost(npcid:endtime:cd):n1:n2:n3
/// </summary>
public class TriggerHeroghostAck : SCNetMsgBaseAck
{
    public long npcid;
    public long endtime;
    public int cd;

    public TriggerHeroghostAck()
    {
        SetTag("sTriggerHeroghost");
    }

    public override void OnDeserialize(string[] _datas)
    {
        npcid = long.Parse(_datas[0]);
        // endtime is a long time value while cd is an int count of seconds; the two are kept in
        // separate units and not combined here.
        endtime = long.Parse(_datas[1]);
        cd = int.Parse(_datas[2]);
    }
}

/// <summary>
/// 接到的任务
/// sTask(id:configid:count:createtime:createparam):n1:n2:n3:n4:n5
/// </summary>
public class TaskAck : SCNetMsgBaseAck
{
    public ServerTaskData task;

    public TaskAck()
    {
        SetTag("sTask");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // A new ServerTaskData is built on every call, so an object taken from an earlier message
        // is not changed by later ones.
        task = new ServerTaskData();
        task.id = long.Parse(_datas[0]);
        task.configid = int.Parse(_datas[1]);
        task.count = int.Parse(_datas[2]);
        task.createtime = long.Parse(_datas[3]);
        task.createparam = int.Parse(_datas[4]);
    }
}

/// <summary>
/// 任务属性变化，attr 为 TaskAttr
/// sTaskAttr(id:attr:value):n1:n2:s3
/// </summary>
public class TaskAttrAck : SCNetMsgBaseAck
{
    public long id;
    public int attr;
    public string value;

    public TaskAttrAck()
    {
        SetTag("sTaskAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        attr = int.Parse(_datas[1]);
        // value stays a string because what it holds depends on attr; nothing here converts it.
        value = _datas[2];
    }
}

/// <summary>
/// 任务完成
/// sTaskFinish(id):n1
/// </summary>
public class TaskFinishAck : SCNetMsgBaseAck
{
    public long id;

    public TaskFinishAck()
    {
        SetTag("sTaskFinish");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 任务删除(放弃)
/// sTaskDel(id):n1
/// </summary>
public class TaskDelAck : SCNetMsgBaseAck
{
    public long id;

    public TaskDelAck()
    {
        SetTag("sTaskDel");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
    }
}
