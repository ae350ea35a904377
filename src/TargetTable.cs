/*
 * Unity asset of TargetData rows held in items: AddDataObj casts and appends, GetEnumerator
 * returns the live list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TargetTable : ScriptableObject, IDataList
{
    public List<TargetData> items = new List<TargetData>();
    public IEnumerable GetEnumerator()
    {
        return items;
    }
    public void AddDataObj(object _data)
    {
        items.Add((TargetData)_data);
    }
}
