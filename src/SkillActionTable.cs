/*
 * Unity asset of SkillActionData rows; AddDataObj throws on any other type, and GetEnumerator
 * returns the stored list in insertion order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class SkillActionTable : ScriptableObject, IDataList
{
    public List<SkillActionData> itemList = new List<SkillActionData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((SkillActionData)_data);
    }
}
