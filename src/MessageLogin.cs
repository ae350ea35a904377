using System;
using System.Collections.Generic;
using UnityEngine;
using Message;
using DraviLix;

/// <summary>
/// 账号登录回应，idActor 为0表示该账号在本服还没有角色
/// sAccount(idActor):n1
/// </summary>
public class AccountAck : SCNetMsgBaseAck
{
    public long id;

    public AccountAck()
    {
        SetTag("sAccount");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 创建角色回应，state 为 CreateUserState，成功时 idActor 为新角色ID
/// sCreateUser(state:idActor):n1:n2
/// </summary>
public class CreateUserAck : SCNetMsgBaseAck
{
    public int state;
    public long id;

    public CreateUserAck()
    {
        SetTag("sCreateUser");
    }

    public override void OnDeserialize(string[] _datas)
    {
        state = int.Parse(_datas[0]);
        // The id is absent when the name was refused.
        if (_datas.Length > 1)
        {
            id = long.Parse(_datas[1]);
        }
    }
}

/// <summary>
/// 角色数据加载完成(在此之前服务器已发来属性、伙伴、道具等)，附带活跃度信息
/// sUser(idActor:livenessinfo:livenessweekinfo:livenessaward):n1:s2:s3:n4
/// livenessinfo = "type:count,type:count..." 无数据为 "0"
/// </summary>
public class UserAck : SCNetMsgBaseAck
{
    public long id;
    public string livenessinfo;
    public string livenessweekinfo;
    public int livenessaward;

    public UserAck()
    {
        SetTag("sUser");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        livenessinfo = _datas[1];
        livenessweekinfo = _datas[2];
        livenessaward = int.Parse(_datas[3]);
    }
}

/// <summary>
/// 角色属性变化，attr 为 TeamAttribute 的编号(也接受名字)，value 为其值
/// sUserAttr(attr:value):n1:s2
/// </summary>
public class UserAttrAck : SCNetMsgBaseAck
{
    public TeamAttribute attr;
    public string value;

    public UserAttrAck()
    {
        SetTag("sUserAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        int id;
        if (int.TryParse(_datas[0], out id))
        {
            attr = (TeamAttribute)id;
        }
        else
        {
            attr = (TeamAttribute)Enum.Parse(typeof(TeamAttribute), _datas[0]);
        }
        // The value is the rest of the line, so a value holding spaces stays whole; none means
        // empty.
        value = _datas.Length > 1 ? string.Join(" ", _datas, 1, _datas.Length - 1) : string.Empty;
    }
}

/// <summary>
/// 心跳回应，idx 为收到的心跳序号
/// sHeart(idx):n1
/// </summary>
public class HeartAck : SCNetMsgBaseAck
{
    public ulong idx;

    public HeartAck()
    {
        SetTag("sHeart");
    }

    public override void OnDeserialize(string[] _datas)
    {
        idx = ulong.Parse(_datas[0]);
    }
}

/// <summary>
/// 服务器踢下线，code 为提示的 GameNotice id(591 可重连，999999991 维护)，param 为提示参数
/// sKick(code:param):n1:s2
/// </summary>
public class KickAck : SCNetMsgBaseAck
{
    public int code;
    public string param;

    public KickAck()
    {
        SetTag("sKick");
    }

    public override void OnDeserialize(string[] _datas)
    {
        code = int.Parse(_datas[0]);
        param = _datas.Length > 1 ? string.Join(" ", _datas, 1, _datas.Length - 1) : string.Empty;
    }
}

/// <summary>
/// 进入地图回应，line 为分线(小于0不改变)，x,y,z 为出生坐标*10
/// sEnterMap(levelid:line:x:y:z):n1:n2:n3:n4:n5
/// </summary>
public class EnterMapAck : SCNetMsgBaseAck
{
    public int levelid;
    public int line;
    public Vector3 pos;

    public EnterMapAck()
    {
        SetTag("sEnterMap");
    }

    public override void OnDeserialize(string[] _datas)
    {
        levelid = int.Parse(_datas[0]);
        line = int.Parse(_datas[1]);
        pos = new Vector3(int.Parse(_datas[2]) / 10f, int.Parse(_datas[3]) / 10f, int.Parse(_datas[4]) / 10f);
    }
}

/// <summary>
/// 头像查询回应，info 为 json 数组 [{"id":..,"type":"cur","url":".."}]
/// sQueryFigure(info):s1
/// </summary>
public class QueryFigureAck : SCNetMsgBaseAck
{
    public string info;

    public QueryFigureAck()
    {
        SetTag("sQueryFigure");
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = string.Join(" ", _datas);
    }
}
