/*
 * Holds PvP group award rows as a Unity asset. Each row passed to AddDataObj is cast and appended
 * to items, and GetEnumerator hands back that same list for iteration. Rows keep the order they
 * were added in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
public class PvPGroupAwardTable : ScriptableObject, IDataList
{

	public List<PvPGroupAwardData> items = new List<PvPGroupAwardData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return items;
    }

    /// <summary>
    /// The cast throws InvalidCastException for any object that is not a PvPGroupAwardData. A null
    /// passes the cast and is stored as a null row.
    /// </summary>
    public void AddDataObj(System.Object _data)
    {
        items.Add((PvPGroupAwardData)_data);
    }
}
[Serializable]
public class PvPGroupAwardData{
	public int id;
	public int min;
	public int max;
	public string icon;
	public int ratingName;
	public int awardWin;
	public int awardLose;
	public int awardTie;
	/// <summary>
	/// 

/// 赛季奖励

	/// </summary>
	public int seasonAward;
	/// <summary>
	/// 

/// 胜利获得经验

	/// </summary>
	public int expWin;
	/// <summary>
	/// 

/// 失败获得经验

	/// </summary>
	public int expLose;
	/// <summary>
	/// 

/// 平局获得经验

	/// </summary>
	public int expTie;
	/// <summary>
	/// 

/// 名称

	/// </summary>
	public int groupName;
}
