using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding PartnerAttributeGrowData rows in file order.
/// Loaded from Config/PartnerAttributeGrowTable.unity3d; rows are keyed by attribute.
/// </summary>
[Serializable]
public class PartnerAttributeGrowTable : ScriptableObject, IDataList
{
    public List<PartnerAttributeGrowData> itemList = new List<PartnerAttributeGrowData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a PartnerAttributeGrowData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((PartnerAttributeGrowData)_data);
    }
}

/// <summary>
/// One row of PartnerAttributeGrowTable.
/// </summary>
[Serializable]
public class PartnerAttributeGrowData
{
    public int jinshengpoint;
    public int liliangpoint;
    public int lingqiaopoint;
    public int sudupoint;
    public int tilipoint;
    public string attribute;
}
