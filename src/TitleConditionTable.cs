/*
 * Unity asset of TitleConditionData rows: each object is cast and appended in arrival order;
 * GetEnumerator returns that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TitleConditionTable : ScriptableObject, IDataList
{
    public List<TitleConditionData> itemList = new List<TitleConditionData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((TitleConditionData)_data);
    }
}
