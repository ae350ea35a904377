using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GemCombinData rows in file order.
/// Loaded from Config/GemCombinTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GemCombinTable : ScriptableObject, IDataList
{
    public List<GemCombinData> itemList = new List<GemCombinData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GemCombinData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GemCombinData)_data);
    }
}

/// <summary>
/// One row of GemCombinTable.
/// </summary>
[Serializable]
public class GemCombinData
{
    public int id;
    public int groupLid;
    public string combinitems;
    public string useItems;
}
