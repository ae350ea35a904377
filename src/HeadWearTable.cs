using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding HeadWearData rows in file order.
/// Loaded from Config/HeadWearTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class HeadWearTable : ScriptableObject, IDataList
{
    public List<HeadWearData> itemList = new List<HeadWearData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a HeadWearData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((HeadWearData)_data);
    }
}

/// <summary>
/// One row of HeadWearTable.
/// </summary>
[Serializable]
public class HeadWearData
{
    public int id;
    public string leftPath;
    public string rightPath;
    public string leftPos;
    public string rightPos;
}
