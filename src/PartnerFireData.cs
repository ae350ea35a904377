/*
 * Collects partner fire rows in itemList through AddDataObj, which casts each object to
 * PartnerFireData and appends it. GetEnumerator exposes that same list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PartnerFireTable : ScriptableObject, IDataList
{

	public List<PartnerFireData> itemList = new List<PartnerFireData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        // An object of the wrong type throws at the cast, before anything is appended.
        itemList.Add((PartnerFireData)_data);
    }
}
[Serializable]
public class PartnerFireData{
	/// <summary>
	/// 

/// 对应level表

	/// </summary>
	public int id;
	public int gold;
	/// <summary>
	/// 

/// 只会返还这一个道具

	/// </summary>
	public int getItem;
	public int itemCount;
}
