using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding GameNoticeData rows in file order.
/// Read from Language/<language>.unity3d or Resources/LocalLanguage; rows are keyed by id.
/// </summary>
[Serializable]
public class GameNoticeTable : ScriptableObject, IDataList
{
    public List<GameNoticeData> itemList = new List<GameNoticeData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a GameNoticeData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((GameNoticeData)_data);
    }
}

/// <summary>
/// One row of GameNoticeTable.
/// </summary>
[Serializable]
public class GameNoticeData
{
    public int id;
    public int broadcastType;
    public string info;
    public GameNoticeType noticeType;
    public int priority;
    public int channel;
    public int guildTitle;
    public float moveSpeed;
}
