/*
 * Parses skill messages. ServerSkill turns a '*'-separated record into fields. SkillAck,
 * SkillSoulAck and SkillStateAck keep that record as text until GetSkill builds a ServerSkill,
 * tagged attack, soul, or a type taken from the message. The other acks carry ids, levels or
 * live-skill data read by position after their tag is set.
 */
using System;
using DraviLix;

public class ServerSkill
{
    public long id;
    public int configid;
    public int level;
    public long partnerid;
    public int place;//0-下阵;1-上阵
    public PetSkillType petSkType;

    public ServerSkill(string _str, PetSkillType _type)
    {
        // Splits on '*' into five parts: id, configid, level, partnerid, place. For example,
        // "9*301*2*44*1" gives skill 9 at level 2 on partner 44 with place 1. Fewer parts throw
        // IndexOutOfRangeException.
        string[] stringarray = _str.Split('*');
        id = long.Parse(stringarray[0]);
        configid = int.Parse(stringarray[1]);
        level = int.Parse(stringarray[2]);
        partnerid = long.Parse(stringarray[3]);
        place = int.Parse(stringarray[4]);
        // The skill type is not in the text; the caller supplies it.
        petSkType = _type;
    }
}

public class SkillAck : Message.SCNetMsgBaseAck
{
    public string info;

    public SkillAck()
    {
        SetTag("sSkill");
    }

    public ServerSkill GetSkill()
    {
        // Builds a new ServerSkill on each call, marked PetSkillType.attack.
        return new ServerSkill(info, PetSkillType.attack);
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = _datas[0];
    }
}

public class SkillSoulAck : Message.SCNetMsgBaseAck
{
    public string info;
    public SkillSoulAck()
    {
        SetTag("sSkillSoul");
    }

    public ServerSkill GetSkill()
    {
        // Same record format, marked PetSkillType.soul.
        return new ServerSkill(info, PetSkillType.soul);
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = _datas[0];
    }
}
public class SkillStateAck : Message.SCNetMsgBaseAck
{
    public string info;
    public int state;

    public SkillStateAck()
    {
        SetTag("sSkillState");
    }

    public ServerSkill GetSkill()
    {
        // The second field is cast to PetSkillType without a range check.
        return new ServerSkill(info, (PetSkillType)state);
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = _datas[0];
        state = int.Parse(_datas[1]);
    }
}

public class SkillUpAck : Message.SCNetMsgBaseAck
{
    public long partnerid;
    public long skillid;
    public int level;

    public SkillUpAck()
    {
        SetTag("sSkillUp");
    }

    public override void OnDeserialize(string[] _datas)
    {
        partnerid = long.Parse(_datas[0]);
        skillid = long.Parse(_datas[1]);
        level = int.Parse(_datas[2]);
    }
}

public class SkillDelAck : Message.SCNetMsgBaseAck
{
    public long partnerid;
    public long skillid;

    public SkillDelAck()
    {
        SetTag("sSkillDel");
    }

    public override void OnDeserialize(string[] _datas)
    {
        partnerid = long.Parse(_datas[0]);
        skillid = long.Parse(_datas[1]);
    }
}

/// <summary>
/// 兽心锁定或解锁，islock 1 为锁定
/// sSkillLock(partnerid:skillid:islock):n1:n2:n3
/// </summary>
public class SkillLockAck : Message.SCNetMsgBaseAck
{
    public long partnerid;
    public long skillid;
    public int islock;

    public SkillLockAck()
    {
        SetTag("sSkillLock");
    }

    public override void OnDeserialize(string[] _datas)
    {
        partnerid = long.Parse(_datas[0]);
        skillid = long.Parse(_datas[1]);
        // islock stays the raw number.
        islock = int.Parse(_datas[2]);
    }
}

/// <summary>
/// 生活技能，info 为 ServerLiveSkillData
/// sLiveSkill(info):s1  info = "configid,level,state,proficiency"
/// </summary>
public class LiveSkillAck : Message.SCNetMsgBaseAck
{
    public ServerLiveSkillData data;

    public LiveSkillAck()
    {
        SetTag("sLiveSkill");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The whole first field goes to ServerLiveSkillData, which parses it.
        data = new ServerLiveSkillData(_datas[0]);
    }
}

/// <summary>
/// 遗忘生活技能
/// sLiveSkillDel(configid):n1
/// </summary>
public class LiveSkillDelAck : Message.SCNetMsgBaseAck
{
    public int configid;

    public LiveSkillDelAck()
    {
        SetTag("sLiveSkillDel");
    }

    public override void OnDeserialize(string[] _datas)
    {
        configid = int.Parse(_datas[0]);
    }
}

/// <summary>
/// 生活技能属性变化，attr 为 LiveSkillAttribute
/// sLiveSkillAttr(configid:attr:value):n1:n2:s3
/// </summary>
public class LiveSkillAttrAck : Message.SCNetMsgBaseAck
{
    public int configid;
    public int attr;
    public string value;

    public LiveSkillAttrAck()
    {
        SetTag("sLiveSkillAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        configid = int.Parse(_datas[0]);
        attr = int.Parse(_datas[1]);
        // attr stays a number and value stays text; the caller maps attr.
        value = _datas[2];
    }
}

/// <summary>
/// 采集完成一次，configid 为采到的道具
/// sLiveSkillCaiji(configid):n1
/// </summary>
public class LiveSkillCaijiAck : Message.SCNetMsgBaseAck
{
    public int configid;

    public LiveSkillCaijiAck()
    {
        SetTag("sLiveSkillCaiji");
    }

    public override void OnDeserialize(string[] _datas)
    {
        configid = int.Parse(_datas[0]);
    }
}
