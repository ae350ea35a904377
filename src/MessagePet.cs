/*
 * Parses pet, pokedex, exchange and horse messages. Each ack sets its tag and reads fields by
 * position, while ServerPet and similar types expand packed text. The attribute-change messages
 * accept the attribute either as a number or as the enum member's name. PetAck keeps a raw string
 * until GetServerPet builds the typed object.
 */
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
        // The pet id comes first, then three amounts; all four must be numeric.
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
/// 抓宠结果，itemid 为所用道具的配置ID，petid 为抓到的宠物ID，失败为 0
/// sPetCatch(itemid:petid):n1:n2
/// </summary>
public class PetCatchAck : Message.SCNetMsgBaseAck
{
    public int itemid;
    public long petid;

    public PetCatchAck()
    {
        SetTag("sPetCatch");
    }

    public override void OnDeserialize(string[] _datas)
    {
        itemid = int.Parse(_datas[0]);
        petid = long.Parse(_datas[1]);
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

    /// <summary>
    /// Builds a new ServerPet from info on each call.
    /// </summary>
    public ServerPet GetServerPet()
    {
        return new ServerPet(info);
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The fields are joined back with single spaces, so ServerPet receives the whole record as
        // one string.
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

/// <summary>
/// 伙伴(宠物)的单项属性改变，attr 为 WinAttributeType 的名字或编号
/// sPetAttr(id:attr:value):n1:s2:n3
/// </summary>
public class PetAttrAck : Message.SCNetMsgBaseAck
{
    public long id;
    public WinAttributeType attr;
    public long value;

    public PetAttrAck()
    {
        SetTag("sPetAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        int num;
        // A numeric attribute is cast straight to WinAttributeType without a range check, so 7
        // gives member value 7. Other text must be an exact member name, or Enum.Parse throws
        // ArgumentException.
        attr = int.TryParse(_datas[1], out num) ? (WinAttributeType)num : (WinAttributeType)System.Enum.Parse(typeof(WinAttributeType), _datas[1]);
        // The value is read as long, unlike the string values of the other attribute messages.
        value = long.Parse(_datas[2]);
    }
}

/// <summary>
/// 图鉴：曾经获得过的伙伴 id，逗号分隔，0 为没有
/// sPokedexQuery(info):s1
/// </summary>
public class PokedexQueryAck : Message.SCNetMsgBaseAck
{
    public string info;

    public PokedexQueryAck()
    {
        SetTag("sPokedexQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Kept as one raw string; this class does not split it.
        info = _datas[0];
    }
}

/// <summary>
/// 图鉴：一个种族的收集数据改变，attr 为 PartnerCollectAttribute 的名字或编号
/// sPartnerCollectAttr(race:attr:value):n1:s2:s3
/// </summary>
public class PartnerCollectAttrAck : Message.SCNetMsgBaseAck
{
    public int race;
    public PartnerCollectAttribute attr;
    public string value;

    public PartnerCollectAttrAck()
    {
        SetTag("sPartnerCollectAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        race = int.Parse(_datas[0]);
        int num;
        // Same number-or-name rule as PetAttrAck, here for PartnerCollectAttribute; value stays
        // text.
        attr = int.TryParse(_datas[1], out num) ? (PartnerCollectAttribute)num : (PartnerCollectAttribute)System.Enum.Parse(typeof(PartnerCollectAttribute), _datas[1]);
        value = _datas[2];
    }
}

/// <summary>
/// 兑换列表，info = "configid,partnerid,count;…"，0 为没有
/// sPetExchangeQuery(info):s1
/// </summary>
public class PetExchangeQueryAck : Message.SCNetMsgBaseAck
{
    public string info;

    public PetExchangeQueryAck()
    {
        SetTag("sPetExchangeQuery");
    }

    /// <summary>
    /// Returns a new list; null, empty or "0" info gives an empty list.
    /// </summary>
    public System.Collections.Generic.List<ServerPetExchangeData> GetExchangeList()
    {
        System.Collections.Generic.List<ServerPetExchangeData> list = new System.Collections.Generic.List<ServerPetExchangeData>();
        if (string.IsNullOrEmpty(info) || info == "0")
        {
            return list;
        }
        // Entries are split on ';' and their parts on ','. For example, "3,1001,2" gives configid
        // 3, partnerid 1001 and count 2; an entry with fewer than three parts throws
        // IndexOutOfRangeException.
        foreach (string each in info.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            string[] f = each.Split(',');
            ServerPetExchangeData data = new ServerPetExchangeData();
            data.configid = int.Parse(f[0]);
            data.partnerid = int.Parse(f[1]);
            data.count = int.Parse(f[2]);
            list.Add(data);
        }
        return list;
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = _datas[0];
    }
}

/// <summary>
/// 兑换了伙伴：该兑换已用的次数
/// sPetExchangeNum(configid:num):n1:n2
/// </summary>
public class PetExchangeNumAck : Message.SCNetMsgBaseAck
{
    public int configid;
    public int num;

    public PetExchangeNumAck()
    {
        SetTag("sPetExchangeNum");
    }

    public override void OnDeserialize(string[] _datas)
    {
        configid = int.Parse(_datas[0]);
        num = int.Parse(_datas[1]);
    }
}

/// <summary>
/// 坐骑的完整数据，skills 为技能 id 逗号分隔，0 为没有
/// sHorse(id:configid:level:exp:career:skills):n1:n2:n3:n4:n5:s6
/// </summary>
public class HorseAck : Message.SCNetMsgBaseAck
{
    public long id;
    public int configid;
    public int level;
    public long exp;
    public int career;
    public string skills;

    public HorseAck()
    {
        SetTag("sHorse");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        configid = int.Parse(_datas[1]);
        level = int.Parse(_datas[2]);
        exp = long.Parse(_datas[3]);
        career = int.Parse(_datas[4]);
        // skills stays the raw list text.
        skills = _datas[5];
    }
}

/// <summary>
/// 坐骑的单项属性改变，attr 为 HorseAttribute 的名字或编号
/// sHorseAttr(id:attr:value):n1:s2:s3
/// </summary>
public class HorseAttrAck : Message.SCNetMsgBaseAck
{
    public long id;
    public HorseAttribute attr;
    public string value;

    public HorseAttrAck()
    {
        SetTag("sHorseAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        int num;
        // Same number-or-name rule, here for HorseAttribute; value stays text.
        attr = int.TryParse(_datas[1], out num) ? (HorseAttribute)num : (HorseAttribute)System.Enum.Parse(typeof(HorseAttribute), _datas[1]);
        value = _datas[2];
    }
}
