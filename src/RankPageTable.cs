/*
 * Unity asset of RankPageData rows: AddDataObj casts and appends each object, throwing on any
 * other type, and GetEnumerator returns the list itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class RankPageTable : ScriptableObject, IDataList
{
    public List<RankPageData> itemList = new List<RankPageData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((RankPageData)_data);
    }
}
