using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LanguageDefineData rows in file order.
/// Loaded from Config/LanguageDefineTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class LanguageDefineTable : ScriptableObject, IDataList
{
    public List<LanguageDefineData> itemList = new List<LanguageDefineData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LanguageDefineData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LanguageDefineData)_data);
    }
}

/// <summary>
/// One row of LanguageDefineTable.
/// </summary>
[Serializable]
public class LanguageDefineData
{
    public int id;
    public string lanTag;
    public string lanDisplayName;
    public int openType;
}
