/*
 * Parses shop, market, stall and pet-shop messages. Each ack sets its tag and reads fields by
 * position, and packed lists are expanded by static parsers shared across classes.
 * MallQueryAck.ParseServerMallItemDataList serves MallSameAck, PetStallQueryAck, MallBuyAck and
 * MallRecordAck; MallSaleAck.ParseSaleData serves MallSelfAck;
 * PetShopQueryAck.ParseServerPetShopDataList serves PetShopSaleAck. A format change in one parser
 * therefore reaches every user. Packed lists use "0" for none, and coordinates arrive as tenths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class ServerShopPartnerData
{
    public int configid;
    public int num;

    public ServerShopPartnerData(string _info)
    {
        // Needs a config id and a count split by WinUtils.defineCommaSplitChar; empty parts are
        // dropped before indexing.
        string[] partnerInfo = _info.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        configid = int.Parse(partnerInfo[0]);
        num = int.Parse(partnerInfo[1]);
    }
}

/// <summary>
/// sShopRefresh(type):n1:s2
/// </summary>
public class ShopRefreshAck : Message.SCNetMsgBaseAck
{
    public int type;
    public string info;

    public ShopRefreshAck()
    {
        SetTag("sShopRefresh");
    }

    /// <summary>
    /// Returns a new list built from info's entries, each passed to ServerShopPartnerData; info
    /// must not be null.
    /// </summary>
    public List<ServerShopPartnerData> GetPartnerList()
    {
        List<ServerShopPartnerData> list = new List<ServerShopPartnerData>();

        string[] sublist = info.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string str in sublist)
        {
            list.Add(new ServerShopPartnerData(str));
        }
        return list;
    }

    public override void OnDeserialize(string[] _datas)
    {
        type = int.Parse(_datas[0]);
        info = _datas[1];
    }
}

/// <summary>
/// 商城查询回应，show 大于0为展示自己的摊位，info 为物品列表
/// sMallQuery(pageID:pageIndex:show:sumCount:info):n1:n2:n3:n4:s5
/// </summary>
public class MallQueryAck : Message.SCNetMsgBaseAck
{
    public int pageID;
    public int pageIndex;
    public int show;
    public int sumCount;
    public string info;

    public MallQueryAck()
    {
        SetTag("sMallQuery");
    }

    /// <summary>
    /// "mallid,id,configid,type,count,price,ownerid,endtime,quality,strengthenlevel,careerid;..." or "0" for none.
    /// </summary>
    public static List<ServerMallItemData> ParseServerMallItemDataList(string _info)
    {
        List<ServerMallItemData> list = new List<ServerMallItemData>();
        // Null, empty or "0" input gives an empty list, not null.
        if (string.IsNullOrEmpty(_info) || _info == "0")
        {
            return list;
        }
        string[] items = _info.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
        foreach (string item in items)
        {
            // Empty fields are removed, so a blank field shortens the entry and can trip the
            // eleven-field check below.
            string[] f = item.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
            // An entry with fewer than eleven fields is skipped.
            if (f.Length < 11)
            {
                continue;
            }
            ServerMallItemData data = new ServerMallItemData();
            // Fields map by position, from 0 mallid to 10 careerid. A non-numeric field throws
            // FormatException and ends the whole parse.
            data.mallid = long.Parse(f[0]);
            data.id = long.Parse(f[1]);
            data.configid = int.Parse(f[2]);
            data.type = int.Parse(f[3]);
            data.count = int.Parse(f[4]);
            data.price = int.Parse(f[5]);
            data.ownerid = long.Parse(f[6]);
            data.endtime = long.Parse(f[7]);
            data.quality = int.Parse(f[8]);
            data.strengthenlevel = int.Parse(f[9]);
            data.careerid = int.Parse(f[10]);
            list.Add(data);
        }
        return list;
    }

    /// <summary>
    /// Delegates to the shared parser, so results match the other market messages.
    /// </summary>
    public List<ServerMallItemData> GetServerMallItemDataList()
    {
        return MallQueryAck.ParseServerMallItemDataList(info);
    }

    public override void OnDeserialize(string[] _datas)
    {
        pageID = int.Parse(_datas[0]);
        pageIndex = int.Parse(_datas[1]);
        // show and sumCount are kept as read; sumCount is not compared with the list length.
        show = int.Parse(_datas[2]);
        sumCount = int.Parse(_datas[3]);
        info = _datas[4];
    }
}

/// <summary>
/// 同类物品比价回应
/// sMallSame(pageID:price:info):n1:n2:s3
/// </summary>
public class MallSameAck : Message.SCNetMsgBaseAck
{
    public int pageID;
    public int price;
    public string info;

    public MallSameAck()
    {
        SetTag("sMallSame");
    }

    public List<ServerMallItemData> GetServerMallItemDataList()
    {
        return MallQueryAck.ParseServerMallItemDataList(info);
    }

    public override void OnDeserialize(string[] _datas)
    {
        pageID = int.Parse(_datas[0]);
        price = int.Parse(_datas[1]);
        info = _datas[2];
    }
}

/// <summary>
/// 宠物摊位信息，id 为摊主ID，x,y,z 为坐标*10，partnerid 为出售的伙伴，title 为空时为 "0"，content 在行尾
/// sPetStallEnter(id:name:levelid:x:y:z:partnerid:partnerconfigid:stalltype:title:content):n1:s2:n3:n4:n5:n6:n7:n8:n9:s10:s11
/// </summary>
public class PetStallEnterAck : Message.SCNetMsgBaseAck
{
    public long id;
    public string name;
    public long levelid;
    public Vector3 pos;
    public long partnerid;
    public int partnerconfigid;
    public int stalltype;
    public string title;
    public string content;

    public PetStallEnterAck()
    {
        SetTag("sPetStallEnter");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        name = _datas[1];
        levelid = long.Parse(_datas[2]);
        // Coordinates are tenths, so 55, 0, 120 give (5.5, 0, 12.0).
        pos = new Vector3(int.Parse(_datas[3]) / 10f, int.Parse(_datas[4]) / 10f, int.Parse(_datas[5]) / 10f);
        partnerid = long.Parse(_datas[6]);
        partnerconfigid = int.Parse(_datas[7]);
        stalltype = int.Parse(_datas[8]);
        // A title of "0" means none and becomes empty.
        title = _datas[9] == "0" ? string.Empty : _datas[9];
        // content is everything from field 10 on, joined with single spaces. Exactly ten fields
        // give an empty content, and fewer throw.
        content = string.Join(" ", _datas, 10, _datas.Length - 10);
        // Only a content of exactly "0" is cleared.
        if (content == "0")
        {
            content = string.Empty;
        }
    }
}

/// <summary>
/// 自己的宠物摊位信息，格式同 sPetStallEnter
/// sMyStall(id:name:levelid:x:y:z:partnerid:partnerconfigid:stalltype:title:content):n1:s2:n3:n4:n5:n6:n7:n8:n9:s10:s11
/// </summary>
public class MyStallAck : PetStallEnterAck
{
    /// <summary>
    /// Same layout and parse as PetStallEnterAck; only the tag differs, and the override just calls
    /// the base.
    /// </summary>
    public MyStallAck()
    {
        SetTag("sMyStall");
    }

    public override void OnDeserialize(string[] _datas)
    {
        base.OnDeserialize(_datas);
    }
}

/// <summary>
/// 宠物摊位离开
/// sPetStallLeave(id):n1
/// </summary>
public class PetStallLeaveAck : Message.SCNetMsgBaseAck
{
    public long id;

    public PetStallLeaveAck()
    {
        SetTag("sPetStallLeave");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 摆摊回应，x,y,z 为坐标*10
/// sPetStall(levelid:x:y:z:partnerid):n1:n2:n3:n4:n5
/// </summary>
public class PetStallAck : Message.SCNetMsgBaseAck
{
    public long levelid;
    public Vector3 pos;
    public long partnerid;

    public PetStallAck()
    {
        SetTag("sPetStall");
    }

    public override void OnDeserialize(string[] _datas)
    {
        levelid = long.Parse(_datas[0]);
        // Fields 1 to 3 are tenths of the stall position.
        pos = new Vector3(int.Parse(_datas[1]) / 10f, int.Parse(_datas[2]) / 10f, int.Parse(_datas[3]) / 10f);
        partnerid = long.Parse(_datas[4]);
    }
}

/// <summary>
/// Another player's pet stall goods: the owner (id, name, level, career), the seconds the stall has left and its
/// market listings, info as sMallQuery's ("0" for none).
/// sPetStallQuery(id:name:level:career:lefttime:info):n1:s2:n3:n4:n5:s6
/// </summary>
public class PetStallQueryAck : Message.SCNetMsgBaseAck
{
    public long id;
    public string name;
    public int level;
    public int career;
    public long lefttime;
    public string info;

    public PetStallQueryAck()
    {
        SetTag("sPetStallQuery");
    }

    /// <summary>
    /// Returns a new TeamInfo with only id, name, level and career set, from the stall owner.
    /// </summary>
    public TeamInfo GetTeamInfo()
    {
        TeamInfo team = new TeamInfo();
        team.id = id;
        team.name = name;
        team.level = level;
        team.SetCareer(career);
        return team;
    }

    public List<ServerMallItemData> GetServerMallItemDataList()
    {
        return MallQueryAck.ParseServerMallItemDataList(info);
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        name = _datas[1];
        level = int.Parse(_datas[2]);
        career = int.Parse(_datas[3]);
        lefttime = long.Parse(_datas[4]);
        info = _datas[5];
    }
}

/// <summary>
/// 神秘商店信息，str 为 "configid,a,b;..." (见 MysteryShopManager.UpdateShopInfo)
/// sMysteryShopInfo(str):s1
/// </summary>
public class MysteryShopInfoAck : Message.SCNetMsgBaseAck
{
    public string str;

    public MysteryShopInfoAck()
    {
        SetTag("sMysteryShopInfo");
    }

    public override void OnDeserialize(string[] _datas)
    {
        str = _datas[0];
    }
}

/// <summary>
/// 物品详情查询回应，queryType 为 TipsQueryType，queryParam 为查询参数(商城为 mallid)，itemType 为 ItemType；
/// 装备时后跟 sEquip 的12个字段，伙伴时后跟 ServerPet 的格式
/// sTipsQuery(queryType:queryParam:itemType:info...):n1:n2:n3:s4
/// </summary>
public class TipsQueryAck : Message.SCNetMsgBaseAck
{
    public int queryType;
    public long queryParam;
    public int itemType;
    public ServerEquip equip;
    public ServerPet pet;

    public TipsQueryAck()
    {
        SetTag("sTipsQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        queryType = int.Parse(_datas[0]);
        queryParam = long.Parse(_datas[1]);
        itemType = int.Parse(_datas[2]);
        // itemType picks how the rest is read. For equip, the array and start index 3 go to
        // EquipAck.ParseServerEquip; for partner, fields 3 onward are joined into one ServerPet
        // string. Other types leave equip and pet null.
        if ((ItemType)itemType == ItemType.equip)
        {
            equip = EquipAck.ParseServerEquip(_datas, 3);
        }
        else if ((ItemType)itemType == ItemType.partner)
        {
            pet = new ServerPet(string.Join(" ", _datas, 3, _datas.Length - 3));
        }
    }
}

/// <summary>
/// 商店物品已购买次数，configid 为 ShopItemData id
/// sShopBuyCount(configid:count):n1:n2
/// </summary>
public class ShopBuyCountAck : Message.SCNetMsgBaseAck
{
    public int configid;
    public int count;

    public ShopBuyCountAck()
    {
        SetTag("sShopBuyCount");
    }

    public override void OnDeserialize(string[] _datas)
    {
        configid = int.Parse(_datas[0]);
        count = int.Parse(_datas[1]);
    }
}

/// <summary>
/// 自己摊位的一个上架物品，mallmoney 为已售出所得
/// sMallSale(mallid:id:configid:type:count:price:overtime:mallmoney:isshow:quality:strengthenlevel:careerid):n1:n2:n3:n4:n5:n6:n7:n8:n9:n10:n11:n12
/// </summary>
public class MallSaleAck : Message.SCNetMsgBaseAck
{
    public SeverMallSaleData data;

    public MallSaleAck()
    {
        SetTag("sMallSale");
    }

    /// <summary>
    /// Reads twelve fields by position in the sMallSale order; fewer throw
    /// IndexOutOfRangeException. It is used both for a single sMallSale and for each entry of
    /// sMallSelf.
    /// </summary>
    public static SeverMallSaleData ParseSaleData(string[] _f)
    {
        SeverMallSaleData data = new SeverMallSaleData();
        data.mallid = long.Parse(_f[0]);
        data.id = long.Parse(_f[1]);
        data.configid = int.Parse(_f[2]);
        data.type = int.Parse(_f[3]);
        data.count = int.Parse(_f[4]);
        data.price = int.Parse(_f[5]);
        data.overtime = long.Parse(_f[6]);
        data.mallmoney = int.Parse(_f[7]);
        data.isshow = int.Parse(_f[8]);
        data.quality = int.Parse(_f[9]);
        data.strengthenlevel = int.Parse(_f[10]);
        data.careerid = int.Parse(_f[11]);
        return data;
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The message's whole field array is one sale record.
        data = ParseSaleData(_datas);
    }
}

/// <summary>
/// 自己的摊位列表，info 为 sMallSale 的字段以逗号分隔，多个以分号分隔，无为 "0"
/// sMallSelf(info):s1
/// </summary>
public class MallSelfAck : Message.SCNetMsgBaseAck
{
    public string info;

    public MallSelfAck()
    {
        SetTag("sMallSelf");
    }

    public List<SeverMallSaleData> GetSaleDataList()
    {
        List<SeverMallSaleData> list = new List<SeverMallSaleData>();
        if (string.IsNullOrEmpty(info) || info == "0")
        {
            return list;
        }
        foreach (string each in info.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries))
        {
            // Entries are split on WinUtils.defineCommaSplitChar without removing empty parts, so
            // positions match what ParseSaleData expects.
            list.Add(MallSaleAck.ParseSaleData(each.Split(WinUtils.defineCommaSplitChar)));
        }
        return list;
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = _datas[0];
    }
}

/// <summary>
/// 摊位物品取回(或售出所得领取)，该摊位清空
/// sMallGet(mallid):n1
/// </summary>
public class MallGetAck : Message.SCNetMsgBaseAck
{
    public long mallid;

    public MallGetAck()
    {
        SetTag("sMallGet");
    }

    public override void OnDeserialize(string[] _datas)
    {
        mallid = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 购买商城物品的结果，result 为 MallBuyType，info 为该摊位物品的最新数据(格式同 sMallQuery 的一项)，无为 "0"
/// sMallBuy(result:info):n1:s2
/// </summary>
public class MallBuyAck : Message.SCNetMsgBaseAck
{
    public int result;
    public string info;

    public MallBuyAck()
    {
        SetTag("sMallBuy");
    }

    /// <summary>
    /// Uses the shared parser and returns the first entry, or null when info is "0", empty or has
    /// no entry with enough fields.
    /// </summary>
    public ServerMallItemData GetServerMallItemData()
    {
        List<ServerMallItemData> list = MallQueryAck.ParseServerMallItemDataList(info);
        return list.Count > 0 ? list[0] : null;
    }

    public override void OnDeserialize(string[] _datas)
    {
        result = int.Parse(_datas[0]);
        info = _datas[1];
    }
}

/// <summary>
/// 交易记录，sellinfo 为卖出的，buyinfo 为买入的，格式同 sMallQuery 的 info (endtime 为成交时间)，无为 "0"
/// sMallRecord(sellinfo:buyinfo):s1:s2
/// </summary>
public class MallRecordAck : Message.SCNetMsgBaseAck
{
    public string sellinfo;
    public string buyinfo;

    public MallRecordAck()
    {
        SetTag("sMallRecord");
    }

    /// <summary>
    /// Static, so callers convert sellinfo and buyinfo separately. Each item becomes a MallItemInfo
    /// keyed by its mallid and filled through UpdateInfo.
    /// </summary>
    public static List<MallItemInfo> ToMallItemInfoList(string _info)
    {
        List<MallItemInfo> list = new List<MallItemInfo>();
        foreach (ServerMallItemData data in MallQueryAck.ParseServerMallItemDataList(_info))
        {
            MallItemInfo info = new MallItemInfo(data.mallid);
            info.UpdateInfo(data);
            list.Add(info);
        }
        return list;
    }

    public override void OnDeserialize(string[] _datas)
    {
        sellinfo = _datas[0];
        buyinfo = _datas[1];
    }
}

/// <summary>
/// 宠物商店一页：petconfigid 为 0 时 info 是自己的全部托售；page 从 0 开始，sumPage 为总页数；
/// info 为 "petshopid,id,configid,ownerid,price,endtime,rare,basegrowth,growstar,assistantSkills,petsoulskillcount;..."，
/// assistantSkills 为 ServerSkill 以 '|' 相连(无则 "0")，price 小于等于 0 为已售出待领取；无则 "0"
/// sPetShopQuery(petconfigid:page:sumPage:info):n1:n2:n3:s4
/// </summary>
public class PetShopQueryAck : Message.SCNetMsgBaseAck
{
    public int petconfigid;
    public int page;
    public int sumPage;
    public string info;

    public PetShopQueryAck()
    {
        SetTag("sPetShopQuery");
    }

    /// <summary>
    /// Returns a new list; null, empty or "0" input gives an empty list.
    /// </summary>
    public static List<ServerPetShopData> ParseServerPetShopDataList(string _info)
    {
        List<ServerPetShopData> list = new List<ServerPetShopData>();
        if (string.IsNullOrEmpty(_info) || _info == "0")
        {
            return list;
        }
        foreach (string item in _info.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries))
        {
            // StringSplitOptions.None keeps empty fields, so every value stays at its index; an
            // entry needs eleven fields.
            string[] f = item.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.None);
            ServerPetShopData data = new ServerPetShopData();
            data.petshopid = long.Parse(f[0]);
            data.id = long.Parse(f[1]);
            data.configid = int.Parse(f[2]);
            data.ownerid = long.Parse(f[3]);
            data.price = int.Parse(f[4]);
            data.endtime = long.Parse(f[5]);
            data.rare = int.Parse(f[6]);
            data.basegrowth = int.Parse(f[7]);
            data.growstar = long.Parse(f[8]);
            // Field 9 is "0" when there are no assist skills. Otherwise each part split by
            // WinUtils.defineColumnSplitChar becomes a ServerSkill of type assist, so two parts
            // give two skills.
            if (f[9] != "0")
            {
                foreach (string skill in f[9].Split(WinUtils.defineColumnSplitChar, StringSplitOptions.RemoveEmptyEntries))
                {
                    data.assistantSkills.Add(new ServerSkill(skill, PetSkillType.assist));
                }
            }
            // petsoulskillcount follows the skill list, at index 10.
            data.petsoulskillcount = int.Parse(f[10]);
            list.Add(data);
        }
        return list;
    }

    public override void OnDeserialize(string[] _datas)
    {
        petconfigid = int.Parse(_datas[0]);
        page = int.Parse(_datas[1]);
        sumPage = int.Parse(_datas[2]);
        info = _datas[3];
    }
}

/// <summary>
/// 自己的一条宠物托售，新上架或有变化(售出后 price 小于等于 0)，info 格式同 sPetShopQuery 的一条
/// sPetShopSale(info):s1
/// </summary>
public class PetShopSaleAck : Message.SCNetMsgBaseAck
{
    public ServerPetShopData data;

    public PetShopSaleAck()
    {
        SetTag("sPetShopSale");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Expects at least one entry and keeps only the first. With "0" or empty input the list is
        // empty and the indexing throws ArgumentOutOfRangeException.
        data = PetShopQueryAck.ParseServerPetShopDataList(_datas[0])[0];
    }
}

/// <summary>
/// 购买宠物成功，宠物随 sPet 到达
/// sPetShopBuy(petshopid):n1
/// </summary>
public class PetShopBuyAck : Message.SCNetMsgBaseAck
{
    public long petshopid;

    public PetShopBuyAck()
    {
        SetTag("sPetShopBuy");
    }

    public override void OnDeserialize(string[] _datas)
    {
        petshopid = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 取回托售的宠物或领取售出所得，该托售结束
/// sPetShopGet(petshopid):n1
/// </summary>
public class PetShopGetAck : Message.SCNetMsgBaseAck
{
    public long petshopid;

    public PetShopGetAck()
    {
        SetTag("sPetShopGet");
    }

    public override void OnDeserialize(string[] _datas)
    {
        petshopid = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 宠物摊位属性变化，id 为摊主ID，attr 为 PetStallAttribute，value 在行尾(文字为空时为 "0")
/// sPetStallAttr(id:attr:value):n1:n2:s3
/// </summary>
public class PetStallAttrAck : Message.SCNetMsgBaseAck
{
    public long id;
    public int attr;
    public string value;

    public PetStallAttrAck()
    {
        SetTag("sPetStallAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        attr = int.Parse(_datas[1]);
        // value is fields 2 onward joined with spaces, so text containing spaces is restored;
        // exactly two fields give an empty value.
        value = string.Join(" ", _datas, 2, _datas.Length - 2);
    }
}
