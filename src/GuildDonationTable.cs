using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GuildDonationData rows in file order.
/// Loaded from Config/GuildDonationTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GuildDonationTable : ScriptableObject, IDataList
{
    public List<GuildDonationData> itemList = new List<GuildDonationData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GuildDonationData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GuildDonationData)_data);
    }
}

/// <summary>
/// One row of GuildDonationTable.
/// </summary>
[Serializable]
public class GuildDonationData
{
    public int id;
    public int needGold;
    public int needMoney;
    public int boom;
    public int contribution;
    public int founds;
}
