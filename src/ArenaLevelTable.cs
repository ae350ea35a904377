using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding ArenaLevelData rows in file order.
/// Loaded from Config/ArenaLevelTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class ArenaLevelTable : ScriptableObject, IDataList
{
    public List<ArenaLevelData> itemList = new List<ArenaLevelData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a ArenaLevelData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((ArenaLevelData)_data);
    }
}
