using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding OpenBeastColumnData rows in file order.
/// Loaded from Config/OpenBeastColumnTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class OpenBeastColumnTable : ScriptableObject, IDataList
{
    public List<OpenBeastColumnData> itemList = new List<OpenBeastColumnData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a OpenBeastColumnData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((OpenBeastColumnData)_data);
    }
}

/// <summary>
/// One row of OpenBeastColumnTable.
/// </summary>
[Serializable]
public class OpenBeastColumnData
{
    public int id;
    public int needItem;
    public int needItemNum;
}
