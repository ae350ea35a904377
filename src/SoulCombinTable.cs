/*
 * Unity asset of SoulCombinData rows; a null object is appended unchanged, any other type throws
 * on the cast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class SoulCombinTable : ScriptableObject, IDataList
{
    public List<SoulCombinData> itemList = new List<SoulCombinData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((SoulCombinData)_data);
    }
}
