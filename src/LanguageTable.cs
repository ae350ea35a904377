using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LanguageData rows in file order.
/// Read from Language/<language>.unity3d or Resources/LocalLanguage; rows are keyed by id.
/// </summary>
[Serializable]
public class LanguageTable : ScriptableObject, IDataList
{
    public List<LanguageData> itemList = new List<LanguageData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LanguageData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LanguageData)_data);
    }
}
