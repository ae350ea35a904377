using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CombinData rows in file order.
/// Loaded from Config/CombinTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CombinTable : ScriptableObject, IDataList
{
    public List<CombinData> itemList = new List<CombinData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CombinData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CombinData)_data);
    }
}

/// <summary>
/// One row of CombinTable.
/// </summary>
[Serializable]
public class CombinData
{
    public int id;
    public string combinItems;
}
