using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding HeroghostData rows in file order.
/// Loaded from Config/HeroghostTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class HeroghostTable : ScriptableObject, IDataList
{
    public List<HeroghostData> itemList = new List<HeroghostData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a HeroghostData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((HeroghostData)_data);
    }
}

/// <summary>
/// One row of HeroghostTable.
/// </summary>
[Serializable]
public class HeroghostData
{
    public int id;
    public int resetTime;
    public int lastTime;
    public string startDay;
    public int type;
}
