/*
 * Unity asset of TaskData rows in items; a null object is appended as is, GetEnumerator returns
 * the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TaskTable : ScriptableObject, IDataList
{
    public List<TaskData> items = new List<TaskData>();
    public IEnumerable GetEnumerator()
    {
        return items;
    }
    public void AddDataObj(object _data)
    {
        items.Add((TaskData)_data);
    }
}
