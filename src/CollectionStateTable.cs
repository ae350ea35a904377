using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CollectionStateData rows in file order.
/// Loaded from Config/CollectionStateTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CollectionStateTable : ScriptableObject, IDataList
{
    public List<CollectionStateData> itemList = new List<CollectionStateData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CollectionStateData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CollectionStateData)_data);
    }
}

/// <summary>
/// One row of CollectionStateTable.
/// </summary>
[Serializable]
public class CollectionStateData
{
    public int id;
    public int time;
}
