/*
 * Stores pet rows in itemList, each tying an id to a nameLid, a modelID and an offPosition vector,
 * appended in arrival order by AddDataObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PetTable : ScriptableObject, IDataList
{

	public List<PetData> itemList = new List<PetData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PetData)_data);
    }
}
[Serializable]
public class PetData{
	public int id;
	public int nameLid;
	public int modelID;
	public Vector3 offPosition;

	/// <summary>
	/// The body is empty, so calling Init on a row changes nothing.
	/// </summary>
	public void Init()
	{
	}
}
