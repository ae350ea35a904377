using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GuildCreateData rows in file order.
/// Loaded from Config/GuildCreateTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GuildCreateTable : ScriptableObject, IDataList
{
    public List<GuildCreateData> itemList = new List<GuildCreateData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GuildCreateData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GuildCreateData)_data);
    }
}

/// <summary>
/// One row of GuildCreateTable.
/// </summary>
[Serializable]
public class GuildCreateData
{
    public int id;
    public int needLevel;
    public int needGold;
    public int changeMoney;
}
