using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding ItemData rows in file order.
/// Loaded from Config/ItemTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class ItemTable : ScriptableObject, IDataList
{
    public List<ItemData> itemList = new List<ItemData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a ItemData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((ItemData)_data);
    }
}
