using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CollectionNPCData rows in file order.
/// Loaded from Config/CollectionNPCTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CollectionNPCTable : ScriptableObject, IDataList
{
    public List<CollectionNPCData> itemList = new List<CollectionNPCData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CollectionNPCData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CollectionNPCData)_data);
    }
}

/// <summary>
/// One row of CollectionNPCTable.
/// </summary>
[Serializable]
public class CollectionNPCData
{
    public int id;
    public int needSp;
    public int npcid;
    public int levelid;
}
