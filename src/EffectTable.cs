using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding EffectData rows in file order.
/// Loaded from Config/EffectTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class EffectTable : ScriptableObject, IDataList
{
    public List<EffectData> itemList = new List<EffectData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a EffectData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((EffectData)_data);
    }
}

/// <summary>
/// One row of EffectTable.
/// </summary>
[Serializable]
public class EffectData
{
    public int id;
    public string path;
    public string posName;
    public EffectPlace effectPlace;
    public EffectType effectType;
}
