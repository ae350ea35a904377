using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding ActivityData rows in file order.
/// Loaded from Config/ActivityTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class ActivityTable : ScriptableObject, IDataList
{
    public List<ActivityData> itemList = new List<ActivityData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a ActivityData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((ActivityData)_data);
    }
}
