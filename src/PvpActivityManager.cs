using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// PvP activities: the player's record in each PvP mode (1v1, 5v5, ...), the cross-server
/// tournaments (king fight, guild fight) and their rounds, and the cross-realm (Cr) match: the
/// two matched teams and the loading of the other side. Instance is set only in Init.
/// </summary>
public class PvpActivityManager : IGameData
{
    public static PvpActivityManager Instance;

    /// <summary>
    /// Reward chests shown per PvP mode.
    /// </summary>
    public static int awardBoxNum = 5;

    /// <summary>
    /// Set when a Cr match was found: a stage loading a Cr map waits (up to 20 s) until the other
    /// side has loaded too, and clears it.
    /// </summary>
    public static bool hasCrTeamReady;
    /// <summary>
    /// The player's side of the last Cr match.
    /// </summary>
    public static TeamInfo crMatchMyTeam;
    /// <summary>
    /// The other side of the last Cr match.
    /// </summary>
    public static TeamInfo crMatchOhterTeam;

    /// <summary>
    /// Raised with a mode and its record when the record changed.
    /// </summary>
    public Action<PvpActivityType, PvpActivityInfo> actionPvpActivityUpdate;
    /// <summary>
    /// Raised with a mode when its fight history changed.
    /// </summary>
    public Action<PvpActivityType> actionPvpHistoryUpdate;
    /// <summary>
    /// Raised with a tournament and its new phase.
    /// </summary>
    public Action<PvpServerActivity, CrossKingFightState> actionPvpServerActivityStateUpdate;
    /// <summary>
    /// Raised when the fighters of the current tournament round are known.
    /// </summary>
    public Action<KingFightInfo> actionCombatPlayerInfoUpdate;
    /// <summary>
    /// Raised with true to open the Cr window (the player entered), false when its data changed.
    /// </summary>
    public Action<bool> actionCrWndUpdate;
    /// <summary>
    /// Raised with a player of the other Cr side and his loading progress (percent).
    /// </summary>
    public Action<long, int> actionCrLoadingUpdate;

    private Dictionary<PvpActivityType, PvpActivityInfo> mDicPvpActivityInfo = new Dictionary<PvpActivityType, PvpActivityInfo>();
    private Dictionary<PvpServerActivity, KingFightInfo> mDicKingFightInfo = new Dictionary<PvpServerActivity, KingFightInfo>();

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        mDicPvpActivityInfo.Clear();
        mDicKingFightInfo.Clear();
        hasCrTeamReady = false;
        crMatchMyTeam = null;
        crMatchOhterTeam = null;
    }

    #region pvp modes

    /// <summary>
    /// The record of the mode, created empty on first use; never null.
    /// </summary>
    public PvpActivityInfo FindPvpActivityInfo(PvpActivityType _type)
    {
        PvpActivityInfo info;
        if (!mDicPvpActivityInfo.TryGetValue(_type, out info))
        {
            info = new PvpActivityInfo(_type);
            mDicPvpActivityInfo.Add(_type, info);
        }
        return info;
    }

    /// <summary>
    /// The player's record in a mode: fights, wins and score.
    /// </summary>
    public void UpdatePvpActivityInfo(PvpActivityType _type, int _combatCount, int _winCount, int _score)
    {
        PvpActivityInfo info = FindPvpActivityInfo(_type);
        info.combatCount = _combatCount;
        info.winCount = _winCount;
        info.score = _score;
        if (actionPvpActivityUpdate != null)
        {
            actionPvpActivityUpdate(_type, info);
        }
    }

    /// <summary>
    /// A PvP fight ended: adds it to the mode's history.
    /// </summary>
    public void OnPvpCombatResult(PvpCombatResultAck _ack)
    {
        PvpActivityType type = (PvpActivityType)_ack.npvpType;
        FindPvpActivityInfo(type).AddHistoryInfo(_ack);
        if (actionPvpHistoryUpdate != null)
        {
            actionPvpHistoryUpdate(type);
        }
    }

    #endregion

    #region cross-server tournaments

    /// <summary>
    /// The tournament under way (not waiting to open and not over), null when none is.
    /// </summary>
    public KingFightInfo GetCurKingFightInfo()
    {
        foreach (KingFightInfo info in mDicKingFightInfo.Values)
        {
            if (info.fightState != CrossKingFightState.wait && info.fightState != CrossKingFightState.end)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// A tournament's phase, the time it ends (ms) and the win states of its rounds as a comma
    /// list ("0" or empty for none yet).
    /// </summary>
    public void UpdatePvpServerActivityState(PvpServerActivity _type, CrossKingFightState _state, long _endTime, string _roundInfo)
    {
        KingFightInfo info = FindKingFightInfo(_type);
        if (info == null)
        {
            return;
        }
        info.SetState(_state, _endTime);
        if (!string.IsNullOrEmpty(_roundInfo) && _roundInfo != "0")
        {
            info.UpdateCombatInfo(_roundInfo);
        }
        if (actionPvpServerActivityStateUpdate != null)
        {
            actionPvpServerActivityStateUpdate(_type, _state);
        }
    }

    /// <summary>
    /// The fighters of both sides of the tournament's current round.
    /// </summary>
    public void UpdateKingCombatPlayers(PvpServerActivity _type, List<ServerKingCombatPlayerInfo> _myList, List<ServerKingCombatPlayerInfo> _otherList)
    {
        KingFightInfo info = FindKingFightInfo(_type);
        if (info == null)
        {
            return;
        }
        info.myList = _myList != null ? _myList : new List<ServerKingCombatPlayerInfo>();
        info.otherList = _otherList != null ? _otherList : new List<ServerKingCombatPlayerInfo>();
        if (actionCombatPlayerInfoUpdate != null)
        {
            actionCombatPlayerInfoUpdate(info);
        }
    }

    private KingFightInfo FindKingFightInfo(PvpServerActivity _type)
    {
        KingFightInfo info;
        if (!mDicKingFightInfo.TryGetValue(_type, out info))
        {
            info = KingFightInfo.NewKingFightInfo((int)_type);
            if (info == null)
            {
                return null;
            }
            mDicKingFightInfo.Add(_type, info);
        }
        return info;
    }

    #endregion

    #region cross realm (Cr)

    /// <summary>
    /// The Cr window's data arrived; _isentry is true when the player just entered (the window
    /// opens), false for a refresh.
    /// </summary>
    public void OnCrWndUpdate(bool _isentry)
    {
        if (actionCrWndUpdate != null)
        {
            actionCrWndUpdate(_isentry);
        }
    }

    /// <summary>
    /// A Cr match was found between the two teams.
    /// </summary>
    public void SetCrMatchTeam(TeamInfo _myTeam, TeamInfo _otherTeam)
    {
        crMatchMyTeam = _myTeam;
        crMatchOhterTeam = _otherTeam;
        hasCrTeamReady = true;
    }

    /// <summary>
    /// Loading progress (percent) of a player of the other Cr side.
    /// </summary>
    public void OnCrLoadingUpdate(long _id, int _rate)
    {
        if (_rate >= 100)
        {
            hasCrTeamReady = false;
        }
        if (actionCrLoadingUpdate != null)
        {
            actionCrLoadingUpdate(_id, _rate);
        }
    }

    /// <summary>
    /// The Cr tier (PvPGroupAwardData id) of a crown count: the row whose min..max holds it; below
    /// every row the lowest tier, above every row the highest.
    /// </summary>
    public int GetCrRankIdByCrown(int _crown)
    {
        List<PvPGroupAwardData> list = LoaderManager.Instance.GetAllConfigData<PvPGroupAwardData>();
        if (list == null || list.Count == 0)
        {
            return 0;
        }
        PvPGroupAwardData lowest = null;
        PvPGroupAwardData highest = null;
        foreach (PvPGroupAwardData data in list)
        {
            if (_crown >= data.min && _crown <= data.max)
            {
                return data.id;
            }
            if (lowest == null || data.min < lowest.min)
            {
                lowest = data;
            }
            if (highest == null || data.max > highest.max)
            {
                highest = data;
            }
        }
        return _crown < lowest.min ? lowest.id : highest.id;
    }

    /// <summary>
    /// The rank group (PvPRankGroupAwardData id) of a place on the Cr ranking; 0 when no group
    /// holds it.
    /// </summary>
    public int GetCrSGroupRankIdByRank(int _rank)
    {
        List<PvPRankGroupAwardData> list = LoaderManager.Instance.GetAllConfigData<PvPRankGroupAwardData>();
        if (list == null)
        {
            return 0;
        }
        foreach (PvPRankGroupAwardData data in list)
        {
            if (_rank >= data.min && _rank <= data.max)
            {
                return data.id;
            }
        }
        return 0;
    }

    #endregion
}
