/*
 * Holds the state of a cross-server survival challenge: the current phase and its end time, this
 * team's challenge attributes, and a kill count per player id. Server updates come in through
 * SetState and SetCrossCombatAttribute. These store values and raise the matching action only when
 * something changed. Rank lists and box opening are forwarded without being stored. Every SetState
 * call empties the kill counts.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;


public class LiveDekaronManager : IGameData
{
	public static LiveDekaronManager Instance=null;
    public System.Action<CrossCombatState> actionCombatStateChange;
    public System.Action<CrossCombatAttribute, int, int> actionAttributeUpdate;
    public System.Action<List<ServerCrossQueryRankData>> actionRankUpdate;
    public System.Action<int> actionStartOpenBox;
    public System.Action<long, int> actionKillCountChange;


	public void Init()
	{
		Instance = this;
	}

	public void Clear()
	{
		
	}
	protected CrossCombatState mCrossCombatState;
	public CrossCombatState crossCombatState
	{
		get { return mCrossCombatState; }
	}
	protected long mEndTime;
    /// <summary>
    /// wait stores _time as the end time. start adds lastTime times 1000, so _time 1,000,000 with
    /// lastTime 600 gives 1,600,000. Any other state keeps the previous end time.
    /// </summary>
    public void SetState(CrossCombatState _state, long _time)
	{
		mCrossCombatState = _state;
		switch (_state) {
		    case CrossCombatState.wait:
			    mEndTime = _time;
			    break;
		    case CrossCombatState.start:
			    mEndTime = _time+ SurvivalChallengeData.Instance.lastTime*1000;
			    break;

		}
        mDicKillCount.Clear();
        if (actionCombatStateChange != null)
        {
            actionCombatStateChange(mCrossCombatState);
        }
	}
	/// <summary>
	/// Whole seconds until mEndTime, clamped at 0. The cast applies to the millisecond difference
	/// before the division, so 14,500 ms left reads as 14.
	/// </summary>
	public int leftTime
	{
		get {
            int time = (int)(mEndTime - GameTime.CurrentMilliTime) / 1000;
			if(time<=0){
				time = 0;	
			}
			return time;
		}
	}
	/// <summary>
	/// Attributes are stored only for this team's id or id 0. A missing attribute counts as 0, so a
	/// first value of 0 raises no event. Kill counts are kept for every id, this team included,
	/// again with an event only on change.
	/// </summary>
	public void SetCrossCombatAttribute(long _id , CrossCombatAttribute _attri,int _val)
	{	
		if (_id == MyTeamInfo.Instance.id || _id == 0)
        {
            int oldval;
            if (!mDicAttribute.TryGetValue(_attri, out oldval))
            {
                oldval = 0;
            }
            if (oldval != _val)
            {
                mDicAttribute[_attri] = _val;
                if (actionAttributeUpdate != null)
                {
                    actionAttributeUpdate(_attri, oldval, _val);
                }
            }
        }
        switch (_attri)
        {
			case CrossCombatAttribute.killcount:
            {
                //更新排行版中的击杀数
                int oldval = 0;
                    mDicKillCount.TryGetValue(_id, out oldval);
                if (oldval != _val)
                {
                        mDicKillCount[_id] = _val;
                    if (actionKillCountChange != null)
                    {
						actionKillCountChange(_id , _val);
                    }
                }
            }
                break;
        }

	}



    private Dictionary<CrossCombatAttribute,int> mDicAttribute = new Dictionary<CrossCombatAttribute, int>();
	private Dictionary<long, int> mDicKillCount = new Dictionary<long, int>();
	/// <summary>
	/// Unknown ids read as 0, as do all ids right after a state change.
	/// </summary>
	public int GetKillCount(long _id)
	{
	    int count = 0;
        if (mDicKillCount.TryGetValue(_id, out count))
        {
            return count;
        }
        return 0;
	}


    public void OnStartOpenBox( int _npcid)
    {
        if (actionStartOpenBox != null)
        {
            actionStartOpenBox(_npcid);
        }
    }
    public void UpdateRank(List<ServerCrossQueryRankData> _list)
    {
        if (actionRankUpdate != null)
        {
            actionRankUpdate(_list);
        }
    }

	public int GetCrossCombatAttribute(CrossCombatAttribute _attri)
	{
        int val;
        if (mDicAttribute.TryGetValue(_attri, out val))
        {
            return val;
        }
        return 0;
	}
    /// <summary>
    /// Capped counters read as value/limit from SurvivalChallengeData, stat bonuses as a percentage
    /// (atk 15 gives +15%), and anything else as the bare number.
    /// </summary>
    public string GetCombatAttributeStr( CrossCombatAttribute _attri)
	{
		int value = Instance.GetCrossCombatAttribute(_attri); 
		switch (_attri)
		{
			case CrossCombatAttribute.num:
				return value  + "/" + SurvivalChallengeData.Instance.number;
			case CrossCombatAttribute.challenge_count:
				return value  + "/" + SurvivalChallengeData.Instance.dekaronTime;
			case CrossCombatAttribute.relive_count:
				return value + "/" + SurvivalChallengeData.Instance.deathNumber;
            case CrossCombatAttribute.atk:
            case CrossCombatAttribute.matk:
            case CrossCombatAttribute.def:
            case CrossCombatAttribute.mdef:
            case CrossCombatAttribute.hp:
				return "+" + value +"%";
			
			default:
				return value.ToString ();

		}


	}




}
