using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding JinghuaExchangeData rows in file order.
/// Loaded from Config/JinghuaExchangeTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class JinghuaExchangeTable : ScriptableObject, IDataList
{
    public List<JinghuaExchangeData> itemList = new List<JinghuaExchangeData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a JinghuaExchangeData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((JinghuaExchangeData)_data);
    }
}

/// <summary>
/// One row of JinghuaExchangeTable.
/// </summary>
[Serializable]
public class JinghuaExchangeData
{
    public int id;
    public string combinitems;
    public int groupLid;
}
