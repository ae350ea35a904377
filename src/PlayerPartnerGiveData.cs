/*
 * Uses the same layout as the equip give rows, but for partners. Each row holds a left and a right
 * id with matching description ids, collected in itemList by AddDataObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PlayerPartnerGiveTable : ScriptableObject, IDataList
{

	public List<PlayerPartnerGiveData> itemList = new List<PlayerPartnerGiveData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PlayerPartnerGiveData)_data);
    }
}
[Serializable]
public class PlayerPartnerGiveData{
	public int id;
	public int left;
	public int right;
	/// <summary>
	/// desLidL pairs with left and desLidR with right, and they are matched only by naming.
	/// </summary>
	public int desLidL;
	public int desLidR;
}
