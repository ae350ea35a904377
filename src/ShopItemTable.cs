/*
 * Unity asset of ShopItemData rows; AddDataObj casts and appends in arrival order, and
 * GetEnumerator returns the stored list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class ShopItemTable : ScriptableObject, IDataList
{
    public List<ShopItemData> itemList = new List<ShopItemData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((ShopItemData)_data);
    }
}
