using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding DamageEffectData rows in file order.
/// Loaded from Config/DamageEffectTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class DamageEffectTable : ScriptableObject, IDataList
{
    public List<DamageEffectData> itemList = new List<DamageEffectData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a DamageEffectData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((DamageEffectData)_data);
    }
}

/// <summary>
/// One row of DamageEffectTable.
/// </summary>
[Serializable]
public class DamageEffectData
{
    public int id;
    public int effectID;
    public string icon;
    public int soundID;
    public int showDamageEffect;
}
