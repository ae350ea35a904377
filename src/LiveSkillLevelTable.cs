using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LiveSkillLevelData rows in file order.
/// Loaded from Config/LiveSkillLevelTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class LiveSkillLevelTable : ScriptableObject, IDataList
{
    public List<LiveSkillLevelData> itemList = new List<LiveSkillLevelData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LiveSkillLevelData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LiveSkillLevelData)_data);
    }
}

/// <summary>
/// One row of LiveSkillLevelTable.
/// </summary>
[Serializable]
public class LiveSkillLevelData
{
    public int id;
    public int costsp;
    public int exp;
}
