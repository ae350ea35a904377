using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GiftBuyGoldData rows in file order.
/// Loaded from Config/GiftBuyGoldTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GiftBuyGoldTable : ScriptableObject, IDataList
{
    public List<GiftBuyGoldData> itemList = new List<GiftBuyGoldData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GiftBuyGoldData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GiftBuyGoldData)_data);
    }
}

/// <summary>
/// One row of GiftBuyGoldTable.
/// </summary>
[Serializable]
public class GiftBuyGoldData
{
    public int id;
}
