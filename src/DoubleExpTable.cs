using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding DoubleExpData rows in file order.
/// Loaded from Config/DoubleExpTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class DoubleExpTable : ScriptableObject, IDataList
{
    public List<DoubleExpData> itemList = new List<DoubleExpData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a DoubleExpData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((DoubleExpData)_data);
    }
}

/// <summary>
/// One row of DoubleExpTable.
/// </summary>
[Serializable]
public class DoubleExpData
{
    public int id;
}
