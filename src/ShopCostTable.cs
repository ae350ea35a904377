/*
 * Unity asset of ShopCostData rows kept in items; AddDataObj throws on objects of another type,
 * GetEnumerator returns the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class ShopCostTable : ScriptableObject, IDataList
{
    public List<ShopCostData> items = new List<ShopCostData>();
    public IEnumerable GetEnumerator()
    {
        return items;
    }
    public void AddDataObj(object _data)
    {
        items.Add((ShopCostData)_data);
    }
}
