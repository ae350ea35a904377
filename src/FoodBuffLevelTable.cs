using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding FoodBuffLevelData rows in file order.
/// Loaded from Config/FoodBuffLevelTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class FoodBuffLevelTable : ScriptableObject, IDataList
{
    public List<FoodBuffLevelData> itemList = new List<FoodBuffLevelData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a FoodBuffLevelData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((FoodBuffLevelData)_data);
    }
}

/// <summary>
/// One row of FoodBuffLevelTable.
/// </summary>
[Serializable]
public class FoodBuffLevelData
{
    public int id;
}
