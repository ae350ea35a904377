using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MessagePushData rows in file order.
/// Loaded from Config/MessagePushTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MessagePushTable : ScriptableObject, IDataList
{
    public List<MessagePushData> itemList = new List<MessagePushData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MessagePushData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MessagePushData)_data);
    }
}

/// <summary>
/// One row of MessagePushTable.
/// </summary>
[Serializable]
public class MessagePushData
{
    public int id;
    public int Title;
    public string BeginTime;
    public int Content;
    public int Type;
    public int bigPicId;
    public int notiId;
}
