/*
 * Unity asset of SkillData rows: AddDataObj appends each cast object in order; GetEnumerator
 * returns the live list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class SkillTable : ScriptableObject, IDataList
{
    public List<SkillData> itemList = new List<SkillData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((SkillData)_data);
    }
}
