using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MallPageData rows in file order.
/// Loaded from Config/MallPageTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MallPageTable : ScriptableObject, IDataList
{
    public List<MallPageData> itemList = new List<MallPageData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MallPageData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MallPageData)_data);
    }
}

/// <summary>
/// One row of MallPageTable.
/// </summary>
[Serializable]
public class MallPageData
{
    public int id;
    public int showTime;
    public int sellTime;
    public int subTypeLid;
    public int count;
    public int iconType;
    public string icon;
    public int itemtype;
    public int nameLid;
    public int quality;
    public int queue;
}
