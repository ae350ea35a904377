/*
 * Unity asset of TaskTypeData rows: AddDataObj casts and appends in order, GetEnumerator returns
 * the live items list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TaskTypeTable : ScriptableObject, IDataList
{
    public List<TaskTypeData> items = new List<TaskTypeData>();
    public IEnumerable GetEnumerator()
    {
        return items;
    }
    public void AddDataObj(object _data)
    {
        items.Add((TaskTypeData)_data);
    }
}
