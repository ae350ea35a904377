/*
 * Unity asset of TaskProgressData rows: AddDataObj throws on another type, and GetEnumerator
 * exposes the same list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TaskProgressTable : ScriptableObject, IDataList
{
    public List<TaskProgressData> items = new List<TaskProgressData>();
    public IEnumerable GetEnumerator()
    {
        return items;
    }
    public void AddDataObj(object _data)
    {
        items.Add((TaskProgressData)_data);
    }
}
