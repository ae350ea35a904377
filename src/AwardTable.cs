using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding AwardData rows in file order.
/// Loaded from Config/AwardTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class AwardTable : ScriptableObject, IDataList
{
    public List<AwardData> itemList = new List<AwardData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a AwardData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((AwardData)_data);
    }
}

/// <summary>
/// One row of AwardTable.
/// </summary>
[Serializable]
public class AwardData
{
    public int id;
    public int exp;
    public int gold;
    public int money;
    /// <summary>
    /// "itemid*count" entries; equip holds "equipid*quality" and partner "partnerid" entries
    /// (see AwardInfo for the separators). Empty or "0" for none.
    /// </summary>
    public string item;
    public string equip;
    public string partner;
    /// <summary>
    /// TitleData id given with the award, 0 for none.
    /// </summary>
    public int title;

    /// <summary>
    /// Called by the loader for each kept row. The fields are read as loaded, so there is
    /// nothing to prepare.
    /// </summary>
    public void Init()
    {
    }
}
