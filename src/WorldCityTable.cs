/*
 * Unity asset of WorldCityData rows: each object is cast and appended, and GetEnumerator exposes
 * the live list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class WorldCityTable : ScriptableObject, IDataList
{
    public List<WorldCityData> itemList = new List<WorldCityData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((WorldCityData)_data);
    }
}
