using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding ManaData rows in file order.
/// Loaded from Config/ManaTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class ManaTable : ScriptableObject, IDataList
{
    public List<ManaData> itemList = new List<ManaData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a ManaData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((ManaData)_data);
    }
}
