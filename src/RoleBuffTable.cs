/*
 * Unity asset of RoleBuffData rows; a null object passes the cast and is appended, any other type
 * throws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class RoleBuffTable : ScriptableObject, IDataList
{
    public List<RoleBuffData> itemList = new List<RoleBuffData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((RoleBuffData)_data);
    }
}
