using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LevelGiftData rows in file order.
/// Loaded from Config/LevelGiftTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class LevelGiftTable : ScriptableObject, IDataList
{
    public List<LevelGiftData> itemList = new List<LevelGiftData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LevelGiftData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LevelGiftData)_data);
    }
}

/// <summary>
/// One row of LevelGiftTable.
/// </summary>
[Serializable]
public class LevelGiftData
{
    public int id;
    public int needLevel;
    public int AwardId;
}
