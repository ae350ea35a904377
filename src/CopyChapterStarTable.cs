using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CopyChapterStarData rows in file order.
/// Loaded from Config/CopyChapterStarTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CopyChapterStarTable : ScriptableObject, IDataList
{
    public List<CopyChapterStarData> itemList = new List<CopyChapterStarData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CopyChapterStarData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CopyChapterStarData)_data);
    }
}

/// <summary>
/// One row of CopyChapterStarTable.
/// </summary>
[Serializable]
public class CopyChapterStarData
{
    public int id;
    public int needStar;
    public int awardID;
    public int showPet;
}
