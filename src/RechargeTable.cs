/*
 * Unity asset of RechargeData rows: objects of another type make the cast in AddDataObj throw, and
 * GetEnumerator returns the stored list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class RechargeTable : ScriptableObject, IDataList
{
    public List<RechargeData> itemList = new List<RechargeData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((RechargeData)_data);
    }
}
