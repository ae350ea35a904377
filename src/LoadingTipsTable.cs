using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LoadingTipsData rows in file order.
/// Read from Language/<language>.unity3d or Resources/LocalLanguage; rows are keyed by id.
/// </summary>
[Serializable]
public class LoadingTipsTable : ScriptableObject, IDataList
{
    public List<LoadingTipsData> itemList = new List<LoadingTipsData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LoadingTipsData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LoadingTipsData)_data);
    }
}

/// <summary>
/// One row of LoadingTipsTable.
/// </summary>
[Serializable]
public class LoadingTipsData
{
    public int id;
    public string info;
}
