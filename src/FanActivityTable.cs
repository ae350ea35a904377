using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding FanActivityData rows in file order.
/// Loaded from Config/FanActivityTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class FanActivityTable : ScriptableObject, IDataList
{
    public List<FanActivityData> itemList = new List<FanActivityData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a FanActivityData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((FanActivityData)_data);
    }
}

/// <summary>
/// One row of FanActivityTable.
/// </summary>
[Serializable]
public class FanActivityData
{
    public int id;
}
