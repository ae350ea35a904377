/*
 * Keeps pit egg tiers in itemList, each with a duration, a weight, a cost and an awardID.
 * AddDataObj appends them in arrival order and GetEnumerator returns that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PitEggTable : ScriptableObject, IDataList
{

	public List<PitEggData> itemList = new List<PitEggData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PitEggData)_data);
    }
}
[Serializable]
public class PitEggData{
	public int id;
	/// <summary>
	/// 

/// 离开的时间(分钟)

	/// </summary>
	public int time;
	/// <summary>
	/// 

/// 权重

	/// </summary>
	public int weight;
	/// <summary>
	/// 

/// 档次的费用

	/// </summary>
	public int cost;
	/// <summary>
	/// The award id for the tier is stored as-is, with no check against any award data.
	/// </summary>
	public int awardID;
}
