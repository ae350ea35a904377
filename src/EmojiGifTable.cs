using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EmojiGifData rows in file order.
/// Loaded from Config/EmojiGifTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EmojiGifTable : ScriptableObject, IDataList
{
    public List<EmojiGifData> itemList = new List<EmojiGifData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EmojiGifData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EmojiGifData)_data);
    }
}

/// <summary>
/// One row of EmojiGifTable.
/// </summary>
[Serializable]
public class EmojiGifData
{
    public int id;
    public int languageid;
    public string frameTime;
    public int height;
    public int horCount;
    public int length;
    public string name;
    public int num;
    public int type;
    public int verCount;
}
