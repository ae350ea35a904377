using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MountSkillData rows in file order.
/// Loaded from Config/MountSkillTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MountSkillTable : ScriptableObject, IDataList
{
    public List<MountSkillData> itemList = new List<MountSkillData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MountSkillData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MountSkillData)_data);
    }
}

/// <summary>
/// One row of MountSkillTable.
/// </summary>
[Serializable]
public class MountSkillData
{
    public int id;
    public int skillextra;
    public List<string> equipSkill = new List<string>();
    public int desLid;
    public string icon;
    public string mountSkill;
    public int nameLid;
    public int quality;
}
