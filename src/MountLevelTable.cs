using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MountLevelData rows in file order.
/// Loaded from Config/MountLevelTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MountLevelTable : ScriptableObject, IDataList
{
    public List<MountLevelData> itemList = new List<MountLevelData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MountLevelData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MountLevelData)_data);
    }
}

/// <summary>
/// One row of MountLevelTable.
/// </summary>
[Serializable]
public class MountLevelData
{
    public int id;
}
