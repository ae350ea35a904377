/*
 * Keeps the client's arena state: the opponents sent by the server, which of them were fought, and
 * each reward box's state and cooldown. Server callbacks such as OnRefreshBattePlayer and
 * OnRefreshBoxState rebuild this state and then call the matching action delegates so listeners
 * can redraw. Opponents are stored in one flat list in groups of arenaBattePlayerNum, and box n
 * belongs to group n, so the progress and claim checks index the list by n times the group size.
 * Init must run before Instance is used.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaManager : IGameData {
	public static ArenaManager Instance;
	public static int arenaGroupNum = 3;//每次刷新玩家组数
	public static int arenaBattePlayerNum = 5;//每组玩家数
	public static int arenaHistoryTeamIconNum = 5;//战报头像位置数据
	public List<UISprite> ArenaBoxesSprite { get; set; }
	public System.Action<List<TeamInfo>> actionBattlePlayerUpdate;
	public System.Action<List<int>> actionRefreshBoxState;//刷新宝箱状态
	public System.Action<List<ArenaHistoryInfo>> actionHistoryInfoUpdate;
	public System.Action<string> mActionShowBoxReminderOnTownWin;
	public System.Action<bool> actionOpenDetectorWindow;  //打开侦查界面

    public bool hasRefreshedArenaBoxCD = false; // has refreshed arenaBoxCD

	public TeamInfo teamInfo;
	
	/// <summary>
	/// Ids of opponents the server marks as already fought; cleared and rebuilt on each opponent
	/// refresh.
	/// </summary>
	HashSet<long> mHashFight = new HashSet<long>();
	/// <summary>
	/// Raw per-box state from the server: 1 means the box was claimed, and a value above 1 is
	/// copied into mListBoxCD as a time.
	/// </summary>
	List<int> mListBoxState = new List<int>(){0,0,0};
	/// <summary>
	/// Per-box time value that TownShowAward compares with GameTime.CurrentTime; it is 0 when the
	/// box state is 0 or 1.
	/// </summary>
	public List<int> mListBoxCD = new List<int>(){0,0,0};
	List<TeamInfo> mListBattleTeam = new List<TeamInfo>();
	List<TeamInfo> mCombatList = new List<TeamInfo>();

	public void Init()
	{		
		Instance = this;
	}
	
	public void Clear()
	{
	}
	
	public List<TeamInfo> GetCombatTeamList()
	{
		return mCombatList;
	}
	
	public void RefreshCombatPlayer()
	{
	}
	
	public void OnChallengePlayer(TeamInfo _team)
	{
		teamInfo = _team;
		// Stores the chosen opponent in teamInfo, then changes to the level whose info id is 2000.
		MainGame.Instance.ChangeLevel(LevelManager.Instance.GetLevelInfo(2000), true);
	}

	public bool IsRefreshByGold { get; set; }
	
	public void OnRefreshBattePlayer(List<ServerArenaTeam> _list, string _state, string worldRefreshCD)
	{
        hasRefreshedArenaBoxCD = true;

		mHashFight.Clear();
		mListBattleTeam.Clear();
		for(int i=0; i<_list.Count; i++)
		{
			ServerArenaTeam st = _list[i];
			TeamInfo team = new TeamInfo();
			team.id = st.id;
			team.name = st.name;
			team.combatValue = st.combatval;
			team.level = st.level;
			team.clotheID = st.cloth;
			team.SetCareer(st.career);
			mListBattleTeam.Add(team);
			if(st.hasFight > 0 && !mHashFight.Contains(team.id))
				mHashFight.Add(team.id);
		}
		// _state is comma-separated, e.g. "1,0,12345" gives state [1,0,12345] and cooldowns
		// [0,0,12345].
		mListBoxState = Utils.GetIntListByComma(_state);   
        for (int i = mListBoxState.Count; i > 0; i--)        // 处理状态信息
		{
			if (mListBoxState[i-1] > 1)
			{
                mListBoxCD[i - 1] = (int)mListBoxState[i - 1];
			}
			else
			{
                mListBoxCD[i - 1] = 0;
			}
		}
		
		// worldRefreshCD is parsed as a long and then narrowed to int.
		ActivityManager.Instance.ArenaWorldRefreshCD = (int)long.Parse(worldRefreshCD);
		if (actionBattlePlayerUpdate != null) {
            actionBattlePlayerUpdate(mListBattleTeam);
		}
	}
	
	public void OnRefreshBoxState(string _state)
	{
        mListBoxState = Utils.GetIntListByComma(_state);
        for (int i = 0; i < mListBoxState.Count; i++)
		{		
			if (mListBoxState[i] > 1)
			{
                mListBoxCD[i] = (int)mListBoxState[i];
			}
            else
            {
                mListBoxCD[i] = 0;
            }
		}
		if(actionRefreshBoxState != null)
            actionRefreshBoxState(mListBoxState);
	}

	public void OnResetBoxCDByIndex(int idx, int value = 0)
	{
		// Only the cooldown changes; listeners still receive the unchanged state list.
		mListBoxCD[idx] = value;
		if(actionRefreshBoxState != null)
			actionRefreshBoxState(mListBoxState);
	}
	
	public void OnRefreshHistoryInfo(List<ArenaHistoryInfo> _list)
	{
		if(actionHistoryInfoUpdate != null)
			actionHistoryInfoUpdate(_list);
	}

	public void OnRefreshBoxReminderOnTownWindow(string iconPath = null)
	{
		if(mActionShowBoxReminderOnTownWin != null)
			mActionShowBoxReminderOnTownWin(iconPath);
	}

	//获得该队伍是否打过
	public bool HasFight(long _teamid)
	{
		return mHashFight.Contains(_teamid);
	}
	
	//是否领取过奖励
	public bool HasGetAwardBox(int _boxnum)
	{
		if(mListBoxState != null && _boxnum < mListBoxState.Count) {
			return mListBoxState[_boxnum] == 1;
		}
		return false;
	}
	
	//奖励箱进度
	public int GetBoxProcess(int _boxnum)
	{
		int _ret = 0;
		for(int i=0; i<arenaBattePlayerNum; i++)
		{
			// Box n covers opponents n*5 to n*5+4 with the default group size, e.g. box 1 counts
			// fought teams among indices 5 to 9, and indices past the list end are skipped.
			int idx  = arenaBattePlayerNum * _boxnum + i;
			if(idx < mListBattleTeam.Count && HasFight(mListBattleTeam[idx].id))
				_ret ++;
		}
		return _ret;
	}
	
	//宝箱是否能领取
	public bool CanGetBox(int _boxnum)
	{
		if(_boxnum < 0) {
			return false;
		}
		// A box can be claimed only if it is unclaimed and all five opponents of its group are in
		// the list and were fought; a list that is too short makes it false.
		if(!HasGetAwardBox(_boxnum))
		{
			for(int i=0; i<arenaBattePlayerNum; i++)
			{
				int idx  = arenaBattePlayerNum * _boxnum + i;
				if(idx < mListBattleTeam.Count && !HasFight(mListBattleTeam[idx].id))
				{
					return false;
				}
				else if(idx >= mListBattleTeam.Count)
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

    // 宝箱冷却时间
    public int IsBoxHasCD(int _boxIdx)
    {
        // Returns the stored cooldown for an unclaimed box and 0 for a claimed one.
        if (!HasGetAwardBox(_boxIdx))
        {
            for (int i = 0; i < mListBoxCD.Count; i++)
            {
                return mListBoxCD[_boxIdx];
            }
        }
        return 0;
    }

	public List<TeamInfo> GetBattleTeamList(int _group)
	{
		// GetRange throws if the list holds fewer than (_group+1)*5 teams.
		return mListBattleTeam.GetRange(arenaBattePlayerNum * _group, arenaBattePlayerNum);
	}
	
	public bool hasBoxCanGet
	{
		get
		{
			for(int i=0; i<arenaGroupNum; i++)
			{
				if(CanGetBox(i))
					return true;;
			}
			return false;
		}
	}
	
	public ArenaLevelData GetArenaLevelData(int _point)
	{
		List<ArenaLevelData> configlist = LoaderManager.Instance.GetAllConfigData<ArenaLevelData>();
		ArenaLevelData ld = null;
		// Returns the first entry whose point range holds _point; if none matches, it falls back
		// to the last entry, or null for an empty config list.
		foreach(ArenaLevelData _ald in configlist)
		{
			ld = _ald;
			if(_point >= _ald.startPoint && _point <= _ald.endPoint)
				return _ald;
		}
		return ld;
	}
	
	// 宝箱最近cd 城镇
	// 返回最少时间宝箱类型
	public ArenaAwardType TownShowAward()
	{
		List<int> boxcd = mListBoxCD;
		int notIdx = 0;					// Time Not
		int awardFinish = 0;			// Award Finish

        // Scans from the last box down: a box whose time has passed is returned at once, values of
        // 1 or less count as finished, and for the rest the index with the smallest time is kept.
        for (int i = boxcd.Count - 1; i >= 0; i--)
        {
            if (boxcd[i] > 1)
            {
                if (boxcd[i] - GameTime.CurrentTime <= 0)
                {
                    return ArenaAwardType.jin + i;
                }
                else
                {
                    if (notIdx == 0)
                    {
                        notIdx = i;
                    }
                    else if (boxcd[i] < boxcd[notIdx])
                    {
                        notIdx = i;
                    }
                }
            }
            else
            {
                awardFinish++;          // 领取宝箱完毕
            }
        }
        // If every box is finished there is nothing to show; otherwise the index in notIdx is
        // returned as an offset from jin.
        if (awardFinish == boxcd.Count)      // 领取所有宝箱
        {
            return ArenaAwardType.none;
        }
        return ArenaAwardType.jin + notIdx;

	}

	// 打开侦测器
	public void hasOpDetecWnd(bool _flag)
	{
		if(actionOpenDetectorWindow != null)
			actionOpenDetectorWindow(_flag);
	}

}
