using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MonthBuyGoldData rows in file order.
/// Loaded from Config/MonthBuyGoldTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MonthBuyGoldTable : ScriptableObject, IDataList
{
    public List<MonthBuyGoldData> itemList = new List<MonthBuyGoldData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MonthBuyGoldData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MonthBuyGoldData)_data);
    }
}

/// <summary>
/// One row of MonthBuyGoldTable.
/// </summary>
[Serializable]
public class MonthBuyGoldData
{
    public int id;
    public string costMoney;
    public string androidProductID;
}
