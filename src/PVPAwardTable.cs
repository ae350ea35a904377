using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding PVPAwardData rows in file order.
/// Loaded from Config/PVPAwardTable.unity3d; rows are keyed by id (activity type * 100 + award index).
/// </summary>
[Serializable]
public class PVPAwardTable : ScriptableObject, IDataList
{
    public List<PVPAwardData> itemList = new List<PVPAwardData>();

    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(object _data)
    {
        itemList.Add((PVPAwardData)_data);
    }
}
