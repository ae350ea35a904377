using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CombinItemData rows in file order.
/// Loaded from Config/CombinItemTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CombinItemTable : ScriptableObject, IDataList
{
    public List<CombinItemData> itemList = new List<CombinItemData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CombinItemData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CombinItemData)_data);
    }
}

/// <summary>
/// One row of CombinItemTable.
/// </summary>
[Serializable]
public class CombinItemData
{
    public int id;
    public string needMaterial;
    public int targetItem;
    public int targetType;
    public int addcan;
    public int lvlimit;
    public int needGold;
    public int needSp;
}
