/*
 * Unity asset of ShopSubPageData rows; AddDataObj casts and appends, and GetEnumerator exposes the
 * live list rather than a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class ShopSubPageTable : ScriptableObject, IDataList
{
    public List<ShopSubPageData> itemList = new List<ShopSubPageData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((ShopSubPageData)_data);
    }
}
