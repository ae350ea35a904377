/*
 * Defines the bag and equipment messages the client receives: item and equipment changes,
 * deletions, lottery results, and the outcome of strengthening, upgrading, combining, repairing
 * and treasure maps. Each sets its tag in the constructor and reads its fields in format-line
 * order with int.Parse or long.Parse, so a short or non-numeric message throws. EquipAck's
 * twelve-field reader is the public static ParseServerEquip, which takes a start offset. That lets
 * an equipment block be read from any position in a field array; EquipAck itself reads from 0.
 */
using System;
using System.Collections.Generic;
using Message;
using DraviLix;

/// <summary>
/// 道具数量/位置变化，count 为0表示删除，place 为 Place
/// sItem(id:configid:count:place:unlocktime):n1:n2:n3:n4:n5
/// </summary>
public class ItemAck : SCNetMsgBaseAck
{
    public long id;
    public int configid;
    public int count;
    public int place;
    public int unlocktime;

    public ItemAck()
    {
        SetTag("sItem");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Read in format order; place is kept as the raw integer rather than cast to Place.
        id = long.Parse(_datas[0]);
        configid = int.Parse(_datas[1]);
        count = int.Parse(_datas[2]);
        place = int.Parse(_datas[3]);
        unlocktime = int.Parse(_datas[4]);
    }
}

/// <summary>
/// 道具属性变化，attr 为 ItemAttribute
/// sItemAttr(id:attr:value):n1:n2:n3
/// </summary>
public class ItemAttrAck : SCNetMsgBaseAck
{
    public long id;
    public int attr;
    public int value;

    public ItemAttrAck()
    {
        SetTag("sItemAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        attr = int.Parse(_datas[1]);
        // attr and value stay raw integers; ItemAttribute is not applied here.
        value = int.Parse(_datas[2]);
    }
}

/// <summary>
/// 装备完整数据，partnerid 为0在背包，字符串字段无为 "0"
/// sEquip(id:configid:partnerid:strengthen:quality:durable:validterm:exchange_unlock_time:attributeid:jewelid:washid:tempwashid):n1:n2:n3:n4:n5:n6:n7:n8:s9:s10:s11:s12
/// </summary>
public class EquipAck : SCNetMsgBaseAck
{
    public ServerEquip equip;

    public EquipAck()
    {
        SetTag("sEquip");
    }

    /// <summary>
    /// Reads the twelve equipment fields starting at _start.
    /// </summary>
    public static ServerEquip ParseServerEquip(string[] _datas, int _start)
    {
        // Reads _datas[_start] through _datas[_start + 11]. With _start 3 it reads fields 3 to 14,
        // so the array needs at least _start + 12 entries or the read throws.
        ServerEquip equip = new ServerEquip();
        equip.id = long.Parse(_datas[_start]);
        equip.configid = int.Parse(_datas[_start + 1]);
        equip.partnerid = long.Parse(_datas[_start + 2]);
        equip.strengthen = int.Parse(_datas[_start + 3]);
        equip.quality = int.Parse(_datas[_start + 4]);
        equip.durable = int.Parse(_datas[_start + 5]);
        equip.validterm = long.Parse(_datas[_start + 6]);
        equip.exchange_unlock_time = int.Parse(_datas[_start + 7]);
        // The last four fields are stored unparsed, keeping any inner separators.
        equip.attributeid = _datas[_start + 8];
        equip.jewelid = _datas[_start + 9];
        equip.washid = _datas[_start + 10];
        equip.tempwashid = _datas[_start + 11];
        return equip;
    }

    public override void OnDeserialize(string[] _datas)
    {
        equip = ParseServerEquip(_datas, 0);
    }
}

/// <summary>
/// 装备属性变化，attr 为 EquipAttribute
/// sEquipAttr(id:attr:value):n1:n2:s3
/// </summary>
public class EquipAttrAck : SCNetMsgBaseAck
{
    public long id;
    public int attr;
    public string value;

    public EquipAttrAck()
    {
        SetTag("sEquipAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        attr = int.Parse(_datas[1]);
        // Every field from index 2 on is joined with spaces, so ["7","3","a","b"] gives "a b".
        // With only two fields, the value is empty.
        value = _datas.Length > 2 ? string.Join(" ", _datas, 2, _datas.Length - 2) : string.Empty;
    }
}

/// <summary>
/// 装备删除
/// sEquipDel(id):n1
/// </summary>
public class EquipDelAck : SCNetMsgBaseAck
{
    public long id;

    public EquipDelAck()
    {
        SetTag("sEquipDel");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Read as long, like the id in EquipAck.
        id = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 开箱/抽奖结果，iteminfo 为 "configid,count;..."，equipinfo/partnerinfo 为 "id,id..."，无为 "0"
/// sItemLottery(iteminfo:equipinfo:partnerinfo:gold:mallmoney:money):s1:s2:s3:n4:n5:n6
/// </summary>
public class ItemLotteryAck : SCNetMsgBaseAck
{
    public string iteminfo;
    public string equipinfo;
    public string partnerinfo;
    public int gold;
    public int mallmoney;
    public int money;

    public ItemLotteryAck()
    {
        SetTag("sItemLottery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The three lists stay as text; their ',' and ';' structure is not split here.
        iteminfo = _datas[0];
        equipinfo = _datas[1];
        partnerinfo = _datas[2];
        gold = int.Parse(_datas[3]);
        mallmoney = int.Parse(_datas[4]);
        money = int.Parse(_datas[5]);
    }
}

/// <summary>
/// 装备强化结果，resutlt 为 EquipOpReslut，useProtect 为1表示使用了保护
/// sEquipStrengthen(idEquip:resutlt:useProtect):n1:n2:n3
/// </summary>
public class EquipStrengthenAck : SCNetMsgBaseAck
{
    public long idEquip;
    public EquipOpReslut resutlt;
    public bool useProtect;

    public EquipStrengthenAck()
    {
        SetTag("sEquipStrengthen");
    }

    public override void OnDeserialize(string[] _datas)
    {
        idEquip = long.Parse(_datas[0]);
        // Any integer is cast, so a number with no named EquipOpReslut member still passes through
        // unchanged.
        resutlt = (EquipOpReslut)int.Parse(_datas[1]);
        // Any positive value means true; 0 or a negative value means false.
        useProtect = int.Parse(_datas[2]) > 0;
    }
}

/// <summary>
/// 装备升品结果，resutlt 为 EquipOpReslut
/// sEquipUp(idEquip:resutlt):n1:n2
/// </summary>
public class EquipUpAck : SCNetMsgBaseAck
{
    public long idEquip;
    public EquipOpReslut resutlt;

    public EquipUpAck()
    {
        SetTag("sEquipUp");
    }

    public override void OnDeserialize(string[] _datas)
    {
        idEquip = long.Parse(_datas[0]);
        // Cast the same way as in EquipStrengthenAck, without a range check.
        resutlt = (EquipOpReslut)int.Parse(_datas[1]);
    }
}

/// <summary>
/// 合成完成，configid 为所用的配方 (CombinItemData id)
/// sItemCombin(configid):n1
/// </summary>
public class ItemCombinAck : SCNetMsgBaseAck
{
    public int configid;

    public ItemCombinAck()
    {
        SetTag("sItemCombin");
    }

    public override void OnDeserialize(string[] _datas)
    {
        configid = int.Parse(_datas[0]);
    }
}

/// <summary>
/// 修理完成，equipid 为0表示全部修理
/// sEquipFix(equipid):n1
/// </summary>
public class EquipFixAck : SCNetMsgBaseAck
{
    public long equipid;

    public EquipFixAck()
    {
        SetTag("sEquipFix");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Read as long, like the other equipment ids here, so 0 for all equipment and a real id
        // share one field.
        equipid = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 使用藏宝图，id 为抽中的 TreasureMapData 的id，领奖见 TreasureMapAwardReq
/// sTreasureMap(id):n1
/// </summary>
public class TreasureMapAck : SCNetMsgBaseAck
{
    public int id;

    public TreasureMapAck()
    {
        SetTag("sTreasureMap");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // An int here, unlike the long item and equipment ids.
        id = int.Parse(_datas[0]);
    }
}
