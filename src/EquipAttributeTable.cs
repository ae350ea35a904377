using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EquipAttributeData rows in file order.
/// Loaded from Config/EquipAttributeTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EquipAttributeTable : ScriptableObject, IDataList
{
    public List<EquipAttributeData> itemList = new List<EquipAttributeData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EquipAttributeData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EquipAttributeData)_data);
    }
}
