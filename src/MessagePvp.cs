using System;
using System.Collections.Generic;
using Message;
using DraviLix;

/// <summary>
/// PVP活动匹配开始/结束，start 大于0为开始，npvpType 为 PvpActivityType
/// sPvpMatchStart(start:npvpType):n1:n2
/// </summary>
public class PvpMatchStartAck : SCNetMsgBaseAck
{
    public int start;
    public int npvpType;

    public PvpMatchStartAck()
    {
        SetTag("sPvpMatchStart");
    }

    public override void OnDeserialize(string[] _datas)
    {
        start = int.Parse(_datas[0]);
        npvpType = int.Parse(_datas[1]);
    }
}

/// <summary>
/// PVP活动开启/关闭
/// sPvpActivityStart(npvpType:start):n1:n2
/// </summary>
public class PvpActivityStartAck : SCNetMsgBaseAck
{
    public int npvpType;
    public int start;

    public PvpActivityStartAck()
    {
        SetTag("sPvpActivityStart");
    }

    public override void OnDeserialize(string[] _datas)
    {
        npvpType = int.Parse(_datas[0]);
        start = int.Parse(_datas[1]);
    }
}

/// <summary>
/// PVP活动一场战斗的结果，success 大于0为胜利
/// sPvpCombatResult(npvpType:turn:name:point:success):n1:n2:s3:n4:n5
/// </summary>
public class PvpCombatResultAck : SCNetMsgBaseAck
{
    public int npvpType;
    public int turn;
    public string name;
    public int point;
    public int success;

    public PvpCombatResultAck()
    {
        SetTag("sPvpCombatResult");
    }

    public override void OnDeserialize(string[] _datas)
    {
        npvpType = int.Parse(_datas[0]);
        turn = int.Parse(_datas[1]);
        name = _datas[2];
        point = int.Parse(_datas[3]);
        success = int.Parse(_datas[4]);
    }
}

/// <summary>
/// 跨服活动通知(需同意登录跨服)，type 为 ServiceMapType
/// sCrossActivity(type):n1
/// </summary>
public class CrossActivityAck : SCNetMsgBaseAck
{
    public int type;

    public CrossActivityAck()
    {
        SetTag("sCrossActivity");
    }

    public override void OnDeserialize(string[] _datas)
    {
        type = int.Parse(_datas[0]);
    }
}

/// <summary>
/// 跨服活动结束，返回本服
/// sCrossActivityEnd
/// </summary>
public class CrossActivityEndAck : SCNetMsgBaseAck
{
    public CrossActivityEndAck()
    {
        SetTag("sCrossActivityEnd");
    }

    public override void OnDeserialize(string[] _datas)
    {
    }
}

/// <summary>
/// 跨服王者之战奖励，success 为1胜利，type 为2是皇冠
/// sCrossKingFightAward(success:type:masterexp:petexp:point1:point2):n1:n2:n3:n4:n5:n6
/// </summary>
public class CrossKingFightAwardAck : SCNetMsgBaseAck
{
    public int success;
    public int type;
    public long masterexp;
    public long petexp;
    public int point1;
    public int point2;

    public CrossKingFightAwardAck()
    {
        SetTag("sCrossKingFightAward");
    }

    public override void OnDeserialize(string[] _datas)
    {
        success = int.Parse(_datas[0]);
        type = int.Parse(_datas[1]);
        masterexp = long.Parse(_datas[2]);
        petexp = long.Parse(_datas[3]);
        point1 = int.Parse(_datas[4]);
        point2 = int.Parse(_datas[5]);
    }
}

/// <summary>
/// 连接PK(跨)服，登录时用 account,idActor,idKey,name,type 发 cPkLogin；type 为4时保留当前窗口
/// sConnectPK(ip:port:type:account:idActor:idKey:name):s1:n2:n3:n4:n5:s6:s7
/// </summary>
public class ConnectPKAck : SCNetMsgBaseAck
{
    public string ip;
    public int port;
    public int type;
    public long account;
    public long idActor;
    public string idKey;
    public string name;

    public ConnectPKAck()
    {
        SetTag("sConnectPK");
    }

    public override void OnDeserialize(string[] _datas)
    {
        ip = _datas[0];
        port = int.Parse(_datas[1]);
        type = int.Parse(_datas[2]);
        account = long.Parse(_datas[3]);
        idActor = long.Parse(_datas[4]);
        idKey = _datas[5];
        name = _datas[6];
    }
}

/// <summary>
/// 斗兽场每日奖励，group 为所在组，rank 为名次
/// sPADailyBonus(group:rank):n1:n2
/// </summary>
public class PADailyBonusAck : SCNetMsgBaseAck
{
    public int group;
    public int rank;

    public PADailyBonusAck()
    {
        SetTag("sPADailyBonus");
    }

    public override void OnDeserialize(string[] _datas)
    {
        group = int.Parse(_datas[0]);
        rank = int.Parse(_datas[1]);
    }
}

/// <summary>
/// 斗兽场战斗回应，eggId 为获得的蛋，0为无
/// sPABattle(eggId):n1
/// </summary>
public class PABattleAck : SCNetMsgBaseAck
{
    public long eggId;

    public PABattleAck()
    {
        SetTag("sPABattle");
    }

    public override void OnDeserialize(string[] _datas)
    {
        eggId = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 斗兽场升组
/// sPAGroupLevelUp(group):n1
/// </summary>
public class PAGroupLevelUpAck : SCNetMsgBaseAck
{
    public int group;

    public PAGroupLevelUpAck()
    {
        SetTag("sPAGroupLevelUp");
    }

    public override void OnDeserialize(string[] _datas)
    {
        group = int.Parse(_datas[0]);
    }
}
