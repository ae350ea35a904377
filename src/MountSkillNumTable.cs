using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding MountSkillNumData rows in file order.
/// Loaded from Config/MountSkillNumTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class MountSkillNumTable : ScriptableObject, IDataList
{
    public List<MountSkillNumData> itemList = new List<MountSkillNumData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a MountSkillNumData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((MountSkillNumData)_data);
    }
}

/// <summary>
/// One row of MountSkillNumTable.
/// </summary>
[Serializable]
public class MountSkillNumData
{
    public int id;
}
