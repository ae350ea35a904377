using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GuildLanguageSetData rows in file order.
/// Loaded from Config/GuildLanguageSetTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GuildLanguageSetTable : ScriptableObject, IDataList
{
    public List<GuildLanguageSetData> itemList = new List<GuildLanguageSetData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GuildLanguageSetData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GuildLanguageSetData)_data);
    }
}

/// <summary>
/// One row of GuildLanguageSetTable.
/// </summary>
[Serializable]
public class GuildLanguageSetData
{
    public int id;
    public string name;
}
