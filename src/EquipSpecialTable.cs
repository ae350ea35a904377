using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EquipSpecialData rows in file order.
/// Loaded from Config/EquipSpecialTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EquipSpecialTable : ScriptableObject, IDataList
{
    public List<EquipSpecialData> itemList = new List<EquipSpecialData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EquipSpecialData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EquipSpecialData)_data);
    }
}

/// <summary>
/// One row of EquipSpecialTable.
/// </summary>
[Serializable]
public class EquipSpecialData
{
    public int id;
    public int quality;
    public int nameLid;
    public int skillID;
    public int addvalue;
    public string attribute;
    public int desLid;
    public int maxValue;
    public int mpValue;
    public int skillextra;
}
