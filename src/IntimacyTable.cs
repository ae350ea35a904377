using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding IntimacyData rows in file order.
/// Loaded from Config/IntimacyTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class IntimacyTable : ScriptableObject, IDataList
{
    public List<IntimacyData> itemList = new List<IntimacyData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a IntimacyData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((IntimacyData)_data);
    }
}
