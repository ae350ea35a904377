/*
 * Wraps one task type's config record and turns it into display text and availability checks for a
 * task list. A task type is built only through NewTaskTypeInfo, which looks up its config by id.
 * Server updates arrive through UpdateTaskTypeInfo, while some values are read live from the
 * activity, NPC, level and time-notice managers on each property read. Descriptions pass through
 * GetFormatStr, which replaces {npc} with the NPC list from GetNpcNameInfo. Award info, the
 * level-ID list and the activity info are each fetched once and then cached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 任务类型信息.
/// </summary>
public class TaskTypeInfo
{
	/// <summary>
	/// NPC类型.
	/// </summary>
	public enum NpcProType
	{
		normal = 0,
		/// <summary>
		/// Chosen by casting the config's type field in npcProType. The award value makes name, the
		/// {npc} text and npcID use the comma-separated NPC list.
		/// </summary>
		award = 1,
	}
	
	protected TaskTypeData mTaskTypeData;
	/// <summary>
	/// Both turn counters start at 1 until UpdateTaskTypeInfo stores the server's zero-based counts
	/// plus one.
	/// </summary>
	protected int mSumTurn = 1;
	protected int mCurTurn = 1;
	protected int mSortValue;
	protected AwardInfo mAwardInfo;
	/// <summary>
	/// Parsed from levelIDs on the first InLevel call that needs it, then reused.
	/// </summary>
	private List<int> mListLevelID;
	/// <summary>
	/// Filled by the activityInfo getter; it is looked up again on each read while the manager
	/// still returns null.
	/// </summary>
	private ActivityInfo mActivityInfo;

	private TaskTypeInfo(TaskTypeData _tasktypedata)
	{
		mTaskTypeData = _tasktypedata;
	}
	
	public static TaskTypeInfo NewTaskTypeInfo(int _type)
	{
		// An unknown id is logged and yields null, so callers must check the result before use.
		TaskTypeData data = LoaderManager.Instance.GetConfigData<TaskTypeData>(_type);
		if( data == null )
		{
			Debug.LogError("can not find the TaskTypeData id = " + _type);
			return null;
		}
		TaskTypeInfo taskTypeInfo = new TaskTypeInfo(data);
		return taskTypeInfo;
	}
	
	/// <summary>
	/// Gets the type.
	/// </summary>
	/// <value>The type.</value>
	public int type { get { return mTaskTypeData.id; } }
	
	/// <summary>
	/// 已经完成的轮数.
	/// </summary>
	public int sumTurn
	{
		get
		{
			// For task types linked to a liveness activity, the activity's passCount replaces the
			// stored value whenever that activity exists, so the setter has no visible effect
			// then.
			if( livenessActivityType != DraviLix.LivenessActivityType.none )
			{
				ActivityInfo info = ActivityManager.Instance.GetActivityInfo(livenessActivityType);
				if( info != null )
				{
					return info.passCount;
				}
			}
			return mSumTurn; 
		}
		set { mSumTurn = value; }
	}
	
	/// <summary>
	/// 当前轮数
	/// </summary>
	public int curTurn
	{
		get { return mCurTurn; } 
		set { mCurTurn = value; }
	}

	public int maxTurn
	{
		get { return mTaskTypeData.turn; } 
	}

	public int maxCount
	{
		get { return mTaskTypeData.count;}
	}

	public string curTurnStr
	{
		get
		{
			if( maxTurn > 0 )
			{
				// With curTurn 2 and maxTurn 5 this gives "(2/5)". A maxTurn of zero or less hides
				// the counter.
				return "(" + curTurn.ToString() + "/" + maxTurn + ")";
			}
			return string.Empty;
		}
	}

	public string sumTurnStr
	{
		get
		{		
			if( maxCount > 0 )
			{
				return "(" + sumTurn.ToString() + "/" + maxCount + ")";
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// 排序用的参数.
	/// </summary>
	public int sortValue
	{
		get
		{
			// Type 19 always sorts as -1, whatever was assigned through the setter.
			if( type == 19)
			return -1;
			return mSortValue;
		}
		set { mSortValue = value; }
	}

	public void UpdateTaskTypeInfo( ServerTaskTypeData _data )
	{
		// Server values count from zero. A server sumturn of 0 is stored as 1.
		sumTurn = _data.sumturn + 1;
		curTurn = _data.curturn + 1;
	}
	
	/// <summary>
	/// Gets the award info.
	/// </summary>
	/// <value>The award info.</value>
	public AwardInfo awardInfo
	{
		get
		{
			if( mAwardInfo == null )
			{
				// Built from showAward on first access and kept for the life of this object.
				mAwardInfo = AwardInfo.NewAwardInfo( mTaskTypeData.showAward );
			}
			return mAwardInfo;
		}
	}
	/// <summary>
	/// Gets the name.
	/// </summary>
	/// <value>The name.</value>
	public string name
	{
		get
		{
			string name = LanguageManager.Instance.GetLanguage( mTaskTypeData.nameLid );
			// Only award-type tasks append the "(done/max)" counter to the localized name.
			switch( npcProType )
			{
				case NpcProType.award:
				{
					name = name +" "+ sumTurnStr; 
				}break;
			}
			return name;
		}
	}

	public string uiname
	{
		get
		{
			string name = LanguageManager.Instance.GetLanguage( mTaskTypeData.nameLid );
			return name;
		}
	}
	/// <summary>
	/// Gets the des.
	/// </summary>
	/// <value>The des.</value>
	public string des
	{
		get
		{
			string des;
			// Activity-linked types pass activity-specific values into the localized description.
			// All other types use the plain text.
			if( livenessActivityType == DraviLix.LivenessActivityType.activity_double_exp )
			{
				des = LanguageManager.Instance.GetLanguage( mTaskTypeData.desLid,activityInfo.dExpExpTimes );
			}
			else if( livenessActivityType == DraviLix.LivenessActivityType.activity_tower )
			{
				des = LanguageManager.Instance.GetLanguage( mTaskTypeData.desLid,ClimbTowerManager.Instance.GetEasyTowerTaskDes().ToArray() );
			}
			else if( livenessActivityType == DraviLix.LivenessActivityType.activity_tower_hard )
			{
				des = LanguageManager.Instance.GetLanguage( mTaskTypeData.desLid, ClimbTowerManager.Instance.GetHardTowerTaskDes().ToArray());
			}
			else if( livenessActivityType == DraviLix.LivenessActivityType.activity_sealed_area )
			{
				// The two numeric arguments depend on the sealed-area stage: 0,0 for readycombat,
				// 1,0 for readyaward, and 1,1 for any other stage.
				switch( LevelManager.Instance.nowSealeAreaStage )
				{
				case LevelManager.SealeAreaStage.readycombat:
					des = LanguageManager.Instance.GetLanguage( mTaskTypeData.desLid, MyTeamInfo.Instance.sealeLevelNum + "/" + GameParamData.Instance.sealedGroundsMaxLevel , 0 ,0);
					break;
				case LevelManager.SealeAreaStage.readyaward:
					des = LanguageManager.Instance.GetLanguage( mTaskTypeData.desLid, MyTeamInfo.Instance.sealeLevelNum + "/" + GameParamData.Instance.sealedGroundsMaxLevel , 1 ,0);
					break;
				default:
					des = LanguageManager.Instance.GetLanguage( mTaskTypeData.desLid, MyTeamInfo.Instance.sealeLevelNum + "/" + GameParamData.Instance.sealedGroundsMaxLevel , 1 ,1);
					break;
				}
			}
			else
			{
				des = LanguageManager.Instance.GetLanguage( mTaskTypeData.desLid );
			}
			// Placeholders in the localized text are expanded here, after the activity arguments
			// have been applied.
			return GetFormatStr(des);
		}
	}

	public string GetFormatStr( string _str )
	{
		string outstr = string.Empty;
		string inparam = string.Empty;
		bool startdata = false;
		// Characters between '{' and '}' are collected as a key and replaced by GetDataString. For
		// example, "Find {npc}" becomes "Find " followed by the NPC names.
		for( int i = 0 ; i < _str.Length ; ++i )
		{
			if( _str[i] == '{' )
			{
				startdata = true;
				inparam = string.Empty;
			}
			else if( _str[i] == '}')
			{
				outstr += GetDataString( inparam );
				startdata = false;
			}
			else if( startdata )
			{
				inparam += _str[i];
			}
			else
			{
				outstr += _str[i];
			}
		}
		return outstr;
	}

	public string GetDataString( string _name )
	{
		switch( _name )
		{
		// Only "npc" is mapped. Any other key is returned as-is without its braces, so "{abc}"
		// becomes "abc".
		case "npc":
		{
			return GetNpcNameInfo();
		}break;
		default:
		{
			return _name;
		}break;
		}
	}

	public string GetNpcNameInfo()
	{
		switch( npcProType )
		{
		case NpcProType.award:
		{
			// Non-award types return an empty string.
			List<int> npclist = Utils.GetIntListByComma( mTaskTypeData.npcID );
			string npcStr = "";
			for( int i = 0; i < npclist.Count ; ++i )
			{
				// The space separator is added before the config lookup. An NPC id with no config
				// still leaves its separator in the string.
				if( i != 0 )
				{
					npcStr +=" ";
				}
				NpcData npcData = LoaderManager.Instance.GetConfigData<NpcData>( npclist[i] );
				if( npcData == null )
				{
					continue;
				}
				if(NpcManager.Instance.HasChanllgeNpc( npcData ))
				{
					// NPCs for which HasChanllgeNpc is true are wrapped in the bracketed tag pair;
					// the others appear as plain names.
					npcStr = npcStr + "[f82f00]" + LanguageManager.Instance.GetLanguage( npcData.nameLid ) + "[-]";
				}
				else
				{
					npcStr +=LanguageManager.Instance.GetLanguage( npcData.nameLid );
				}
			}
			return npcStr; 
		}break;
		}
		return string.Empty;
	}

	public bool canGetTask
	{
		get
		{
			// Checks run in order: guild requirement, then level, then the getTaskShow override.
			// Only after those does the turn count decide.
			if( mTaskTypeData.needGuild > 0 && MyTeamInfo.Instance.guildId == 0)
			{
				return false;
			}
			if( mTaskTypeData.needLevel > MyTeamInfo.Instance.level )
			{
				return false;
			}
			if( getPassTaskShow )
			{
				return true;
			}
			// With count 3, the task is offered while sumTurn is 0–2. A sumTurn of 0 passes only
			// if zeroTaskShow is set.
			return ( sumTurn < mTaskTypeData.count && ( zeroTaskShow || sumTurn > 0 ) );
		}
	}

	public bool getPassTaskShow
	{
		get
		{
			return mTaskTypeData.getTaskShow > 0;
		}
	}

	public bool zeroTaskShow
	{
		get
		{
			return mTaskTypeData.zeroTaskShow > 0;
		}
	}

	/// <summary>
	/// Gets the npc identifier.
	/// </summary>
	/// <value>The npc identifier.</value>
	public int npcID
	{
		get
		{
			// For award types this returns the first nonzero listed NPC for which HasChanllgeNpc
			// is false. With "1001,1002" and 1001 already challenged, the result is 1002. If every
			// listed NPC is challenged, the result is 0.
			switch( npcProType )
			{
			case NpcProType.award:
			{
				List<int> npcIDList = Utils.GetIntListByComma( mTaskTypeData.npcID );
				foreach( int npcID in npcIDList )
				{
					if( npcID == 0 )
					{
						continue;
					}
					if( !NpcManager.Instance.HasChanllgeNpc( npcID ) )
					{
						return npcID;
					}
				}
				return 0;
			}break;
			default:
			{
				return GameUtils.GetCoversionNpcID( mTaskTypeData.npcID );
			}break;
			}
		}
	}

	/// <summary>
	/// 是否显示为已经完成的连续挑战NPC.
	/// </summary>
	public bool showContinue
	{
		get { return mTaskTypeData.showContinue > 0; }
	}

	/// <summary>
	/// 据点浮动面板(左上角)是否显示
	/// </summary>
	public bool taskShowInWnd
	{
		get { return mTaskTypeData.taskShow > 0; }
	}

	/// <summary>
	/// 根据不同的副本类型显示不同的任务.
	/// </summary>
	/// <returns><c>true</c>, if level was ined, <c>false</c> otherwise.</returns>
	/// <param name="_levelinfo">_levelinfo.</param>
	public bool InLevel( LevelInfo _levelinfo )
	{
		// An empty levelIDs means the task type shows in every level.
		if( string.IsNullOrEmpty( mTaskTypeData.levelIDs ))
		{
			return true;
		}
		if( mListLevelID == null )
		{
			mListLevelID = Utils.GetIntListByComma( mTaskTypeData.levelIDs );
		}
		return mListLevelID.Contains( _levelinfo.levelID );
	}

	public DraviLix.LivenessActivityType livenessActivityType
	{
		get
		{
			// The config's activityId is cast directly, so a value of none means no linked
			// activity.
			return (DraviLix.LivenessActivityType)mTaskTypeData.activityId;
		}
	}

	public ActivityInfo activityInfo
	{
		get
		{
			if( mActivityInfo == null )
			{
				mActivityInfo = ActivityManager.Instance.GetActivityInfo(livenessActivityType);
			}
			return mActivityInfo;
		}
	}

	public bool isLimitTime
	{
		get
		{
			if( livenessActivityType != DraviLix.LivenessActivityType.none )
			{
				if( livenessActivityType == DraviLix.LivenessActivityType.activity_double_exp )
				{
					return true;
				}
				// Double-exp always counts as time-limited. Other activities count only while
				// their lastTime is positive.
				return activityInfo != null && activityInfo.lastTime > 0;
			}
			return false;
		}
	}

	public int taskLeftTime
	{
		get
		{
			if( livenessActivityType != DraviLix.LivenessActivityType.none )
			{
				if( livenessActivityType == DraviLix.LivenessActivityType.activity_double_exp )
				{
					// dExpLeftTime is truncated to int. A missing activity gives 0.
					return activityInfo != null ? (int)activityInfo.dExpLeftTime : 0;
				}
				return activityInfo != null ? activityInfo.leftTime : 0;
			}
			return 0;
		}
	}

	public bool activityByServer
	{
		get
		{
			return mTaskTypeData.activityType == 0;
		}
	}

	public bool inTime
	{
		get
		{
			// The guild bonfire and guild robber activities take their open state from the
			// matching time-notice entry. If no entry is found, the result is false.
			if( livenessActivityType == DraviLix.LivenessActivityType.activity_guild_bonfire || livenessActivityType == DraviLix.LivenessActivityType.activity_guild_robber )
			{
				DraviLix.TimeNoticeActivityType activityType = DraviLix.TimeNoticeActivityType.guildfire;
				switch( livenessActivityType )
				{
				case DraviLix.LivenessActivityType.activity_guild_bonfire:
					activityType = DraviLix.TimeNoticeActivityType.guildfire;
					break;
				case DraviLix.LivenessActivityType.activity_guild_robber:
					activityType = DraviLix.TimeNoticeActivityType.guildrobber;
					break;
				}
				TimeNoticeInfo info = TimeNoticeManager.Instance.FindTimeNoticeInfo(activityType);
				if( info == null )
				{
					return false;
				}
				return info.inTime;
			}
			else if( activityInfo != null && activityInfo.IsServerPkActivity() )
			{
				// Server time is shifted forward by advanceTime seconds. With a cue time of 20:30
				// and advanceTime 600, the check turns true at server time 20:20.
				var now = GameTime.ServerDataTime.AddSeconds( advanceTime );
				if(activityInfo.isToday && !activityInfo.isEndTime)
				{
					if( now.Hour > activityInfo.cueTimeHour() || ( now.Hour == activityInfo.cueTimeHour() && now.Minute >= activityInfo.cueTimeMin()))
					{
						return true;
					}
				}
				return false;
			}
			else if( activityByServer )
			{
				// Server-driven activities also require the activity manager to report them open.
				// Anything not matched by the branches above counts as in time.
				if( !ActivityManager.Instance.IsOpen( livenessActivityType ))
				{
					return false;
				}
			}
			return true;
		}
	}

	public NpcProType npcProType
	{
		get
		{
			return (NpcProType)mTaskTypeData.type;
		}
	}

	public int advanceTime
	{
		get
		{
			return mTaskTypeData.advanceTime;
		}
	}

	public int advanceLid
	{
		get
		{
			return mTaskTypeData.advanceLid;
		}
	}

	public string icon
	{
		get
		{
			return mTaskTypeData.icon;
		}
	}

	public bool canShowEffect()
	{
		return mTaskTypeData.showEffect > 0;
	}

	public bool hasTimeInfoStr
	{
		get
		{
			return mTaskTypeData.timeLid > 0;
		}
	}
	public string timeInfoStr
	{
		get
		{
			// A timeLid of 0 skips the language lookup and yields an empty string.
			if( mTaskTypeData.timeLid == 0 )
				return string.Empty;
			return LanguageManager.Instance.GetLanguage( mTaskTypeData.timeLid );
		}
	}

	public bool canTopShow()
	{
		// Any positive topShow value enables it. The raw value stays readable through the topShow
		// property.
		return topShow > 0;
	}

	public int topShow
	{
		get
		{
			return mTaskTypeData.topShow;
		}
	}
}
