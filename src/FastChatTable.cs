using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding FastChatData rows in file order.
/// Loaded from Config/FastChatTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class FastChatTable : ScriptableObject, IDataList
{
    public List<FastChatData> itemList = new List<FastChatData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a FastChatData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((FastChatData)_data);
    }
}

/// <summary>
/// One row of FastChatTable.
/// </summary>
[Serializable]
public class FastChatData
{
    public int id;
    public int languageid;
    public int listid;
    public string pictureid;
    public int type;
}
