/*
 * Keeps rows in an asset list, keyed by id, that each give a left and a right value with its own
 * description id. The list is filled through AddDataObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PlayerEquipGiveTable : ScriptableObject, IDataList
{

	public List<PlayerEquipGiveData> itemList = new List<PlayerEquipGiveData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PlayerEquipGiveData)_data);
    }
}
[Serializable]
public class PlayerEquipGiveData{
	/// <summary>
	/// 

/// p_sex

	/// </summary>
	public int id;
	/// <summary>
	/// 

/// 武器

	/// </summary>
	public int left;
	public int right;
	/// <summary>
	/// desLidL goes with left and desLidR goes with right, so keep each pair in step when editing.
	/// </summary>
	public int desLidL;
	public int desLidR;
}
