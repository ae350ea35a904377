/*
 * Unity asset of WorldMapData rows; AddDataObj casts and appends, GetEnumerator returns itemList
 * itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class WorldMapTable : ScriptableObject, IDataList
{
    public List<WorldMapData> itemList = new List<WorldMapData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((WorldMapData)_data);
    }
}
