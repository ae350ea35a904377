/*
 * Unity asset of RedEnvelopData rows; AddDataObj casts and appends in arrival order, and
 * GetEnumerator exposes the live list, not a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class RedEnvelopTable : ScriptableObject, IDataList
{
    public List<RedEnvelopData> itemList = new List<RedEnvelopData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((RedEnvelopData)_data);
    }
}
