/*
 * Stores rows pairing a level with a count for pit fights. Each row enters itemList through the
 * cast in AddDataObj and is read back through GetEnumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PitFightNumTable : ScriptableObject, IDataList
{

	public List<PitFightNumData> itemList = new List<PitFightNumData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PitFightNumData)_data);
    }
}
[Serializable]
public class PitFightNumData{
	public int id;
	/// <summary>
	/// 

/// 等级

	/// </summary>
	public int level;
	/// <summary>
	/// A plain count for the row's level; no range is enforced here.
	/// </summary>
	public int num;
}
