using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MpSoulExchangeData rows in file order.
/// Loaded from Config/MpSoulExchangeTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MpSoulExchangeTable : ScriptableObject, IDataList
{
    public List<MpSoulExchangeData> itemList = new List<MpSoulExchangeData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MpSoulExchangeData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MpSoulExchangeData)_data);
    }
}

/// <summary>
/// One row of MpSoulExchangeTable.
/// </summary>
[Serializable]
public class MpSoulExchangeData
{
    public int id;
    public string combinitems;
}
