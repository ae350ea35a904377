/*
 * Stores PvP parameter rows, and calling Init on a row publishes that row as the shared static
 * Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PvPparamTable : ScriptableObject, IDataList
{

	public List<PvPparamData> itemList = new List<PvPparamData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PvPparamData)_data);
    }
}
[Serializable]
public class PvPparamData{
	public int id;
	public int cancel;

	/// <summary>
	/// Null until some row's Init runs; each later Init replaces it, so the row initialised last
	/// wins.
	/// </summary>
	public static PvPparamData Instance;
	public void Init()
	{
		Instance = this;
	}
}
