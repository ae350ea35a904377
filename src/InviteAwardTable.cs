using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding InviteAwardData rows in file order.
/// Loaded from Config/InviteAwardTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class InviteAwardTable : ScriptableObject, IDataList
{
    public List<InviteAwardData> itemList = new List<InviteAwardData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a InviteAwardData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((InviteAwardData)_data);
    }
}

/// <summary>
/// One row of InviteAwardTable.
/// </summary>
[Serializable]
public class InviteAwardData
{
    public int id;
    public int requireNum;
    public int typeID;
}
