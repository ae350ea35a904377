using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CollectionBagCostData rows in file order.
/// Loaded from Config/CollectionBagCostTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CollectionBagCostTable : ScriptableObject, IDataList
{
    public List<CollectionBagCostData> itemList = new List<CollectionBagCostData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CollectionBagCostData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CollectionBagCostData)_data);
    }
}

/// <summary>
/// One row of CollectionBagCostTable.
/// </summary>
[Serializable]
public class CollectionBagCostData
{
    public int id;
}
