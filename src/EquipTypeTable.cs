using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EquipTypeData rows in file order.
/// Loaded from Config/EquipTypeTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EquipTypeTable : ScriptableObject, IDataList
{
    public List<EquipTypeData> itemList = new List<EquipTypeData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EquipTypeData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EquipTypeData)_data);
    }
}

/// <summary>
/// One row of EquipTypeTable.
/// </summary>
[Serializable]
public class EquipTypeData
{
    public int id;
}
