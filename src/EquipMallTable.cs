using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EquipMallData rows in file order.
/// Loaded from Config/EquipMallTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EquipMallTable : ScriptableObject, IDataList
{
    public List<EquipMallData> itemList = new List<EquipMallData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EquipMallData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EquipMallData)_data);
    }
}

/// <summary>
/// One row of EquipMallTable.
/// </summary>
[Serializable]
public class EquipMallData
{
    public int id;
    public int mallPageSubType;
    public int mallPage;
}
