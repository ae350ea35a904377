using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CareerData rows in file order.
/// Loaded from Config/CareerTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CareerTable : ScriptableObject, IDataList
{
    public List<CareerData> itemList = new List<CareerData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CareerData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CareerData)_data);
    }
}
