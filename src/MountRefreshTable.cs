using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MountRefreshData rows in file order.
/// Loaded from Config/MountRefreshTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MountRefreshTable : ScriptableObject, IDataList
{
    public List<MountRefreshData> itemList = new List<MountRefreshData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MountRefreshData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MountRefreshData)_data);
    }
}

/// <summary>
/// One row of MountRefreshTable.
/// </summary>
[Serializable]
public class MountRefreshData
{
    public int id;
}
