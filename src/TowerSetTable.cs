/*
 * Unity asset of TowerSetData rows: the cast throws on other types, GetEnumerator returns
 * itemList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TowerSetTable : ScriptableObject, IDataList
{
    public List<TowerSetData> itemList = new List<TowerSetData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((TowerSetData)_data);
    }
}
