using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CombatData rows in file order.
/// Loaded from Config/CombatTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CombatTable : ScriptableObject, IDataList
{
    public List<CombatData> itemList = new List<CombatData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CombatData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CombatData)_data);
    }
}
