using DraviLix;

public class PetDisbandAck : Message.SCNetMsgBaseAck
{
    public long petid;

    public PetDisbandAck()
    {
        SetTag("sPetDisband");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The only field read is the id of the disbanded pet.
        petid = long.Parse(_datas[0]);
    }
}

/// <summary>
/// sDisbandQuery(petid:soul:gold:mallmoney):s1:n2:n3:n4:n5
/// </summary>
public class DisbandQueryAck : Message.SCNetMsgBaseAck
{
    public long petid;
    public int soul;
    public int gold;
    public int mallmoney;

    public DisbandQueryAck()
    {
        SetTag("sDisbandQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Amounts are returned in the order soul, gold, mall money after the pet id.
        petid = long.Parse(_datas[0]);
        soul = int.Parse(_datas[1]);
        gold = int.Parse(_datas[2]);
        mallmoney = int.Parse(_datas[3]);
    }
}

/// <summary>
/// 获得宠物(抓宠)，type 为获得方式
/// sPetTimes(id:type):n1:n2
/// </summary>
public class PetTimesAck : Message.SCNetMsgBaseAck
{
    public long id;
    public int type;

    public PetTimesAck()
    {
        SetTag("sPetTimes");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        type = int.Parse(_datas[1]);
    }
}

/// <summary>
/// 伙伴(宠物)完整数据，info 为 ServerPet 的格式
/// sPet(info):s1
/// </summary>
public class PetAck : Message.SCNetMsgBaseAck
{
    public string info;

    public PetAck()
    {
        SetTag("sPet");
    }

    public ServerPet GetServerPet()
    {
        return new ServerPet(info);
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = string.Join(" ", _datas);
    }
}

/// <summary>
/// 加点(或洗点)成功，id 为伙伴；伙伴的新点数随 sPet 一起到
/// sPetAddGrowPoint(id):n1
/// </summary>
public class PetAddGrowPointAck : Message.SCNetMsgBaseAck
{
    public long id;

    public PetAddGrowPointAck()
    {
        SetTag("sPetAddGrowPoint");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 伙伴(或主角)升阶成功，id 为伙伴；新的职业随 sPet 一起到
/// sPetUpdateStar(id):n1
/// </summary>
public class PetUpdateStarAck : Message.SCNetMsgBaseAck
{
    public long id;

    public PetUpdateStarAck()
    {
        SetTag("sPetUpdateStar");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
    }
}
