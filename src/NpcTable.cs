using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding NpcData rows in file order.
/// Loaded from Config/NpcTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class NpcTable : ScriptableObject, IDataList
{
    public List<NpcData> itemList = new List<NpcData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a NpcData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((NpcData)_data);
    }
}
