/*
 * Unity asset of TimeGiftData rows: AddDataObj casts and appends, GetEnumerator returns the stored
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TimeGiftTable : ScriptableObject, IDataList
{
    public List<TimeGiftData> itemList = new List<TimeGiftData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((TimeGiftData)_data);
    }
}
