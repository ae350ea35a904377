using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MultiTeamData rows in file order.
/// Loaded from Config/MultiTeamTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MultiTeamTable : ScriptableObject, IDataList
{
    public List<MultiTeamData> itemList = new List<MultiTeamData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MultiTeamData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MultiTeamData)_data);
    }
}

/// <summary>
/// One row of MultiTeamTable.
/// </summary>
[Serializable]
public class MultiTeamData
{
    public int id;
}
