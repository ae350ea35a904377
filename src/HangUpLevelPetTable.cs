using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding HangUpLevelPetData rows in file order.
/// Loaded from Config/HangUpLevelPetTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class HangUpLevelPetTable : ScriptableObject, IDataList
{
    public List<HangUpLevelPetData> itemList = new List<HangUpLevelPetData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a HangUpLevelPetData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((HangUpLevelPetData)_data);
    }
}

/// <summary>
/// One row of HangUpLevelPetTable.
/// </summary>
[Serializable]
public class HangUpLevelPetData
{
    public int id;
    public int needLevel;
}
