using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding BuyGoldData rows in file order.
/// Loaded from Config/BuyGoldTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class BuyGoldTable : ScriptableObject, IDataList
{
    public List<BuyGoldData> itemList = new List<BuyGoldData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a BuyGoldData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((BuyGoldData)_data);
    }
}
