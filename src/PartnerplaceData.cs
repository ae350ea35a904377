/*
 * Keeps partner place rows in an asset list, each an id with a numeric tier type and a fee, filled
 * one row at a time by AddDataObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PartnerPlaceTable : ScriptableObject, IDataList
{

	public List<PartnerPlaceData> itemList = new List<PartnerPlaceData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        // Returns the backing list itself, typed only as IEnumerable, so callers can iterate but
        // get no index access through this method.
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PartnerPlaceData)_data);
    }
}
[Serializable]
public class PartnerPlaceData{
	public int id;
	/// <summary>
	/// 

/// 0普通，1资深，2尊贵，3至尊

	/// </summary>
	public int type;
	/// <summary>
	/// 

/// 出场费

	/// </summary>
	public int money;
}
