/*
 * Unity asset of TimeNoticeData rows; AddDataObj throws on another type and appends otherwise,
 * GetEnumerator exposes itemList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TimeNoticeTable : ScriptableObject, IDataList
{
    public List<TimeNoticeData> itemList = new List<TimeNoticeData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((TimeNoticeData)_data);
    }
}
