using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MountData rows in file order.
/// Loaded from Config/MountTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MountTable : ScriptableObject, IDataList
{
    public List<MountData> itemList = new List<MountData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MountData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MountData)_data);
    }
}

/// <summary>
/// One row of MountTable.
/// </summary>
[Serializable]
public class MountData
{
    public int id;
    public int nameLid;
    public int modelID;
    public float height;
    public float moveSpeed;
    public string pos;
    public string icon;
    public int desLid;
    public int needLevel;
    public string attribute;
    public string needItem;
}
