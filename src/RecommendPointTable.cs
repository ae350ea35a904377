/*
 * Unity asset collecting RecommendPointData rows; AddDataObj casts then appends, so a wrong type
 * throws, and GetEnumerator returns the same list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class RecommendPointTable : ScriptableObject, IDataList
{
    public List<RecommendPointData> itemList = new List<RecommendPointData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((RecommendPointData)_data);
    }
}
