using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MallItemData rows in file order.
/// Loaded from Config/MallItemTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MallItemTable : ScriptableObject, IDataList
{
    public List<MallItemData> itemList = new List<MallItemData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MallItemData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MallItemData)_data);
    }
}

/// <summary>
/// One row of MallItemTable.
/// </summary>
[Serializable]
public class MallItemData
{
    public int id;
    public int itemid;
    public int itemtype;
}
