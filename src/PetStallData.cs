using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PetStallTable : ScriptableObject, IDataList
{

	/// <summary>
	/// Rows are kept in load order without sorting.
	/// </summary>
	public List<PetStallData> itemList = new List<PetStallData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Casts with no check, so a row of another type throws before it is stored.
    /// </summary>
    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PetStallData)_data);
    }
}
[Serializable]
public class PetStallData{
	/// <summary>
	/// costType and costValue below share one comment; together they describe a single cost, a type
	/// and an amount.
	/// </summary>
	public int id;
	/// <summary>
	/// 

/// 摆摊目的描述

	/// </summary>
	public int nameLid;
	/// <summary>
	/// 

/// 背景框图片资源名称

	/// </summary>
	public string bkIcon;
	/// <summary>
	/// 

/// 摆摊后持续的时长

	/// </summary>
	public int time;
	/// <summary>
	/// 

/// 摆摊时所需的费用类型和对应的数量

	/// </summary>
	public int costType;
	/// <summary>
	/// 

/// 摆摊时所需的费用类型和对应的数量

	/// </summary>
	public int costValue;
	/// <summary>
	/// 

/// 摆摊聊天中展示的聊天条数

	/// </summary>
	public int talkLen;
	/// <summary>
	/// 

/// 摆摊时允许宠物离开的最大时长(分钟)

	/// </summary>
	public int maxTime;
	/// <summary>
	/// quality has no comment in the table; maxTime, by its comment, is in minutes.
	/// </summary>
	public int quality;
	/// <summary>
	/// 

/// N自动摆摊是否可以重复(能否判断是否时间是一直开的)

	/// </summary>
	public int repeat;
}
