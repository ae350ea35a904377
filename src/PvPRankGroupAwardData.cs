/*
 * Holds PvP rank group award rows in items, appended one by one through AddDataObj and read back
 * through GetEnumerator as the same list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
public class PvPRankGroupAwardTable : ScriptableObject, IDataList
{

	public List<PvPRankGroupAwardData> items = new List<PvPRankGroupAwardData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return items;
    }

    public void AddDataObj(System.Object _data)
    {
        items.Add((PvPRankGroupAwardData)_data);
    }
}
[Serializable]
public class PvPRankGroupAwardData{
	public int id;
	public int min;
	/// <summary>
	/// min and max bound the row's band; nothing here checks that min is not above max.
	/// </summary>
	public int max;
	public int groupName;
	/// <summary>
	/// 

/// 赛季奖励

	/// </summary>
	public int awardid;
}
