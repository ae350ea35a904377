using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PartnerStarAttributeGrowTable : ScriptableObject, IDataList
{

	/// <summary>
	/// Rows are kept in load order; nothing here enforces one row per id.
	/// </summary>
	public List<PartnerStarAttributeGrowData> itemList = new List<PartnerStarAttributeGrowData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Casts with no check, so a row of another type throws before it is added.
    /// </summary>
    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PartnerStarAttributeGrowData)_data);
    }
}
/// <summary>
/// Per-id attribute points, one int for each of the five aptitudes; attribute is free text the
/// table stores as given.
/// </summary>
[Serializable]
public class PartnerStarAttributeGrowData{
	/// <summary>
	/// 

/// ID

	/// </summary>
	public int id;
	/// <summary>
	/// 

/// 加点属性

	/// </summary>
	public string attribute;
	/// <summary>
	/// 

/// 体力资质点（该星级对应资质领悟的点数）

	/// </summary>
	public int tilipoint;
	/// <summary>
	/// 

/// 力量资质点（该星级对应资质领悟的点数）

	/// </summary>
	public int liliangpoint;
	/// <summary>
	/// 

/// 灵巧资质点（该星级对应资质领悟的点数）

	/// </summary>
	public int lingqiaopoint;
	/// <summary>
	/// 

/// 速度资质点（该星级对应资质领悟的点数）

	/// </summary>
	public int sudupoint;
	/// <summary>
	/// 

/// 金盛资质点（该星级对应资质领悟的点数）

	/// </summary>
	public int jinshengpoint;
}
