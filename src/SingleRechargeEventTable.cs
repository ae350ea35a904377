/*
 * Unity asset of SingleRechargeEventData rows: AddDataObj casts and appends each object, and
 * GetEnumerator returns itemList itself, so later additions show through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class SingleRechargeEventTable : ScriptableObject, IDataList
{
    public List<SingleRechargeEventData> itemList = new List<SingleRechargeEventData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((SingleRechargeEventData)_data);
    }
}
