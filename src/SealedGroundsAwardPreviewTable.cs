/*
 * Unity asset of SealedGroundsAwardPreviewData rows: AddDataObj casts and appends each object, and
 * GetEnumerator returns itemList itself, so callers see later additions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class SealedGroundsAwardPreviewTable : ScriptableObject, IDataList
{
    public List<SealedGroundsAwardPreviewData> itemList = new List<SealedGroundsAwardPreviewData>();
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }
    public void AddDataObj(object _data)
    {
        itemList.Add((SealedGroundsAwardPreviewData)_data);
    }
}
