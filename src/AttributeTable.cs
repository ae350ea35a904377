using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding AttributeData rows in file order.
/// Loaded from Config/AttributeTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class AttributeTable : ScriptableObject, IDataList
{
    public List<AttributeData> itemList = new List<AttributeData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a AttributeData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((AttributeData)_data);
    }
}
