using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PartnerGrowthTable : ScriptableObject, IDataList
{

	/// <summary>
	/// Holds every growth row in load order; lookups by id have to search the list.
	/// </summary>
	public List<PartnerGrowthData> itemList = new List<PartnerGrowthData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Casts with no check, so a mismatched row type throws InvalidCastException.
    /// </summary>
    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PartnerGrowthData)_data);
    }
}
/// <summary>
/// One growth option; PartnerData.growValue lists these ids separated by commas, such as 1,2,3, per
/// its own comment.
/// </summary>
[Serializable]
public class PartnerGrowthData{
	/// <summary>
	/// 

/// ID

	/// </summary>
	public int id;
	/// <summary>
	/// 

/// 0:仅银币

/// 1：仅金币

/// 2：随便

	/// </summary>
	public int type;
	/// <summary>
	/// 

/// 成长值

	/// </summary>
	public int value;
	/// <summary>
	/// 

/// 头像

	/// </summary>
	public string icon;
	/// <summary>
	/// 

/// 描述

	/// </summary>
	public int desLid;
}
