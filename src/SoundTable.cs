/*
 * Unity asset of SoundData rows: AddDataObj casts and appends, GetEnumerator returns itemList
 * itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class SoundTable : ScriptableObject, IDataList
{
    public List<SoundData> itemList = new List<SoundData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((SoundData)_data);
    }
}
