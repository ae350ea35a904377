/*
 * Unity asset of TownAiData rows kept in items; AddDataObj casts and appends, GetEnumerator
 * returns the live list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TownAiTable : ScriptableObject, IDataList
{
    public List<TownAiData> items = new List<TownAiData>();

    public IEnumerable GetEnumerator()
    {
        return items;
    }

    public void AddDataObj(object _data)
    {
        items.Add((TownAiData)_data);
    }
}
