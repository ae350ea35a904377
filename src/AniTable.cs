using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding AniData rows in file order.
/// Loaded from Config/AniTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class AniTable : ScriptableObject, IDataList
{
    public List<AniData> itemList = new List<AniData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a AniData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((AniData)_data);
    }
}
