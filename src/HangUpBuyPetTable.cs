using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding HangUpBuyPetData rows in file order.
/// Loaded from Config/HangUpBuyPetTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class HangUpBuyPetTable : ScriptableObject, IDataList
{
    public List<HangUpBuyPetData> itemList = new List<HangUpBuyPetData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a HangUpBuyPetData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((HangUpBuyPetData)_data);
    }
}

/// <summary>
/// One row of HangUpBuyPetTable.
/// </summary>
[Serializable]
public class HangUpBuyPetData
{
    public int id;
    public int needMoney;
    public int type;
}
