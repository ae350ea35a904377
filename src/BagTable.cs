using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding BagData rows in file order.
/// Loaded from Config/BagTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class BagTable : ScriptableObject, IDataList
{
    public List<BagData> itemList = new List<BagData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a BagData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((BagData)_data);
    }
}
