/*
 * Unity asset of TitleGroupData rows; AddDataObj casts and appends, and GetEnumerator returns the
 * live list, not a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TitleGroupTable : ScriptableObject, IDataList
{
    public List<TitleGroupData> itemList = new List<TitleGroupData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((TitleGroupData)_data);
    }
}
