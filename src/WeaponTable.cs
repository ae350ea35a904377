/*
 * Unity asset of WeaponData rows; AddDataObj throws on another type, GetEnumerator returns
 * itemList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class WeaponTable : ScriptableObject, IDataList
{
    public List<WeaponData> itemList = new List<WeaponData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((WeaponData)_data);
    }
}
