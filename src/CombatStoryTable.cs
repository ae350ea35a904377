using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CombatStoryData rows in file order.
/// Loaded from Config/CombatStoryTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CombatStoryTable : ScriptableObject, IDataList
{
    public List<CombatStoryData> itemList = new List<CombatStoryData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CombatStoryData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CombatStoryData)_data);
    }
}

/// <summary>
/// One row of CombatStoryTable.
/// </summary>
[Serializable]
public class CombatStoryData
{
    public int id;
    public int infoLid;
    public float time;
}
