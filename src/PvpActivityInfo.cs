/*
 * Tracks one PvP activity type's combat count, win count, score and a list of combat result
 * entries built from PvpCombatResultAck messages. Award rows are looked up in PVPAwardData under
 * the key type times 100 plus the award index. Whether an award was already claimed is a bit in
 * the local team's pvpAward mask, at the position given by GetAwardIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpActivityInfo
{
    DraviLix.PvpActivityType mPvpActivityType;
    public PvpActivityInfo(DraviLix.PvpActivityType _type)
    {
        mPvpActivityType = _type;
    }

    /// <summary>
    /// pvp类型
    /// </summary>
    public DraviLix.PvpActivityType pvpType { get { return mPvpActivityType; } }

    /// <summary>
    /// 战斗次数
    /// </summary>
    public int combatCount;

    /// <summary>
    /// 战斗胜利次数
    /// </summary>
    public int winCount;

    /// <summary>
    /// 分数
    /// </summary>
    public int score;

    List<PvpActivityHistoryInfo> mListHistory = new List<PvpActivityHistoryInfo>();

    public List<PvpActivityHistoryInfo> historyList
    {
        get { return mListHistory; }
    }

    public void AddHistoryInfo(PvpCombatResultAck _msg)
    {
        PvpActivityHistoryInfo _info = new PvpActivityHistoryInfo();
        _info.turncount = _msg.turn;
        _info.name = _msg.name;
        _info.point = _msg.point;
        // Any positive success value counts as a win.
        _info.success = _msg.success > 0;
        mListHistory.Add(_info);
    }

    public void ClearHistory()
    {
        mListHistory.Clear();
    }

    /// <summary>
    /// _idx是increment 而 pvp ext 配置表中的award都是单独的，所以要加上10
    /// </summary>
    /// <param name="_idx"></param>
    /// <returns></returns>
    public int GetAwardIndex(int _idx)
    {
        //因为1v1 有10条数据
        if (mPvpActivityType == DraviLix.PvpActivityType.pvp1v1)
            return _idx;
            
        // Bit positions for 1v1 awards are used as given; every other type is shifted by 10, so
        // index 3 of a non-1v1 type maps to bit 13.
        return 10 + _idx;
    }

    /// <summary>
    /// 是否可以领奖
    /// </summary>
    /// <param name="_idx"></param>
    public bool CanGetAward(int _idx)
    {
        PVPAwardData _data = LoaderManager.Instance.GetConfigData<PVPAwardData>((int)mPvpActivityType * 100 + _idx);
        if(_data != null )
        {
            // Type 0 rows compare all combats against the row's count; any other type compares
            // wins only.
            if (_data.type == 0)
                return combatCount >= _data.count;
            else
                return winCount >= _data.count;
        }
        return false;
    }
    /// <summary>
    /// 领取奖励的标志位
    /// </summary>
    /// <param name="_idx"></param>
    /// <returns></returns>
    public bool HasGetAward(int _idx)
    {
        return (MyTeamInfo.Instance.pvpAward & (1<<GetAwardIndex(_idx))) > 0;
    }

    public PVPAwardData GetAwardData(int _idx)
    {
       return LoaderManager.Instance.GetConfigData<PVPAwardData>((int)mPvpActivityType * 100 + _idx);
    }
}
