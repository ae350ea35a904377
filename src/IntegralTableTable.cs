using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding IntegralTableData rows in file order.
/// Loaded from Config/IntegralTableTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class IntegralTableTable : ScriptableObject, IDataList
{
    public List<IntegralTableData> itemList = new List<IntegralTableData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a IntegralTableData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((IntegralTableData)_data);
    }
}

/// <summary>
/// One row of IntegralTableTable.
/// </summary>
[Serializable]
public class IntegralTableData
{
    public int id;
    public string atlas;
    public string icon;
    public int npcid;
    public int nameLid;
}
