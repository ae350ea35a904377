using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EquipWashCostData rows in file order.
/// Loaded from Config/EquipWashCostTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EquipWashCostTable : ScriptableObject, IDataList
{
    public List<EquipWashCostData> itemList = new List<EquipWashCostData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EquipWashCostData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EquipWashCostData)_data);
    }
}

/// <summary>
/// One row of EquipWashCostTable.
/// </summary>
[Serializable]
public class EquipWashCostData
{
    public int id;
    public List<int> costGold = new List<int>();
    public List<int> needCount = new List<int>();
    public int needItem;
}
