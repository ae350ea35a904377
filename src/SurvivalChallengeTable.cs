/*
 * Unity asset of SurvivalChallengeData rows; AddDataObj appends cast rows without calling Init, so
 * Instance is untouched here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class SurvivalChallengeTable : ScriptableObject, IDataList
{
    public List<SurvivalChallengeData> itemList = new List<SurvivalChallengeData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((SurvivalChallengeData)_data);
    }
}
