using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MallMainPageData rows in file order.
/// Loaded from Config/MallMainPageTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MallMainPageTable : ScriptableObject, IDataList
{
    public List<MallMainPageData> itemList = new List<MallMainPageData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MallMainPageData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MallMainPageData)_data);
    }
}

/// <summary>
/// One row of MallMainPageTable.
/// </summary>
[Serializable]
public class MallMainPageData
{
    public int id;
    public int count;
    public int nameLid;
    public int showshop;
}
