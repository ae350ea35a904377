using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CollectionMoodData rows in file order.
/// Loaded from Config/CollectionMoodTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CollectionMoodTable : ScriptableObject, IDataList
{
    public List<CollectionMoodData> itemList = new List<CollectionMoodData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CollectionMoodData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CollectionMoodData)_data);
    }
}

/// <summary>
/// One row of CollectionMoodTable.
/// </summary>
[Serializable]
public class CollectionMoodData
{
    public int id;
}
