using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GuideData rows in file order.
/// Loaded from Config/GuideTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GuideTable : ScriptableObject, IDataList
{
    public List<GuideData> itemList = new List<GuideData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GuideData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GuideData)_data);
    }
}
