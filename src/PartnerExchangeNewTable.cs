using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding PartnerExchangeNewData rows in file order.
/// Loaded from Config/PartnerExchangeNewTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class PartnerExchangeNewTable : ScriptableObject, IDataList
{
    public List<PartnerExchangeNewData> itemList = new List<PartnerExchangeNewData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a PartnerExchangeNewData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((PartnerExchangeNewData)_data);
    }
}

/// <summary>
/// One row of PartnerExchangeNewTable.
/// </summary>
[Serializable]
public class PartnerExchangeNewData
{
    public int id;
    public string combinitems;
    public int groupLid;
}
