using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LivenessAwardData rows in file order.
/// Loaded from Config/LivenessAwardTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class LivenessAwardTable : ScriptableObject, IDataList
{
    public List<LivenessAwardData> itemList = new List<LivenessAwardData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LivenessAwardData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LivenessAwardData)_data);
    }
}

/// <summary>
/// One row of LivenessAwardTable.
/// </summary>
[Serializable]
public class LivenessAwardData
{
    public int id;
    public int activation;
}
