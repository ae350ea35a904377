using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding NpcFunData rows in file order.
/// Loaded from Config/NpcFunTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class NpcFunTable : ScriptableObject, IDataList
{
    public List<NpcFunData> itemList = new List<NpcFunData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a NpcFunData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((NpcFunData)_data);
    }
}

/// <summary>
/// One row of NpcFunTable.
/// </summary>
[Serializable]
public class NpcFunData
{
    public int id;
    public int needLevel;
    public int funType;
    public int param;
    public string taskPart;
    public int nameLid;
    public string btnShowIcon;
    public string btnShowIconAtlas;
    public int isBlue;
    public string career;
    public int needTask;
}
