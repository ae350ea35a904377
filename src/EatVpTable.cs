using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EatVpData rows in file order.
/// Loaded from Config/EatVpTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EatVpTable : ScriptableObject, IDataList
{
    public List<EatVpData> itemList = new List<EatVpData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EatVpData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EatVpData)_data);
    }
}

/// <summary>
/// One row of EatVpTable.
/// </summary>
[Serializable]
public class EatVpData
{
    public int id;
}
