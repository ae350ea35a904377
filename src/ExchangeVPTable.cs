using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding ExchangeVPData rows in file order.
/// Loaded from Config/ExchangeVPTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class ExchangeVPTable : ScriptableObject, IDataList
{
    public List<ExchangeVPData> itemList = new List<ExchangeVPData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a ExchangeVPData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((ExchangeVPData)_data);
    }
}

/// <summary>
/// One row of ExchangeVPTable.
/// </summary>
[Serializable]
public class ExchangeVPData
{
    public int id;
    public int cost;
    public int vp;
}
