using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding ChapterMapData rows in file order.
/// Loaded from Config/ChapterMapTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class ChapterMapTable : ScriptableObject, IDataList
{
    public List<ChapterMapData> itemList = new List<ChapterMapData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a ChapterMapData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((ChapterMapData)_data);
    }
}

/// <summary>
/// One row of ChapterMapTable.
/// </summary>
[Serializable]
public class ChapterMapData
{
    public int id;
    public string chapterLevels;
    public int nameLid;
}
