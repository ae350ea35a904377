/*
 * Collects PvP roll text rows, each just an id and a lanId, in itemList through AddDataObj in
 * arrival order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
public class PvPRolltextTable : ScriptableObject, IDataList
{

	public List<PvPRolltextData> itemList = new List<PvPRolltextData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PvPRolltextData)_data);
    }
}
[Serializable]
public class PvPRolltextData{
	public int id;
	/// <summary>
	/// An int reference held in place of the text itself.
	/// </summary>
	public int lanId;
}
