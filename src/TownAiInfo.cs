using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One point of the walking routes of other players in town (a TownAiData row): what a player
/// does there (type as TownAiState), where it is, how far around it they wander and how long they
/// stay, and the points they may go to next (nextAi, ',' separated ids).
/// </summary>
public class TownAiInfo
{
    private TownAiData mData;
    private List<int> mNextList;

    protected TownAiInfo(TownAiData _data)
    {
        mData = _data;
        mNextList = Utils.GetIntListByComma(_data.nextAi);
        if (mNextList == null)
            mNextList = new List<int>();
    }

    public static TownAiInfo NewTownAiInfo(TownAiData _data)
    {
        return new TownAiInfo(_data);
    }

    public int id
    {
        get { return mData.id; }
    }

    public TownAiState aiState
    {
        get { return (TownAiState)mData.type; }
    }

    public Vector3 position
    {
        get { return mData.position; }
    }

    public float range
    {
        get { return mData.range; }
    }

    public float minTime
    {
        get { return mData.minTime; }
    }

    public float maxTime
    {
        get { return mData.maxTime; }
    }

    public List<int> nextList
    {
        get { return mNextList; }
    }
}
