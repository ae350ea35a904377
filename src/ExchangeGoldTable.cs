using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding ExchangeGoldData rows in file order.
/// Loaded from Config/ExchangeGoldTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class ExchangeGoldTable : ScriptableObject, IDataList
{
    public List<ExchangeGoldData> itemList = new List<ExchangeGoldData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a ExchangeGoldData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((ExchangeGoldData)_data);
    }
}
