using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding AttributeParamData rows in file order.
/// Loaded from Config/AttributeParamTable.unity3d; rows are keyed by attribute.
/// </summary>
[Serializable]
public class AttributeParamTable : ScriptableObject, IDataList
{
    public List<AttributeParamData> itemList = new List<AttributeParamData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a AttributeParamData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((AttributeParamData)_data);
    }
}

/// <summary>
/// One row of AttributeParamTable.
/// </summary>
[Serializable]
public class AttributeParamData
{
    public string icon;
    public string attribute;
    public int combatParam;
    public int desLid;
    public int nameLid;
    public int percent;
    public int spedNameLid;
}
