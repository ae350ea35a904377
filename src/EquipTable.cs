using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EquipData rows in file order.
/// Loaded from Config/EquipTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EquipTable : ScriptableObject, IDataList
{
    public List<EquipData> itemList = new List<EquipData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EquipData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EquipData)_data);
    }
}
