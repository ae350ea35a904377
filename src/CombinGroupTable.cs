using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CombinGroupData rows in file order.
/// Loaded from Config/CombinGroupTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CombinGroupTable : ScriptableObject, IDataList
{
    public List<CombinGroupData> itemList = new List<CombinGroupData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CombinGroupData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CombinGroupData)_data);
    }
}

/// <summary>
/// One row of CombinGroupTable.
/// </summary>
[Serializable]
public class CombinGroupData
{
    public int id;
}
