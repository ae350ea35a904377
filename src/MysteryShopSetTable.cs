using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MysteryShopSetData rows in file order.
/// Loaded from Config/MysteryShopSetTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MysteryShopSetTable : ScriptableObject, IDataList
{
    public List<MysteryShopSetData> itemList = new List<MysteryShopSetData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MysteryShopSetData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MysteryShopSetData)_data);
    }
}

/// <summary>
/// One row of MysteryShopSetTable.
/// </summary>
[Serializable]
public class MysteryShopSetData
{
    public int id;
}
