using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding BattleParamData rows in file order.
/// Loaded from Config/BattleParamTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class BattleParamTable : ScriptableObject, IDataList
{
    public List<BattleParamData> itemList = new List<BattleParamData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a BattleParamData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((BattleParamData)_data);
    }
}

/// <summary>
/// One row of BattleParamTable.
/// </summary>
[Serializable]
public class BattleParamData
{
    public int id;
    public float jimpTime;
    public float damageBackDistance;
    public float damageBackTime;
    public float damageBackWaitTime;

    /// <summary>
    /// The row whose Init runs last; null until a row of the table has been loaded.
    /// </summary>
    public static BattleParamData Instance;

    /// <summary>
    /// Makes this row the shared Instance. If the table has several rows, the last one
    /// initialised wins.
    /// </summary>
    public void Init()
    {
        Instance = this;
    }
}
