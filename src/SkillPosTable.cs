/*
 * Unity asset of SkillPosData rows; the cast in AddDataObj throws for other types, and
 * GetEnumerator exposes itemList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class SkillPosTable : ScriptableObject, IDataList
{
    public List<SkillPosData> itemList = new List<SkillPosData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((SkillPosData)_data);
    }
}
