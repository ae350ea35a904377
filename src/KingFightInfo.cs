/*
 * Tracks the client state of one king-fight activity built from its config row: the current phase
 * with its end time, and one win state per configured round. The constructor creates one KfState
 * per round, each starting as ready. UpdateCombatInfo overwrites those states from a
 * comma-separated server string and derives the current round. KfState turns one entry into
 * localized round and status text, and it reads the phase and countdown of the owning info to do
 * so.
 */
using System.Collections.Generic;
using DraviLix;

public class KingFightInfo
{
    public class KfState
    {
        public int round;
        public CrossKingFightWinState winState;
        public KfState(int _round, CrossKingFightWinState _state)
        {
            round = _round;
            winState = _state;
        }

        public string GetRoundString(int _maxround)
        {
            return LanguageManager.Instance.GetLanguage(1884, round.ToString(), _maxround.ToString());
        }

        public string GetInfoString(KingFightInfo _kinfo)
        {
            // During the ready phase, round 1 shows the countdown as mm:ss, e.g. 125 seconds left
            // gives 02:05. Otherwise the text follows winState, and any state other than ready or
            // win falls to the last text.
            if (_kinfo.fightState == CrossKingFightState.ready && round == 1)
            {
                int sec = _kinfo.leftTime;
                
                return LanguageManager.Instance.GetLanguage(1886,
                    (sec / 60).ToString("00") + ":" + (sec % 60).ToString("00"));
            }
            switch (winState)
            {
                case CrossKingFightWinState.ready:
                    return LanguageManager.Instance.GetLanguage(1889);
                case CrossKingFightWinState.win:
                    return LanguageManager.Instance.GetLanguage(1887);
                default:
                    return LanguageManager.Instance.GetLanguage(1888);
            }
        }

    }
    private KingFightData mKingFightData;

    protected CrossKingFightState mState;
    /// <summary>
    /// End of the current phase; leftTime subtracts GameTime.CurrentMilliTime from it, so it is
    /// kept in milliseconds.
    /// </summary>
    protected long mEndTime;

    private List<KfState> mListKfState = new List<KfState>();

    private int mCurRound;

    private KingFightInfo() { }

    protected KingFightInfo(KingFightData _kfdata)
    {
        mKingFightData = _kfdata;
        // round reads mKingFightData, so the field must be assigned before this loop; a round
        // count of 0 or less leaves the list empty.
        for (int i = 0; i < round; ++i)
        {
            mListKfState.Add(new KfState(i + 1, CrossKingFightWinState.ready));
        }
    }

    public static KingFightInfo NewKingFightInfo(int _id)
    {
        KingFightData data = LoaderManager.Instance.GetConfigData<KingFightData>(_id);
        if (data == null)
        {
            Debuger.LogError("Can not find the KingFightData id = " + _id);
            return null;
        }
        return new KingFightInfo(data);
    }

    public PvpServerActivity pvpServerActivity
    {
        get { return (PvpServerActivity)mKingFightData.id; }
    }

    public string name
    {
        get
        {
            return LanguageManager.Instance.GetLanguage(mKingFightData.nameLid);
        }
    }

    public string icon
    {
        get { return mKingFightData.icon; }
    }

    public int rankID
    {
        get { return mKingFightData.rankID; }
    }

	public int shopID
    {
        get { return mKingFightData.shopID; }
    }

    public int round
    {
        get { return mKingFightData.round; }
    }

    public void SetState(CrossKingFightState _state, long _time)
    {
        mState = _state;
        mEndTime = _time;
    }

    public CrossKingFightState fightState
    {
        get { return mState; }
    }

    /// <summary>
    /// 距离现在时间   秒
    /// </summary>
    public int leftTime
    {
        get
        {
            // Whole seconds remaining, clamped to 0 once the end has passed, e.g. 90500 ms left
            // gives 90.
            int lastsec = (int)(mEndTime - GameTime.CurrentMilliTime) / 1000;
            if (lastsec <= 0)
                lastsec = 0;
            return lastsec;
        }
    }

    public int curRound
    {
        get
        {
            return mCurRound;
        }
    }

    /// <summary>
    /// 更新对战信息
    /// </summary>
    public void UpdateCombatInfo(string _info)
    {
        // The current round becomes the last entry whose state is not ready, or 1 if every entry
        // is ready. With rounds 1 and 2 decided and round 3 ready, curRound becomes 2.
        mCurRound = 1;
        List<int> list = Utils.GetIntListByComma(_info);
        for(int i=0; i < list.Count; ++i)
        {
            // Values beyond the configured round count are ignored, and entries the string does
            // not reach keep their previous state.
            if (i < mListKfState.Count)
            {
                mListKfState[i].winState = (CrossKingFightWinState)list[i];
                if (mListKfState[i].winState != CrossKingFightWinState.ready)
                {
                    mCurRound = i + 1;
                }
            }
        }
    }

    public KfState GetKfState(int _idx)
    {
        // _idx is zero-based, so round n sits at n - 1; an index at or past the count returns
        // null.
        if (_idx < mListKfState.Count)
        {
            return mListKfState[_idx];
        }
        return null;
    }

	public List<ServerKingCombatPlayerInfo> myList;
	public List<ServerKingCombatPlayerInfo> otherList;



}
