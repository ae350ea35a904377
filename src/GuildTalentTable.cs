using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GuildTalentData rows in file order.
/// Loaded from Config/GuildTalentTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GuildTalentTable : ScriptableObject, IDataList
{
    public List<GuildTalentData> itemList = new List<GuildTalentData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GuildTalentData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GuildTalentData)_data);
    }
}

/// <summary>
/// One row of GuildTalentTable.
/// </summary>
[Serializable]
public class GuildTalentData
{
    public int id;
    public int desLid;
    public string passiveAttribute;
    public string tipsData;
    public string icon;
    public int ispartner;
    public int learnLid;
    public string levelStr;
    public int nameLid;
    public string othericon;
}
