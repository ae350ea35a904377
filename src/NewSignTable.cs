using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding NewSignData rows in file order.
/// Loaded from Config/NewSignTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class NewSignTable : ScriptableObject, IDataList
{
    public List<NewSignData> itemList = new List<NewSignData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a NewSignData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((NewSignData)_data);
    }
}

/// <summary>
/// One row of NewSignTable.
/// </summary>
[Serializable]
public class NewSignData
{
    public int id;
    public string itemIcon;
}
