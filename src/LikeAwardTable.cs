using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LikeAwardData rows in file order.
/// Loaded from Config/LikeAwardTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class LikeAwardTable : ScriptableObject, IDataList
{
    public List<LikeAwardData> itemList = new List<LikeAwardData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LikeAwardData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LikeAwardData)_data);
    }
}

/// <summary>
/// One row of LikeAwardTable.
/// </summary>
[Serializable]
public class LikeAwardData
{
    public int id;
    public int requireNum;
}
