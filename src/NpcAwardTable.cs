using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding NpcAwardData rows in file order.
/// Loaded from Config/NpcAwardTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class NpcAwardTable : ScriptableObject, IDataList
{
    public List<NpcAwardData> itemList = new List<NpcAwardData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a NpcAwardData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((NpcAwardData)_data);
    }
}

/// <summary>
/// One row of NpcAwardTable.
/// </summary>
[Serializable]
public class NpcAwardData
{
    public int id;
    public int maxCount;
    public int noticeID;
}
