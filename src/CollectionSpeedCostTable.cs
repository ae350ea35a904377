using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CollectionSpeedCostData rows in file order.
/// Loaded from Config/CollectionSpeedCostTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CollectionSpeedCostTable : ScriptableObject, IDataList
{
    public List<CollectionSpeedCostData> itemList = new List<CollectionSpeedCostData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CollectionSpeedCostData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CollectionSpeedCostData)_data);
    }
}

/// <summary>
/// One row of CollectionSpeedCostTable.
/// </summary>
[Serializable]
public class CollectionSpeedCostData
{
    public int id;
    public int normalSpeed;
    public int speedup;
    public int costValue;
    public int maxSpeedupTime;
    public int speedupTime;
}
