using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EquipQualityData rows in file order.
/// Loaded from Config/EquipQualityTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EquipQualityTable : ScriptableObject, IDataList
{
    public List<EquipQualityData> itemList = new List<EquipQualityData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EquipQualityData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EquipQualityData)_data);
    }
}
