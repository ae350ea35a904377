using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PartnerRareTable : ScriptableObject, IDataList
{

	/// <summary>
	/// Rows are kept in load order, and an unloaded table is an empty list rather than null.
	/// </summary>
	public List<PartnerRareData> itemList = new List<PartnerRareData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Casts with no check, so a mismatched row type throws InvalidCastException.
    /// </summary>
    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PartnerRareData)_data);
    }
}
[Serializable]
public class PartnerRareData{
	/// <summary>
	/// 

/// id

	/// </summary>
	public int id;
	/// <summary>
	/// 

/// 类型描述

	/// </summary>
	public int typeLid;
	/// <summary>
	/// 

/// 重生时能学的技能数目

	/// </summary>
	public int maxBeastSoulNum;
	/// <summary>
	/// Has no comment in the table; it sits next to maxBeastSoulNum, which its own comment gives as
	/// the skill count learnable on rebirth.
	/// </summary>
	public int initBeastSoulNum;
	/// <summary>
	/// 

/// 是否可以上交

	/// </summary>
	public int canSumbit;
	/// <summary>
	/// 

/// 图标名字

	/// </summary>
	public string icon;
	/// <summary>
	/// 

/// 是否在图鉴显示

	/// </summary>
	public int showInTuJian;
	/// <summary>
	/// 

/// 是否可以出售

	/// </summary>
	public int canSell;
}
