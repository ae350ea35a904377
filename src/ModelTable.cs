using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding ModelData rows in file order.
/// Loaded from Config/ModelTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class ModelTable : ScriptableObject, IDataList
{
    public List<ModelData> itemList = new List<ModelData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a ModelData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((ModelData)_data);
    }
}

/// <summary>
/// One row of ModelTable.
/// </summary>
[Serializable]
public class ModelData
{
    public int id;
    public string aniPath;
    public string icon;
    public string modelPath;
    public string animationPath;
    public string mountRunAni;
    public string mountStandAni;
    public string showAnimation;
    public int deathModelID;
    public int defendModelID;
    public int dieSoundId;
    public float height;
    public int hurtModelID;
    public int magicAttackModelID;
    public string mainIcon;
    public string npcpreviewPath;
    public string previewPath;
    public int runModelID;
    public float shadowSize;
    public int standAniType;
    public string talkpreviewPath;
    public string teampreviewPath;
    public float width;
}
