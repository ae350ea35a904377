using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding ItemMallData rows in file order.
/// Loaded from Config/ItemMallTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class ItemMallTable : ScriptableObject, IDataList
{
    public List<ItemMallData> itemList = new List<ItemMallData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a ItemMallData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((ItemMallData)_data);
    }
}
