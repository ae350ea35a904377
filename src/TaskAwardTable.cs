/*
 * Unity asset of TaskAwardData rows; AddDataObj throws for other types and appends in arrival
 * order, GetEnumerator returns items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TaskAwardTable : ScriptableObject, IDataList
{
    public List<TaskAwardData> items = new List<TaskAwardData>();
    public IEnumerable GetEnumerator()
    {
        return items;
    }
    public void AddDataObj(object _data)
    {
        items.Add((TaskAwardData)_data);
    }
}
