using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CopyData rows in file order.
/// Loaded from Config/CopyTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CopyTable : ScriptableObject, IDataList
{
    public List<CopyData> itemList = new List<CopyData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CopyData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CopyData)_data);
    }
}
