using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding CombatAIData rows in file order.
/// Loaded from Config/CombatAITable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class CombatAITable : ScriptableObject, IDataList
{
    public List<CombatAIData> itemList = new List<CombatAIData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a CombatAIData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((CombatAIData)_data);
    }
}

/// <summary>
/// One row of CombatAITable.
/// </summary>
[Serializable]
public class CombatAIData
{
    public int id;
    public string scriptType;
    public string param;
}
