using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EquipStrengthenData rows in file order.
/// Loaded from Config/EquipStrengthenTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EquipStrengthenTable : ScriptableObject, IDataList
{
    public List<EquipStrengthenData> itemList = new List<EquipStrengthenData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EquipStrengthenData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EquipStrengthenData)_data);
    }
}
