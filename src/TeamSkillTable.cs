/*
 * Unity asset of TeamSkillData rows; the cast in AddDataObj throws for other types, GetEnumerator
 * returns itemList itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TeamSkillTable : ScriptableObject, IDataList
{
    public List<TeamSkillData> itemList = new List<TeamSkillData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((TeamSkillData)_data);
    }
}
