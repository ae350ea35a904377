/*
 * Unity asset of VipData rows: AddDataObj casts and appends, GetEnumerator returns the stored
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class VipTable : ScriptableObject, IDataList
{
    public List<VipData> itemList = new List<VipData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((VipData)_data);
    }
}
