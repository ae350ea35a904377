/*
 * Unity asset of TowerConfigData rows; AddDataObj casts and appends each object, GetEnumerator
 * returns the same list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TowerConfigTable : ScriptableObject, IDataList
{
    public List<TowerConfigData> itemList = new List<TowerConfigData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((TowerConfigData)_data);
    }
}
