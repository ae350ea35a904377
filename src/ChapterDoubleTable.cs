using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding ChapterDoubleData rows in file order.
/// Loaded from Config/ChapterDoubleTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class ChapterDoubleTable : ScriptableObject, IDataList
{
    public List<ChapterDoubleData> itemList = new List<ChapterDoubleData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a ChapterDoubleData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((ChapterDoubleData)_data);
    }
}

/// <summary>
/// One row of ChapterDoubleTable.
/// </summary>
[Serializable]
public class ChapterDoubleData
{
    public int id;
}
