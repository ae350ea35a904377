using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding ItemPageTypeData rows in file order.
/// Loaded from Config/ItemPageTypeTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class ItemPageTypeTable : ScriptableObject, IDataList
{
    public List<ItemPageTypeData> itemList = new List<ItemPageTypeData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a ItemPageTypeData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((ItemPageTypeData)_data);
    }
}

/// <summary>
/// One row of ItemPageTypeTable.
/// </summary>
[Serializable]
public class ItemPageTypeData
{
    public int id;
    public string sortType;
}
