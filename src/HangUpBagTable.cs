using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding HangUpBagData rows in file order.
/// Loaded from Config/HangUpBagTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class HangUpBagTable : ScriptableObject, IDataList
{
    public List<HangUpBagData> itemList = new List<HangUpBagData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a HangUpBagData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((HangUpBagData)_data);
    }
}

/// <summary>
/// One row of HangUpBagTable.
/// </summary>
[Serializable]
public class HangUpBagData
{
    public int id;
}
