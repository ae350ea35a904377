using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GameTargetData rows in file order.
/// Loaded from Config/GameTargetTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class GameTargetTable : ScriptableObject, IDataList
{
    public List<GameTargetData> itemList = new List<GameTargetData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GameTargetData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GameTargetData)_data);
    }
}

/// <summary>
/// One row of GameTargetTable.
/// </summary>
[Serializable]
public class GameTargetData
{
    public int id;
    public string targets;
    public int needLevel;
    public int awardId;
}
