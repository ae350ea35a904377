using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GuildTitleData rows in file order.
/// Loaded from Config/GuildTitleTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GuildTitleTable : ScriptableObject, IDataList
{
    public List<GuildTitleData> itemList = new List<GuildTitleData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GuildTitleData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GuildTitleData)_data);
    }
}

/// <summary>
/// One row of GuildTitleTable.
/// </summary>
[Serializable]
public class GuildTitleData
{
    public int id;
    public int guildJoin;
    public int titleNameLid;
    public int updateNotice;
    public int guildIcon;
    public int activities;
    public int combin;
    public int commandFirst;
    public int commandFour;
    public int commandSecond;
    public int commandThrid;
    public int kickout;
    public int levelUp;
}
