/*
 * Stores name rows, each holding familyName and name ints under one row id, appended to itemList
 * in order by AddDataObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PlayerNameTable : ScriptableObject, IDataList
{

	public List<PlayerNameData> itemList = new List<PlayerNameData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PlayerNameData)_data);
    }
}
[Serializable]
public class PlayerNameData{
	public int id;
	public int familyName;
	/// <summary>
	/// Both parts are held as numeric ids rather than as strings.
	/// </summary>
	public int name;
}
