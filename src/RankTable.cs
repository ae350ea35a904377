/*
 * Unity asset of RankData rows; AddDataObj appends each cast row without calling its Init, and
 * GetEnumerator hands back the live list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class RankTable : ScriptableObject, IDataList
{
    public List<RankData> itemList = new List<RankData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((RankData)_data);
    }
}
