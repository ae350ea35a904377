using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EquipLimitData rows in file order.
/// Loaded from Config/EquipLimitTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EquipLimitTable : ScriptableObject, IDataList
{
    public List<EquipLimitData> itemList = new List<EquipLimitData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EquipLimitData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EquipLimitData)_data);
    }
}

/// <summary>
/// One row of EquipLimitTable.
/// </summary>
[Serializable]
public class EquipLimitData
{
    public int id;
}
