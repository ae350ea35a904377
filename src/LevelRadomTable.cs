using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LevelRadomData rows in file order.
/// Loaded from Config/LevelRadomTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class LevelRadomTable : ScriptableObject, IDataList
{
    public List<LevelRadomData> itemList = new List<LevelRadomData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LevelRadomData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LevelRadomData)_data);
    }
}

/// <summary>
/// One row of LevelRadomTable.
/// </summary>
[Serializable]
public class LevelRadomData
{
    public int id;
    public string levelStr;
}
