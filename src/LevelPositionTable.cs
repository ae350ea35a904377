using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LevelPositionData rows in file order.
/// Loaded from Config/LevelPositionTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class LevelPositionTable : ScriptableObject, IDataList
{
    public List<LevelPositionData> itemList = new List<LevelPositionData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LevelPositionData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LevelPositionData)_data);
    }
}

/// <summary>
/// One row of LevelPositionTable.
/// </summary>
[Serializable]
public class LevelPositionData
{
    public int id;
    public string aotoPosition;
    public string mobPosition;
    public string stallPosition;
    public string treasurePosition;
}
