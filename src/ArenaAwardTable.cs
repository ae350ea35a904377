using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding ArenaAwardData rows in file order.
/// Loaded from Config/ArenaAwardTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class ArenaAwardTable : ScriptableObject, IDataList
{
    public List<ArenaAwardData> itemList = new List<ArenaAwardData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a ArenaAwardData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((ArenaAwardData)_data);
    }
}

/// <summary>
/// One row of ArenaAwardTable.
/// </summary>
[Serializable]
public class ArenaAwardData
{
    public int id;
    public int oneTime;
    public int needMoney;
    public int boxNameLid;
    public string icon;
    public string openicon;
}
