using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding HolidayGiftData rows in file order.
/// Loaded from Config/HolidayGiftTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class HolidayGiftTable : ScriptableObject, IDataList
{
    public List<HolidayGiftData> itemList = new List<HolidayGiftData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a HolidayGiftData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((HolidayGiftData)_data);
    }
}

/// <summary>
/// One row of HolidayGiftTable.
/// </summary>
[Serializable]
public class HolidayGiftData
{
    public int id;
    public int awardId;
    public int desLid;
    public string eveTime;
    public int nameLid;
    public string picture;
    public string time;
}
