using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding NewHangUpData rows in file order.
/// Loaded from Config/NewHangUpTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class NewHangUpTable : ScriptableObject, IDataList
{
    public List<NewHangUpData> itemList = new List<NewHangUpData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a NewHangUpData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((NewHangUpData)_data);
    }
}

/// <summary>
/// One row of NewHangUpTable.
/// </summary>
[Serializable]
public class NewHangUpData
{
    public int id;
    public int taskSubType;
    public int defaultDesLid;
    public string backGround;
    public int chapterLevelId;
    public string defaultAwardPreview;
    public int nameLid;
    public string taskNeedLevel;
}
