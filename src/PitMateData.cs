/*
 * Holds pit team rows. Each row names a team, gives its rank band and lists up to five mate ids in
 * fixed fields rather than a collection. AddDataObj appends rows after a cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PitMateTable : ScriptableObject, IDataList
{

	public List<PitMateData> itemList = new List<PitMateData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PitMateData)_data);
    }
}
[Serializable]
public class PitMateData{
	public int id;
	/// <summary>
	/// 

/// 名称

	/// </summary>
	public int team_name;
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

/// 搭档

	/// </summary>
	public int mate_1;
	/// <summary>
	/// mate_2 to mate_5 follow mate_1; an int field that is never set stays 0.
	/// </summary>
	public int mate_2;
	public int mate_3;
	public int mate_4;
	public int mate_5;
}
