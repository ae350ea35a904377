using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding FightmatchData rows in file order.
/// Loaded from Config/FightmatchTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class FightmatchTable : ScriptableObject, IDataList
{
    public List<FightmatchData> itemList = new List<FightmatchData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a FightmatchData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((FightmatchData)_data);
    }
}

/// <summary>
/// One row of FightmatchTable.
/// </summary>
[Serializable]
public class FightmatchData
{
    public int id;
}
