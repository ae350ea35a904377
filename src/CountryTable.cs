using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CountryData rows in file order.
/// Loaded from Config/CountryTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CountryTable : ScriptableObject, IDataList
{
    public List<CountryData> itemList = new List<CountryData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CountryData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CountryData)_data);
    }
}
