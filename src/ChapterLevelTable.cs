using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset holding ChapterLevelData rows in file order.
/// Loaded from Config/ChapterLevelTable.unity3d; rows are keyed by id.
/// </summary>
[Serializable]
public class ChapterLevelTable : ScriptableObject, IDataList
{
    public List<ChapterLevelData> itemList = new List<ChapterLevelData>();

    /// <summary>
    /// Hands back itemList itself, so callers iterate the live list.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Throws InvalidCastException for anything but a ChapterLevelData; a null row is added as is.
    /// </summary>
    public void AddDataObj(object _data)
    {
        itemList.Add((ChapterLevelData)_data);
    }
}

/// <summary>
/// One row of ChapterLevelTable.
/// </summary>
[Serializable]
public class ChapterLevelData
{
    public int id;
    public int showGold;
    public int nameLid;
    public int showExp;
    public string showItem;
    public int needLevel;
    public int needLevelNoticeId;
    public int wuxingNoticeLid;
    public int needVp;
    public int needPlayerNum;
    public int recommendPlayerNum;
    public int maxPlayerNum;
    public int isOwnerChapter;
    public int multiTeamId;
    public int multiTeamLevelId;
    public int awardId;
    public int showMob;
    public int copyChapterFightId;
    public int contrlBattle;
    public int settlementType;
    public int settlementValue;
    public int settlementLid;
    public string settlementIcon;
    public string turnStory;
}
