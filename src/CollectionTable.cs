using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CollectionData rows in file order.
/// Loaded from Config/CollectionTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CollectionTable : ScriptableObject, IDataList
{
    public List<CollectionData> itemList = new List<CollectionData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CollectionData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CollectionData)_data);
    }
}
