/*
 * Holds pit ranking reward rows, each giving a band through rank_min and rank_max with a daily
 * bonus and a first-place award, appended to itemList by AddDataObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PitTable : ScriptableObject, IDataList
{

	public List<PitData> itemList = new List<PitData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        // Nothing here checks that bands stay ordered or free of overlap; rows are kept exactly as
        // they are added.
        itemList.Add((PitData)_data);
    }
}
[Serializable]
public class PitData{
	public int id;
	/// <summary>
	/// 

/// 名次下限

	/// </summary>
	public int rank_min;
	/// <summary>
	/// 

/// 名次上限

	/// </summary>
	public int rank_max;
	/// <summary>
	/// 

/// 每日奖励银币

	/// </summary>
	public int daily_bonus;
	/// <summary>
	/// 

/// 第一名额外获得奖励

	/// </summary>
	public int first_award;
}
