/*
 * Unity asset of SignData rows; a null object is appended as is, any other type makes the cast
 * throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class SignTable : ScriptableObject, IDataList
{
    public List<SignData> itemList = new List<SignData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((SignData)_data);
    }
}
