/*
 * Unity asset of TreasureMapData rows; a null object is appended as is, other types throw on the
 * cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TreasureMapTable : ScriptableObject, IDataList
{
    public List<TreasureMapData> itemList = new List<TreasureMapData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((TreasureMapData)_data);
    }
}
