/*
 * Keeps race rows in an asset list, each an id, a nameLid and an icon string, appended in order by
 * AddDataObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class RaceTable : ScriptableObject, IDataList
{

	public List<RaceData> itemList = new List<RaceData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        itemList.Add((RaceData)_data);
    }
}
[Serializable]
public class RaceData{
	/// <summary>
	/// 

/// id

	/// </summary>
	public int id;
	public int nameLid;
	/// <summary>
	/// The icon is stored by name as a string; nothing here loads it.
	/// </summary>
	public string icon;
}
