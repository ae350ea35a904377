using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding BuffData rows in file order.
/// Loaded from Config/BuffTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class BuffTable : ScriptableObject, IDataList
{
    public List<BuffData> itemList = new List<BuffData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a BuffData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((BuffData)_data);
    }
}
