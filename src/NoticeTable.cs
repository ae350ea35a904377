using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding NoticeData rows in file order.
/// Read from the notice bundle named after the language package; rows are keyed by id.
/// </summary>
[Serializable]
public class NoticeTable : ScriptableObject, IDataList
{
    public List<NoticeData> itemList = new List<NoticeData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a NoticeData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((NoticeData)_data);
    }
}
