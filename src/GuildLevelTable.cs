using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GuildLevelData rows in file order.
/// Loaded from Config/GuildLevelTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GuildLevelTable : ScriptableObject, IDataList
{
    public List<GuildLevelData> itemList = new List<GuildLevelData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GuildLevelData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GuildLevelData)_data);
    }
}
