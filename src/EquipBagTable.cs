using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EquipBagData rows in file order.
/// Loaded from Config/EquipBagTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EquipBagTable : ScriptableObject, IDataList
{
    public List<EquipBagData> itemList = new List<EquipBagData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EquipBagData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EquipBagData)_data);
    }
}

/// <summary>
/// One row of EquipBagTable.
/// </summary>
[Serializable]
public class EquipBagData
{
    public int id;
    public int num;
    public int cost;
    public int type;
}
