/*
 * Maps rank award row ids to award ids in itemList. AddDataObj appends each row after a cast, and
 * GetEnumerator returns that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class RankAwardTable : ScriptableObject, IDataList
{

	public List<RankAwardData> itemList = new List<RankAwardData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        // Casting null succeeds, so a null row is stored and is later seen during iteration.
        itemList.Add((RankAwardData)_data);
    }
}
[Serializable]
public class RankAwardData{
	/// <summary>
	/// 

/// ID

	/// </summary>
	public int id;
	/// <summary>
	/// 

/// 奖励ID

	/// </summary>
	public int awardID;
}
