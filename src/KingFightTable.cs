using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding KingFightData rows in file order.
/// Loaded from Config/KingFightTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class KingFightTable : ScriptableObject, IDataList
{
    public List<KingFightData> itemList = new List<KingFightData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a KingFightData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((KingFightData)_data);
    }
}

/// <summary>
/// One row of KingFightTable.
/// </summary>
[Serializable]
public class KingFightData
{
    public int id;
    public string icon;
    public int nameLid;
    public int rankID;
    public int round;
    public int shopID;
}
