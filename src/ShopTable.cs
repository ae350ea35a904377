/*
 * Unity asset of ShopData rows: AddDataObj appends after a cast that throws for other types;
 * GetEnumerator returns itemList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class ShopTable : ScriptableObject, IDataList
{
    public List<ShopData> itemList = new List<ShopData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((ShopData)_data);
    }
}
