using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CollectionNextItemData rows in file order.
/// Loaded from Config/CollectionNextItemTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CollectionNextItemTable : ScriptableObject, IDataList
{
    public List<CollectionNextItemData> itemList = new List<CollectionNextItemData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CollectionNextItemData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CollectionNextItemData)_data);
    }
}

/// <summary>
/// One row of CollectionNextItemTable.
/// </summary>
[Serializable]
public class CollectionNextItemData
{
    public int id;
    public string item;
}
