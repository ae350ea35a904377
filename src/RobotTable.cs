/*
 * Unity asset of RobotData rows: AddDataObj appends each object after a cast that throws for other
 * types; GetEnumerator returns itemList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class RobotTable : ScriptableObject, IDataList
{
    public List<RobotData> itemList = new List<RobotData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((RobotData)_data);
    }
}
