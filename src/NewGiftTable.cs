using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding NewGiftData rows in file order.
/// Loaded from Config/NewGiftTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class NewGiftTable : ScriptableObject, IDataList
{
    public List<NewGiftData> itemList = new List<NewGiftData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a NewGiftData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((NewGiftData)_data);
    }
}

/// <summary>
/// One row of NewGiftTable.
/// </summary>
[Serializable]
public class NewGiftData
{
    public int id;
}
