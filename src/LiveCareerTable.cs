using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LiveCareerData rows in file order.
/// Loaded from Config/LiveCareerTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class LiveCareerTable : ScriptableObject, IDataList
{
    public List<LiveCareerData> itemList = new List<LiveCareerData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LiveCareerData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LiveCareerData)_data);
    }
}

/// <summary>
/// One row of LiveCareerTable.
/// </summary>
[Serializable]
public class LiveCareerData
{
    public int id;
    public int gold;
    public string needitem;
    public int nextCareer;
    public int upskilllevel;
}
