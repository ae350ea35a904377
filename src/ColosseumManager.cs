using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// The colosseum (pet arena, "PA"): the player's group and rank before and after the last
/// change, the players around him, the daily bonus, the last fight's reward and promotion, the
/// reward eggs, the pet formation and the fight history. Instance is set only in Init.
/// </summary>
public class ColosseumManager : IGameData
{
    public static ColosseumManager Instance;

    /// <summary>
    /// Egg slots the colosseum shows; GetEggs fills missing ones with empty eggs.
    /// </summary>
    public const int eggSlotNum = 4;

    /// <summary>
    /// NPC model of "no egg"; an egg of quality q is shown as NPC eggNpcId + q.
    /// </summary>
    private const int eggNpcId = 540;

    /// <summary>
    /// Raised with all eggs, and for a change of one egg with its old and new state (both null
    /// when the whole list was replaced).
    /// </summary>
    public Action<List<PAEggsInfo>, PAEggsInfo, PAEggsInfo> actionEggUpdate;
    /// <summary>
    /// Raised with the player's standing and the players listed with him.
    /// </summary>
    public Action<ColosseumPlayerInfo, List<ColosseumPosInfo>> actionPlayerUpdate;
    public Action<PADailyBonusAck> actionDailyBonusUpdate;
    /// <summary>
    /// Raised with the saved formation (pet id and slot).
    /// </summary>
    public Action<List<FormPosInfo>> actionFromUpdate;
    public Action<List<HistoryInfo>> actionHistoryInfoUpdate;

    /// <summary>
    /// True while a recorded colosseum fight is being watched.
    /// </summary>
    public bool replay;

    private ColosseumPlayerInfo mPlayerInfo;
    private ColosseumPlayerInfo mOldPlayerInfo;
    private PADailyBonusAck mDailyBonusAck;
    private PABattleAck mPABattleAck;
    private PAGroupLevelUpAck mLevelUpAck;
    private List<PAEggsInfo> mListEggs = new List<PAEggsInfo>();

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        replay = false;
        mPlayerInfo = null;
        mOldPlayerInfo = null;
        mDailyBonusAck = null;
        mPABattleAck = null;
        mLevelUpAck = null;
        mListEggs.Clear();
    }

    #region query

    /// <summary>
    /// The player's standing now; null before the first query.
    /// </summary>
    public ColosseumPlayerInfo GetPlayerInfo()
    {
        return mPlayerInfo;
    }

    /// <summary>
    /// The player's standing before the last update; null until two arrived.
    /// </summary>
    public ColosseumPlayerInfo GetOldPlayerInfo()
    {
        return mOldPlayerInfo;
    }

    /// <summary>
    /// The last daily bonus answer (group above 0: the bonus of that group waits to be claimed); null before any.
    /// </summary>
    public PADailyBonusAck GetDailyBonusAck()
    {
        return mDailyBonusAck;
    }

    /// <summary>
    /// The reward of the last colosseum fight; null before any.
    /// </summary>
    public PABattleAck GetPABattleAck()
    {
        return mPABattleAck;
    }

    /// <summary>
    /// The promotion of the last fight not yet shown; null when none.
    /// </summary>
    public PAGroupLevelUpAck GetLevelUpAck()
    {
        return mLevelUpAck;
    }

    /// <summary>
    /// The eggs in slot order, at least eggSlotNum of them (empty slots are eggs with status 1).
    /// </summary>
    public List<PAEggsInfo> GetEggs()
    {
        while (mListEggs.Count < eggSlotNum)
        {
            PAEggsInfo empty = new PAEggsInfo();
            empty.status = 1;
            mListEggs.Add(empty);
        }
        return mListEggs;
    }

    public int GetEggNPCId(int _quality)
    {
        return eggNpcId + _quality;
    }

    /// <summary>
    /// The level of a career and level as the game shows it.
    /// </summary>
    public int GetLevel(int _career, int _level)
    {
        return GameUtils.GetPartnerShowIntLevel(_career, _level);
    }

    /// <summary>
    /// The colour of a career's rank.
    /// </summary>
    public Color GetColor(int _career)
    {
        return GameUtils.GetQualityColor(GameUtils.GetLevelQuality(_career));
    }

    /// <summary>
    /// How many pets may fight at the player's level: the PitFightNumData row of the highest level
    /// the player reached; null under every row.
    /// </summary>
    public PitFightNumData GetPitFightNum()
    {
        int level = MyTeamInfo.Instance.level;
        PitFightNumData result = null;
        List<PitFightNumData> list = LoaderManager.Instance.GetAllConfigData<PitFightNumData>();
        if (list == null)
        {
            return null;
        }
        foreach (PitFightNumData data in list)
        {
            if (data.level <= level && (result == null || data.level > result.level))
            {
                result = data;
            }
        }
        return result;
    }

    /// <summary>
    /// The next PitFightNumData row above the player's level; null when none is left.
    /// </summary>
    public PitFightNumData GetNextPitFightNum()
    {
        int level = MyTeamInfo.Instance.level;
        PitFightNumData result = null;
        List<PitFightNumData> list = LoaderManager.Instance.GetAllConfigData<PitFightNumData>();
        if (list == null)
        {
            return null;
        }
        foreach (PitFightNumData data in list)
        {
            if (data.level > level && (result == null || data.level < result.level))
            {
                result = data;
            }
        }
        return result;
    }

    #endregion

    #region server data

    /// <summary>
    /// The player's standing and the players listed with him (the colosseum query).
    /// </summary>
    public void UpdatePlayerInfo(ColosseumPlayerInfo _info, List<ColosseumPosInfo> _list)
    {
        mOldPlayerInfo = mPlayerInfo;
        mPlayerInfo = _info;
        if (actionPlayerUpdate != null)
        {
            actionPlayerUpdate(_info, _list != null ? _list : new List<ColosseumPosInfo>());
        }
    }

    /// <summary>
    /// sPADailyBonus.
    /// </summary>
    public void OnDailyBonusAck(PADailyBonusAck _ack)
    {
        mDailyBonusAck = _ack;
        if (actionDailyBonusUpdate != null)
        {
            actionDailyBonusUpdate(_ack);
        }
    }

    /// <summary>
    /// sPABattle: the reward of the fight just started, shown when it ends.
    /// </summary>
    public void OnPABattleAck(PABattleAck _ack)
    {
        mPABattleAck = _ack;
    }

    /// <summary>
    /// sPAGroupLevelUp: a promotion to show after the fight; null once it was shown.
    /// </summary>
    public void PAGroupLevelUp(PAGroupLevelUpAck _ack)
    {
        mLevelUpAck = _ack;
    }

    /// <summary>
    /// All eggs, in slot order.
    /// </summary>
    public void SetEggs(List<PAEggsInfo> _list)
    {
        mListEggs = _list != null ? new List<PAEggsInfo>(_list) : new List<PAEggsInfo>();
        if (actionEggUpdate != null)
        {
            actionEggUpdate(GetEggs(), null, null);
        }
    }

    /// <summary>
    /// One egg changed: it replaces the egg of the same id, or fills the first empty slot.
    /// </summary>
    public void UpdateEgg(PAEggsInfo _egg)
    {
        List<PAEggsInfo> list = GetEggs();
        int index = list.FindIndex(a => a.id == _egg.id && a.id != 0);
        if (index < 0)
        {
            index = list.FindIndex(a => a.id == 0);
        }
        PAEggsInfo old = null;
        if (index < 0)
        {
            list.Add(_egg);
        }
        else
        {
            old = list[index];
            list[index] = _egg;
        }
        if (actionEggUpdate != null)
        {
            actionEggUpdate(list, old, _egg);
        }
    }

    /// <summary>
    /// The saved formation (the matrix query).
    /// </summary>
    public void OnFormUpdate(List<FormPosInfo> _list)
    {
        if (actionFromUpdate != null)
        {
            actionFromUpdate(_list != null ? _list : new List<FormPosInfo>());
        }
    }

    /// <summary>
    /// The fight history (the history query), oldest first.
    /// </summary>
    public void OnHistoryInfoUpdate(List<HistoryInfo> _list)
    {
        if (actionHistoryInfoUpdate != null)
        {
            actionHistoryInfoUpdate(_list != null ? _list : new List<HistoryInfo>());
        }
    }

    #endregion
}
