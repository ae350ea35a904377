using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GuideFunData rows in file order.
/// Loaded from Config/GuideFunTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GuideFunTable : ScriptableObject, IDataList
{
    public List<GuideFunData> itemList = new List<GuideFunData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GuideFunData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GuideFunData)_data);
    }
}

/// <summary>
/// One row of GuideFunTable.
/// </summary>
[Serializable]
public class GuideFunData
{
    public int id;
}
