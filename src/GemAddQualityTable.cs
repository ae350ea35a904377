using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GemAddQualityData rows in file order.
/// Loaded from Config/GemAddQualityTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GemAddQualityTable : ScriptableObject, IDataList
{
    public List<GemAddQualityData> itemList = new List<GemAddQualityData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GemAddQualityData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GemAddQualityData)_data);
    }
}

/// <summary>
/// One row of GemAddQualityTable.
/// </summary>
[Serializable]
public class GemAddQualityData
{
    public int id;
    public string qualityRate;
}
