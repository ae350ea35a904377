/*
 * Unity asset of StoryData rows kept in items; AddDataObj throws on another type, GetEnumerator
 * returns that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class StoryTable : ScriptableObject, IDataList
{
    public List<StoryData> items = new List<StoryData>();
    public IEnumerable GetEnumerator()
    {
        return items;
    }
    public void AddDataObj(object _data)
    {
        items.Add((StoryData)_data);
    }
}
