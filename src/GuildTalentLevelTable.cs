using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GuildTalentLevelData rows in file order.
/// Loaded from Config/GuildTalentLevelTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GuildTalentLevelTable : ScriptableObject, IDataList
{
    public List<GuildTalentLevelData> itemList = new List<GuildTalentLevelData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GuildTalentLevelData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GuildTalentLevelData)_data);
    }
}

/// <summary>
/// One row of GuildTalentLevelTable.
/// </summary>
[Serializable]
public class GuildTalentLevelData
{
    public int id;
    public int contribution;
}
