using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Holds the last ranking board the server sent (sRank) and the player's own row on it. Instance
/// is set only in Init.
/// </summary>
public class RankManager : IGameData
{
    public static RankManager Instance;

    /// <summary>
    /// Raised with the board type, its sub type, the player's own rank (-1 when unranked) and the
    /// rows in rank order.
    /// </summary>
    public Action<int, int, int, List<RankInfo>> actionRankUpdate;

    /// <summary>
    /// Seconds left of the treasure-map season, as sent with the last board.
    /// </summary>
    public int treasuremapTime;

    private RankInfo mMyRankInfo;
    private List<RankInfo> mListRankInfo = new List<RankInfo>();

    private static readonly char[] sRowSplit = new char[] { ';' };

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        mMyRankInfo = null;
        mListRankInfo.Clear();
        treasuremapTime = 0;
    }

    /// <summary>
    /// The player's own row of the last board, null when none came with it.
    /// </summary>
    public RankInfo GetMyRankInfo()
    {
        return mMyRankInfo;
    }

    /// <summary>
    /// sRank: info holds rows separated by ';', each "id,column,column,..." as RankInfo reads it.
    /// The first row is the player's own (shown with rank ack.rank, -1 when unranked), the other
    /// rows are the board in rank order (rank 1 first). "0" or an empty info means an empty board.
    /// </summary>
    public void OnRankAck(RankAck _ack)
    {
        treasuremapTime = _ack.treasuremapTime;
        mMyRankInfo = null;
        mListRankInfo = new List<RankInfo>();

        RankData data = LoaderManager.Instance.GetConfigData<RankData>(_ack.type);
        if (data == null)
        {
            Debug.LogError("RankManager can not find RankData id = " + _ack.type);
        }
        else if (!string.IsNullOrEmpty(_ack.info) && _ack.info != "0")
        {
            string[] rows = _ack.info.Split(sRowSplit, StringSplitOptions.None);
            if (rows.Length > 0 && rows[0].Length > 0 && rows[0] != "0")
            {
                mMyRankInfo = new RankInfo(data, _ack.type, _ack.subtype, _ack.rank, rows[0], true);
            }
            int rank = 1;
            for (int i = 1; i < rows.Length; i++)
            {
                if (string.IsNullOrEmpty(rows[i]))
                {
                    continue;
                }
                mListRankInfo.Add(new RankInfo(data, _ack.type, _ack.subtype, rank, rows[i]));
                rank++;
            }
        }

        if (actionRankUpdate != null)
        {
            actionRankUpdate(_ack.type, _ack.subtype, _ack.rank, mListRankInfo);
        }
    }
}
