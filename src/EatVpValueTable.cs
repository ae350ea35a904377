using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EatVpValueData rows in file order.
/// Loaded from Config/EatVpValueTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EatVpValueTable : ScriptableObject, IDataList
{
    public List<EatVpValueData> itemList = new List<EatVpValueData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EatVpValueData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EatVpValueData)_data);
    }
}

/// <summary>
/// One row of EatVpValueTable.
/// </summary>
[Serializable]
public class EatVpValueData
{
    public int id;
}
