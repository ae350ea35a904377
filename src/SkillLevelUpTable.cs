/*
 * Unity asset of SkillLevelUpData rows: AddDataObj casts and appends each object, GetEnumerator
 * returns the same list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class SkillLevelUpTable : ScriptableObject, IDataList
{
    public List<SkillLevelUpData> itemList = new List<SkillLevelUpData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((SkillLevelUpData)_data);
    }
}
