using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GuildActivitiesData rows in file order.
/// Loaded from Config/GuildActivitiesTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GuildActivitiesTable : ScriptableObject, IDataList
{
    public List<GuildActivitiesData> itemList = new List<GuildActivitiesData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GuildActivitiesData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GuildActivitiesData)_data);
    }
}

/// <summary>
/// One row of GuildActivitiesTable.
/// </summary>
[Serializable]
public class GuildActivitiesData
{
    public int id;
    public int nameLid;
    public string itemID;
    public int npcid;
    public int openButton;
    public int activitiesDes;
    public int desLid;
    public int timeDes;
}
