/*
 * Turns one AwardData row into lists ready to show. Currencies and exp are added first as currency
 * items, then the item and equipment entries are parsed and appended, then partners and an
 * optional title are resolved. NewAwardInfo(int) looks up the row and passes it to
 * NewAwardInfo(AwardData). Split prepares each entry string for the parsing loops.
 */
using System;
using System.Collections.Generic;
using DraviLix;

/// <summary>
/// What an award (AwardData row) gives, ready to show: the items (currencies and exp come first
/// as their currency items, then items and equipment), the partners and the title. AwardData
/// lists items as "itemid*count", equipment as "equipid*quality" and partners as "partnerid",
/// entries separated by '|', ';' or ','.
/// </summary>
public class AwardInfo
{
    public List<BagObjectInfo> awardItemList = new List<BagObjectInfo>();
    public List<PartnerInfo> awardParterList = new List<PartnerInfo>();
    public TitleData titleData;

    /// <summary>
    /// Any of these characters separates entries, so "1001*2|1002;1003" yields three entries.
    /// </summary>
    private static readonly char[] sEntrySplit = new char[] { '|', ';', ',' };

    /// <summary>
    /// Null when the award has no config row.
    /// </summary>
    public static AwardInfo NewAwardInfo(int _awardId)
    {
        AwardData data = LoaderManager.Instance.GetConfigData<AwardData>(_awardId);
        if (data == null)
        {
            Debuger.LogError("can not find the AwardData id = " + _awardId);
            return null;
        }
        return NewAwardInfo(data);
    }

    public static AwardInfo NewAwardInfo(AwardData _data)
    {
        if (_data == null)
            return null;
        AwardInfo info = new AwardInfo();
        info.AddCurrency(TeamAttribute.gold, _data.gold);
        info.AddCurrency(TeamAttribute.money, _data.money);
        info.AddCurrency(TeamAttribute.exp, _data.exp);

        // Entries whose object cannot be built are skipped. A non-numeric id makes int.Parse
        // throw, which ends building the whole award.
        foreach (string each in Split(_data.item))
        {
            string[] pair = each.Split('*');
            ItemInfo item = ItemInfo.NewItemInfo(int.Parse(pair[0]));
            if (item == null)
                continue;
            // "1001*3" gives a count of 3, and a bare "1001" gives a count of 1.
            item.count = pair.Length > 1 ? int.Parse(pair[1]) : 1;
            info.awardItemList.Add(item);
        }
        foreach (string each in Split(_data.equip))
        {
            string[] pair = each.Split('*');
            EquipInfo equip = EquipInfo.NewEquipInfo(int.Parse(pair[0]));
            if (equip == null)
                continue;
            // Without a "*quality" part, the equipment keeps the quality it was created with.
            if (pair.Length > 1)
                equip.SetQuality(int.Parse(pair[1]));
            info.awardItemList.Add(equip);
        }
        foreach (string each in Split(_data.partner))
        {
            PartnerInfo partner = PartnerInfo.NewPartnerInfo(int.Parse(each), null, 0);
            if (partner != null)
                info.awardParterList.Add(partner);
        }
        if (_data.title > 0)
        {
            info.titleData = LoaderManager.Instance.GetConfigData<TitleData>(_data.title);
        }
        return info;
    }

    private void AddCurrency(TeamAttribute _attri, int _value)
    {
        // Zero or negative amounts add nothing, so an unused currency column stays out of the
        // list.
        if (_value <= 0)
            return;
        ItemInfo item = ItemInfo.NewItemInfo(_attri, _value);
        if (item != null)
            awardItemList.Add(item);
    }

    private static string[] Split(string _str)
    {
        // "0" is handled like an empty string, so a column holding "0" yields no entries instead
        // of parsing id 0.
        if (string.IsNullOrEmpty(_str) || _str == "0")
            return new string[0];
        return _str.Split(sEntrySplit, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// True when nothing at all would be shown, such as for a row whose fields are all zero or
    /// empty.
    /// </summary>
    public bool isEmpty
    {
        get { return awardItemList.Count == 0 && awardParterList.Count == 0 && titleData == null; }
    }
}
