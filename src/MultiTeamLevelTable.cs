using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MultiTeamLevelData rows in file order.
/// Loaded from Config/MultiTeamLevelTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MultiTeamLevelTable : ScriptableObject, IDataList
{
    public List<MultiTeamLevelData> itemList = new List<MultiTeamLevelData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MultiTeamLevelData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MultiTeamLevelData)_data);
    }
}

/// <summary>
/// One row of MultiTeamLevelTable.
/// </summary>
[Serializable]
public class MultiTeamLevelData
{
    public int id;
    public int kind;
}
