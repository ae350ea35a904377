/*
 * Unity asset of TreasureMapRankData rows: AddDataObj casts and appends each object, and
 * GetEnumerator returns itemList itself rather than a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TreasureMapRankTable : ScriptableObject, IDataList
{
    public List<TreasureMapRankData> itemList = new List<TreasureMapRankData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((TreasureMapRankData)_data);
    }
}
