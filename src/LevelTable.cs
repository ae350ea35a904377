using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LevelData rows in file order.
/// Loaded from Config/LevelTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class LevelTable : ScriptableObject, IDataList
{
    public List<LevelData> itemList = new List<LevelData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LevelData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LevelData)_data);
    }
}
