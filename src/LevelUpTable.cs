using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LevelUpData rows in file order.
/// Loaded from Config/LevelUpTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class LevelUpTable : ScriptableObject, IDataList
{
    public List<LevelUpData> itemList = new List<LevelUpData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LevelUpData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LevelUpData)_data);
    }
}
