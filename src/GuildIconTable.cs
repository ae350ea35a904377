using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GuildIconData rows in file order.
/// Loaded from Config/GuildIconTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GuildIconTable : ScriptableObject, IDataList
{
    public List<GuildIconData> itemList = new List<GuildIconData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GuildIconData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GuildIconData)_data);
    }
}
