/*
 * Unity asset of TaskPositionData rows; Vector3 positions serialize with the asset, AddDataObj
 * casts and appends, GetEnumerator returns items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TaskPositionTable : ScriptableObject, IDataList
{
    public List<TaskPositionData> items = new List<TaskPositionData>();
    public IEnumerable GetEnumerator()
    {
        return items;
    }
    public void AddDataObj(object _data)
    {
        items.Add((TaskPositionData)_data);
    }
}
