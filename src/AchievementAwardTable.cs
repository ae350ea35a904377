using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding AchievementAwardData rows in file order.
/// Loaded from Config/AchievementAwardTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class AchievementAwardTable : ScriptableObject, IDataList
{
    public List<AchievementAwardData> itemList = new List<AchievementAwardData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a AchievementAwardData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((AchievementAwardData)_data);
    }
}

/// <summary>
/// One row of AchievementAwardTable.
/// </summary>
[Serializable]
public class AchievementAwardData
{
    public int id;
}
