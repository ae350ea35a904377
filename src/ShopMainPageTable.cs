/*
 * Unity asset of ShopMainPageData rows: AddDataObj appends each cast object, throwing on another
 * type, and GetEnumerator returns that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class ShopMainPageTable : ScriptableObject, IDataList
{
    public List<ShopMainPageData> itemList = new List<ShopMainPageData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((ShopMainPageData)_data);
    }
}
