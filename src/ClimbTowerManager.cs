using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// The climbing tower: the floor the player is on (sTowerInfo), the tower settings
/// (TowerConfigData) and the team vote on entering (who confirmed; a quit ends the vote).
/// Instance is set only in Init.
/// </summary>
public class ClimbTowerManager : IGameData
{
    public static ClimbTowerManager Instance;

    /// <summary>
    /// Raised when a member confirmed the vote.
    /// </summary>
    public Action actionChangeTeamReady;
    /// <summary>
    /// Raised when a new vote started (nobody confirmed yet).
    /// </summary>
    public Action actionChangeTeamReset;
    /// <summary>
    /// Raised with the member whose quit ended the vote.
    /// </summary>
    public Action<long> actionTeamVoteFail;

    private int mCurTowerNum;
    private TowerConfigData mTowerConfig;
    private HashSet<long> mHashReady = new HashSet<long>();

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        mCurTowerNum = 0;
        mTowerConfig = null;
        mHashReady.Clear();
    }

    /// <summary>
    /// The tower floor the player is on, 0 outside the tower.
    /// </summary>
    public int curTowerNum
    {
        get { return mCurTowerNum; }
    }

    /// <summary>
    /// The tower settings (the first TowerConfigData row).
    /// </summary>
    public TowerConfigData towerConfig
    {
        get
        {
            if (mTowerConfig == null)
            {
                List<TowerConfigData> list = LoaderManager.Instance.GetAllConfigData<TowerConfigData>();
                if (list != null && list.Count > 0)
                {
                    mTowerConfig = list[0];
                }
                else
                {
                    mTowerConfig = new TowerConfigData();
                }
            }
            return mTowerConfig;
        }
    }

    /// <summary>
    /// Floors of the easy or the hard tower; 0 for other vote types.
    /// </summary>
    public int GetMaxTowerNum(TeamPlayerConfirmType _type)
    {
        switch (_type)
        {
            case TeamPlayerConfirmType.tower_easy:
                return towerConfig.LevelCnt;
            case TeamPlayerConfirmType.tower_hard:
                return towerConfig.hardLevelCnt;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Arguments of the easy tower's activity text: the level needed (as shown), the floors, the
    /// most chests and the most bosses.
    /// </summary>
    public List<object> GetEasyTowerTaskDes()
    {
        TowerConfigData data = towerConfig;
        return new List<object>()
        {
            GameUtils.GetLevelUpShowLevel(data.easyMinLevel),
            data.LevelCnt,
            data.easyMaxChest,
            data.easyBossMax,
        };
    }

    /// <summary>
    /// As GetEasyTowerTaskDes, for the hard tower.
    /// </summary>
    public List<object> GetHardTowerTaskDes()
    {
        TowerConfigData data = towerConfig;
        return new List<object>()
        {
            GameUtils.GetLevelUpShowLevel(data.hardMinLevel),
            data.hardLevelCnt,
            data.hardMaxChest,
            data.hardBossMax,
        };
    }

    /// <summary>
    /// Asks to enter the tower through the NPC's function (its function type already names the
    /// mode); a team leader's request starts the team vote (sTeamVote), a player alone is taken in.
    /// </summary>
    public void EnterTower(NpcInfo _npc, int _funType, ClimbTowerMode _mode)
    {
        MsgManager.Instance.SendTriggerNpcReq(_npc, _funType);
    }

    /// <summary>
    /// True when the member confirmed the running vote.
    /// </summary>
    public bool isTeamReady(long _playerId)
    {
        return mHashReady.Contains(_playerId);
    }

    #region server data

    /// <summary>
    /// sTowerInfo: the floor the player is on now (0 when out of the tower).
    /// </summary>
    public void OnTowerInfoAck(TowerInfoAck _ack)
    {
        mCurTowerNum = _ack.maxLevel;
    }

    /// <summary>
    /// A team vote started (sTeamVote, sComfirmCrossServ): nobody has confirmed yet.
    /// </summary>
    public void OnTeamVoteStart()
    {
        mHashReady.Clear();
        if (actionChangeTeamReset != null)
        {
            actionChangeTeamReset();
        }
    }

    /// <summary>
    /// A member confirmed the running vote.
    /// </summary>
    public void OnTeamVoteConfirm(long _playerId)
    {
        mHashReady.Add(_playerId);
        if (actionChangeTeamReady != null)
        {
            actionChangeTeamReady();
        }
    }

    /// <summary>
    /// sTeamVoteQuit: a member quit, which ends the vote.
    /// </summary>
    public void OnTeamVoteQuit(QuitTowerVoteAck _ack)
    {
        mHashReady.Clear();
        if (actionTeamVoteFail != null)
        {
            actionTeamVoteFail(_ack.playerId);
        }
    }

    #endregion
}
