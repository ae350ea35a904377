/*
 * Unity asset of TitleData rows: AddDataObj throws for other types, GetEnumerator returns
 * itemList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TitleTable : ScriptableObject, IDataList
{
    public List<TitleData> itemList = new List<TitleData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((TitleData)_data);
    }
}
