using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding LiveSkillData rows in file order.
/// Loaded from Config/LiveSkillTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class LiveSkillTable : ScriptableObject, IDataList
{
    public List<LiveSkillData> itemList = new List<LiveSkillData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a LiveSkillData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((LiveSkillData)_data);
    }
}

/// <summary>
/// One row of LiveSkillTable.
/// </summary>
[Serializable]
public class LiveSkillData
{
    public int id;
    public int type;
    public int careerupNum;
    public int DesLid;
    public string icon;
    public int maxlevel;
    public int nameLid;
    public int subNameLid;
}
