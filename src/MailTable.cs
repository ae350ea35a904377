using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MailData rows in file order.
/// Loaded from Config/MailTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MailTable : ScriptableObject, IDataList
{
    public List<MailData> itemList = new List<MailData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MailData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MailData)_data);
    }
}
