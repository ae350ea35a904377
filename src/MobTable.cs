using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MobData rows in file order.
/// Loaded from Config/MobTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MobTable : ScriptableObject, IDataList
{
    public List<MobData> itemList = new List<MobData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MobData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MobData)_data);
    }
}

/// <summary>
/// One row of MobTable.
/// </summary>
[Serializable]
public class MobData
{
    public int id;
    public int nameLid;
    public int career;
    public int level;
    public int race;
    public int modelID;
    public int weaponID;
    public int attributeID;
    public int normalSkill;
    public int wuXingID;
}
