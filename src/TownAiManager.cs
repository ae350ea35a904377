/*
 * Builds a map from id to TownAiInfo for one level out of the TownAiData config rows whose levelid
 * matches, then picks AI nodes from it at random. GetInitAiInfo picks a starting node in the init
 * state, and GetNextAiInfo picks a successor from the current node's nextList, so a caller can
 * walk a route node by node.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownAiManager {

    private Dictionary<int,TownAiInfo> mDicTownAiInfo = new Dictionary<int,TownAiInfo>();

    public TownAiManager(LevelInfo _level)
    {
        List<TownAiData> _list = LoaderManager.Instance.GetAllConfigData<TownAiData>();
        foreach (TownAiData _data in _list)
        {
            if (_data.levelid == _level.levelID)
            {
                // Dictionary.Add throws if two matching rows share an id.
                mDicTownAiInfo.Add(_data.id, TownAiInfo.NewTownAiInfo(_data));
            }
        }
    }

	public TownAiInfo GetTownAiInfo(int _id)
    {
        TownAiInfo value;
        if (mDicTownAiInfo.TryGetValue(_id, out value))
        {
            return value;
        }
        return null;
    }

    public TownAiInfo GetNextAiInfo(TownAiInfo _now,bool _isRobot)
    {
        List<TownAiInfo> _list = new List<TownAiInfo>();
        // Ids in nextList with no entry for this level are skipped; non-robots also skip nodes in
        // the disappear state, while robots may take them.
        foreach (int _id in _now.nextList)
        {
            TownAiInfo _next = GetTownAiInfo(_id);
            if (_next != null)
            {
                if (!_isRobot)
                {
                    if (_next.aiState != TownAiState.disappear)
                    {
                        _list.Add(_next);
                    }
                }
                else
                {
                    _list.Add(_next);
                }
            }
        }
        if (_list.Count > 0)
        {
            return _list[GameRandom.Range(0, _list.Count - 1)];
        }
        // Null when no successor qualifies, for example when nextList is empty.
        return null;
    }

    public TownAiInfo GetInitAiInfo()
    {
        List<TownAiInfo> _list = new List<TownAiInfo>();
        foreach (TownAiInfo _next in mDicTownAiInfo.Values)
        {
            if (_next.aiState == TownAiState.init)
            {
                _list.Add(_next);
            }
        }
        if (_list.Count > 0)
        {
            return _list[GameRandom.Range(0, _list.Count - 1)];
        }
        return null;
    }
}
