using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PreciousAwardTable : ScriptableObject, IDataList
{

	/// <summary>
	/// Rows are kept in load order.
	/// </summary>
	public List<PreciousAwardData> itemList = new List<PreciousAwardData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Casts with no check, so a row of another type throws before it is stored.
    /// </summary>
    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PreciousAwardData)_data);
    }
}
[Serializable]
public class PreciousAwardData{
	/// <summary>
	/// 

/// ID

	/// </summary>
	public int id;
	/// <summary>
	/// 

/// 奖励类型如TG_GetStarPartnerNum

	/// </summary>
	public int typeID;
	/// <summary>
	/// 

/// 需求的数量

	/// </summary>
	public int requireNum;
	/// <summary>
	/// 

/// 1：检测时需要去除已获取过值

	/// </summary>
	public int repeat;
	/// <summary>
	/// 

/// 达到条件的奖励

	/// </summary>
	public int awardID;
}
