using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding NpcAIData rows in file order.
/// Loaded from Config/NpcAITable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class NpcAITable : ScriptableObject, IDataList
{
    public List<NpcAIData> itemList = new List<NpcAIData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a NpcAIData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((NpcAIData)_data);
    }
}

/// <summary>
/// One row of NpcAITable.
/// </summary>
[Serializable]
public class NpcAIData
{
    public int id;
    public int type;
    public string param;
    public float distance;
    public float waitTime;
    public float interval;
    public float speed;
}
