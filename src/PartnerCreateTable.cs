using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding PartnerCreateData rows in file order.
/// Loaded from Config/PartnerCreateTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class PartnerCreateTable : ScriptableObject, IDataList
{
    public List<PartnerCreateData> itemList = new List<PartnerCreateData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a PartnerCreateData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((PartnerCreateData)_data);
    }
}

/// <summary>
/// One row of PartnerCreateTable.
/// </summary>
[Serializable]
public class PartnerCreateData
{
    public int id;
    public int partnerid;
    public string modelids;
}
