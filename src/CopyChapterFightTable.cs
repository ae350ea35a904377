using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CopyChapterFightData rows in file order.
/// Loaded from Config/CopyChapterFightTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CopyChapterFightTable : ScriptableObject, IDataList
{
    public List<CopyChapterFightData> itemList = new List<CopyChapterFightData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CopyChapterFightData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CopyChapterFightData)_data);
    }
}

/// <summary>
/// One row of CopyChapterFightTable.
/// </summary>
[Serializable]
public class CopyChapterFightData
{
    public int id;
    public int nextFight;
    public int copyChapterId;
    public int winNumber;
    public int numberLid;
    public int showNotice;
    public int awardId;
    public int copyChapter;
    public int loseLid;
    public int needStar;
    public float showExp;
    public int winLid;
}
