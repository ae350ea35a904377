/*
 * Unity asset of TreasureKingData rows; AddDataObj throws for other types and appends in order,
 * GetEnumerator exposes itemList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TreasureKingTable : ScriptableObject, IDataList
{
    public List<TreasureKingData> itemList = new List<TreasureKingData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((TreasureKingData)_data);
    }
}
