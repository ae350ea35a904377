using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CopyChapterData rows in file order.
/// Loaded from Config/CopyChapterTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CopyChapterTable : ScriptableObject, IDataList
{
    public List<CopyChapterData> itemList = new List<CopyChapterData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CopyChapterData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CopyChapterData)_data);
    }
}

/// <summary>
/// One row of CopyChapterTable.
/// </summary>
[Serializable]
public class CopyChapterData
{
    public int id;
    public int chapterLevelId;
    public int copyId;
    public int needStar;
}
