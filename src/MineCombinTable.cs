using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MineCombinData rows in file order.
/// Loaded from Config/MineCombinTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MineCombinTable : ScriptableObject, IDataList
{
    public List<MineCombinData> itemList = new List<MineCombinData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MineCombinData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MineCombinData)_data);
    }
}

/// <summary>
/// One row of MineCombinTable.
/// </summary>
[Serializable]
public class MineCombinData
{
    public int id;
}
