using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LevelTransferData rows in file order.
/// Loaded from Config/LevelTransferTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class LevelTransferTable : ScriptableObject, IDataList
{
    public List<LevelTransferData> itemList = new List<LevelTransferData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LevelTransferData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LevelTransferData)_data);
    }
}

/// <summary>
/// One row of LevelTransferTable.
/// </summary>
[Serializable]
public class LevelTransferData
{
    public int id;
    public int npcID;
    public int startlevelID;
    public int targetlevelID;
}
