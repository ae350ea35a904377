using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MasterWuXingData rows in file order.
/// Loaded from Config/MasterWuXingTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MasterWuXingTable : ScriptableObject, IDataList
{
    public List<MasterWuXingData> itemList = new List<MasterWuXingData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MasterWuXingData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MasterWuXingData)_data);
    }
}

/// <summary>
/// One row of MasterWuXingTable.
/// </summary>
[Serializable]
public class MasterWuXingData
{
    public int id;
    public int needLevel;
    public int needItem;
    public int wuxingID;
    public int attributeid;
    public int quality;
    public string icon;
    public int name;
    public int time;
}
