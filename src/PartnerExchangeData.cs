/*
 * Stores partner exchange rows in a Unity asset list. AddDataObj appends each incoming row after a
 * cast, and GetEnumerator returns itemList itself rather than a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PartnerExchangeTable : ScriptableObject, IDataList
{

	public List<PartnerExchangeData> itemList = new List<PartnerExchangeData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        // Rows are appended without checking id, so two rows with the same id both stay in the
        // list.
        itemList.Add((PartnerExchangeData)_data);
    }
}
[Serializable]
public class PartnerExchangeData{
	public int id;
	/// <summary>
	/// 

/// 所需晶魄数量

	/// </summary>
	public int needSoul;
	/// <summary>
	/// 

/// 兑换次数上限

	/// </summary>
	public int count;
	/// <summary>
	/// 

/// 兑换时间

	/// </summary>
	public int showtime;
	/// <summary>
	/// 

/// 刷新间隔

	/// </summary>
	public int gaptime;
}
