/*
 * Holds soul exchange rows in an asset list. Each row has a group id, a combination pool given as
 * text, a desLid and the items used, also as text. AddDataObj appends rows after a cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
public class PofaSoulExchangeTable : ScriptableObject, IDataList
{

	public List<PofaSoulExchangeData> itemList = new List<PofaSoulExchangeData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PofaSoulExchangeData)_data);
    }
}
[Serializable]
public class PofaSoulExchangeData{
	public int id;
	/// <summary>
	/// 

/// 0:仙灵系列,1:血脉系列,2:主人生平,3:宠物生平4:活动,
/// 5:历史抓宠 

	/// </summary>
	public int groupLid;
	/// <summary>
	/// 

/// 需要的宠物类型池PARTNERRAERTABLE

	/// </summary>
	public string combinitems;
	/// <summary>
	/// 

/// 描述

	/// </summary>
	public int desLid;
	/// <summary>
	/// Kept as a raw string; this class does not split it into separate item ids.
	/// </summary>
	public string useItems;
}
