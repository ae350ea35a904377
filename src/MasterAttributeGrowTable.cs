using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MasterAttributeGrowData rows in file order.
/// Loaded from Config/MasterAttributeGrowTable.unity3d; rows are keyed by attribute.
/// </summary>
[Serializable]
public class MasterAttributeGrowTable : ScriptableObject, IDataList
{
    public List<MasterAttributeGrowData> itemList = new List<MasterAttributeGrowData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MasterAttributeGrowData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MasterAttributeGrowData)_data);
    }
}

/// <summary>
/// One row of MasterAttributeGrowTable.
/// </summary>
[Serializable]
public class MasterAttributeGrowData
{
    public int jinshengpoint;
    public int liliangpoint;
    public int lingqiaopoint;
    public int sudupoint;
    public int tilipoint;
    public string attribute;
}
